/*
 * Supplies an argument string and a text display key that overrides the default.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public interface ITextDisplayHandlerArgsProvider
    {
        public string GetArgs();
        public string OverrideTextDisplayKey { get; }

    }


}
