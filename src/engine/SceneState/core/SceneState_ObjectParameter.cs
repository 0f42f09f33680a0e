/*
 * Conditions on one scene-state key. The typed subclass reads the key's current value when
 * subscribing, caches every later change, and raises OnParameterUpdated. IsResolved compares the
 * cached value with the configured Value by the subclass's own rule.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
	public abstract class SceneStateObjectParameter : MonoBehaviour, IKeyed
	{
		[KeyedStringDropdown(typeof(SceneStateObjectParameter), typeof(SceneStateActionParameter))]
		[SerializeField] protected string _key;
		
		/// <summary>
		/// BaseSceneStateObject attaches here to evaluate again on each change.
		/// </summary>
		public System.Action OnParameterUpdated;

		public abstract bool IsResolved();

		public abstract void SubscribeToManager(SceneStateManager manager);
		public abstract void UnsubscribeToManager(SceneStateManager manager);
		
		public string Key => _key;
	}

	public abstract class SceneStateObjectParameter<T> : SceneStateObjectParameter
	{
		/// <summary>
		/// Value is the left operand: IsLess means Value &lt; stored value.
		/// </summary>
		public enum Comparisons
		{
			IsEqual,
			IsLess,
			IsGreater,
			IsLessOrEqual,
			IsGreaterOrEqual,
		}
		
		public T Value;
		
		protected T _cachedValue;

		public abstract bool IsResolved(T withValue);
		
		public override bool IsResolved() => IsResolved(_cachedValue);

		public override void SubscribeToManager(SceneStateManager manager)
		{
			// The current value is cached first, so an evaluation before any change uses the state
			// at subscription time.
			_cachedValue = manager.GetValue<T>(_key);
			manager.SubscribeToValue<T>(_key, OnValueChange);
		}

		public override void UnsubscribeToManager(SceneStateManager manager)
		{
			manager.UnsubscribeToValue<T>(_key, OnValueChange);
		}

		private void OnValueChange(T value)
		{
			_cachedValue = value;
			OnParameterUpdated?.Invoke();
		}
	}
}
