/*
 * Tracks open scenes by name and drives additive scene loading through two channels. LoadScenes is
 * the main path: it notifies d_OnSceneChangeRequested, halts sub-scene work, unloads active scenes
 * that are not wanted, loads the requested ones additively, and waits until Unity's sceneLoaded
 * and sceneUnloaded events empty the main queues before calling back. QueueSubForLoad and
 * QueueSubForUnload feed a separate coroutine that handles one unload and one load per pass. Init
 * must run before anything else, because it creates the lists and subscribes to the scene events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norvonor.Promises;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Norvonor.SceneControl
{
    /// <summary>
    /// The Scene Controller Handles the loading of scenes,
    /// the availability of scene load info, and the load status of scenes
    /// </summary>
    public class SceneController: MonoBehaviour
    {
        /// <summary>
        /// The order matters: entry 0 is treated as the base scene, which the main path never
        /// unloads.
        /// </summary>
        private List<string>     _activeScenes;
        private List<string>     _mainLoadQueue;
        private List<string>     _mainUnloadQueue;
        private List<string>     _subLoadQueue;
        private List<string>     _subUnloadQueue;
        private bool             _killSubSceneLoadCoroutineFlag;
        private Coroutine        _subSceneLoadCoroutine;
        public  Action<string>   d_OnSceneLoaded;
        public  Action<string[]> d_OnSceneChangeRequested;
        private Action           d_OnScenesLoadedCallback;

        /// <summary>
        /// Seeds _activeScenes with the scenes open at this moment, in SceneManager order.
        /// </summary>
        public void Init()
        {
            _activeScenes    = new List<string>();
            _mainLoadQueue   = new List<string>();
            _mainUnloadQueue = new List<string>();
            _subLoadQueue    = new List<string>();
            _subUnloadQueue  = new List<string>();

            int sceneCount = SceneManager.sceneCount;
            for (int i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                string sceneName = scene.name;
                _activeScenes.Add(sceneName);
            }

            SceneManager.sceneLoaded += e_OnSceneLoad;
            SceneManager.sceneUnloaded += e_OnSceneUnload;
        }

        /// <summary>
        /// Returns a copy of the input minus every scene currently valid in SceneManager, with
        /// duplicates removed together. For example, ["A","B","A"] with A open gives ["B"].
        /// </summary>
        public List<string> GetUnloadedScenes(List<string> p_scenes)
        {
            var unloaded = new List<string>(p_scenes);
            int sceneCount = SceneManager.sceneCount;
            for (int i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.IsValid())
                {
                    if (unloaded.Contains(scene.name))
                    {
                        unloaded.RemoveAll(p_s => string.Equals(scene.name, p_s));
                    }
                }
            }

            return unloaded;
        }

        /// <summary>
        /// This only clears the main load queue. d_OnSceneLoaded fires for every scene load,
        /// including sub-scene loads.
        /// </summary>
        private void e_OnSceneLoad(Scene p_scene, LoadSceneMode p_mode)
        {
            if (_mainLoadQueue.Contains(p_scene.name))
            {
                _mainLoadQueue.Remove(p_scene.name);
            }

            d_OnSceneLoaded?.Invoke(p_scene.name);
        }

        private void e_OnSceneUnload(Scene p_scene)
        {
            if (_mainUnloadQueue.Contains(p_scene.name))
            {
                _mainUnloadQueue.Remove(p_scene.name);
            }
        }
        
        /// <summary>
        /// The promise is fulfilled after the scenes load and is never broken.
        /// </summary>
        public Promise LoadScenes(string[] scenes, bool clearScenes)
        {
            Promise promise = new Promise();
            
            LoadScenes(scenes, clearScenes, (() =>
            {
                promise.Fulfill();
            }));

            return promise;
        }
        
        public void LoadScenes(string[] p_scenes, bool p_clearScenes = false, Action p_onScenesLoadedCallback = null)
        {
            // Listeners hear about the request before any unloading starts.
            OnSceneChangeRequested(p_scenes);
            StartCoroutine(c_LoadScenes(p_scenes, p_clearScenes, p_onScenesLoadedCallback));
        }

        private IEnumerator c_LoadScenes(string[] p_scenes, bool p_clearScenes = false
            , Action p_onScenesLoadedCallback = null)
        {
            // Verify if the sub unload/load coroutine is active
            if (_subSceneLoadCoroutine != null)
            {
                // Clear the sub scene load/unload queue
                _killSubSceneLoadCoroutineFlag = true;
                // Waits until the sub coroutine sees the flag and resets it. It checks only at the
                // end of a pass, so this can wait for one unload and one load to finish.
                while (_killSubSceneLoadCoroutineFlag)
                {
                    yield return 0;
                }

                _subLoadQueue.Clear();
                _subUnloadQueue.Clear();
            }
            
            var scenesToLoad = new List<string>(p_scenes);
            // First - unload the currently active scenes
            var unloadScenes = _activeScenes.ToArray();
            // Skip the base scene
            for (int i = 1; i < unloadScenes.Length; i++)
            {
                string scene = unloadScenes[i];
                // The loop starts at index 1, so the base scene always stays. With clearScenes,
                // every other active scene is unloaded. Example: active [Base, A, B], request [B,
                // C], clearScenes false gives unload A, keep B, load C.
                if (p_clearScenes || !scenesToLoad.Contains(scene))
                {
                    SceneManager.UnloadSceneAsync(scene);
                    _mainUnloadQueue.Add(scene);
                    _activeScenes.Remove(scene);
                }
            }


            // This exits only when every queued name has come back through e_OnSceneUnload.
            while (_mainUnloadQueue.Count > 0)
            {
                yield return 0;
            }
            
            // Then - load scenes
            foreach (string scene in scenesToLoad)
            {
                // Scenes kept from before are not reloaded. New ones are marked active right away,
                // before loading finishes.
                if (!_activeScenes.Contains(scene))
                {
                    SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
                    _mainLoadQueue.Add(scene);
                    _activeScenes.Add(scene);
                }
            }

            while (_mainLoadQueue.Count > 0)
            {
                yield return 0;
            }

            // The per-call callback runs before the shared subscribers.
            p_onScenesLoadedCallback?.Invoke();
            OnScenesLoaded();
        }

        public void QueueSubForLoad(string[] p_scenes)
        {
            Debug.Log("Queue Sub For Load!");
            foreach (string scene in p_scenes)
            {
                // Already active scenes are skipped. Requeueing a scene cancels its pending
                // unload, and no scene is queued twice.
                if (!_activeScenes.Contains(scene))
                {
                    if (_subUnloadQueue.Contains(scene))
                    {
                        _subUnloadQueue.Remove(scene);
                    }

                    if (!_subLoadQueue.Contains(scene))
                    {
                        _subLoadQueue.Add(scene);
                    }
                }
            }

            RefreshSubLoadUnloadQueue();
        }

        public void QueueSubForUnload(string[] p_scenes)
        {
            foreach (string scene in p_scenes)
            {
                // Unload requests are accepted even for inactive scenes, and the coroutine skips
                // the actual unload if the scene is not loaded.
                if (_subLoadQueue.Contains(scene))
                {
                    _subLoadQueue.Remove(scene);
                }

                if (!_subUnloadQueue.Contains(scene))
                {
                    _subUnloadQueue.Add(scene);
                }
            }

            RefreshSubLoadUnloadQueue();
        }

        private void RefreshSubLoadUnloadQueue()
        {
            // Only one sub coroutine runs, and later requests simply extend the lists it is
            // draining.
            if (_subSceneLoadCoroutine == null)
            {
                _subSceneLoadCoroutine = StartCoroutine(C_SubLoadUnloadQueue());
            }
        }

        private IEnumerator C_SubLoadUnloadQueue()
        {
            while (_subLoadQueue.Count > 0 || _subUnloadQueue.Count > 0)
            {
                string sceneToEffect;
                // Each pass takes the oldest unload, then the oldest load, so an unload and a load
                // can happen in the same pass.
                if (_subUnloadQueue.Count > 0)
                {
                    sceneToEffect = _subUnloadQueue[0];
                    // A scene that is not loaded is only removed from the bookkeeping.
                    if (SceneManager.GetSceneByName(sceneToEffect).isLoaded)
                    {
                        yield return SceneManager.UnloadSceneAsync(sceneToEffect);
                    }

                    _subUnloadQueue.Remove(sceneToEffect);
                    _activeScenes.Remove(sceneToEffect);
                }

                if (_subLoadQueue.Count > 0)
                {
                    sceneToEffect = _subLoadQueue[0];
                    yield return SceneManager.LoadSceneAsync(sceneToEffect, LoadSceneMode.Additive);
                    _subLoadQueue.Remove(sceneToEffect);
                    _activeScenes.Add(sceneToEffect);
                }

                // There is an extra frame between passes, and the kill flag is checked only here,
                // after the pass's own work.
                yield return 0;
                
                if (_killSubSceneLoadCoroutineFlag)
                {
                    _killSubSceneLoadCoroutineFlag = false;
                    break;
                }
            }

            // Clearing the handle lets RefreshSubLoadUnloadQueue start a fresh coroutine and tells
            // c_LoadScenes that none is running.
            _subSceneLoadCoroutine = null;
        }

        private void OnSceneChangeRequested(string[] p_requestedScenes)
        {
            d_OnSceneChangeRequested?.Invoke(p_requestedScenes);
        }
        
        /// <summary>
        /// Subscribers stay attached and run after every main load completes.
        /// </summary>
        public void SubscribeToOnScenesLoaded(Action p_OnScenesLoadedCallback)
        {
            d_OnScenesLoadedCallback += p_OnScenesLoadedCallback;
        }

        private void OnScenesLoaded()
        {
            d_OnScenesLoadedCallback?.Invoke();
        }
    }
}
