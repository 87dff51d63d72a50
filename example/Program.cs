// Plays the engine's part: builds the scene in code, as the inspector would fill it, then plays
// frames through the stand-in's frame call.
using System;
using System.Collections.Generic;
using UnityEngine;

// The four knots below give three segments, and the SplineWalker and SplineWalkerTest both read
// this one BezierSplineData, the walker directly and the tester through holder.
BezierSplineBuilder builder = new GameObject().AddComponent<BezierSplineBuilder>();
builder.points = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) };
builder.data = new BezierSplineData(builder.points);
BezierSplineTest holder = new GameObject().AddComponent<BezierSplineTest>();
holder.data = builder.data;

SplineWalker walker = new GameObject().AddComponent<SplineWalker>();
walker.spline = holder.data;
walker.duration = 4f;
walker.lookForward = true;
walker.mode = SplineWalkerMode.Loop;

SplineWalkerTest tester = new GameObject().AddComponent<SplineWalkerTest>();
tester.spline = holder;
tester.useConstantSpeed = true;
tester.constantSpeed = 6f;
tester.lookForward = true;
tester.mode = SplineWalkerMode.PingPong;
tester.updateMode = SplineWalkerTest.UpdateMode.Dampened;

// The wall is a 4 by 4 by 1 box on layer 8 centred at (10,0,5), spanning x 8 to 12 and z 4.5 to
// 5.5, so it lies across the leg of the spline between knots (10,0,0) and (10,0,10).
GameObject wall = new GameObject();
wall.layer = 8;
wall.transform.position = new Vector3(10, 0, 5);
wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);

const float frame = 1f / 60f;
// 240 frames of 1/60 s make 4 s, one lap for the 4-second looping SplineWalker; every 30th frame
// prints, so 8 lines come out, half a second apart.
for (int i = 1; i <= 240; i++)
{
    Engine.PlayFrame(frame);
    if (i % 30 == 0)
    {
        Console.WriteLine("t=" + (i * frame).ToString("F1") + "s  SplineWalker at " + walker.transform.position + " facing " + walker.transform.rotation * Vector3.forward
            + "  SplineWalkerTest at " + tester.transform.position + " facing " + tester.transform.rotation * Vector3.forward);
    }
}
Console.WriteLine("spline length " + builder.data.GetLength().ToString("F2") + ", impact time on layer 8: " + builder.data.GetImpactTime(1 << 8, 32).ToString("F3"));
