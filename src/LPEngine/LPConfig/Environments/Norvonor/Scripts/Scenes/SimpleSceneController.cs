/*
 * Tracks and changes Unity's loaded scenes: one main scene loaded in single mode plus additive
 * sub-scenes. Each request writes the wanted scenes into queue fields and starts a coroutine that
 * issues the loads or unloads. The coroutine then waits until the sceneLoaded and sceneUnloaded
 * handlers have moved each name between the queue and active lists, and only then runs the
 * caller's callback. Only one coroutine handle is stored; most requests still start while one is
 * running and just log a warning, but the staggered load refuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norvonor.Promises;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvonor.LPEngine.SceneControllers
{
	public class SimpleSceneController : BaseSceneController
	{
		private string _activeMainScene;
		private string _queuedMainScene;

		private List<string> _activeSubScenes = new List<string>();
		private List<string> _queuedSubScenes = new List<string>();
		private List<string> _queuedUnloadSubScenes = new List<string>();
		private Coroutine _sceneLoadingCoroutine;

		private Action<string> _onMainSceneChange;
		public override Action<string> OnMainSceneChange { get { return _onMainSceneChange; } set { _onMainSceneChange = value; } }

		public override void Init(Action onInitComplete)
		{
			SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
			SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;

			// Seeds the active lists from the scenes already open, treating the active scene as
			// main and every other loaded scene as a sub-scene.
			RefreshActiveScenes();
			StartCoroutine(C_InitComplete(onInitComplete));
		}

		private IEnumerator C_InitComplete(Action onInitComplete)
		{
			// wait a frame so GameManager finishes initializing its managers first
			yield return null;
			onInitComplete?.Invoke();
		}

		private void RefreshActiveScenes()
		{
			_activeMainScene = SceneManager.GetActiveScene().name;

			_activeSubScenes.Clear();
			var sceneCount = SceneManager.sceneCount;
			for (int i = 0; i < sceneCount; i++)
			{
				var scene = SceneManager.GetSceneAt(i);
				if (scene.name != _activeMainScene)
				{
					_activeSubScenes.Add(scene.name);
				}
			}
		}

		public void LoadMainScene(string mainSceneName, Action onSceneLoaded = null)
		{
			if (_sceneLoadingCoroutine != null)
			{
				Debug.LogWarning("Pushing too many scene load requests in a row.");
			}

			_queuedMainScene = mainSceneName;
			_sceneLoadingCoroutine = StartCoroutine(C_LoadSceneCoroutine(false, onSceneLoaded));
		}

		/// <summary>
		/// Nothing loads until the promise runs its action, and the promise is fulfilled from the
		/// load callback.
		/// </summary>
		public DelayedPromise LoadMainScene(string mainSceneName)
		{
			var promise = new DelayedPromise();
			promise.SetPromiseAction(
				() =>
				{
					LoadMainScene(mainSceneName, () => { promise.Fulfill(); });
				});
			return promise;
		}

		public override void LoadScenes(string mainScene, string[] subScenes, Action onAllScenesLoaded = null)
		{
			if (_sceneLoadingCoroutine != null)
			{
				Debug.LogWarning("Pushing too many scene load requests in a row.");
			}

			_queuedMainScene = mainScene;
			// Replaces any pending sub-scene queue rather than adding to it.
			_queuedSubScenes = new List<string>(subScenes);
			_sceneLoadingCoroutine = StartCoroutine(C_LoadSceneCoroutine(false, onAllScenesLoaded));
		}

		public DelayedPromise LoadScenes(string mainScene, string[] subScenes)
		{
			var promise = new DelayedPromise();
			promise.SetPromiseAction(
				() =>
				{
					LoadScenes(mainScene, subScenes, () => { promise.Fulfill(); });
				});
			return promise;
		}

		public override void LoadSubScenes(string[] scenesToLoad, System.Action onAllScenesLoaded = null, bool clearActiveSubscenes = false)
		{
			if (_sceneLoadingCoroutine != null)
			{
				Debug.LogWarning("Pushing too many scene load requests in a row.");
			}

			_queuedSubScenes = new List<string>(scenesToLoad);
			_sceneLoadingCoroutine = StartCoroutine(C_LoadSceneCoroutine(clearActiveSubscenes, onAllScenesLoaded));
		}

		public override void UnloadSubscenes(string[] scenesToUnload, System.Action onAllScenesUnloaded = null)
		{
			if (_sceneLoadingCoroutine != null)
			{
				Debug.LogWarning("Pushing too many scene load requests in a row.");
			}

			// Unlike the load requests, unload names are appended to whatever is still queued.
			_queuedUnloadSubScenes.AddRange(scenesToUnload);
			_sceneLoadingCoroutine = StartCoroutine(C_UnloadScenesCoroutine(onAllScenesUnloaded));
		}

		public override void LoadSubScenesStaggered(string[] scenesToLoad, float staggerTime = 0f, Action onAllScenesLoaded = null)
		{
			// Refuses outright while another load is tracked, unlike the other requests, which
			// only warn.
			if (_sceneLoadingCoroutine == null)
			{
				_sceneLoadingCoroutine = StartCoroutine(C_LoadSubScenesStaggered(scenesToLoad, staggerTime, onAllScenesLoaded));
			}
			else
			{
				Debug.LogError("Trying to Load Scenes With Active Loading Coroutine");
			}
		}

		private IEnumerator C_LoadSubScenesStaggered(string[] scenesToLoad, float staggerTime, Action onAllScenesLoaded = null)
		{
			foreach (var scene in scenesToLoad)
			{
				if (!_activeSubScenes.Contains(scene))
				{
					var operation = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
					// A null operation is skipped: the scene is not recorded and no stagger wait
					// follows.
					if (operation != null)
					{
						while (!operation.isDone)
						{
							yield return null;
						}
					}
					else
					{
						continue;
					}
					_activeSubScenes.Add(scene);
					// The stagger pause follows each newly loaded scene, including the last one,
					// before the callback runs.
					yield return new WaitForSeconds(staggerTime);
				}
			}

			onAllScenesLoaded?.Invoke();
			_sceneLoadingCoroutine = null;
		}

		private IEnumerator C_UnloadScenesCoroutine(Action onAllScenesUnloaded = null)
		{
			// Iterates a copy because names that are not active are removed from the queue inside
			// the loop, and the unload handler removes the rest as each unload finishes.
			foreach (var unloadSub in new List<string>(_queuedUnloadSubScenes))
			{
				if (_activeSubScenes.Contains(unloadSub))
				{
					SceneManager.UnloadSceneAsync(unloadSub);
				}
				else
				{
					_queuedUnloadSubScenes.Remove(unloadSub);
				}
			}
			// Completes only when every queued name has been seen by the unload handler or dropped
			// above.
			yield return new WaitUntil(() => _queuedUnloadSubScenes.Count == 0);
			onAllScenesUnloaded?.Invoke();
			_sceneLoadingCoroutine = null;
		}

		private IEnumerator C_LoadSceneCoroutine(bool clearSubScenes, Action onAllScenesLoaded)
		{
			bool shouldClearSubscenes = clearSubScenes;

			if (!string.IsNullOrEmpty(_queuedMainScene) && (_queuedMainScene != _activeMainScene))
			{
				//always hard load the main scene
				SceneManager.LoadScene(_queuedMainScene);
				// A single-mode load replaces every open scene, so the sub-scene list is emptied
				// and no separate unload pass is needed.
				shouldClearSubscenes = false;

				_activeSubScenes.Clear();

				// The load handler sets the active main scene when the queued name finishes
				// loading; until then this waits.
				yield return new WaitUntil(() => (_activeMainScene == _queuedMainScene));
				_onMainSceneChange?.Invoke(_activeMainScene);
			}

			if (shouldClearSubscenes)
			{
				//unload previous subs
				foreach (var sub in _activeSubScenes)
				{
					SceneManager.UnloadSceneAsync(sub);
				}
				// Waits for the unload handler to remove each sub-scene from the active list.
				yield return new WaitUntil(() => _activeSubScenes.Count == 0);
			}

			//load new subs
			foreach (var sub in new List<string>(_queuedSubScenes))
			{
				// Sub-scenes that are already active are dropped from the queue at once; the rest
				// leave it through the load handler.
				if (!_activeSubScenes.Contains(sub))
				{
					SceneManager.LoadSceneAsync(sub, LoadSceneMode.Additive);
				}
				else
				{
					_queuedSubScenes.Remove(sub);
				}
			}
			yield return new WaitUntil(() => _queuedSubScenes.Count == 0);

			onAllScenesLoaded?.Invoke();
			_sceneLoadingCoroutine = null;
		}

		private void SceneManagerOnSceneUnloaded(Scene scene)
		{
			var sceneName = scene.name;
			if (_activeSubScenes.Contains(sceneName))
			{
				_activeSubScenes.Remove(sceneName);
			}

			if (_queuedUnloadSubScenes.Contains(sceneName))
			{
				_queuedUnloadSubScenes.Remove(sceneName);
			}
		}

		private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			var sceneName = scene.name;
			// A load whose name matches the queued main scene marks it active, which releases the
			// wait in the load coroutine.
			if (sceneName == _queuedMainScene)
			{
				_activeMainScene = _queuedMainScene;
			}

			// Only queued names move to the active list, so a sub-scene loaded by other code is
			// not tracked here.
			if (_queuedSubScenes.Contains(sceneName))
			{
				_queuedSubScenes.Remove(sceneName);
				_activeSubScenes.Add(sceneName);
			}
		}
	}
}
