/*
 * Maps lowercase dialog character names to the sound keys used by DialogSoundPlayer, and several
 * names share one key, such as "glen" and "lean teen" both mapping to "meanteen4". Lookup uses the
 * dictionary's default comparer, so it is exact and case-sensitive, and callers lowercase names
 * first.
 */
using System.Collections.Generic;

namespace Norvonor.LPEngine.Dialogs
{
    public static class DialogNameMappings
    {
        private static Dictionary<string, string> _characterMappings;

        /// <summary>
        /// Runs once, before the first GetMapping call. Every name here is distinct, because a
        /// repeated Add would throw during type initialization.
        /// </summary>
        static DialogNameMappings()
        {
            Dictionary<string, string> names = new Dictionary<string, string>();
            names.Add("lean teen", "meanteen4");
            names.Add("thirsty teen", "nona");
            names.Add("two-t-shirts teen", "meanteen1");
            names.Add("mean teen", "meanteen2");
            names.Add("teen wearing hoodie", "meanteen3");
            names.Add("glen", "meanteen4");
            names.Add("all teens", "allteens");
            
            names.Add("laura", "meanteen3");
            names.Add("teen pretending to cry", "meanteen2");
            names.Add("teen hugs knees", "esher");
            names.Add("teen flexes arms", "nona");
            names.Add("teen smirks", "esher");
            names.Add("teen reaches out", "nona");
            names.Add("teen touches face", "nona");
            names.Add("teen blushes", "esher");
            names.Add("teen moves in", "nona");
            names.Add("like really close", "nona");
            names.Add("teen kissing", "esher");
            names.Add("teen touching", "nona");
            
            names.Add("some dad", "dad");
            names.Add("some kid", "son");

            
            _characterMappings = names;
        }

        /// <summary>
        /// On a miss it returns false with mapping set to "", and PlaySound then keeps its original
        /// key.
        /// </summary>
        public static bool GetMapping(string character, out string mapping)
        {
            if (_characterMappings.ContainsKey(character))
            {
                mapping = _characterMappings[character];
                return true;
            }

            mapping = "";
            return false;
        }
    }
}
