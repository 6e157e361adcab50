// Stand-in for the Unity engine's Object and ScriptableObject (headless, for running the game's scripts off-engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => m_Id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        public override int GetHashCode() => m_Id;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                Transform t = go.transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                t.gameObject.m_DontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        // Cloning: the copy of a prefab's hierarchy, with references into the source mapped to the copy.
        static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            GameObject root = CopyTree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            root.name = src.name + "(Clone)";
            root.transform.SetParent(parent, false);
            root.transform.position = position;
            root.transform.rotation = rotation;
            root.SetActive(src.activeSelf);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).m_Enabled = b.m_Enabled;
                    }
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
                cc.m_Active = child.gameObject.m_Active;
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // User types copy public and [SerializeField] fields; the engine's own stand-ins copy every field.
        static FieldInfo[] Fields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                    && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    bool all = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (all || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (CopyValue(f.GetValue(src), map, out object v))
                {
                    f.SetValue(dst, v);
                }
            }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            Type type = value?.GetType();
            if (value == null || value is string || type.IsValueType)
            {
                return true;
            }
            if (!Serializable(type))
            {
                return false;
            }
            switch (value)
            {
                case Object o:
                    copy = map.TryGetValue(o, out Object m) ? m : o;
                    break;
                // Unity's serializer does not keep plain C# delegate fields, so a clone there
                // keeps the field's constructed value. This stub copies the delegate and, when it
                // has a single target that is a copied Object, rebinds it to that copy.
                case Delegate d:
                    if (d.Target is Object t && map.TryGetValue(t, out Object mt) && d.GetInvocationList().Length == 1)
                    {
                        copy = Delegate.CreateDelegate(type, mt, d.Method);
                    }
                    break;
                case Array a:
                    var arr = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        CopyValue(a.GetValue(i), map, out object e);
                        arr.SetValue(e, i);
                    }
                    copy = arr;
                    break;
                case IList list:
                    var nl = (IList)Activator.CreateInstance(type);
                    foreach (object item in list)
                    {
                        CopyValue(item, map, out object e);
                        nl.Add(e);
                    }
                    copy = nl;
                    break;
                default:
                    copy = Activator.CreateInstance(type, true);
                    CopyFields(value, copy, map);
                    break;
            }
            return true;
        }

        // What the engine's serializer keeps: plain values, Objects, arrays and lists of those, [Serializable] classes.
        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Every value type counts as kept here, while Unity serializes a custom struct only
            // when it is marked [Serializable]. Arrays of arrays and lists of lists are also
            // followed here, and Unity does not serialize those.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        internal static void ResetIds()
        {
            s_NextId = 0;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Init();
            return so;
        }

        internal void Init()
        {
            Engine.Assets.Add(this);
            Engine.Send(this, "Awake");
            Engine.Send(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            Engine.Send(this, "OnDisable");
            Engine.Send(this, "OnDestroy");
            Engine.Assets.Remove(this);
            base.DestroyNow();
        }
    }
}
