/*
 * Holds the footstep clips and a volume scale for one surface key.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds.Footsteps
{
    // Class for footsteps by color key. Attach to a GameObject.
    public class FootstepsCollection : MonoBehaviour
    {
        /// <summary>
        /// Values share the integer key space of the green channel divided by 10 in
        /// FootstepsPlayer; for example, green 215 gives 21, Sand.
        /// </summary>
        public enum CollectionKey
        {
            Grass = 25,
            Gravel = 24,
            Dusty = 23,
            Pavement = 22,
            Sand = 21,
            Water = 20,
            Tarp = 19,
            Tile = 18,
            Wood = 17,
            Creek = 16
        }

        [SerializeField] private CollectionKey _key;
        [SerializeField] private AudioClip[] _clips;
        [SerializeField] private float _volumeModifier = 1.0f;

        public int ColorKeyValue => (int)_key;
        public AudioClip[] Clips => _clips;
        public float VolumeMod => _volumeModifier;
    }
}
