/*
 * Asset provider that builds a MusicObject for one referenced clip under the requested key.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    [CreateAssetMenu(
         fileName = "MPC",
         menuName = "Norvonor/ScriptableObjects/Music/ClipReferenceMusicProvider",
         order = 2
     )]
    public class ClipReferenceMusicProvider : BaseMusicProvider
    {
        [SerializeField] private AudioClip _clip;

        public override void Load(string key, System.Action<BaseMusicObject> onLoaded)
        {
            var target = new GameObject(_clip.name);
            // Kept inactive while Key and Clip are set, so the registration in OnEnable sees both
            // once the object is activated.
            target.SetActive(false);
            var mo = target.AddComponent<MusicObject>();
            mo.Key = key;
            mo.Clip = _clip;
            target.SetActive(true);

            onLoaded?.Invoke(mo);
        }
    }
}
