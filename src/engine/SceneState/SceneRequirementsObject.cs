/*
 * Maps scene names to requirement lists by each scene's position in all_scenes. Init must run once
 * after the serialized arrays are filled and before any lookup, because it builds the name list
 * and index dictionary that the other methods read. The Requirement strings are only carried here
 * and never interpreted.
 */
using System.Collections.Generic;

namespace Norvonor.LPEngine.SceneState
{
    [System.Serializable]
    public class SceneRequirementsObject
    {
        public string[] all_scenes;
        public SceneRequirements[] scene_requirements;

        private List<string> _allScenes;
        private Dictionary<int, SceneRequirements> _requirementsByIndex;

        /// <summary>
        /// Each requirement entry is keyed by the index of its scene name. The first entry for a
        /// scene wins; later duplicates and names absent from all_scenes are skipped with a
        /// warning.
        /// </summary>
        public void Init()
        {
            _allScenes = new List<string>(all_scenes);

            _requirementsByIndex = new Dictionary<int, SceneRequirements>();

            foreach (var req in scene_requirements)
            {
                var index = GetSceneIndex(req.scene);

                if (index > -1 && !_requirementsByIndex.ContainsKey(index))
                {
                    _requirementsByIndex.Add(index, req);
                }
                else if (index > -1)
                {
                    UnityEngine.Debug.LogWarningFormat(
                        "Duplicate Scene: '{0}' in SceneRequirements",
                        req.scene);
                }
                else
                {
                    UnityEngine.Debug.LogWarningFormat(
                        "Scene: '{0}' not in all scenes",
                        req.scene);
                }
            }
        }

        /// <summary>
        /// Returns false with null requirements for any index that had no valid entry, including
        /// -1.
        /// </summary>
        public bool GetRequirements(int sceneIndex, out SceneRequirements requirements)
        {
            if (_requirementsByIndex.ContainsKey(sceneIndex))
            {
                requirements = _requirementsByIndex[sceneIndex];
                return true;
            }

            requirements = null;
            return false;
        }

        /// <summary>
        /// Returns -1 for a name not in all_scenes; if all_scenes holds a name twice, the first
        /// position is used.
        /// </summary>
        public int GetSceneIndex(string sceneName)
        {
            return _allScenes.IndexOf(sceneName);
        }
    }

    [System.Serializable]
    public class SceneRequirements
    {
        public string scene;
        public Requirement[] requirements;
    }

    [System.Serializable]
    public class Requirement
    {
        public string key;
        public string type;
        public string value;
        public string loadkey;
    }
}
