// Stands in for Unity's Time: the frame length, set by Engine.PlayFrame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}
