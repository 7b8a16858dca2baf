/*
 * Stand-in for Unity's object model (UnityEngine): Object with destroyed-equals-null, Instantiate and
 * Destroy, ScriptableObject, the asset types (Material, Sprite, AudioClip, Texture2D) and the
 * serialization attributes.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Instantiate(original, null, (position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent, (position, rotation));
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component component ? component.gameObject : target as GameObject;
            if (gameObject != null)
            {
                // Marks the root even when the target is not itself a root, unlike Unity, which
                // only warns and keeps nothing in that case.
                gameObject.transform.root.gameObject.persistent = true;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>
        /// Only runs the constructor, unlike Unity, which also calls Awake and OnEnable on the new
        /// instance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
    }

    public class Material : Object
    {
        // The renderer that made this copy for itself, as Renderer.materials does.
        internal Renderer owner;
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color = Color.white;

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;

        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float value) ? value : 0;

        public void CopyPropertiesFromMaterial(Material source)
        {
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        internal Material Copy(string suffix)
        {
            Material copy = new Material(this) { name = name + suffix };
            return copy;
        }
    }

    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, which keeps it in the attribute's header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
