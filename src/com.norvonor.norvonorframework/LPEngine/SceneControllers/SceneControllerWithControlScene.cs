/*
 * Keeps a control scene loaded in single mode and layers every other scene additively on top,
 * tracking their names in _activeScenes. Load and unload requests start at once. Each pending name
 * sits in a queue until its async operation completes, and one coroutine per direction polls until
 * that queue is empty, then fires and clears all callbacks gathered since. LoadScenes replaces
 * everything: it reloads the control scene alone, then loads the main and sub scenes additively.
 * Staggered loading runs separately at low background priority, one scene at a time, and uses
 * neither the queues nor the queued callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvonor.LPEngine.SceneControllers
{
    public class SceneControllerWithControlScene : BaseSceneController
    {
        [SerializeField] private string _controlSceneName;

        private Action _onAllScenesLoadedQueueCleared;
        private Action _onAllScenesUnloadedQueueCleared;

        /// <summary>
        /// Scenes treated as loaded. Loads skip names already in the list, and unloads act only on
        /// names in it.
        /// </summary>
        private List<string> _activeScenes = new List<string>();

        private List<string> _unloadQueue = new List<string>();
        private List<string> _loadQueue = new List<string>();

        private Coroutine _loadSceneCoroutine;
        private Coroutine _unloadSceneCoroutine;
        private bool _isLoadingStaggered;
        private float _mostRecentSceneLoadStart;

        public override Action<string> OnMainSceneChange { get; set; }

        public override void Init(Action onInitComplete)
        {
            // Records every scene open at startup so it can be restored or tracked.
            int numScenes = SceneManager.sceneCount;
            List<string> subScenes = new List<string>();
            for (int i = 0; i < numScenes; i++)
            {
                Scene loadedScene = SceneManager.GetSceneAt(i);
                subScenes.Add(loadedScene.name);
            }

            Scene controlScene = SceneManager.GetSceneByName(_controlSceneName);
            // When the control scene is not open, LoadScene replaces everything with it, and the
            // scenes that were open are then reloaded additively, with onInitComplete fired when
            // that queue drains.
            if (!controlScene.isLoaded)
            {
                SceneManager.LoadScene(_controlSceneName);
                LoadSubScenes(subScenes.ToArray(), onInitComplete);
            }
            else
            {
                // When the control scene is already open, the current scenes are recorded as
                // active and the callback is put off by one frame.
                _activeScenes.AddRange(subScenes);
                StartCoroutine(C_InitComplete(onInitComplete));
            }
        }

        private IEnumerator C_InitComplete(Action onInitComplete)
        {
            // wait a frame so GameManager finishes initializing its managers first
            yield return null;
            onInitComplete?.Invoke();
        }

        public override void LoadScenes(string mainScene, string[] subScenes, Action onAllScenesLoaded = null)
        {
            List<string> scenesToLoad = new List<string>();
            scenesToLoad.Add(mainScene);
            scenesToLoad.AddRange(subScenes);
            LoadSubScenes(scenesToLoad.ToArray(), onAllScenesLoaded, true);
        }

        public override void LoadSubScenes(string[] scenesToLoad, Action onAllScenesLoaded = null,
            bool clearActiveSubscenes = false)
        {
            if (clearActiveSubscenes)
            {
                // Single-mode LoadScene unloads every other scene, so the tracking list is emptied
                // to match.
                SceneManager.LoadScene(_controlSceneName);
                _activeScenes.Clear();
            }

            // Callbacks build up as a multicast delegate, so this one fires only when the whole
            // load queue drains, including scenes requested by other calls.
            _onAllScenesLoadedQueueCleared += onAllScenesLoaded;
            foreach (var sceneName in scenesToLoad)
            {
                if (_activeScenes.Contains(sceneName))
                {
                    continue;
                }
                
                AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                // Unity returns null for a scene it cannot load, and that name is skipped without
                // being queued.
                if (asyncOperation == null)
                {
                    continue;
                }
                _loadQueue.Add(sceneName);
                // Completion moves the name from the queue into _activeScenes, which is what lets
                // C_LoadQueue finish.
                asyncOperation.completed += ao =>
                {
                    _activeScenes.Add(sceneName);
                    _loadQueue.Remove(sceneName);
                };
            }

            // Only one queue coroutine runs at a time. If nothing was queued, it completes inside
            // StartCoroutine, so the callbacks run before this method returns.
            if (_loadSceneCoroutine == null)
            {
                _loadSceneCoroutine = StartCoroutine(C_LoadQueue());
            }
        }

        public override void UnloadSubscenes(string[] scenesToUnload, Action onAllScenesUnloaded = null)
        {
            // Like loading, the callback waits for the whole unload queue to drain.
            _onAllScenesUnloadedQueueCleared += onAllScenesUnloaded;
            foreach (var sceneName in scenesToUnload)
            {
                if(!_activeScenes.Contains(sceneName))
                {
                    continue;
                }
                
                
                AsyncOperation asyncOperation = SceneManager.UnloadSceneAsync(sceneName);
                if (asyncOperation == null)
                {
                    continue;
                }
                _unloadQueue.Add(sceneName);
                asyncOperation.completed += ao =>
                {
                    _activeScenes.Remove(sceneName);
                    _unloadQueue.Remove(sceneName);
                };
            }

            if (_unloadSceneCoroutine == null)
            {
                _unloadSceneCoroutine = StartCoroutine(C_UnloadQueue());
            }
        }

        public override void LoadSubScenesStaggered(string[] scenesToLoad, float staggerTime = 0.0f, Action onAllScenesLoaded = null)
        {
            StartCoroutine(C_LoadSubScenesStaggered(scenesToLoad, staggerTime, onAllScenesLoaded));
        }

        /// <summary>
        /// Waits for any earlier staggered batch to finish, so batches run one after another.
        /// </summary>
        private IEnumerator C_LoadSubScenesStaggered(string[] scenesToLoad, float staggerTime, Action onAllScenesLoaded = null)
        {
            while (_isLoadingStaggered) yield return null;
            _isLoadingStaggered = true;
            // The current priority is saved and put back once every scene has loaded.
            ThreadPriority loadingPriority = Application.backgroundLoadingPriority;
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            foreach (var scene in scenesToLoad)
            {
                if (_activeScenes.Contains(scene)) continue;
                
                var operation = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
                if (operation == null) continue;
                
                while(!operation.isDone) yield return null;
                _activeScenes.Add(scene);

                // The pause also follows the last scene, so the callback comes staggerTime after
                // it loads.
                yield return new WaitForSeconds(staggerTime);
            }

            Application.backgroundLoadingPriority = loadingPriority;
            onAllScenesLoaded?.Invoke();
            _isLoadingStaggered = false;
        }
        
        

        private IEnumerator C_LoadQueue()
        {
            while (_loadQueue.Count > 0)
            {
                yield return null;
            }

            // Cleared after invoking so each gathered callback fires only once.
            _onAllScenesLoadedQueueCleared?.Invoke();
            _onAllScenesLoadedQueueCleared = null;
            _loadSceneCoroutine = null;
        }

        private IEnumerator C_UnloadQueue()
        {
            while (_unloadQueue.Count > 0)
            {
                yield return null;
            }

            _onAllScenesUnloadedQueueCleared?.Invoke();
            _onAllScenesUnloadedQueueCleared = null;
            _unloadSceneCoroutine = null;
        }
    }
}
