using UnityEngine;
//For testing purposes
public class BezierSplineTest : MonoBehaviour
{
    /// <summary>
    /// Holds spline data for SplineWalkerTest to read.
    /// </summary>
    public BezierSplineData data;
}
