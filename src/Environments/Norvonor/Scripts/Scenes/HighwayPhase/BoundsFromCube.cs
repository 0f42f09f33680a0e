/*
 * Every frame, in edit mode as well as play mode, copies the world-space axis-aligned bounds of a
 * box collider into a material as two vectors: the minimum corner as _BoundsOrigin and the full
 * extent as _BoundsSize.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
	[ExecuteInEditMode]
	public class BoundsFromCube : MonoBehaviour
	{
		[SerializeField]
		private BoxCollider _collider;

		[SerializeField]
		private Material _material;

		private static readonly int BOUNDS_ORIGIN = Shader.PropertyToID(BOUNDS_ORIGIN_PNAME);
		private const string BOUNDS_SIZE_PNAME = "_BoundsSize";
		private static readonly int BOUNDS_SIZE = Shader.PropertyToID(BOUNDS_SIZE_PNAME);
		private const string BOUNDS_ORIGIN_PNAME = "_BoundsOrigin";

		private void Update()
		{
			if(_collider == null || _material == null)
			{
				return;
			}
			var bounds = _collider.bounds;
			var origin = bounds.min;
			var size = bounds.size;
			_material.SetVector(BOUNDS_ORIGIN, origin);
			_material.SetVector(BOUNDS_SIZE, size);
		}

	}
}
