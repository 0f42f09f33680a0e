/*
 * Meets the BaseInputManager contract with neutral results: no axis movement, no button presses,
 * no menu navigation and no double tap, with direction outputs set to -1.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
    public class SwitchInputManager : BaseInputManager
    {
        /// <summary>
        /// Not assigned anywhere in this class, so InSingleJoyconMode reports false.
        /// </summary>
        private bool _inSingleJoyconMode = false;

        public bool InSingleJoyconMode { get => _inSingleJoyconMode; }

        public override bool CheckForAnyInput()
        {
            return false;
        }

        /// <summary>
        /// An auto-property here; the flag changes no returned value, since every axis reads 0.
        /// </summary>
        public override bool InvertXAxis { get; set; }

        public override float GetHorizontal()
        {
            return 0f;
        }

        public override float GetHorizontalRaw()
        {
            return 0f;
        }

        public override float GetVertical()
        {
            return 0f;
        }

        public override float GetVerticalRaw()
        {
            return 0f;
        }

        public override bool GetDirectionalDoubleTap(out int direction)
        {
            direction = -1;

            return false;
        }

        public override void SetInteractDelay(int frames)
        {
            return;
        }

        public override bool GetInteractDown()
        {
            return false;
        }

        public override bool GetMenuNav(out int direction)
        {
            direction = -1;

            return false;
        }

        public override bool GetBackButtonDown()
        {
            return false;
        }

        public override bool GetStartButtonDown()
        {
            return false;
        }
    }
}
