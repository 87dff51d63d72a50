// Stands in for Unity's Mathf: only what the scripts call.
namespace UnityEngine
{
    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : value > 1f ? 1f : value;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // Takes the shorter way round, so 350 to 10 passes through 0.
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360f + 360f) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return a + delta * Clamp01(t);
        }

        // A critically damped spring toward target that settles in about smoothTime, stepped
        // exactly over Time.deltaTime.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2f / smoothTime;
            float dt = Time.deltaTime;
            float change = current - target;
            float temp = currentVelocity + omega * change;
            float decay = System.MathF.Exp(-omega * dt);
            currentVelocity = (currentVelocity - omega * temp * dt) * decay;
            return target + (change + temp * dt) * decay;
        }
    }
}
