/*
 * Bundles one layout for sliding interaction text: a UI root, a text element, a slide direction,
 * and a resting position. Init captures that resting position from the text's current anchored
 * position, so it must run before the text is moved. Later reads of GoalPosition return the
 * captured value. Hide deactivates the root and empties the text, while Show only reactivates the
 * root.
 */
using UnityEngine;
using TMPro;

namespace Norvonor.LPEngine.Interactables
{
    public class SlideOnArrangement : MonoBehaviour, IKeyed
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private GameObject _interactionUiRoot;
        [SerializeField]
        private TextMeshProUGUI _interactionText;
        [SerializeField]
        private Vector2 _showDirection;
        private Vector2 _goalPosition;

        public string Key => _key;

        public GameObject InteractionUiRoot => _interactionUiRoot;

        public TextMeshProUGUI InteractionText => _interactionText;

        public Vector2 ShowDirection => _showDirection;

        public Vector2 GoalPosition => _goalPosition;

        public void Init()
        {
            _goalPosition = _interactionText.rectTransform.anchoredPosition;
        }

        public void Hide()
        {
            _interactionUiRoot.SetActive(false);
            _interactionText.text = "";
        }

        public void Show()
        {
            _interactionUiRoot.SetActive(true);
        }
    }
}
