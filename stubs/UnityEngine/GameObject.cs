// Stand-in for UnityEngine.GameObject: a named node with a Transform, components and an active
// flag. Adding a component wires its blank serialized fields (see Wiring) before Awake runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> listComp = new List<Component>();
        internal bool m_bActive = true;
        internal bool bDontDestroy;
        readonly Transform m_tr;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where plain objects get a
            // Transform and only UI objects get a RectTransform.
            m_tr = new RectTransform();
            m_tr.m_go = this;
            listComp.Add(m_tr);
            EngineLoop.listObj.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActive; } }
        public bool activeInHierarchy { get { return m_bActive && (m_tr.m_parent == null || m_tr.m_parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            m_bActive = value;
            EngineLoop.RefreshTree(this);
        }

        // A component without wiring or lifecycle (for clones).
        internal Component CreateComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return m_tr;
            var c = (Component)Activator.CreateInstance(t, true);
            c.m_go = this;
            listComp.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.listBehaviour.Add(mb);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_tr;
            Component c = CreateComponent(componentType);
            Wiring.Wire(c);
            if (c is Behaviour b) EngineLoop.Refresh(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in listComp)
                if (!c.bDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] ary = GetComponentsInChildren<T>(includeInactive);
            return ary.Length > 0 ? ary[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(m_tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform tr, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !tr.gameObject.activeInHierarchy) return;
            foreach (Component c in tr.gameObject.listComp)
                if (!c.bDestroyed && c is T t) list.Add(t);
            foreach (Transform trChild in tr.listChild) Collect(trChild, includeInactive, list);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform tr = m_tr; tr != null; tr = tr.m_parent)
            {
                Component c = tr.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }
}
