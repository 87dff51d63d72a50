// Stands in for Unity's GameObject: holds a transform, a layer and the components added to it.
namespace UnityEngine
{
    public class GameObject
    {
        public int layer;
        public readonly Transform transform = new Transform();

        // The component joins the scene, where Engine.PlayFrame and Physics.Raycast find it.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Engine.components.Add(component);
            return component;
        }
    }
}
