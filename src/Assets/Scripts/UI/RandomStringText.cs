/*
 * Sets the text once, in Awake, to a string chosen from the configured list through a collection
 * helper.
 */
using UnityEngine;
using TMPro;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.UI
{
    public class RandomStringText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private string[] _strings;

        private void Awake()
        {
            _text.text = _strings.GetRandomSelection();
        }
    }
}
