// Stands in for Unity's Physics: rays against the scene's box colliders.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        // Finds the nearest box on a layer in layerMask that the ray enters within maxDistance. A
        // ray that starts inside a box does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (Component component in Engine.components)
            {
                if (component is not BoxCollider box || (layerMask & 1 << box.gameObject.layer) == 0)
                {
                    continue;
                }
                // Unlike Unity, which turns and scales a BoxCollider with its transform, this box
                // stays axis-aligned at its set size.
                Vector3 min = box.transform.position + box.center - box.size / 2f;
                Vector3 max = min + box.size;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis);
                    float lo = Axis(min, axis), hi = Axis(max, axis);
                    if (d == 0f)
                    {
                        if (o < lo || o > hi)
                        {
                            exit = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0f && enter <= exit && enter <= maxDistance && enter < nearest)
                {
                    nearest = enter;
                    // Only point is filled in; Unity's hit also gives distance, normal and
                    // collider.
                    hitInfo.point = ray.origin + ray.direction * enter;
                }
            }
            return nearest <= maxDistance;
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
