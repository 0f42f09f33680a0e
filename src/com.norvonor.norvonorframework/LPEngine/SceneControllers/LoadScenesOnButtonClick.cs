/*
 * Ties a Button click to loading a main scene plus sub scenes through GameManager.SCENE.
 * OnSceneLoadStart fires before the request, and OnSceneLoadEnd fires from the loader's completion
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Norvonor.LPEngine.SceneControllers
{
    [RequireComponent(typeof(Button))]
    public class LoadScenesOnButtonClick : MonoBehaviour
    {
        [SerializeField] private string MainSceneToLoad;
        [SerializeField] private string[] SubScenesToLoad;

        [SerializeField] private UnityEvent OnSceneLoadStart;
        [SerializeField] private UnityEvent OnSceneLoadEnd;

        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();

            // If no Button is found, the component removes itself instead of subscribing.
            if (_button == null)
            {
                Destroy(this);
                return;
            }

            _button.onClick.AddListener(OnButtonClick);
        }
        
        private void OnButtonClick()
        {
            OnSceneLoadStart?.Invoke();
            GameManager.SCENE.LoadScenes(MainSceneToLoad, SubScenesToLoad, OnScenesLoaded);
        }
        
        void OnScenesLoaded()
        {
            OnSceneLoadEnd?.Invoke();
        }
    }
}
