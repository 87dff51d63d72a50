// Stands in for Unity's BoxCollider: an axis-aligned box around its transform's position.
namespace UnityEngine
{
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }
}
