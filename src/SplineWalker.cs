/*
 * Moves its GameObject's local position along a BezierSplineData each frame and can turn it to
 * face along the tangent. Progress is a curve time that grows either by deltaTime/duration or,
 * with constantSpeed set, by a fixed factor per second. At the ends it stops, wraps or bounces
 * back depending on mode.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
    public BezierSplineData spline;

    public float duration;

    public bool lookForward;
    public bool constantSpeed;
    public float speed = 5f;
    public SplineWalkerMode mode;

    private bool goingForward = true;
    private float progress;
    private float lastStepSize;
    /// <summary>
    /// Curve time gained per second in the constantSpeed branch; at 5 the whole spline takes at
    /// most a fifth of a second.
    /// </summary>
    private float speedFactor = 5f;
    private float targetStepSize = 1f / 12f;

    private void Update()
    {
        if (!constantSpeed)
        {
            if (goingForward)
            {
                progress += Time.deltaTime / duration;
                // Past 1, Once stops at the end, Loop wraps (1.1 becomes 0.1), and any other mode
                // reflects (1.1 becomes 0.9) and turns back.
                if (progress > 1f)
                {
                    if (mode == SplineWalkerMode.Once)
                    {
                        progress = 1f;
                    }
                    else if (mode == SplineWalkerMode.Loop)
                    {
                        progress -= 1f;
                    }

                    else
                    {
                        progress = 2f - progress;
                        goingForward = false;
                    }
                }
            }
            else
            {
                progress -= Time.deltaTime / duration;
                // Reflecting at 0 keeps the overshoot: -0.1 becomes 0.1, and travel turns forward
                // again.
                if (progress < 0f)
                {
                    progress = -progress;
                    goingForward = true;
                }
            }

            Vector3 position = spline.GetPositionAtTime(progress);
            transform.localPosition = position;

            if (lookForward)
            {
                transform.LookAt(position + spline.GetDirectionAtTime(progress));
            }
        }
        else
        {
            Vector3 prevPos = transform.localPosition;
            // The position is read one frame's step ahead, before progress itself is advanced.
            Vector3 position = spline.GetPositionAtTime(progress + speedFactor * Time.deltaTime);
            transform.localPosition = position;
            if (lookForward)
            {
                transform.LookAt(position + spline.GetDirectionAtTime(progress));
            }
            // If the walker moved less than 0.9 units since the previous frame, progress gets an
            // extra step in the travel direction on top of the regular advance below.
            if (Vector3.Magnitude(position - prevPos) < 0.9f)
            {
                progress += (goingForward ? 1f : -1f) * speedFactor * Time.deltaTime;
            }
            if (goingForward)
            {
                progress += speedFactor * Time.deltaTime;
                if (progress > 1f)
                {
                    if (mode == SplineWalkerMode.Once)
                    {
                        progress = 1f;
                    }
                    else if (mode == SplineWalkerMode.Loop)
                    {
                        progress -= 1f;
                    }

                    else
                    {
                        progress = 2f - progress;
                        goingForward = false;
                    }
                }
            }
            else
            {
                progress -= speedFactor * Time.deltaTime;
                if (progress < 0f)
                {
                    progress = -progress;
                    goingForward = true;
                }
            }
        }
    }
}
