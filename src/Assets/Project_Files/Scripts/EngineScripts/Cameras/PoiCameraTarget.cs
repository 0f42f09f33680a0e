using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    /// <summary>
    /// Allows users to use a poi dropdown for points of interest.
    /// </summary>
    public class PoiCameraTarget: MonoBehaviour, IKeyed
    {
        /// <summary>
        /// The inspector offers keys from a dropdown built on PointsOfInterestCamera.
        /// </summary>
        [KeyedStringDropdown(typeof(PointsOfInterestCamera))]
        [SerializeField] private string _key;

        public string Key => _key;
    }
}
