// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): UI graphics (Graphic, Image), Canvas and
// CanvasGroup as plain state; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        // Unity calls it once a canvas rebuild is done; there is no rebuild here.
        public virtual void GraphicUpdateComplete()
        {
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        // Layout is not computed, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }
    }
}
