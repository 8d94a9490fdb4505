// Stand-in for the Unity engine's assets and script attributes: Sprite, Font, AudioClip,
// RuntimeAnimatorController, ScriptableObject, and the inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class RuntimeAnimatorController : Object { }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        /// <summary>
        /// This builds a plain managed instance through its constructor. Unity's CreateInstance
        /// also sends Awake and OnEnable, which this stub never does.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
