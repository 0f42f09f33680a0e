/*
 * Describes a highway segment: Init measures its length as the world distance from its own
 * position to the attach point, and ResetTracking sets the public TravelPosition back to zero.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayChunk : MonoBehaviour
    {
        [SerializeField]
        private Transform _attachPoint;
        public Transform Attach => _attachPoint;

		[SerializeField, HideInInspector]
		private float _chunkLength;
		public float ChunkLength => _chunkLength;

        public float TravelPosition;

        public void ResetTracking()
		{
            TravelPosition = 0;
		}

        public void Init()
		{
            _chunkLength = Vector3.Distance(transform.position, _attachPoint.position);
		}
    }
}
