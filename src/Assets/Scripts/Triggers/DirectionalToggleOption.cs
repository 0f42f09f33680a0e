/*
 * Serializable entry pairing an angle range in degrees with a GameObject shown while a direction
 * falls inside it.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    [System.Serializable]
    public class DirectionalToggleOption
    {
        [SerializeField]
        private float _minAngle;

        [SerializeField]
        private float _maxAngle;

        [SerializeField]
        private GameObject _display;

        public float MinAngle { get { return _minAngle; } }
        public float MaxAngle { get { return _maxAngle; } }
        public GameObject Display { get { return _display; } set { _display = value; } }

        public Vector2 Values
        {
            get {  return new Vector2(_minAngle, _maxAngle); }
            set
            {
                _minAngle = value.x;
                _maxAngle = value.y;

                // Only out-of-range bounds are shifted by 360, so (-400, 800) is stored as (-40,
                // 440); values already in range are kept as given.
                while (_minAngle < -360) { _minAngle += 360; }
                while (_maxAngle > 720) { _maxAngle -= 360; }
            }
        }

        /// <summary>
        /// Returns whether a display was present to switch, so an empty entry can be told apart
        /// from a real one.
        /// </summary>
        public bool SetActive(bool isActive)
        {
            if(Display != null)
            {
                Display.SetActive(isActive);
                return true;
            }

            return false;
        }
    }
}
