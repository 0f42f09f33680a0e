/*
 * On start, hands the transform of GameManager.AUDIO_LISTENER to the spline control as its target.
 */
using Norvonor.LPEngine;
using Norvonor.LPEngine.Curves;
using UnityEngine;

public class SplineBasedAudioSource : MonoBehaviour
{
    [SerializeField]
    private ClosestPointOnSplineObject _splineControl;

    private void Start()
    {
        Transform playerTransform = GameManager.AUDIO_LISTENER.transform;
        _splineControl.SetTarget(playerTransform);
    }
}
