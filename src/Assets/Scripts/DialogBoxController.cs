/*
 * Turns dialog action strings into calls on an IDialogActionReceiver. Each string is split on
 * spaces. Its first word picks the command, matched without regard to case, and its second word is
 * passed on as the key. "portrait" and "label" forward that key to the receiver, and words that
 * match no case are ignored.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class DialogActionParser : IDialogActionParser
    {
        public void ParseActions(string[] actions, IDialogActionReceiver receiver)
        {
            foreach (var action in actions)
            {
                ParseAction(action, receiver);
            }
        }

        private void ParseAction(string action, IDialogActionReceiver receiver)
        {
            // Splitting on single spaces means a double space yields an empty token, so "portrait
            // hero" gives args[1] as "" rather than "hero".
            var args = action.Split(' ');

            if (args.Length == 0) return;
            
            // Lower-casing lets "Portrait" or "TC" match. An empty action gives a first token of
            // "", which matches no case and so does nothing.
            switch (args[0].ToLower())
            {
                case "textcolor":
                case "tc":
                    SetTextColor(args, receiver);
                    break;
                case "bgcolor":
                case "bc":
                    SetBGColor(args, receiver);
                    break;
                case "portrait":
                    SetOverridePortrait(args, receiver);
                    break;
                case "label":
                    SetOverrideLabel(args, receiver);
                    break;
            }
        }

        private void SetOverridePortrait(string[] args, IDialogActionReceiver receiver)
        {
            // An action with no second word is dropped silently, and any words after the second
            // are ignored.
            if (args.Length > 1)
            {
                var portraitKey = args[1];
                receiver.SetSpecialPortraitAction(portraitKey);
            }
        }
        
        private void SetOverrideLabel(string[] args, IDialogActionReceiver receiver)
        {
            if (args.Length > 1)
            {
                var labelKey = args[1];
                receiver.SetSpecialNameLabelAction(labelKey);
            }
        }

        private void SetTextColor(string[] args, IDialogActionReceiver receiver)
        {
        }

        private void SetBGColor(string[] args, IDialogActionReceiver receiver)
        {
        }
    }
}
