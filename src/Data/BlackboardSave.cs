/*
 * Turns a Blackboard's dictionary into text with one "key~value" line per entry, and rebuilds a
 * Blackboard by splitting that text into lines and then on '~'. Values are written with ToString
 * and come back as strings, so a non-string value does not return with its original type.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Norvonor.Datas
{
    public class BlackboardSave : BaseSaveFile<Blackboard>
    {
        private Blackboard _blackboard;
        private const char SPLIT = '~';
        
        public override Blackboard Data
        {
            get => _blackboard;
            set => _blackboard = value;
        }

        public BlackboardSave(Blackboard blackboard)
        {
            _blackboard = blackboard;
        }

        public BlackboardSave()
        {
            _blackboard = new Blackboard();
        }
        
        public override string Save()
        {
            var dataCollection = _blackboard.Data;
            StringBuilder sb = new StringBuilder();
            foreach (var kvp in dataCollection)
            {
                sb.AppendLine($"{kvp.Key}{SPLIT}{kvp.Value}");
            }

            return sb.ToString();
        }

        protected override Blackboard ToData(string save)
        {
            Blackboard blackboard = new Blackboard();
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Splitting on both "\r\n" and "\n" reads either line ending. AppendLine leaves a
            // trailing newline, so the last piece is empty, and the length check below skips it.
            var splitBlackboard = save.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < splitBlackboard.Length; i++)
            {
                var split = splitBlackboard[i].Split(SPLIT);
                // Lines without '~' are ignored. Only the first two parts are kept, so any text
                // after a second '~' is dropped, and a repeated key makes Dictionary.Add throw.
                if (split.Length > 1)
                {
                    data.Add(split[0], split[1]);
                }
            }

            blackboard.Data = data;
            return blackboard;
        }
    }
}
