/*
 * Drives the global AudioListener volume and moves this object each frame to hear from the player,
 * the camera or a blend of them. Volume is a base level times a master modifier; while a
 * transition coroutine runs it owns the base level, so SetVolume and ChangeVolume only change its
 * goal. Init subscribes to camera-manager, player and game-manager events, so
 * CameraManager.Instance must exist when it runs. The listener sits at the player for ordinary
 * players and at the camera for an EmptyPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvonor.Apartment.Cameras;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Players;

namespace Norvonor.LPEngine.Sounds {
    public class AudioListenerController : BaseAudioListenerController {
        public override float MasterVolumeMod {
            get { return _masterVolumeMod; }
        }

        private float _baseLevel = 1f;
        /// <summary>
        /// Target of a running transition; SetVolume and ChangeVolume write here instead of the
        /// base level while one runs.
        /// </summary>
        private float _goalVolume = 1f;
        private float _masterVolumeMod = 1f;

        /// <summary>
        /// 0 puts the listener at the player and 1 at the camera; only these two values are ever
        /// set.
        /// </summary>
        private float _playerToCameraPlacement;
        private Transform _activeFollowCamera;
        private Transform _activeFollowPlayer;

        private Transform _myTransform;

        private Coroutine _transitionCoroutine;

        private float GetVolumeLevel() {
            return _baseLevel * _masterVolumeMod;
        }

        public override void Init() {
            _myTransform = transform;
            CameraManager.Instance.OnActivePlayerCameraChanged += ActivePlayerCameraChanged;
            BasePlayerAndCameraSingleton.OnBasePlayerChange += BasePlayerChange;

            GameManager.OnGameManagerInitialized += GameManagerInitialized;
        }

        public override void SetMasterVolumeLevel(float level) {
            _masterVolumeMod = level;
            // During a transition the next coroutine step applies the new modifier, so nothing is
            // written here.
            if (_transitionCoroutine == null) {
                AudioListener.volume = GetVolumeLevel();
            }
        }

        public override void SetVolume(float level) {
            _baseLevel = level;
            if (_transitionCoroutine == null) {
                AudioListener.volume = GetVolumeLevel();
            } else {
                _goalVolume = _baseLevel;
            }
        }

        /// <summary>
        /// Adds to the base level clamped to 0–1: from 0.9, +0.3 gives 1; during a transition the
        /// sum starts from the base level at that moment, not the goal.
        /// </summary>
        public override void ChangeVolume(float amount) {
            float goal = _baseLevel;
            goal += amount;
            goal = Mathf.Clamp01(goal);

            if(_transitionCoroutine == null) {
                _baseLevel = goal;
                AudioListener.volume = GetVolumeLevel();
            } else {
                _goalVolume = goal;
            }
        }

        /// <summary>
        /// Any running transition is stopped, and the new one starts from the current base level.
        /// </summary>
        public override void TransitionVolume(float goalVolume, float duration) {
            _goalVolume = goalVolume;
            if(_transitionCoroutine != null) {
                StopCoroutine(_transitionCoroutine);
            }
            _transitionCoroutine = StartCoroutine(C_TransitionVolume(duration));
        }
        private IEnumerator C_TransitionVolume(float duration) {
            float timer = 0f;
            float originalVolume = _baseLevel;

            while (timer < duration) {
                timer += Time.deltaTime;

                // From 0.2 to 1 over 2 s, after 0.5 s the base level is 0.4 and the listener gets
                // 0.4 times the master modifier.
                float t = timer / duration;
                float result = Mathf.Lerp(originalVolume, _goalVolume, t);
                _baseLevel = result;
                AudioListener.volume = GetVolumeLevel();

                yield return 0;
            }

            // Setting the goal exactly covers the last frame pushing t past 1 and a zero duration,
            // where the loop never runs.
            _baseLevel = _goalVolume;
            AudioListener.volume = GetVolumeLevel();
            _transitionCoroutine = null;
        }

        private void GameManagerInitialized() {
            AudioListener.volume = GetVolumeLevel();
        }

        private void ActivePlayerCameraChanged(ActiveCameraChangedArgs obj) {
            // A null camera leaves the previous camera in place.
            if(obj != null && obj.NewActiveCamera != null) {
                _activeFollowCamera = obj.NewActiveCamera.transform;
            }
        }

        private void BasePlayerChange(BasePlayerAndCameraSingleton obj) {
            if(obj != null && obj.Player != null) {
                // An EmptyPlayer puts the listener at the camera; any other player puts it at the
                // player.
                if(obj.Player is EmptyPlayer) {
                    _playerToCameraPlacement = 1f;
                } else {
                    _playerToCameraPlacement = 0f;
                }
                _activeFollowPlayer = obj.Player.transform;

            } else {
                _activeFollowPlayer = null;
            }

        }

        private void Update() {
            UpdateListener();
        }

        /// <summary>
        /// When only one of camera and player is known, its pose is used for both, and with neither
        /// the listener stays where it is.
        /// </summary>
        private void UpdateListener() {
            bool noCamera = _activeFollowCamera == null;
            bool noPlayer = _activeFollowPlayer == null;

            Vector3 camPos = _myTransform.position;
            Vector3 playerPos = _myTransform.position;

            Quaternion camRot = _myTransform.rotation;
            Quaternion playerRot = _myTransform.rotation;

            if (!noCamera) {
                camPos = _activeFollowCamera.position;
                camRot = _activeFollowCamera.rotation;

                if (noPlayer) {
                    playerPos = _activeFollowCamera.position;
                    playerRot = _activeFollowCamera.rotation;
                }
            }

            if (!noPlayer) {
                playerPos = _activeFollowPlayer.position;
                playerRot = _activeFollowPlayer.rotation;

                if (noCamera) {
                    camPos = _activeFollowPlayer.position;
                    camRot = _activeFollowPlayer.rotation;
                }
            }

            // With placement 0 or 1 these Lerps pick the player or camera pose outright.
            Vector3 newPos = Vector3.Lerp(playerPos, camPos, _playerToCameraPlacement);
            Quaternion newRot = Quaternion.Lerp(playerRot, camRot, _playerToCameraPlacement);

            _myTransform.position = newPos;
            _myTransform.rotation = newRot;
        }
    }
}
