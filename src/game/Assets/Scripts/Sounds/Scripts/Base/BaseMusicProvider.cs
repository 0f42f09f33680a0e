/*
 * Asset base that supplies a key and a Load handing a created music object to a callback.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    public abstract class BaseMusicProvider : ScriptableObject
    {
        [SerializeField] private string _key;
        public string Key => _key;
        public abstract void Load(string key, System.Action<BaseMusicObject> onLoaded);
    }
}
