/*
 * Stores a path of cubic Bezier segments as one flat list of knots and handles, plus one
 * continuity mode per knot, and answers position, tangent and length queries on it. UpdateKnots,
 * SetPointPosition, SetControlPointMode, AddSegment and the loop setter keep the handles
 * consistent through EnforceMode. UpdateKnots, AddSegment and the loop setter then call Process,
 * while SetPointPosition and SetControlPointMode do not. Process samples the curve into a table of
 * (time, distance) steps and a total length. GetConstantTimeFromPosition inverts that table to
 * turn a travelled distance into a curve time. Times run from 0 to 1 across the whole spline, and
 * each segment takes an equal share of that range whatever its length.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of the table Process builds: a curve time in [0,1] and the distance travelled along
/// the spline up to that time; neither value decreases from one entry to the next.
/// </summary>
[System.Serializable]
public class BezierSplineStep
{
    public float time;
    public float position;

    public BezierSplineStep()
    { }

    public BezierSplineStep(float time, float position)
    {
        this.time = time;
        this.position = position;
    }
}
[System.Serializable]
public class BezierSplineData
{
    /// <summary>
    /// Knot k sits at index 3k, with its incoming handle at 3k-1 and its outgoing handle at 3k+1,
    /// so n segments take 3n+1 entries; a looped spline repeats the first knot's position at the
    /// last index.
    /// </summary>
    [SerializeField] private List<Vector3> pointPositions; //knots and handles 
    /// <summary>
    /// One mode per knot; a point index maps to its knot's mode by (index + 1) / 3, so indices 2, 3
    /// and 4 all use mode 1.
    /// </summary>
    [SerializeField] private List<BezierControlPointMode> controlPointModes;
    /// <summary>
    /// Set only by GetSteps and GetLength; like steps and length it is not serialized, so a loaded
    /// object rebuilds its table the first time one of those is called.
    /// </summary>
    private bool processingDone = false;
    private List<BezierSplineStep> steps; //uniform distribution stepping
    private float length; //length of spline (in local space, spline not taking into account MeshPath rotation)
    [SerializeField]
    private bool _loop;    //spline is looped or not
    [SerializeField]
    private int _stepSearchIterations = 100;
    [SerializeField]
    private float _stepsThreshold = 1;

    /// <summary>
    /// Starts as the single straight segment built by Reset.
    /// </summary>
    public BezierSplineData()
    {
        Reset();
    }
    //optional constructor for using path created outside SplinePlane
    public BezierSplineData(List<Vector3> knots)
    {
        // Goes through UpdateKnots, so a null list or a one-knot list gives the default spline
        // from Reset.
        UpdateKnots(knots);
    }

    //take list of knots and convert to plane-editable array
    public void UpdateKnots(List<Vector3> knots) //takes default list of knots using up 3 rd slots for each knot
    {
        // With fewer than two knots there is no segment to build, so the spline falls back to the
        // default from Reset.
        if (knots == null || knots.Count < 2)
        {
            Reset();
            return;
        }
        // The layout below is open, so the spline is no longer a loop.
        _loop = false;
        // Passing true selects the open layout, with handles placed automatically from the
        // neighbouring knots.
        SetPointsFromKnots(knots, true);
        if (controlPointModes == null)
        {
            controlPointModes = new List<BezierControlPointMode>();
        }
        else
        {
            controlPointModes.Clear();
        }
        // Aligned keeps each interior knot's two handles on one line while letting their lengths
        // differ.
        for (int i = 0; i < knots.Count; i++)
        {
            controlPointModes.Add(BezierControlPointMode.Aligned);
        }
        // Each knot except the last gets EnforceMode on its own index, which keeps the incoming
        // handle and re-aims the outgoing one; knot 0 returns early because the spline is open.
        int count = knots.Count - 1;
        for (int i = 0; i < count; i++)
        {
            int index = i * 3;
            EnforceMode(index);
        }
        // Rebuilds the step table and length for the new points.
        Process();
    }

    /// <summary>
    /// Rebuilds pointPositions from knots and places the handles automatically: open gives 3n-2
    /// entries, closed gives 3n+1 entries whose last entry repeats the first knot. The open layout
    /// reads knots[1], so it needs at least two knots. It changes neither controlPointModes nor
    /// _loop, so the caller has to keep those matching the new point count.
    /// </summary>
    public void SetPointsFromKnots(List<Vector3> knots, bool open)
    {
        int kc = knots.Count;
        int index = 0;
        int hc = 0; //if loop, currindex isnt used to indicate lst handle position
        if (pointPositions == null)
        {
            pointPositions = new List<Vector3>();
        }
        else
        {
            pointPositions.Clear();
        }
        if (open)
        {
            index = kc - 1; //last knot index
            hc = 3 * kc - 2; //handles count
            for (int i = 0; i < hc; i++)
            {
                pointPositions.Add(Vector3.zero);
            }
            for (int i = 0; i < kc; i++)
            {
                pointPositions[i * 3] = knots[i];
            }
            //set control positions on the edges
            Vector3 p = (knots[1] - knots[0]) * 0.25f;
            // Each end knot has a single handle, placed a quarter of the way toward its neighbour;
            // knots (0,0,0) and (4,0,0) put index 1 at (1,0,0).
            pointPositions[1] = knots[0] + p;
            Vector3 vec = (knots[kc - 2] - knots[kc - 1]) * 0.25f;
            pointPositions[hc - 2] = knots[kc - 1] + vec;
            // Each interior knot's handles lie along the difference of the unit vectors toward the
            // next and previous knots, which is perpendicular to the bisector of the angle at the
            // knot. Each handle reaches an eighth of the two neighbour distances combined. Knots
            // (0,0,0), (4,0,0), (8,0,0) give knot 1 a handleLength of 1 and handles (3,0,0) and
            // (5,0,0).
            for (int i = 1; i < index; i++)
            {
                Vector3 vecPrev = knots[i - 1] - knots[i];
                Vector3 vecNext = knots[i + 1] - knots[i];
                float magPrev = vecPrev.magnitude;
                float magNext = vecNext.magnitude;
                if (magPrev > 0 && magNext > 0)
                {
                    float handleLength = (magPrev + magNext) / 8;
                    Vector3 vecMid = vecNext / magNext - vecPrev / magPrev;
                    vecMid.Normalize();
                    vecMid *= handleLength;
                    pointPositions[i * 3 - 1] = knots[i] - vecMid; //near handle
                    pointPositions[i * 3 + 1] = knots[i] + vecMid; // far handle
                }
                else //fallback solution
                {
                    // A knot that coincides with a neighbour has no direction to use, so both of
                    // its handles collapse onto the knot.
                    pointPositions[i * 3 - 1] = knots[i];
                    pointPositions[i * 3 + 1] = knots[i];
                }
            }
        }
        else //loop
        {
            // In the closed layout kc knots make kc segments, and the extra entry at 3*kc closes
            // the path back onto knot 0.
            index = kc; //last knot index
            hc = 3 * kc + 1; //handles count
            for (int i = 0; i < hc; i++)
            {
                pointPositions.Add(Vector3.zero);
            }
            for (int i = 0; i < kc; i++)
            {
                pointPositions[i * 3] = knots[i];
            }
            pointPositions[hc - 1] = knots[0]; //last position is the first handle!
            // The loop runs once per knot, with i == kc standing for knot 0 again. There midIndex
            // wraps to 0, prev is the last knot and next is knot 1, so knot 0's incoming handle
            // lands at 3*kc-1 and the modulo puts its outgoing handle at index 1. With 3 knots, i
            // = 3 writes indices 8 and 1.
            for (int i = 1; i <= index; i++)
            {
                int prev = i - 1; //point behind
                int next = (i + 1) % index; //point after
                int midIndex = i % index; //case of closed loop
                Vector3 vecPrev = knots[prev] - knots[midIndex];
                Vector3 vecNext = knots[next] - knots[midIndex];
                float magPrev = vecPrev.magnitude;
                float magNext = vecNext.magnitude;
                int backIndex = 3 * i - 1; //must be after midpoint calculation
                int forwardInd = (3 * i + 1) % (hc - 1);
                if (magPrev > 0 && magNext > 0)
                {
                    float handleLength = (magPrev + magNext) / 8;
                    Vector3 vecMid = vecNext / magNext - vecPrev / magPrev;
                    vecMid.Normalize();
                    vecMid *= handleLength;
                    pointPositions[backIndex] = knots[midIndex] - vecMid; //near handle
                    pointPositions[forwardInd] = knots[midIndex] + vecMid; // far handle
                }
                else //for cases of two knots overlapping
                {
                    pointPositions[backIndex] = knots[midIndex];
                    pointPositions[forwardInd] = knots[midIndex];
                }
            }
        }
    }

    /// <summary>
    /// Restores the default: four points on the x axis forming one straight segment from (1,0,0) to
    /// (4,0,0), two Free knots, not looped, followed by a rebuild of the steps.
    /// </summary>
    public void Reset()
    {
        _loop = false;
        if (pointPositions == null)
        {
            pointPositions = new List<Vector3>(new Vector3[]
            {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
            });
        }
        else
        {
            pointPositions.Clear();
            pointPositions.Add(new Vector3(1f, 0f, 0f));
            pointPositions.Add(new Vector3(2f, 0f, 0f));
            pointPositions.Add(new Vector3(3f, 0f, 0f));
            pointPositions.Add(new Vector3(4f, 0f, 0f));
        }

        if (controlPointModes == null)
        {
            controlPointModes = new List<BezierControlPointMode>(new BezierControlPointMode[] {
            BezierControlPointMode.Free,
            BezierControlPointMode.Free
        });
        }
        else
        {
            controlPointModes.Clear();
            controlPointModes.Add(BezierControlPointMode.Free);
            controlPointModes.Add(BezierControlPointMode.Free);
        }

        Process();
    }

    /// <summary>
    /// Setting true copies the first knot's mode to the last one. It then calls SetPointPosition(0,
    /// ...) with the unchanged position, which moves the last knot onto the first and enforces knot
    /// 0's mode; _loop must be set before that call so SetPointPosition takes its loop branch.
    /// Setting false only clears the flag and leaves points and steps as they are.
    /// </summary>
    public bool loop
    {
        get
        {
            return _loop;
        }
        set
        {
            _loop = value;
            if (value)
            {
                controlPointModes[controlPointModes.Count - 1] = controlPointModes[0];
                SetPointPosition(0, pointPositions[0]);
                Process();
            }
        }
    }

    public int stepSearchIterations
    {
        get
        {
            return _stepSearchIterations;
        }
        set
        {
            // Both setters rebuild the table right away. A value of zero makes the increment
            // infinite, so Process takes a single chord straight from time 0 to time 1.
            _stepSearchIterations = value;
            Process();
        }
    }


    public float stepsThreshold
    {
        get
        {
            return _stepsThreshold;
        }
        set
        {
            _stepsThreshold = value;
            Process();
        }
    }

    public int pointCount
    {
        get
        {
            return pointPositions.Count;
        }
    }

    /// <summary>
    /// Integer division drops trailing entries that do not complete a segment; 7 points give 2
    /// segments.
    /// </summary>
    public int segmentCount
    {
        get
        {
            return (pointPositions.Count - 1) / 3;
        }
    }

    public Vector3 GetPointPosition(int index)
    {
        return pointPositions[index];
    }

    /// <summary>
    /// Moving a knot drags its handles by the same offset, which keeps the local shape; moving a
    /// handle moves only that handle, and EnforceMode then adjusts its partner. Steps and length
    /// stay as they were until Process runs.
    /// </summary>
    public void SetPointPosition(int index, Vector3 position)
    {
        if (index % 3 == 0)
        {
            Vector3 delta = position - pointPositions[index];
            if (_loop)
            {
                // In a loop, index 0 and the last index are the same knot, so moving either one
                // moves both copies and both neighbouring handles: the one after index 0 and the
                // one before the last index.
                if (index == 0)
                {
                    pointPositions[1] += delta;
                    pointPositions[pointPositions.Count - 2] += delta;
                    pointPositions[pointPositions.Count - 1] = position;
                }
                else if (index == pointPositions.Count - 1)
                {
                    pointPositions[0] = position;
                    pointPositions[1] += delta;
                    pointPositions[index - 1] += delta;
                }
                else
                {
                    pointPositions[index - 1] += delta;
                    pointPositions[index + 1] += delta;
                }
            }
            else
            {
                // An open end knot has only one neighbouring handle, so each side is moved only if
                // it exists.
                if (index > 0)
                {
                    pointPositions[index - 1] += delta;
                }
                if (index + 1 < pointPositions.Count)
                {
                    pointPositions[index + 1] += delta;
                }
            }

        }
        pointPositions[index] = position;
        EnforceMode(index);
    }


    /// <summary>
    /// A handle shares the mode of the knot it belongs to.
    /// </summary>
    public BezierControlPointMode GetControlPointMode(int index)
    {
        return controlPointModes[(index + 1) / 3];
    }

    public void SetControlPointMode(int index, BezierControlPointMode mode)
    {
        int modeIndex = (index + 1) / 3;
        controlPointModes[modeIndex] = mode;
        // In a loop the first and last knots are one point, so their modes are kept equal.
        if (loop)
        {
            if (modeIndex == 0)
            {
                controlPointModes[controlPointModes.Count - 1] = mode;
            }
            else if (modeIndex == controlPointModes.Count - 1)
            {
                controlPointModes[0] = mode;
            }
        }
        EnforceMode(index);
    }

    /// <summary>
    /// Restores the mode of the knot that owns index. The handle on the edited side stays put (the
    /// incoming handle when the knot itself was edited), and the handle on the other side is placed
    /// opposite it through the knot. Free knots, and the two end knots of an open spline, are left
    /// alone.
    /// </summary>
    private void EnforceMode(int index)
    {
        int modeIndex = (index + 1) / 3;
        BezierControlPointMode mode = controlPointModes[modeIndex];
        if (mode == BezierControlPointMode.Free || !loop && (modeIndex == 0 || modeIndex == controlPointModes.Count - 1))
        {
            return;
        }

        // In a loop the neighbours wrap around: the handle before index 0 is Count-2, the incoming
        // handle of the repeated last knot, and the handle after the last knot is index 1.
        int middleIndex = modeIndex * 3;
        int fixedIndex, enforcedIndex;
        if (index <= middleIndex) //if near or solid handle manipulated - enforce far handle
        {
            fixedIndex = middleIndex - 1;
            if (fixedIndex < 0)
            {
                fixedIndex = pointPositions.Count - 2;
            }
            enforcedIndex = middleIndex + 1;
            if (enforcedIndex >= pointPositions.Count)
            {
                enforcedIndex = 1;
            }
        }
        else // if far handle manipulated - enforce near handle
        {
            fixedIndex = middleIndex + 1;
            if (fixedIndex >= pointPositions.Count)
            {
                fixedIndex = 1;
            }
            enforcedIndex = middleIndex - 1;
            if (enforcedIndex < 0)
            {
                enforcedIndex = pointPositions.Count - 2;
            }
        }
        Vector3 middle = pointPositions[middleIndex];
        Vector3 enforcedTangent = middle - pointPositions[fixedIndex];
        // Aligned keeps the moved handle's own distance and only turns it; any other mode copies
        // the fixed tangent outright, which mirrors the fixed handle. Knot (0,0,0), fixed (-1,0,0)
        // and enforced (0,2,0) give (2,0,0) when Aligned and (1,0,0) otherwise.
        if (mode == BezierControlPointMode.Aligned)
        {
            enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, pointPositions[enforcedIndex]);
        }
        pointPositions[enforcedIndex] = middle + enforcedTangent;
    }


    /// <summary>
    /// The integer part of time*segmentCount picks the segment, whose first point is at three times
    /// that, and the fraction becomes the local time passed to Bezier.GetPoint. With 2 segments,
    /// time 0.75 gives 1.5, so segment 1 (points 3 to 6) at local time 0.5; negative times clamp to
    /// 0.
    /// </summary>
    public Vector3 GetPositionAtTime(float time)
    {
        int i;
        // Time 1 would index one segment past the end, so it is pinned to the end of the last
        // segment.
        if (time >= 1f)
        {
            time = 1f;
            i = pointPositions.Count - 4;
        }
        else
        {
            time = Mathf.Clamp01(time) * segmentCount;
            i = (int)time;
            time -= i;
            i *= 3;
        }
        return Bezier.GetPoint(pointPositions[i], pointPositions[i + 1], pointPositions[i + 2], pointPositions[i + 3], time);
    }


    /// <summary>
    /// Samples every segment at subdivisionLevel evenly spaced times, from its start up to but not
    /// including its end, then appends the spline's end, giving segmentCount * subdivisionLevel + 1
    /// entries. The spacing is even in time, not in distance. With 2 segments and level 4 the times
    /// are 0, 0.125, ..., 0.875 and 1.
    /// </summary>
    public void FillUniformSubdividedPointsDirections(int subdivisionLevel, List<Vector3> points, List<Vector3> directions)
    {
        if (points == null || directions == null)
        {
            return;
        }
        points.Clear();
        directions.Clear();

        // Levels outside 1 to 16 are clamped, so 0 or a negative level samples only the segment
        // starts.
        subdivisionLevel = Mathf.Clamp(subdivisionLevel, 1, 16);
        for (int i = 0; i < segmentCount; i++)
        {
            float time1 = (float)i / segmentCount;
            float time2 = (float)(i + 1) / segmentCount;

            //subdividing inside segment
            if (subdivisionLevel > 1)
            {
                for (int j = 0; j < subdivisionLevel; j++)
                {
                    float division = (float)j / subdivisionLevel;
                    float time = Mathf.Lerp(time1, time2, division);
                    Vector3 point = GetPositionAtTime(time);
                    Vector3 direction = GetDirectionAtTime(time);

                    points.Add(point);
                    directions.Add(direction);
                }
            }
            else //segment without subdivisions
            {
                Vector3 point = GetPositionAtTime(time1);
                Vector3 direction = GetDirectionAtTime(time1);
                points.Add(point);
                directions.Add(direction);
            }
        }
        //finish the path with 1 point
        points.Add(GetPositionAtTime(1f));
        directions.Add(GetDirectionAtTime(1f));
    }

    //same as above but without directions
    public void FillUniformSubdividedPoints(int subdivisionLevel, List<Vector3> points)
    {
        if (points == null)
        {
            return;
        }
        points.Clear();

        subdivisionLevel = Mathf.Clamp(subdivisionLevel, 1, 16);
        for (int i = 0; i < segmentCount; i++)
        {
            float time1 = (float)i / segmentCount;
            float time2 = (float)(i + 1) / segmentCount;

            //subdividing inside segment
            if (subdivisionLevel > 1)
            {
                for (int j = 0; j < subdivisionLevel; j++)
                {
                    float division = (float)j / subdivisionLevel;
                    float time = Mathf.Lerp(time1, time2, division);
                    Vector3 point = GetPositionAtTime(time);

                    points.Add(point);
                }
            }
            else //segment without subdivisions
            {
                Vector3 point = GetPositionAtTime(time1);
                points.Add(point);
            }
        }
        //finish the path with 1 point
        points.Add(GetPositionAtTime(1f));
    }

    /// <summary>
    /// Uses the same segment lookup as GetPositionAtTime, so time 1 or more reads the end of the
    /// last segment.
    /// </summary>
    public Vector3 GetVelocity(float t)
    {
        int i;
        if (t >= 1f)
        {
            t = 1f;
            i = pointPositions.Count - 4;
        }
        else
        {
            t = Mathf.Clamp01(t) * segmentCount;
            i = (int)t;
            t -= i;
            i *= 3;
        }
        return Bezier.GetFirstDerivative(pointPositions[i], pointPositions[i + 1], pointPositions[i + 2], pointPositions[i + 3], t);
    }

    /// <summary>
    /// Unity's normalized returns zero for very small vectors, so a zero velocity gives a zero
    /// direction.
    /// </summary>
    public Vector3 GetDirectionAtTime(float t)
    {
        return GetVelocity(t).normalized;
    }

    /// <summary>
    /// Extends the spline past its last knot along the end direction, with two handles and a knot
    /// at one, two and three times the last handle's length. With last knot (4,0,0), a handle 1
    /// away and direction (1,0,0), the new points are (5,0,0), (6,0,0) and (7,0,0). The new knot
    /// copies the last mode, and EnforceMode on the former last knot, now interior, aims its new
    /// outgoing handle against its incoming one.
    /// </summary>
    public void AddSegment()
    {
        Vector3 forward = GetDirectionAtTime(1f);
        float dist = Vector3.Distance(pointPositions[pointPositions.Count - 1], pointPositions[pointPositions.Count - 2]);
        Vector3 pos = pointPositions[pointPositions.Count - 1];
        pointPositions.Add(pos + forward * dist);
        pointPositions.Add(pos + forward * dist * 2f);
        pointPositions.Add(pos + forward * dist * 3f);
        controlPointModes.Add(controlPointModes[controlPointModes.Count - 1]);
        EnforceMode(pointPositions.Count - 4);
        if (_loop) //spline is looped - fixes start hashle so that it is connected to the ending handle 
        {
            // The new end knot is snapped back onto knot 0 and takes knot 0's mode, and
            // EnforceMode(0) re-aims handle 1 against the new incoming handle.
            pointPositions[pointPositions.Count - 1] = pointPositions[0];
            controlPointModes[controlPointModes.Count - 1] = controlPointModes[0];
            EnforceMode(0);
        }
        Process();
    }

    public List<BezierSplineStep> GetSteps()
    {

        // The first call runs Process on the current points even if it has already run; later
        // calls return the stored table.
        if (!processingDone)
        {
            processingDone = true;
            Process();
        }
        return steps;
    }
    public float GetLength()
    {
        // Shares the flag with GetSteps, so whichever of the two is called first triggers the
        // one-time Process.
        if (!processingDone)
        {
            processingDone = true;
            Process();
        }
        return length;
    }

    //fills list for uniform argument distribution and calculates curve length and iterations


    public void Process()
    {
        // Reusing the list means a reference returned earlier by GetSteps sees the new table.
        if (steps == null)
        {
            steps = new List<BezierSplineStep>();
        }
        else
        {
            steps.Clear();
        }
        length = 0;
        float time = 0f;
        float stepDistance = 0;
        float stepAccum = 0;
        float inc = 1f / stepSearchIterations;
        Vector3 prevPt = GetPositionAtTime(0);
        Vector3 pt = Vector3.zero;
        // Each pass advances time by 1/stepSearchIterations, clamped at 1 so the last sample lands
        // exactly on the end, and adds the chord from the previous sample to the length. A step
        // (time, length so far) is recorded once the distance since the last step exceeds the
        // threshold. With 4 iterations, threshold 1 and chords of 0.6 each, the steps are (0.5,
        // 1.2) and (1, 2.4).
        while (time < 1f)
        {
            time += inc;
            time = Mathf.Min(time, 1f);
            pt = GetPositionAtTime(time);
            stepDistance = Vector3.Distance(prevPt, pt);
            prevPt = pt;

            length += stepDistance;
            stepAccum += stepDistance;
            if (stepAccum > _stepsThreshold)
            {
                steps.Add(new BezierSplineStep(time, length));
                stepAccum = 0;
            }
        }
        // The final stretch shorter than the threshold ends in a step at time 1.
        if (stepAccum > 0)
        {
            steps.Add(new BezierSplineStep(time, length));
        }
    }

    /// <summary>
    /// Finds the first step beyond the wanted distance and interpolates linearly between it and the
    /// step before, or from time 0 at distance 0 for the first step. GetLength is called before
    /// steps is read so the table exists. With steps (0.5, 1.2) and (1, 2.4), distance 1.8 gives
    /// 0.5 + 0.5 * 0.6 / 1.2 = 0.75.
    /// </summary>
    public float GetConstantTimeFromPosition(float desiredPosition)
    {
        if (desiredPosition < 0)
            return 0;
        if (desiredPosition >= GetLength())
            return 1;

        //found index
        int index = -1;
        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i].position > desiredPosition)
            {
                index = i;
                break;
            }
        }
        // The last step sits at the full length, so a shorter distance always finds a step above it.
        if (index == -1)
        {
            index = steps.Count - 1;
        }

        BezierSplineStep nextStep = steps[index];
        float nextPosition = nextStep.position;
        float nextTime = nextStep.time;
        float prevPosition = 0;
        float prevTime = 0;
        if (index > 0) //if not a first step - retrieve data
        {
            BezierSplineStep prevStep = steps[index - 1];
            prevPosition = prevStep.position;
            prevTime = prevStep.time;
        }

        float stepOffset = desiredPosition - prevPosition;
        float stepLength = nextPosition - prevPosition; //length of segment between steps
        float frac = stepOffset / stepLength;
        return Mathf.Lerp(prevTime, nextTime, frac);
    }

    /// <summary>
    /// Returns the live list, so edits made through it bypass EnforceMode and Process.
    /// </summary>
    public List<Vector3> GetPointPositions()
    {
        return pointPositions;
    }
    //returns time instead of position
    public float GetImpactTime(int mask, int iterations)
    {
        // Walks the spline in equal time slices, casting from each slice's start along the
        // tangent, for the slice's chord length, against the mask layers. The first hit is mapped
        // back to a time by the fraction of that distance. With 10 slices and a hit halfway along
        // slice 3 the result is 0.35; no hit returns 1.
        iterations = Mathf.Clamp(iterations, 8, 64);
        float step = 1f / iterations;
        float impactTime = 1f;
        for (int i = 0; i < iterations; i++)
        {
            float time = step * i;
            float next = step * (i + 1);
            Vector3 pos = GetPositionAtTime(time);
            Vector3 dir = GetDirectionAtTime(time);
            float dist = Vector3.Distance(pos, GetPositionAtTime(next));
            Ray ray = new Ray()
            {
                origin = pos,
                direction = dir
            };
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, dist, mask))
            {
                float fraction = Vector3.Distance(pos, hit.point) / dist;
                impactTime = Mathf.Lerp(time, next, fraction);
                break;
            }
        }
        return impactTime;
    }
}
