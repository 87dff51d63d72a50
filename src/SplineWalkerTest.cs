/*
 * Drives an object along the spline held by a BezierSplineTest, with Update computing a target
 * position and rotation and LateUpdate applying them. Update advances either a curve time by
 * deltaTime/duration or, with useConstantSpeed, a distance by constantSpeed per second.
 * GetConstantTimeFromPosition turns that distance into a time, so the speed stays even across
 * segments of different lengths. At the end Once stops, Loop wraps and PingPong bounces.
 * LateUpdate places the object directly, smooths it toward the target, or trails it behind the
 * target at a set distance and height.
 */
using UnityEngine;

public class SplineWalkerTest : MonoBehaviour
{
    public BezierSplineTest spline;
    public float duration;
    public bool lookForward;
    public SplineWalkerMode mode;

    private bool goingForward = true;
    private float timeInSpline = 0f; //range must be [0,1]
    public bool useConstantSpeed = false;
    public float constantSpeed = 5f;
    /// <summary>
    /// Distance travelled along the spline, in the same units as GetLength; it is used only with
    /// useConstantSpeed.
    /// </summary>
    public float positionInSpline = 0f;
    //update
    private Vector3 targetPosition;
    private Quaternion targetRotation;
    public UpdateMode updateMode;

    public enum UpdateMode
    {
        Direct, Dampened, Trailing
    }

    public float dampeningPositionTime = 0.3f;
    private Vector3 dampeningPositionVelocity = Vector3.zero;
    public float dampeningRotationTime = 0.3f;
    private Quaternion dampeningRotationDerivative = Quaternion.identity;

    public float trailingDistance = 10f;
    public float trailingHeight = 5f;
    /// <summary>
    /// Both damping values act as per-second rates, since LateUpdate multiplies them by deltaTime.
    /// </summary>
    public float trailingRotationDamping;
    public float trailingHeightDamping;

    private void Update()
    {
        // Once the end is reached in Once mode, Update stops and the targets keep their last
        // values. In constant-speed mode this happens when the distance reaches the length, which
        // maps to time 1.
        if (mode == SplineWalkerMode.Once && timeInSpline >= 1f)
            return;
        if (useConstantSpeed)
        {
            if (goingForward)
            {
                positionInSpline += Time.deltaTime * constantSpeed;
                float length = spline.data.GetLength();
                // Past the end, Once stops at the length and Loop wraps by the length. PingPong
                // reflects and turns back: length 10 and distance 10.5 give 9.5. Any other mode
                // leaves the distance past the end, which GetConstantTimeFromPosition maps to time
                // 1.
                if (positionInSpline > length) //end reached
                {
                    if (mode == SplineWalkerMode.Once)
                    {
                        positionInSpline = length;
                    }
                    else if (mode == SplineWalkerMode.Loop)
                    {
                        positionInSpline -= length;
                    }
                    else if (mode == SplineWalkerMode.PingPong)
                    {
                        positionInSpline = 2 * length - positionInSpline;
                        goingForward = false;
                    }

                }
            }
            else
            {
                positionInSpline -= Time.deltaTime * constantSpeed;
                // At 0 the overshoot is reflected and travel turns forward again.
                if (positionInSpline < 0)
                {
                    positionInSpline = -positionInSpline;
                    goingForward = true;
                }
            }
            timeInSpline = spline.data.GetConstantTimeFromPosition(positionInSpline);
            targetPosition = spline.data.GetPositionAtTime(timeInSpline);
            if (lookForward)
            {
                targetRotation = Quaternion.LookRotation(spline.data.GetDirectionAtTime(timeInSpline));
            }
        }
        else //not constant speed
        {
            if (goingForward)
            {
                timeInSpline += Time.deltaTime / duration;
                // Same end handling in curve time, except that every mode other than Once and Loop
                // bounces.
                if (timeInSpline > 1f)
                {
                    if (mode == SplineWalkerMode.Once)
                    {
                        timeInSpline = 1f;
                    }
                    else if (mode == SplineWalkerMode.Loop)
                    {
                        timeInSpline -= 1f;
                    }
                    else
                    {
                        timeInSpline = 2f - timeInSpline;
                        goingForward = false;
                    }
                }
            }
            else
            {
                timeInSpline -= Time.deltaTime / duration;
                if (timeInSpline < 0f)
                {
                    timeInSpline = -timeInSpline;
                    goingForward = true;
                }
            }

            targetPosition = spline.data.GetPositionAtTime(timeInSpline);
            if (lookForward)
            {
                targetRotation = Quaternion.LookRotation(spline.data.GetDirectionAtTime(timeInSpline));
            }
        }
    }

    private void LateUpdate()
    {
        if (updateMode == UpdateMode.Direct)
        {
            transform.position = targetPosition;
            transform.rotation = targetRotation;
        }
        else if (updateMode == UpdateMode.Dampened)
        {
            // SmoothDamp carries its velocity between frames in dampeningPositionVelocity, and the
            // rotation's rate is carried the same way in dampeningRotationDerivative.
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref dampeningPositionVelocity, dampeningPositionTime);
            transform.rotation = SmoothDampRotation(transform.rotation, targetRotation, ref dampeningRotationDerivative, dampeningRotationTime);
        }
        else if (updateMode == UpdateMode.Trailing)
        {
            // Only the target's yaw is used. Yaw and height ease toward the target by damping *
            // deltaTime each frame, and the object sits trailingDistance behind the target along
            // that yaw, at the eased height, looking at it.
            float wantedRotationAngle = targetRotation.eulerAngles.y;
            float wantedHeight = targetPosition.y + trailingHeight;
            float currRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;
            currRotationAngle = Mathf.LerpAngle(currRotationAngle, wantedRotationAngle, trailingRotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, trailingHeightDamping * Time.deltaTime);

            //set position and rotation
            Quaternion currentRotation = Quaternion.Euler(0, currRotationAngle, 0);
            transform.position = targetPosition;
            transform.position -= currentRotation * Vector3.forward * trailingDistance; //forward inversed
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            //on trailing mode - look at target
            transform.LookAt(targetPosition);
        }
    }

    //smoothdamp for quaternions
    private Quaternion SmoothDampRotation(Quaternion rot, Quaternion target, ref Quaternion deriv, float time)
    {
        // A paused frame moves nothing and keeps the derivative.
        if (Time.deltaTime <= 0f)
            return rot;
        // q and -q are the same rotation, so the target is flipped to the sign nearer the current
        // rotation; otherwise the per-component smoothing could take the long way round.
        float dot = Quaternion.Dot(rot, target);
        float multiplier = dot > 0f ? 1f : -1f;
        target.x *= multiplier;
        target.y *= multiplier;
        target.z *= multiplier;
        target.w *= multiplier;
        // Each component is smoothed on its own, and the result is renormalized to a unit
        // quaternion.
        Vector4 smoothed = new Vector4(
            Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
            Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
            Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
            Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)).normalized;
        // The derivative is rewritten from the actual normalized change, so the next frame starts
        // from the rotation's real rate rather than the unnormalized one.
        float dtInv = 1 / Time.deltaTime;
        deriv.x = (smoothed.x - rot.x) * dtInv;
        deriv.y = (smoothed.y - rot.y) * dtInv;
        deriv.z = (smoothed.z - rot.z) * dtInv;
        deriv.w = (smoothed.w - rot.w) * dtInv;
        return new Quaternion(smoothed.x, smoothed.y, smoothed.z, smoothed.w);
    }
}
