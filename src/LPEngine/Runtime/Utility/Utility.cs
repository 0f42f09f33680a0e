/*
 * Static helpers that spawn GameObjects: an empty object copying a transform's pose and parent,
 * collider-less primitive markers, and four empty objects placed at the camera's near-frustum
 * corners.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities {
    public static class Utility {
        /// <summary>
        /// Position and rotation are set in world space before SetParent, which by default keeps
        /// the world pose, so the new object becomes a sibling of match at the same place.
        /// </summary>
        public static GameObject GetGameobjectMatch(Transform match, string name = "") {
            GameObject obj = new GameObject(name);
            obj.transform.position = match.position;
            obj.transform.rotation = match.rotation;
            obj.transform.SetParent(match.parent);
            return obj;
		}

        public static GameObject DebugObjectMarker(string name, Vector3 position, PrimitiveType primitive, float scale = 0.1f) {
			GameObject primitiveObj = GameObject.CreatePrimitive(primitive);
			// CreatePrimitive adds a collider, and it is switched off so the marker does not take
			// part in physics or raycasts.
			primitiveObj.GetComponent<Collider>().enabled = false;
			primitiveObj.gameObject.name = name;
			primitiveObj.transform.position = position;
			primitiveObj.transform.localScale = Vector3.one * scale;
			return primitiveObj;
		}

		public static GameObject DebugObjectMarker(string name, Transform match, PrimitiveType primitive, float scale = 0.1f) {
			GameObject primitiveObj = GameObject.CreatePrimitive(primitive);
			primitiveObj.GetComponent<Collider>().enabled = false;
			primitiveObj.gameObject.name = name;
			primitiveObj.transform.position = match.position;
			primitiveObj.transform.rotation = match.rotation;
			primitiveObj.transform.localScale = Vector3.one * scale;
			return primitiveObj;
		}

		public static Transform[] GetFrustumCorners(Camera camera) {
			Vector3[] nearCorners = new Vector3[4];
			Rect rect = new Rect(0f, 0f, 1f, 1f);
			// Corners come back in camera-local space, slightly beyond the near clip plane,
			// covering the full viewport.
			camera.CalculateFrustumCorners(rect, camera.nearClipPlane + .1f, Camera.MonoOrStereoscopicEye.Mono, nearCorners);

			Transform[] corners = new Transform[4];
			for (int i = 0; i < nearCorners.Length; i++) {
				Transform frustum = new GameObject("frustum obj").transform;
				// Parenting to the camera first turns the local corner into a world position;
				// reparenting to the camera's parent then keeps that world pose while detaching it
				// from the camera.
				frustum.SetParent(camera.transform);
				frustum.localPosition = nearCorners[i];
				frustum.SetParent(camera.transform.parent);
				corners[i] = frustum;
			}

			return corners;
		}

		public static Rect ViewportRect = new Rect(0f, 0f, 1f, 1f);
	}
}
