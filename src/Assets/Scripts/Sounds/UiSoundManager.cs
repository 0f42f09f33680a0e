/*
 * Empty behaviour: Start and Update have no body and do nothing.
 */
using UnityEngine;

public class UiSoundManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
