using Norvonor.LPEngine.Interactables;
using UnityEngine;

//this is a way to flag a single slide on word differently, should it be needed
public class SlideOnOverrideArgsProvider : MonoBehaviour, ITextDisplayHandlerArgsProvider
{
    /// <summary>
    /// The inspector offers only keys defined by SlideOnArrangement.
    /// </summary>
    [KeyedStringDropdown(typeof(SlideOnArrangement))]
    [SerializeField]
    private string _slideOnOverrideKey;

    /// <summary>
    /// Returns the chosen slide-on key as this provider's args.
    /// </summary>
    public string GetArgs() => _slideOnOverrideKey;

    public string OverrideTextDisplayKey => "";
}
