/*
 * Drives two UI buttons with simulated pointer events and counts each UnityEvent in a slot of a
 * shared int array. The counts pin down which events fire, and how often, for clicks, holds,
 * pointer exits and deactivation.
 */
using Norvonor.UI;
using Norvonor.UI.Holdable;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class PointerButtonTests : MenuWorld
    {
        /// <summary>
        /// The listener increments counts[slot], so several events can share one array that the
        /// test compares as a whole.
        /// </summary>
        private static UnityEvent Count(int[] counts, int slot)
        {
            var onEvent = new UnityEvent();
            onEvent.AddListener(() => counts[slot]++);
            return onEvent;
        }

        [Fact]
        public void AHoldableButtonFiresEachFrameWhileHeld()
        {
            Boot();
            var fired = new int[1];
            var button = Ui<HoldableButton>("Hold", null, ("OnButtonAction", Count(fired, 0))).gameObject;

            UnityHost.PointerDown(button);
            Frames(4);
            UnityHost.PointerUp(button);
            Frames(3);
            // Four held frames give five fires, and the three frames after release add none.
            Assert.Equal(5, fired[0]);
            UnityHost.PointerDown(button);
            // Leaving the button while pressed ends the hold like a release, so only one more fire
            // is counted, for 6 in all.
            UnityHost.PointerExit(button);
            Frames(3);
            Assert.Equal(6, fired[0]);
        }

        [Fact]
        public void AClickAndHoldButtonTellsAClickFromAHold()
        {
            Boot();
            var counts = new int[4];
            var button = Ui<ClickAndHoldButton>("ClickHold", null, ("OnClickBegin", Count(counts, 0)), ("OnButtonClick", Count(counts, 1)),
                ("OnButtonHold", Count(counts, 2)), ("OnButtonHoldRelease", Count(counts, 3))).gameObject;

            UnityHost.Click(button);
            Frames(2);
            // A quick click counts as click begin and click, with no hold and no hold release.
            Assert.Equal(new[] { 1, 1, 0, 0 }, counts);
            UnityHost.PointerDown(button);
            Run(0.5f);
            UnityHost.PointerExit(button);
            Frames(2);
            Assert.Equal(new[] { 2, 1 }, counts[..2]);
            // Half a second held fires the hold event once per frame. The range allows for frame
            // timing, and leaving the button ends the hold with one hold release.
            Assert.InRange(counts[2], 15, 19);
            Assert.Equal(1, counts[3]);
            UnityHost.PointerDown(button);
            Run(0.5f);
            // Deactivating a held button sends the hold release at once, with no frame stepped.
            button.SetActive(false);
            Assert.Equal(2, counts[3]);
            button.SetActive(true);
            UnityHost.Click(button);
            Frames(2);
            // After reactivation a click counts again, bringing click begin to 4 and click to 2.
            Assert.Equal(new[] { 4, 2 }, counts[..2]);
        }
    }
}
