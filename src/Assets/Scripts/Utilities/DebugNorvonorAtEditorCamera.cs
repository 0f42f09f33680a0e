/*
 * Declares no members, so it does nothing on its own.
 */
using UnityEngine;

public class DebugNorvonorAtEditorCamera : MonoBehaviour
{
}
