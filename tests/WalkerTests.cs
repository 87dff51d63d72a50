/*
 * Drives SplineWalker and SplineWalkerTest through the stub Engine and checks where they stand and
 * which way they face after given frames. Helpers put each walker on a fresh default spline from
 * (1,0,0) to (4,0,0), or, for pose checks, on a four-unit leg along x at z = 5. Play hands each
 * frame length to Engine.PlayFrame. Components from earlier tests stay in the scene and keep
 * updating, so each test checks only the objects it made.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene and Time.deltaTime are shared, as in the engine, so tests play frames one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WalkerTests
{
    // The default spline runs straight from (1,0,0) to (4,0,0), evenly in time and distance.
    private static SplineWalker NewWalker(SplineWalkerMode mode)
    {
        SplineWalker walker = new GameObject().AddComponent<SplineWalker>();
        walker.spline = new BezierSplineData();
        walker.duration = 1f;
        walker.mode = mode;
        return walker;
    }

    private static SplineWalkerTest NewTester(SplineWalkerMode mode, bool useConstantSpeed)
    {
        BezierSplineTest holder = new GameObject().AddComponent<BezierSplineTest>();
        holder.data = new BezierSplineData();
        holder.data.stepsThreshold = 0.1f;
        SplineWalkerTest tester = new GameObject().AddComponent<SplineWalkerTest>();
        tester.spline = holder;
        tester.duration = 1f;
        tester.useConstantSpeed = useConstantSpeed;
        // At speed 1 the length-3 default spline takes 3 s, against 1 s in time mode.
        tester.constantSpeed = 1f;
        tester.mode = mode;
        return tester;
    }

    // Walks slowly along +x at z = 5, off the origin, facing along the path.
    private static SplineWalkerTest NewPoseTester(bool useConstantSpeed, SplineWalkerTest.UpdateMode updateMode)
    {
        SplineWalkerTest tester = NewTester(SplineWalkerMode.Loop, useConstantSpeed);
        tester.spline.data.UpdateKnots(new List<Vector3> { new Vector3(0, 0, 5), new Vector3(4, 0, 5) });
        // Duration 10 and speed 0.4 both cover the 4-unit leg in 10 s, so the two modes move
        // alike.
        tester.duration = 10f;
        tester.constantSpeed = 0.4f;
        tester.lookForward = true;
        tester.updateMode = updateMode;
        return tester;
    }

    private static void Play(params float[] frames)
    {
        foreach (float frame in frames)
        {
            Engine.PlayFrame(frame);
        }
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 2e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void SplineWalkerWalksOverDurationFacingAlongThePath()
    {
        SplineWalker walker = NewWalker(SplineWalkerMode.Loop);
        walker.lookForward = true;
        // Duration 1 with 0.5 s played gives time 0.5, which on the evenly spaced default is x = 1
        // + 0.5·3 = 2.5.
        Play(0.25f, 0.25f);
        Near(new Vector3(2.5f, 0, 0), walker.transform.position);
        Near(new Vector3(1, 0, 0), walker.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void SplineWalkerEnds()
    {
        SplineWalker once = NewWalker(SplineWalkerMode.Once);
        SplineWalker loop = NewWalker(SplineWalkerMode.Loop);
        SplineWalker pingPong = NewWalker(SplineWalkerMode.PingPong);
        // After 1.25 s, Once stops at x = 4, Loop wraps to time 0.25 (x = 1.75) and PingPong turns
        // back to 0.75 (x = 3.25); one more second takes PingPong to 2.25, time 0.25 on the way
        // out again.
        Play(0.75f, 0.5f);
        Near(new Vector3(4, 0, 0), once.transform.position);
        Near(new Vector3(1.75f, 0, 0), loop.transform.position);
        Near(new Vector3(3.25f, 0, 0), pingPong.transform.position);
        Play(1f);
        Near(new Vector3(1.75f, 0, 0), pingPong.transform.position);
    }

    [Fact]
    public void SplineWalkerAtConstantSpeedMovesAlongTheSpline()
    {
        SplineWalker walker = NewWalker(SplineWalkerMode.Once);
        walker.constantSpeed = true;
        float x = 0f;
        for (int i = 0; i < 3; i++)
        {
            Play(0.01f);
            // Each 0.01 s frame must advance at least 0.01 along x, and the straight spline keeps
            // y and z exactly 0.
            Assert.InRange(walker.transform.position.x, x + 0.01f, 4f);
            Assert.Equal(0f, walker.transform.position.y);
            Assert.Equal(0f, walker.transform.position.z);
            x = walker.transform.position.x;
        }
        // Ping-pong turns back at the end and walks back.
        walker.mode = SplineWalkerMode.PingPong;
        Play(0.01f, 0.01f, 0.01f, 0.01f, 0.01f, 0.01f, 0.01f, 0.01f, 0.01f);
        x = walker.transform.position.x;
        Play(0.01f);
        // A step back that does not pass the start at x = 1 shows the walker has turned.
        Assert.InRange(walker.transform.position.x, 1f, x - 0.01f);
    }

    [Fact]
    public void SplineWalkerTestWalksAtConstantSpeed()
    {
        SplineWalkerTest tester = NewTester(SplineWalkerMode.Once, true);
        // Knots at 0, 1, 3 give uneven legs, yet at speed 1 the 1.5 s played give distance 1.5 and
        // x = 1.5.
        tester.spline.data.UpdateKnots(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(3, 0, 0) });
        tester.spline.data.stepsThreshold = 0.01f;
        Play(0.5f, 0.5f, 0.5f);
        Assert.Equal(1.5f, tester.positionInSpline, 3);
        Near(new Vector3(1.5f, 0, 0), tester.transform.position);
    }

    [Fact]
    public void SplineWalkerTestEnds()
    {
        SplineWalkerTest once = NewTester(SplineWalkerMode.Once, false);
        SplineWalkerTest loop = NewTester(SplineWalkerMode.Loop, false);
        SplineWalkerTest pingPong = NewTester(SplineWalkerMode.PingPong, false);
        SplineWalkerTest loopAtSpeed = NewTester(SplineWalkerMode.Loop, true);
        SplineWalkerTest pingPongAtSpeed = NewTester(SplineWalkerMode.PingPong, true);
        Play(0.75f, 0.5f);
        Near(new Vector3(4, 0, 0), once.transform.position);
        Near(new Vector3(1.75f, 0, 0), loop.transform.position);
        Near(new Vector3(3.25f, 0, 0), pingPong.transform.position);
        Play(1f);
        // Once stays at the end as more time passes.
        Near(new Vector3(4, 0, 0), once.transform.position);
        Near(new Vector3(1.75f, 0, 0), pingPong.transform.position);
        Play(1f);
        // At speed 1 on length 3, the 3.25 s played in all give distance 3.25: Loop wraps to 0.25
        // (x = 1.25) and PingPong turns back to 3 − 0.25 = 2.75 (x = 3.75).
        Assert.Equal(0.25f, loopAtSpeed.positionInSpline, 3);
        Near(new Vector3(1.25f, 0, 0), loopAtSpeed.transform.position);
        Assert.Equal(2.75f, pingPongAtSpeed.positionInSpline, 3);
        Near(new Vector3(3.75f, 0, 0), pingPongAtSpeed.transform.position);
    }

    [Fact]
    public void DirectFacesAlongThePathInBothSpeedModes()
    {
        foreach (bool useConstantSpeed in new[] { false, true })
        {
            SplineWalkerTest tester = NewPoseTester(useConstantSpeed, SplineWalkerTest.UpdateMode.Direct);
            Play(0.1f, 0.1f);
            // The spline lies at z = 5, so Direct places the walker exactly on it.
            Assert.Equal(5f, tester.transform.position.z, 3);
            Near(new Vector3(1, 0, 0), tester.transform.rotation * Vector3.forward);
        }
    }

    [Fact]
    public void DampenedEasesTowardTheTargetInBothSpeedModes()
    {
        foreach (bool useConstantSpeed in new[] { false, true })
        {
            SplineWalkerTest target = NewPoseTester(useConstantSpeed, SplineWalkerTest.UpdateMode.Direct);
            SplineWalkerTest eased = NewPoseTester(useConstantSpeed, SplineWalkerTest.UpdateMode.Dampened);
            Play(0.1f);
            float first = Vector3.Distance(target.transform.position, eased.transform.position);
            // The eased walker starts at the origin, about 5 units from the path at z = 5; one 0.1
            // s frame must close part but not all of that gap.
            Assert.InRange(first, 1f, 4.9f);
            // A paused frame (zero deltaTime) leaves the easing as it was.
            Play(0f, 0.1f);
            // Dot with itself is 1 only for a unit quaternion free of NaN, so the zero-length
            // frame must not break the rotation.
            Assert.Equal(1f, Quaternion.Dot(eased.transform.rotation, eased.transform.rotation), 3);
            Play(0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f);
            // Eight more frames cut the gap below a quarter of the first.
            Assert.InRange(Vector3.Distance(target.transform.position, eased.transform.position), 0f, first / 4f);
        }
    }

    [Fact]
    public void TrailingStaysBehindAndAboveLookingAtTheWalker()
    {
        foreach (bool useConstantSpeed in new[] { false, true })
        {
            SplineWalkerTest walker = NewPoseTester(useConstantSpeed, SplineWalkerTest.UpdateMode.Direct);
            SplineWalkerTest trailer = NewPoseTester(useConstantSpeed, SplineWalkerTest.UpdateMode.Trailing);
            trailer.trailingRotationDamping = 100f;
            trailer.trailingHeightDamping = 5f;
            Play(0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f);
            Vector3 offset = walker.transform.position - trailer.transform.position;
            // The trailer settles 10 units behind along x, level in z and 4.5 to 5 units above,
            // with its forward axis pointing at the walker.
            Assert.Equal(10f, offset.x, 3);
            Assert.InRange(offset.y, -5f, -4.5f);
            Assert.Equal(0f, offset.z, 3);
            Near(offset.normalized, trailer.transform.rotation * Vector3.forward);
        }
    }
}
