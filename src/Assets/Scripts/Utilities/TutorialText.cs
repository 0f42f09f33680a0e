/*
 * Empty behaviour: Start and Update have no body and do nothing.
 */
using UnityEngine;

public class TutorialTextPopup : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
