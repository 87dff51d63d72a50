// Stands in for Unity's Transform: a pose with no parent, so local and world space are the same.
namespace UnityEngine
{
    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        // Turns the z axis toward worldPosition, keeping y up.
        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }
}
