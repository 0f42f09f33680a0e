/*
 * Serializable entry pairing an angle range in degrees with the action to run when a direction
 * falls inside it.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
	[System.Serializable]
	public class DirectionalActionOption
	{
		[SerializeField]
        private float _minAngle;

        [SerializeField]
        private float _maxAngle;

        [SerializeField]
        private BaseAction _action;

        public float MinAngle { get { return _minAngle; } }
        public float MaxAngle { get { return _maxAngle; } }
        public BaseAction BaseAction { get { return _action; } set { _action = value; } }

        public Vector2 Values
        {
            get {  return new Vector2(_minAngle, _maxAngle); }
            set
            {
                _minAngle = value.x;
                _maxAngle = value.y;

                // The setter only shifts out-of-range bounds by 360: a minimum below -360 and a
                // maximum above 720 are wrapped, so (-400, 800) is stored as (-40, 440).
                while (_minAngle < -360) { _minAngle += 360; }
                while (_maxAngle > 720) { _maxAngle -= 360; }
            }
        }
	}
}
