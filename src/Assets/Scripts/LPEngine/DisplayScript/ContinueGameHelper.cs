/*
 * Links chapter selection and the main save to scene state. Scene names map to indices through a
 * requirements JSON that is parsed on first use. The continue-button flag and glowbones setup are
 * written into SceneStateManager. A chapter loads by fading audio, pausing under a named lock and
 * running a transition; its completion callback resets chapter-select state, releases the lock and
 * loads the chapter's sub-scenes. GameManager calls GetSceneIndex, SetContinueGameButtonActive and
 * LoadChapter.
 */
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.UI;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using Norvonor.LPEngine.MVC;

namespace Norvonor.LPEngine
{
    public class ContinueGameHelper : MonoBehaviour
    {
        private const string CONTINUE_BUTTON_KEY = "SHOW_CONTINUE_GAME_BUTTON";
        private const string GLOWBONES_SETUP_KEY = "glowbones_setup";

        [SerializeField]
        private ChapterSelectDataObject _chapterSelectData;

        [SerializeField]
        private TextAsset _sceneRequirementsJson;

        [SerializeField]
        private BaseTransitionArgs _args;

        private SceneRequirementsObject _requirements;

        public int GetSceneIndex(string sceneName)
        {
            if (_requirements == null)
            {
                // The JSON is parsed only once, and Init runs before any lookup; later calls reuse
                // the cached object.
                _requirements = JsonUtility.FromJson<SceneRequirementsObject>(_sceneRequirementsJson.text);
                _requirements.Init();
            }

            return _requirements.GetSceneIndex(sceneName);
        }

        public void SetGlowbonesPosition(int index)
        {
            SceneStateManager.Instance.SetValue(GLOWBONES_SETUP_KEY, index);
        }

        public void SetContinueGameButtonActive(bool isActive)
        {
            SceneStateManager.Instance.SetValue(CONTINUE_BUTTON_KEY, isActive);
        }

        public void LoadChapter(int index)
        {
            var data = _chapterSelectData.Datas.GetSelectionSafe(index);

            GameManager.MUSIC.ClearAllMusic(.5f);
            Sounds.AmbientAudioManager.Instance.ClearAllAmbientAudio(.5f);

            //Pause and do the transition now
            GameManager.GAME.SetPause(true, this.gameObject, BaseViewContext.PAUSE_LOCK);
            // Everything in the final callback runs after the transition, so the pause lock stays
            // held until the sub-scenes are requested.
            GameManager.TransitionManager.RunTransition(_args, true, null, null, () =>
            {
                GameManager.SetComingFromChapterSelect();

                GameManager.GAME.SetPause(false, this.gameObject, BaseViewContext.PAUSE_LOCK);

                GameManager.SCENE.LoadSubScenes(data.ScenesToLoad, null, true);
            });
        }
    }
}
