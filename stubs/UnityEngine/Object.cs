// Stand-in for Unity's Object and ScriptableObject: names, Unity's null for destroyed objects,
// Instantiate (cloning a hierarchy and pointing its inner references at the clone), Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c) c.gameObject.name = value;
                else objectName = value;
            }
        }

        // A destroyed object compares equal to null and is false, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Removed at the end of the frame in which the delay runs out.
        public static void Destroy(Object obj, float t)
        {
            if (obj) Host.pendingDestroy.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found) return found;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        private static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!(parent is null) && !parent) throw new InvalidOperationException("The parent has been destroyed.");
            // Only GameObjects and Components can be cloned here. Any other Object, such as a
            // ScriptableObject, gives a NullReferenceException on this line, whereas Unity copies
            // it.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneObjects(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent) copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Host.Activate(copy);
            return (T)map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Unity copies what it serializes: public and [SerializeField] fields of the scripts, and all the
        // state of the engine's own components; references into the cloned hierarchy point at the copy.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value is Delegate) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary result = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary) result[e.Key] = CopyValue(e.Value, map);
                return result;
            }
            if (value is IList list)
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object e in list) result.Add(CopyValue(e, map));
                return result;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object result = RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(result, CopyValue(f.GetValue(value), map));
                    }
                }
                return result;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // This only runs the constructor, and T needs a public parameterless one. Unity's
            // CreateInstance has no such constraint and also calls Awake and OnEnable on the new
            // object.
            return new T();
        }
    }
}
