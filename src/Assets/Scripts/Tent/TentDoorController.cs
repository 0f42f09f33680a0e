/*
 * Shows each tent door as either its locked or its unlocked object, with exactly one of each pair
 * active.
 */
using UnityEngine;

public class TentDoorController : MonoBehaviour
{
    [SerializeField]
    private GameObject _leftDoorUnlockedObject;

    [SerializeField]
    private GameObject _leftDoorLockedObject;

    [SerializeField]
    private GameObject _rightDoorUnlockedObject;

    [SerializeField]
    private GameObject _rightDoorLockedObject;


    /// <summary>
    /// true activates the door's locked object and hides the unlocked one; false does the reverse.
    /// </summary>
    public void SetDoorState(bool leftDoorLocked, bool rightDoorLocked)
    {
        _leftDoorLockedObject.SetActive(leftDoorLocked);
        _leftDoorUnlockedObject.SetActive(!leftDoorLocked);

        _rightDoorLockedObject.SetActive(rightDoorLocked);
        _rightDoorUnlockedObject.SetActive(!rightDoorLocked);
    }
}
