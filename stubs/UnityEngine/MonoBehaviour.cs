// Stands in for Unity's MonoBehaviour: a script component that Engine.PlayFrame updates.
namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
    }
}
