/*
 * Ambient animation that plays cartwheels on the interact press: the first configured number of
 * tries always fail, and later ones succeed with a probability read from a skill curve over the
 * extra tries. Each cartwheel fires its trigger, blocks other ambient animation and forces forward
 * input for its length, then runs any event registered for that success or failure count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
	public class CartwheelAmbientPlayerAnimationController : WithAmbientPlayerAnimationController
	{
		/// <summary>
		/// Action run after a cartwheel when its type's running count equals AttemptIndex, which
		/// counts from 1 because counts are incremented before the lookup.
		/// </summary>
		[Serializable]
		public class CartwheelEvent
		{
			public enum CartwheelType
			{
				Success,
				Fail
			}
			public CartwheelType Type;
			public int AttemptIndex;
			public BaseAction EventAction;
		}

		[Header("Failed Cartwheel")]
		[SerializeField]
		private string _failTriggerName;

		[SerializeField]
		private float _failAnimationLength = 1f;

		[SerializeField]
		private BaseAction _onFailedCartwheelAction;

		[Header("Successful Cartwheel")]
		[SerializeField]
		private string _successTriggerName;

		[SerializeField]
		private float _successAnimationLength = 1f;

		[SerializeField]
		private BaseAction _onSuccessCartwheelAction;

		[Header("Attempt Determination")]
		[SerializeField]
		private int _minFailures;

		[SerializeField]
		private AnimationCurve _skillCurve = AnimationCurve.Linear(0f, 0f, 10f, 1f);

		[Header("Cartwheel Events")]
		[SerializeField]
		private CartwheelEvent[] _cartwheelEvents;

		private bool _inAnimation;
		public bool InAnimation => _inAnimation;

		private int _failCount;
		private int _successCount;

		private Dictionary<int, CartwheelEvent> _successEvents;
		private Dictionary<int, CartwheelEvent> _failureEvents;

		private void Awake()
		{
			Init();
		}

		private void Init()
		{
			_successEvents = new Dictionary<int, CartwheelEvent>();
			_failureEvents = new Dictionary<int, CartwheelEvent>();
			foreach(var cEvent in _cartwheelEvents)
			{
				// Success is the default; for a duplicate type and index, only the first listed
				// event is kept.
				Dictionary<int, CartwheelEvent> dict = _successEvents;
				switch(cEvent.Type)
				{
					case CartwheelEvent.CartwheelType.Success:
						dict = _successEvents;
						break;
					case CartwheelEvent.CartwheelType.Fail:
						dict = _failureEvents;
						break;
				}

				if (!dict.ContainsKey(cEvent.AttemptIndex))
				{
					dict.Add(cEvent.AttemptIndex, cEvent);
				}
			}
		}

		public override void StateProcessed(PlayerStateObj obj)
		{
			if (_inAnimation)
			{
				// Forcing up input while cartwheeling makes the base turnaround logic keep the
				// figure facing forward.
				obj.InputDirection = Vector2.up;
			}
            base.StateProcessed(obj);
        }

		protected override void PlayAmbientAnimation(PlayerStateObj obj)
		{
			if (!_inAnimation)
			{
				ChooseCartwheel();
			}
		}

		private void ChooseCartwheel()
		{
			if (_failCount < _minFailures)
			{
				DoFailedCartwheel();
				return;
			}
			// E.g. with 3 minimum failures and 2 later attempts made, tryCount 2 evaluates the
			// default curve to 0.2, a 20% success chance.
			var tryCount = ((_failCount + _successCount) - _minFailures);
			var plotValue = _skillCurve.Evaluate(tryCount);
			if (UnityEngine.Random.Range(0f, 1f) < plotValue)
			{
				DoSuccessCartwheel();
			}
			else
			{
				DoFailedCartwheel();
			}
		}

		/// <summary>
		/// The success action runs immediately, before the animation starts and before the count
		/// changes.
		/// </summary>
		private void DoSuccessCartwheel()
		{
			if (_onSuccessCartwheelAction != null)
			{
				_onSuccessCartwheelAction.DoAction();
			}
			_successCount++;
			var cEvent = _successEvents.ContainsKey(_successCount) ? _successEvents[_successCount] : null;
			StartCoroutine(C_DoCartwheel(_successTriggerName, _successAnimationLength, cEvent));
		}

		private void DoFailedCartwheel()
		{
			if (_onFailedCartwheelAction != null)
			{
				_onFailedCartwheelAction.DoAction();
			}
			_failCount++;
			var cEvent = _failureEvents.ContainsKey(_failCount) ? _failureEvents[_failCount] : null;
			StartCoroutine(C_DoCartwheel(_failTriggerName, _failAnimationLength, cEvent));
		}

		private IEnumerator C_DoCartwheel(string triggerName, float animationLength, CartwheelEvent cartwheelEvent)
		{
			// The flag stays true for animationLength seconds, which blocks new cartwheels through
			// both CanPlayAmbientAnimation and PlayAmbientAnimation.
			_inAnimation = true;
			_animator.SetTrigger(triggerName);
			yield return new WaitForSeconds(animationLength);
			cartwheelEvent?.EventAction.DoAction();
			_inAnimation = false;
		}

		protected override bool CanPlayAmbientAnimation()
		{
			return !_inAnimation;
		}
	}
}
