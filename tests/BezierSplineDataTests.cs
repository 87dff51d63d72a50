/*
 * Checks BezierSplineData with xUnit against hand-worked splines: straight, whose knots at x = 0,
 * 4, 8 with handles one unit off each knot give points at x = 0, 1, 3, 4, 5, 7, 8, and bent, which
 * turns 90 degrees at (4,0,0). Each test builds its own data, but the box added for the impact
 * test stays in the shared Engine scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BezierSplineDataTests
{
    private static readonly List<Vector3> straight = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(8, 0, 0) };
    private static readonly List<Vector3> bent = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 4, 0) };

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// The default is one Free segment with points at x = 1, 2, 3, 4, and the exact comparison
    /// works because those coordinates are whole numbers.
    /// </summary>
    private static void IsDefault(BezierSplineData data)
    {
        Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) }, data.GetPointPositions());
        Assert.Equal(1, data.segmentCount);
        Assert.Equal(BezierControlPointMode.Free, data.GetControlPointMode(0));
        Assert.Equal(BezierControlPointMode.Free, data.GetControlPointMode(3));
        Assert.False(data.loop);
    }

    [Fact]
    public void KnotsGoInEveryThirdSlotWithDerivedAlignedHandles()
    {
        BezierSplineData data = new BezierSplineData();
        Assert.Equal(3f, data.GetLength(), 2);
        data.loop = true;
        data.UpdateKnots(bent);
        Assert.False(data.loop);
        Assert.Equal(7, data.pointCount);
        Near(new Vector3(0, 0, 0), data.GetPointPosition(0));
        Near(new Vector3(1, 0, 0), data.GetPointPosition(1));
        // Middle handles sit one unit either side of the knot along the line from the previous
        // knot to the next, (h, h, 0) with h = 1/√2; end handles sit one unit from their knot
        // toward its neighbour.
        float h = 1f / System.MathF.Sqrt(2f);
        Near(new Vector3(4 - h, -h, 0), data.GetPointPosition(2));
        Near(new Vector3(4, 0, 0), data.GetPointPosition(3));
        Near(new Vector3(4 + h, h, 0), data.GetPointPosition(4));
        Near(new Vector3(4, 3, 0), data.GetPointPosition(5));
        Near(new Vector3(4, 4, 0), data.GetPointPosition(6));
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal(BezierControlPointMode.Aligned, data.GetControlPointMode(i));
        }
        Assert.InRange(data.GetLength(), 8f, 9f);
    }

    [Fact]
    public void FewerThanTwoKnotsFallBackToTheDefault()
    {
        BezierSplineData data = new BezierSplineData(bent);
        // One knot cannot span a segment, so the default comes back; a null list in the
        // constructor ends the same way.
        data.UpdateKnots(new List<Vector3> { new Vector3(5, 5, 5) });
        IsDefault(data);
        IsDefault(new BezierSplineData(null));
    }

    [Fact]
    public void DefaultAndResetGiveOneStraightFreeSegment()
    {
        BezierSplineData data = new BezierSplineData();
        IsDefault(data);
        data.UpdateKnots(straight);
        data.loop = true;
        data.Reset();
        IsDefault(data);
    }

    [Fact]
    public void EvaluatesAcrossSegments()
    {
        // Time 0.25 is local t = 0.5 in the first of two segments: 1·3/8 + 3·3/8 + 4·1/8 = 2.
        BezierSplineData data = new BezierSplineData(straight);
        Near(new Vector3(2, 0, 0), data.GetPositionAtTime(0.25f));
        Near(new Vector3(4, 0, 0), data.GetPositionAtTime(0.5f));
        Near(new Vector3(8, 0, 0), data.GetPositionAtTime(1f));
        Near(new Vector3(8, 0, 0), data.GetPositionAtTime(2f));
        Near(new Vector3(0, 0, 0), data.GetPositionAtTime(-1f));
        // Velocity is the segment's own derivative, not scaled by the segment count: at local t =
        // 0.5 it is 3·0.25·1 + 6·0.25·2 + 3·0.25·1 = 4.5.
        Near(new Vector3(4.5f, 0, 0), data.GetVelocity(0.25f));
        Near(new Vector3(3, 0, 0), data.GetVelocity(1f));
        Near(new Vector3(1, 0, 0), data.GetDirectionAtTime(0.75f));
    }

    [Fact]
    public void DirectionIsZeroWhereVelocityIs()
    {
        BezierSplineData data = new BezierSplineData();
        // With the first handle on the first knot, the derivative 3(p1 − p0) is zero at t = 0, and
        // normalising zero gives zero.
        data.SetPointPosition(1, new Vector3(1, 0, 0));
        Near(Vector3.zero, data.GetDirectionAtTime(0f));
    }

    [Fact]
    public void SamplesSegmentsTimesLevelPlusOne()
    {
        BezierSplineData data = new BezierSplineData(straight);
        // The list starts non-empty, so getting exactly five entries shows the fill clears it
        // first; five is 2 segments · level 2 + 1.
        List<Vector3> points = new List<Vector3> { Vector3.zero };
        List<Vector3> directions = new List<Vector3>();
        data.FillUniformSubdividedPointsDirections(2, points, directions);
        Assert.Equal(5, points.Count);
        Assert.Equal(5, directions.Count);
        for (int i = 0; i < 5; i++)
        {
            Near(new Vector3(2 * i, 0, 0), points[i]);
            Near(new Vector3(1, 0, 0), directions[i]);
        }
        // Level 0 gives 2·1 + 1 = 3 points and level 100 gives 2·16 + 1 = 33, as if the level were
        // held to 1 through 16.
        data.FillUniformSubdividedPoints(0, points);
        Assert.Equal(3, points.Count);
        data.FillUniformSubdividedPoints(100, points);
        Assert.Equal(33, points.Count);
        data.FillUniformSubdividedPointsDirections(100, points, null);
        Assert.Equal(33, points.Count);
        data.FillUniformSubdividedPoints(4, null);
    }

    [Fact]
    public void MovingAKnotDragsItsHandles()
    {
        BezierSplineData data = new BezierSplineData(straight);
        // Moving knot 3 by (0,2,0) carries both of its handles by the same amount.
        data.SetPointPosition(3, new Vector3(4, 2, 0));
        Assert.Equal(7, data.GetPointPositions().Count);
        Assert.Equal(2, data.segmentCount);
        Near(new Vector3(3, 2, 0), data.GetPointPosition(2));
        Near(new Vector3(4, 2, 0), data.GetPointPosition(3));
        Near(new Vector3(5, 2, 0), data.GetPointPosition(4));
        data.SetControlPointMode(4, BezierControlPointMode.Mirrored);
        Assert.Equal(BezierControlPointMode.Mirrored, data.GetControlPointMode(2));
    }

    [Fact]
    public void ModesRealignTheOppositeHandle()
    {
        BezierSplineData data = new BezierSplineData(straight);
        // Aligned: the far handle turns to line up and keeps its length of 1.
        data.SetPointPosition(2, new Vector3(4, -2, 0));
        // The far handle takes the direction opposite the moved one and keeps its old length:
        // (4,0,0) + (0,1,0).
        Near(new Vector3(4, 1, 0), data.GetPointPosition(4));
        // Mirrored: the near handle mirrors the far one.
        data.SetControlPointMode(4, BezierControlPointMode.Mirrored);
        // Set through index 4, handle 4 stays and handle 2 becomes 2·(4,0,0) − (4,1,0).
        Near(new Vector3(4, -1, 0), data.GetPointPosition(2));
        // Free: nothing follows.
        data.SetControlPointMode(3, BezierControlPointMode.Free);
        data.SetPointPosition(4, new Vector3(6, 6, 0));
        Near(new Vector3(4, -1, 0), data.GetPointPosition(2));
    }

    [Fact]
    public void EndsOfAnOpenSplineAreLeftAlone()
    {
        BezierSplineData data = new BezierSplineData(straight);
        data.SetControlPointMode(0, BezierControlPointMode.Mirrored);
        // The end knots of an open spline have one handle each, so Mirrored has nothing to match.
        data.SetPointPosition(1, new Vector3(0, 3, 0));
        data.SetPointPosition(5, new Vector3(8, 3, 0));
        Near(new Vector3(0, 3, 0), data.GetPointPosition(1));
        Near(new Vector3(8, 3, 0), data.GetPointPosition(5));
    }

    [Fact]
    public void LoopClosesTheSeam()
    {
        BezierSplineData data = new BezierSplineData(straight);
        data.SetControlPointMode(0, BezierControlPointMode.Mirrored);
        data.loop = true;
        // Turning loop on puts the last knot on knot 0 with knot 0's mode, and handle 1 becomes
        // 2·(0,0,0) − (7,0,0).
        Near(Vector3.zero, data.GetPointPosition(6));
        Assert.Equal(BezierControlPointMode.Mirrored, data.GetControlPointMode(6));
        // Knot 0's forward handle now mirrors the handle before the seam.
        Near(new Vector3(-7, 0, 0), data.GetPointPosition(1));
        // The seam knots move as one, each dragging its handle, so point 5 shifts from (7,0,0) to
        // (7,1,0).
        data.SetPointPosition(0, new Vector3(0, 1, 0));
        Near(new Vector3(0, 1, 0), data.GetPointPosition(6));
        Near(new Vector3(7, 1, 0), data.GetPointPosition(5));
        data.SetPointPosition(6, new Vector3(0, 2, 0));
        Near(new Vector3(0, 2, 0), data.GetPointPosition(0));
    }

    [Fact]
    public void KnotsLaidOutAsALoop()
    {
        BezierSplineData data = new BezierSplineData();
        // Three knots closed into a loop need 3 segments, 3·3 + 1 = 10 points, with point 9
        // repeating point 0.
        data.SetPointsFromKnots(bent, false);
        Assert.Equal(10, data.pointCount);
        Assert.Equal(3, data.segmentCount);
        Near(data.GetPointPosition(0), data.GetPointPosition(9));
        Near(new Vector3(4, 4, 0), data.GetPointPosition(6));
        Near(data.GetPointPosition(1) - data.GetPointPosition(0), data.GetPointPosition(0) - data.GetPointPosition(8));
        Near(data.GetPointPosition(7) - data.GetPointPosition(6), data.GetPointPosition(6) - data.GetPointPosition(5));
    }

    [Fact]
    public void AddSegmentExtendsAlongTheEnd()
    {
        BezierSplineData data = new BezierSplineData();
        data.AddSegment();
        Assert.Equal(7, data.pointCount);
        // The new segment runs on straight, with point 4 at x = 5 and its knot at x = 7, so the
        // length grows from 3 to 6.
        Near(new Vector3(5, 0, 0), data.GetPointPosition(4));
        Near(new Vector3(7, 0, 0), data.GetPointPosition(6));
        Assert.Equal(BezierControlPointMode.Free, data.GetControlPointMode(6));
        Assert.Equal(6f, data.GetLength(), 2);
        // On a loop the new end joins point 0, so point 9 repeats (1,0,0).
        data.loop = true;
        data.AddSegment();
        Assert.Equal(10, data.pointCount);
        Near(new Vector3(1, 0, 0), data.GetPointPosition(9));
    }

    [Fact]
    public void DistanceMapsToTime()
    {
        BezierSplineData data = new BezierSplineData();
        Assert.Equal(3f, data.GetLength(), 3);
        // The default points are evenly spaced, so distance maps to time linearly: 1.5 of 3 is
        // 0.5.
        Assert.Equal(0.5f, data.GetConstantTimeFromPosition(1.5f), 3);
        Assert.Equal(0f, data.GetConstantTimeFromPosition(-0.1f));
        Assert.Equal(1f, data.GetConstantTimeFromPosition(3.1f));
        Assert.Equal(3, data.GetSteps().Count);
        data.stepsThreshold = 0.5f;
        Assert.Equal(6, data.GetSteps().Count);
        data.stepSearchIterations = 10;
        Assert.Equal(0.2f, data.GetSteps()[0].time, 3);
        // Shorter than the threshold: the table holds only the final stretch.
        BezierSplineData small = new BezierSplineData(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0.5f, 0, 0) });
        Assert.Equal(0.5f, small.GetConstantTimeFromPosition(0.25f), 3);
        // A zero-length spline maps distance 0 to time 1.
        Assert.Equal(1f, new BezierSplineData(new List<Vector3> { Vector3.zero, Vector3.zero }).GetConstantTimeFromPosition(0f));
    }

    [Fact]
    public void ImpactTimeIsTheFirstHit()
    {
        GameObject box = new GameObject();
        box.layer = 8;
        // The unit box spans x 2 to 3, so the default spline enters it one unit into its three, at
        // time 1/3.
        box.transform.position = new Vector3(2.5f, 0, 0);
        box.AddComponent<BoxCollider>();
        BezierSplineData data = new BezierSplineData();
        Assert.Equal(1f / 3f, data.GetImpactTime(1 << 8, 8), 3);
        // A mask without layer 8 misses the box, and a miss gives 1.
        Assert.Equal(1f, data.GetImpactTime(1 << 9, 8));
    }
}
