// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's keyboard typing into input fields.
using TMPro;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Types a line into an input field that has the focus and presses Enter (text set, onSubmit invoked); false when the field has no focus.</summary>
        public static bool SubmitInput(TMP_InputField field, string line) => field != null && field.Submit(line ?? "");
    }
}
