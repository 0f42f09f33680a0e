/*
 * Abstract contract for scene management: initialize with a completion callback, load a main scene
 * with sub scenes, load or unload additive sub scenes, and load sub scenes staggered over time.
 * Completion is reported through the optional Action callbacks.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.SceneControllers
{
    public abstract class BaseSceneController : MonoBehaviour
    {
        public abstract Action<string> OnMainSceneChange { get; set; }
        public abstract void Init(Action onInitComplete);
        public abstract void LoadScenes(string mainScene, string[] subScenes, Action onAllScenesLoaded = null);
        public abstract void LoadSubScenes(string[] scenesToLoad, Action onAllScenesLoaded = null,
            bool clearActiveSubscenes = false);
        public abstract void UnloadSubscenes(string[] scenesToUnload, Action onAllScenesUnloaded = null);
        public abstract void LoadSubScenesStaggered(string[] scenesToLoad, float staggerTime = 0f, Action onAllScenesLoaded = null);
    }
}
