// Stand-in for Unity's inspector and serialization attributes (UnityEngine) and the UnityEngine.Serialization
// namespace, written for this project: plain attributes taking their arguments and holding those something reads,
// plus ISerializationCallbackReceiver.
using System;

namespace UnityEngine
{
    // Serializes a private field (the serializer and JsonUtility look for it). Unity declares no usage limits
    // on this attribute and the next two.
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // Limits a float or int field to [min, max] in the inspector.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    // The game's data assets implement it; no serializer here calls them back, so it names no methods.
    public interface ISerializationCallbackReceiver
    {
    }
}

namespace UnityEngine.Serialization
{
    // The game names this namespace in a using directive but calls nothing in it.
    internal static class NamespaceMarker
    {
    }
}
