/*
 * Seeds missing scene-state values from a JSON requirements asset each time a scene loads. Init
 * parses the asset, calls the requirements object's own Init, and hooks SceneManager.sceneLoaded.
 * On each load the handler walks the earlier requirement sets from highest index to lowest. Each
 * requirement may take a saved value through its loadkey, is parsed by its declared type, and is
 * written to the manager only if no value of that type exists for the key.
 */
using System;
using Norvonor.LPEngine.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvonor.LPEngine.SceneState
{
	public class SceneRequirementVerifier : MonoBehaviour
	{
		[SerializeField] private TextAsset _sceneRequirementsJson;

		private SceneStateManager _manager;
		private SceneRequirementsObject _requirements;
		
		public void Init(SceneStateManager manager)
		{
			_manager = manager;

			_requirements = JsonUtility.FromJson<SceneRequirementsObject>(_sceneRequirementsJson.text);
			
			_requirements.Init();

			SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
		}

		private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			var sceneName = scene.name;

			// Subtracting one skips the index reported for the loaded scene: a reported 3 applies
			// sets 2, 1, then 0. Going downward matters because only missing keys get written, so
			// a higher-indexed set wins over a lower one for the same key and type.
			var sceneIndex = _requirements.GetSceneIndex(sceneName) - 1;
			
			//Set requirements in reverse
			for(var i = sceneIndex; i >= 0; i--)
			{
				if(_requirements.GetRequirements(i, out var requirements))
					FufillRequirements(requirements);
			}
		}

		private void FufillRequirements(SceneRequirements requirements)
		{
			foreach (var requirement in requirements.requirements)
			{
				VerifyData(requirement);
			}
		}

		private void VerifyData(Requirement requirement)
		{
			VerifyData(requirement.key, requirement.type, requirement.value, requirement.loadkey);
		}

		private void VerifyData(string key, string type, string value, string loadkey)
		{
			if (!String.IsNullOrEmpty(loadkey))
			{
				// A non-empty saved value replaces the JSON default, and an empty or null result
				// keeps it.
				var newValue = GameManager.GAME.LoadValue(loadkey);
				
				if (!String.IsNullOrEmpty(newValue))
				{
					value = newValue;
				}
			}
			
			VerifyData(key, type, value);
		}

		private void VerifyData(string key, string type, string value)
		{
			if (key == null)
			{
				Debug.LogWarning("Null Key?");
				return;
			}

			if (value == null)
			{
				Debug.LogFormat("Key: {0} of Type: {1} - is null", key, type);
				return;
			}

			// Unknown type names and values that fail parsing, such as "yes" for bool, are dropped
			// with no log.
			switch (type)
			{
				case "int":
					if (int.TryParse(value, out var intValue))
						VerifyData(key, intValue);
					break;
				case "bool":
					if (bool.TryParse(value, out var boolValue))
						VerifyData(key, boolValue);
					break;
				case "string":
					VerifyData(key, value);
					break;
			}
		}

		private void VerifyData<T>(string key, T value)
		{
			// SetValue also notifies any subscribers to this key and type.
			if(!_manager.HasValue<T>(key))
				_manager.SetValue(key, value);
		}
	}
}
