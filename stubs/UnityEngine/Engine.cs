// Stands in for the Unity engine's player loop: the scene's components and one frame at a time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();

        // Sets Time.deltaTime, then calls every behaviour's Update, then every LateUpdate.
        public static void PlayFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Call("Update");
            Call("LateUpdate");
        }

        private static void Call(string message)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component is MonoBehaviour ? component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                method?.Invoke(component, null);
            }
        }
    }
}
