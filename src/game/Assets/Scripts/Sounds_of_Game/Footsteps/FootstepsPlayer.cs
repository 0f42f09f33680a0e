/*
 * Plays a random footstep clip at a fixed pace while the character controller moves, choosing the
 * surface by raycasting down to the ground layer. A FootstepsCollider on the hit object decides
 * the collection; otherwise the green channel of the hit triangle's vertex color does, and the
 * provider's fallback collection covers anything left unresolved. The audio source is borrowed
 * from BaseSoundManager on enable and released on disable. Its volume follows this component's
 * master level times the ambient master volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Sounds.Footsteps
{
    // Attach this script to the GameObject with the CharacterController component.
    public class FootstepsPlayer : MonoBehaviour
    {
        [SerializeField] private CharacterController _controller;
        /// <summary>
        /// Layer index, turned into a one-bit mask in Init; layer 8 gives mask 256.
        /// </summary>
        [SerializeField] private int _groundTagLayer;

        /// <summary>
        /// Compared with squared speed, so 0.25 means a speed above 0.5.
        /// </summary>
        [SerializeField] private float _stepDeadzone = 0.25f;
        /// <summary>
        /// Seconds between steps, before _stepPaceModifier scales it.
        /// </summary>
        [SerializeField] private float _stepPace = 1f;
        [SerializeField] private float _masterFootstepsVolume = 1f;

        private FootstepsCollection _fallbackFootstepsCollection;
        private FootstepsCollection _activeFootstepsCollection;

        private Dictionary<int, FootstepsCollection> _stepsDict;

        private Transform _controllerTransform;

        private int _layer;

        private float _stepPaceModifier = 1;

        private float _stepTimer;

        private float _masterAmbientAudioVolume = 1;

        private int _activeColorKey;
        /// <summary>
        /// Starts at -1 so the first pick can never count as a repeat.
        /// </summary>
        private int _lastStep = -1;

        private AudioSource _source;
        private int _sourceId;


        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Without a sound manager the component adds its own AudioSource, which OnDisable
        /// destroys. The source is non-spatial and non-looping, so each step plays as a one-shot.
        /// </summary>
        private void InitSource()
        {
            if (BaseSoundManager.Instance != null)
            {
                _source = BaseSoundManager.Instance.GetAudioSource(out _sourceId);
            }
            else
            {
                _source = gameObject.AddComponent<AudioSource>();
            }

            _source.spatialize = false;
            _source.spatialBlend = 0;

            _source.loop = false;
        }

        /// <summary>
        /// A new source is taken on every enable, matching the release on every disable.
        /// </summary>
        private void OnEnable()
        {
            InitSource();

            if (AmbientAudioManager.Instance != null)
                AmbientAudioManager.Instance.SubscribeToOnMasterAmbientVolumeChanged(MasterAmbientVolumeChanged);
        }

        private void OnDisable()
        {
            if (BaseSoundManager.Instance != null)
            {
                BaseSoundManager.Instance.ReleaseAudioSource(_sourceId, 1);
            }
            else
            {
                Destroy(_source);
            }

            if (AmbientAudioManager.Instance != null)
                AmbientAudioManager.Instance.UnsubscribeToOnMasterAmbientVolumeChanged(MasterAmbientVolumeChanged);
        }

        private void MasterAmbientVolumeChanged(float obj)
        {
            _masterAmbientAudioVolume = obj;
        }

        public void SetStepPaceModifier(float modifier)
        {
            _stepPaceModifier = modifier;
        }

        /// <summary>
        /// Without a FootstepsCollectionProvider the component disables itself, since the lookup
        /// table and the fallback both come from it.
        /// </summary>
        private void Init()
        {
            _controllerTransform = _controller.transform;
            _layer = (1 << _groundTagLayer);

            var provider = FootstepsCollectionProvider.Instance;
            if (provider != null)
            {
                _fallbackFootstepsCollection = provider.FallbackCollection;
                _stepsDict = provider.StepDict;
            }
            else
            {
                enabled = false;
            }
        }

        private void Update()
        {
            // The timer advances only while moving and not paused; otherwise the volume drops to
            // 0, silencing any step still sounding. Example: pace 1 with modifier 0.5 plays a step
            // every 0.5 seconds.
            if (_controller.velocity.sqrMagnitude > _stepDeadzone && !GameManager.PAUSE.IsPaused())
            {
                _source.volume = _masterFootstepsVolume * _masterAmbientAudioVolume;
                _stepTimer += Time.deltaTime;

                if (_stepTimer > _stepPace * _stepPaceModifier)
                {
                    ChooseCollection();
                    PlayFootStep();
                    _stepTimer = 0;
                }
            }
            else
            {
                _source.volume = 0;
            }
        }

        /// <summary>
        /// Integer division maps green 0-255 to keys 0-25; green 183 gives 18.
        /// </summary>
        private int GetKeyFromColor(Color32 color)
        {
            return color.g / 10;
        }

        private void ChooseCollection()
        {
            // Cleared first so that any early return leads PlayFootStep to the fallback.
            _activeFootstepsCollection = null;

            // Use a raycast to find out what's below the
            // controller, and then find a FootstepsCollider
            // script or the vertex color of the mesh.
            if (Physics.Raycast(
                _controllerTransform.position + Vector3.up,
                Vector3.down,
                out RaycastHit hit,
                100,
                _layer))
            {
                var footCol = hit.collider.GetComponent<FootstepsCollider>();
                if (footCol != null)
                {
                    var key = (int)footCol.Key;

                    if (_stepsDict.ContainsKey(key))
                    {
                        _activeFootstepsCollection = _stepsDict[key];
                        return;
                    }
                }

                var meshCollider = hit.collider as MeshCollider;
                if (meshCollider == null)
                {
                    return;
                }

                // An unreadable mesh gives no access to its vertex data. Moving it to layer 0
                // takes it out of the ground mask, unless the ground layer is 0, so later raycasts
                // stop hitting it.
                if (!meshCollider.sharedMesh.isReadable)
                {
                    meshCollider.gameObject.layer = 0;
                    return;
                }

                var mesh = meshCollider.sharedMesh;
                // Index of the hit triangle's first corner in the triangle list; only that
                // corner's color is used.
                var vertexIndex = hit.triangleIndex * 3;
                var colors = mesh.colors32;
                var triangles = mesh.triangles;

                // protect out of range collider outside of provided collider volume
                // could be a hit or miss due to negative if they fall away from collider. 
                if (vertexIndex < 0 || vertexIndex >= triangles.Length)
                {
                    return;
                }

                // A mesh without vertex colors has an empty colors array, which the next check
                // rejects.
                var meshIndex = triangles[vertexIndex];

                // just to ensure not accessing a missing vertex color
                if (meshIndex < 0 || meshIndex >= colors.Length)
                {
                    return;
                }

                Color32 hitColor = colors[triangles[vertexIndex]];
                _activeColorKey = GetKeyFromColor(hitColor);

                if (_stepsDict.ContainsKey(_activeColorKey))
                {
                    _activeFootstepsCollection = _stepsDict[_activeColorKey];
                }
            }
        }

        private void PlayFootStep()
        {
            FootstepsCollection collection = _activeFootstepsCollection != null
                ? _activeFootstepsCollection
                : _fallbackFootstepsCollection;

            if (collection == null)
            {
                enabled = false;
                return;
            }

            // The upper bound is exclusive. A repeat of the last clip moves to the next one and
            // wraps around: with 3 clips and a last step of 2, a pick of 2 becomes 0.
            int step = Random.Range(0, collection.Clips.Length);

            if (step == _lastStep)
            {
                step++;

                if (step >= collection.Clips.Length)
                {
                    step = 0;
                }
            }

            _lastStep = step;

            // With an empty Clips array every index is out of range, so nothing plays.
            if (step < 0 || step >= collection.Clips.Length)
            {
                return;
            }

            var clip = collection.Clips[step];
            float volumeModifier = collection.VolumeMod;

            // The collection's scale multiplies the source volume set in Update.
            _source.PlayOneShot(clip, volumeModifier);
        }
    }
}
