using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Transitions
{
    /// <summary>
    /// Cutout args aimed at a world transform. The focus position is projected through the override
    /// camera, or the active camera when none is set, and divided by the screen size to give 0–1
    /// coordinates. With no camera available it returns the centre (0.5, 0.5).
    /// </summary>
    public class CutoutTransitionWithObjectFocusArgs : CutoutTransitionArgs
    {
        [SerializeField]
        Transform _focus;

        [SerializeField, Header("Optional: (uses 'Active Camera' by default)")]
        Camera _overrideCamera;

        /// <summary>
        /// Recomputed on every read, so the target follows the focus as it moves.
        /// </summary>
        public override Vector2 ScreenPosTarget => GetScreenPosTarget();

        Vector2 GetScreenPosTarget()
        {
            Camera cam = _overrideCamera == null ? GameManager.CAMERA.GetActiveCamera() : _overrideCamera;

            if (cam != null)
            {
                // For example, on a 1920×1080 screen, a screen point of (960, 270) becomes (0.5,
                // 0.25).
                Vector2 screenPos = cam.WorldToScreenPoint(_focus.position);
                screenPos.x /= Screen.width;
                screenPos.y /= Screen.height;

                return screenPos;
            }
            
            return new Vector2(0.5f, 0.5f);
        }
        

    }
}
