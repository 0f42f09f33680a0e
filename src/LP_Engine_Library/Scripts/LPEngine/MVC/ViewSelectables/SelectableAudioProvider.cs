/*
 * Empty base component with no members of its own.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public abstract class SelectableAudioProvider : MonoBehaviour
    {
    }
}
