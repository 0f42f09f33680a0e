/*
 * Declares no members, so it does nothing, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TransformLock : MonoBehaviour
{
}
