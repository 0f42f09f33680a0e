/*
 * ScriptableObject holding an inspector-set list of text files, which DialogLoader reads as its
 * dialog sources.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    [CreateAssetMenu(fileName = "TAC", menuName = "Norvonor/ScriptableObjects/TextAssetCollection", order = 1)]
    public class TextAssetCollection : ScriptableObject
    {
        [SerializeField] private TextAsset[] _textAssets;

        public TextAsset[] TextAssets => _textAssets;
    }
}
