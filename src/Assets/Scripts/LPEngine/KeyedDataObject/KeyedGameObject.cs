/*
 * Gives a GameObject a key, set in the inspector, through IKeyed.
 */
using UnityEngine;

namespace Norvonor.LPEngine
{
    public class KeyedGameObject : MonoBehaviour, IKeyed
    {
        [SerializeField]
        private string _key;
        public string Key => _key;
    }
}
