/*
 * Maps a 0–1 screen position to an offset from a RectTransform's center scaled by its sizeDelta:
 * on a 200x100 rect, (0.75, 0.5) becomes (50, 0).
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities {
    public static class UiExtentionMethods {
        public static Vector2 ScreenToRectTransformPosition(this RectTransform r, Vector2 screenPosition) {
            Vector2 size = r.sizeDelta;
            Vector2 anchoredScreenPoint = screenPosition - new Vector2(.5f, .5f); // anchor at center
            return size * anchoredScreenPoint;
        }
    }
}
