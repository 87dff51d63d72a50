/*
 * Component holding a BezierSplineData and a separate list of points; it has no behaviour of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
public class BezierSplineBuilder : MonoBehaviour
{
    public BezierSplineData data;
    public List<Vector3> points;
}
