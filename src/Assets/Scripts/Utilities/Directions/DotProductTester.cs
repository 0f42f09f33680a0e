/*
 * Every frame logs the dot product of the two transforms' forward axes: 1 aligned, 0
 * perpendicular, -1 opposite.
 */
using UnityEngine;

public class DotProductTester : MonoBehaviour
{
    [SerializeField]
    private Transform _vectorA;

    [SerializeField]
    private Transform _vectorB;

    private void Update()
    {
        float dotResult = Vector3.Dot(_vectorA.forward, _vectorB.forward);
        Debug.LogFormat("Dot: {0}", dotResult);
    }
}
