// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour (headless, for running the game's scripts off-engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active;
        internal bool m_DontDestroy;
        Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            m_Active = active;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(m_Transform);
            Engine.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity reports an error when the tag
        /// is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => m_Active;

        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (value != m_Active)
            {
                bool was = activeInHierarchy;
                m_Active = value;
                if (was != activeInHierarchy)
                {
                    Engine.Propagate(this, !was);
                }
            }
        }

        /// <summary>
        /// The options argument is ignored, so nothing is reported when no component has the
        /// method, whereas Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            if (activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    Engine.Send(c, methodName);
                }
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!(c is Transform))
            {
                Engine.s_Comps.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    var rt = new RectTransform();
                    rt.m_GameObject = this;
                    m_Transform.MoveTo(rt);
                    m_Components[m_Components.IndexOf(m_Transform)] = rt;
                    m_Transform = rt;
                }
                return m_Transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (r != null && !r.IsAbstract && GetComponent(r) == null)
                    {
                        AddComponent(r);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy)
            {
                Engine.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, false, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return default;
        }

        void Collect<T>(List<T> list, bool deep, bool includeInactive)
        {
            if (deep && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            if (deep)
            {
                foreach (Transform child in m_Transform.m_Children)
                {
                    child.gameObject.Collect(list, true, includeInactive);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                m_Active = false;
                Engine.Propagate(this, false);
            }
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            var tree = GetComponentsInChildren<Component>(true);
            foreach (Component c in tree)
            {
                c.SendDestroy();
            }
            foreach (Component c in tree)
            {
                c.m_GameObject.m_Destroyed = true;
                Engine.s_Objects.Remove(c.m_GameObject);
                c.Forget();
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_EnabledCalled;
        internal bool m_Started;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (!m_Destroyed && !(this is Transform))
            {
                Engine.Deactivate(this);
                SendDestroy();
                m_GameObject.m_Components.Remove(this);
                Forget();
            }
        }

        internal void SendDestroy()
        {
            if (m_Awoken)
            {
                m_Awoken = false;
                Engine.Send(this, "OnDestroy");
            }
        }

        // Marks the component gone and takes it out of every engine list.
        internal void Forget()
        {
            m_Destroyed = true;
            Engine.s_Comps.Remove(this);
            Engine.Forget(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (value != m_Enabled)
                {
                    m_Enabled = value;
                    if (m_GameObject != null && m_GameObject.activeInHierarchy)
                    {
                        if (value)
                        {
                            Engine.Activate(this);
                        }
                        else
                        {
                            Engine.Deactivate(this, false);
                        }
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }
}
