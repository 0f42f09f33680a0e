/*
 * Checks that a ClosestPointOnSplineObject jumps to the spline point nearest its target. A
 * SetTargetAction chains into a TargetSeriesAction whose final action runs after the last target
 * is reached. Positions are checked frame by frame, including targets moved off the line and past
 * its end.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Curves;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class SplineTests : SceneWorld
    {
        [Fact]
        public void ARiderKeepsToTheSplinePointNearestItsTargetAndChainsReachedTargets()
        {
            Boot();
            var spline = Spawn("Spline", go =>
            {
                // The points are local, so in world space the spline runs along x from (0,0,5) to
                // (3,0,5).
                go.transform.position = new Vector3(0f, 0f, 5f);
                Add<BezierSpline>(go, ("_points", new[] { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) }));
            }).GetComponent<BezierSpline>();
            var rider = Spawn("Rider", go => Add<ClosestPointOnSplineObject>(go, ("_spline", spline)));
            var targets = new Transform[3];
            for (var i = 0; i < 3; i++)
            {
                targets[i] = new GameObject("Target" + i).transform;
                // Targets sit at x 0.5, 1.5 and 2.5, raised and set back, so the nearest spline
                // point is at their x on the line.
                targets[i].position = new Vector3(0.5f + i, 2f, 8f);
            }
            var done = Count();
            var series = Action<TargetSeriesAction>(("_iTargetUser", rider), ("_targetSeries", new[] { targets[1], targets[2] }), ("_onFinalTargetReachedAction", done));
            Action<SetTargetAction>(("_iTargetUser", rider), ("_newTarget", targets[0]), ("_onTargetReachedAction", series)).DoAction();
            // The rider moves when the target is set, before any frame runs.
            Near(new Vector3(0.5f, 0f, 5f), rider.transform.position);
            Frames(1);
            Near(new Vector3(1.5f, 0f, 5f), rider.transform.position);
            Frames(1);
            Near(new Vector3(2.5f, 0f, 5f), rider.transform.position);
            Assert.Equal(0, done.Runs);
            Frames(1);
            // The final action runs one frame after the rider reaches the last target.
            Assert.Equal(1, done.Runs);

            targets[2].position = new Vector3(2f, -1f, 1f);
            Frames(1);
            // A target below and in front of the line still maps to its x, here 2.
            Near(new Vector3(2f, 0f, 5f), rider.transform.position);
            targets[2].position = new Vector3(9f, 0f, 5f);
            Frames(1);
            // A target past the end clamps to the end point, and the final action does not run
            // again.
            Near(new Vector3(3f, 0f, 5f), rider.transform.position);
            Assert.Equal(1, done.Runs);
        }
    }
}
