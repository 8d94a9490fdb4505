// Stand-in for UnityEngine.Object: the base of every engine object. A destroyed object compares
// equal to null; Instantiate clones object trees, Destroy queues removal to the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nNextId;
        internal bool bDestroyed;
        internal int nId = ++s_nNextId;
        string m_strName = "";

        public virtual string name { get { return m_strName; } set { m_strName = value; } }

        internal virtual bool IsAlive { get { return !bDestroyed; } }

        static bool IsNull(Object o) { return (object)o == null || !o.IsAlive; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool bA = IsNull(a), bB = IsNull(b);
            if (bA || bB) return bA && bB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return nId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }

        public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the object's hierarchy, unlike Unity, which only honours
            // DontDestroyOnLoad for root GameObjects and logs a warning otherwise.
            if (go != null) go.transform.root.gameObject.bDontDestroy = true;
        }

        // ---- cloning ----
        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject goSrc = original as GameObject ?? (original as Component)?.gameObject;
            if (goSrc == null)
            {
                // A copy of an object that is neither a GameObject nor a Component is shallow, so
                // its reference fields such as lists and arrays stay shared with the original,
                // unlike Unity's Instantiate, which copies the serialized data.
                Object oCopy = (Object)original.MemberwiseClone();
                oCopy.nId = ++s_nNextId;
                oCopy.name = original.name + "(Clone)";
                return oCopy;
            }
            var dictMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject goNew = CloneTree(goSrc, dictMap);
            goNew.name = goSrc.name + "(Clone)";
            foreach (var kv in dictMap)
                if (kv.Key is Component cSrc) CopyFields(cSrc, (Component)kv.Value, dictMap);
            if (parent != null) goNew.transform.SetParent(parent, false);
            EngineLoop.RefreshTree(goNew);
            return dictMap[original];
        }

        static GameObject CloneTree(GameObject goSrc, Dictionary<Object, Object> dictMap)
        {
            var goNew = new GameObject(goSrc.name);
            goNew.m_bActive = goSrc.m_bActive;
            goNew.tag = goSrc.tag;
            goNew.layer = goSrc.layer;
            dictMap[goSrc] = goNew;
            dictMap[goSrc.transform] = goNew.transform;
            foreach (Component c in goSrc.listComp)
            {
                if (c is Transform) continue;
                dictMap[c] = goNew.CreateComponent(c.GetType());
            }
            foreach (Transform trChild in goSrc.transform.listChild)
            {
                GameObject goChild = CloneTree(trChild.gameObject, dictMap);
                goChild.transform.AttachTo(goNew.transform);
            }
            return goNew;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_dictCopyFields = new Dictionary<Type, List<FieldInfo>>();

        // Fields a clone takes over: every field of the stand-in's own components (their state),
        // the serialized ones (public or [SerializeField], inherited too) of the project's components.
        static List<FieldInfo> CopyFieldsOf(Type t)
        {
            if (s_dictCopyFields.TryGetValue(t, out var list)) return list;
            list = new List<FieldInfo>();
            bool bEngine = t.Assembly == typeof(Object).Assembly;
            for (Type tCur = t; tCur != typeof(MonoBehaviour) && tCur != typeof(Behaviour) && tCur != typeof(Component); tCur = tCur.BaseType)
            {
                foreach (FieldInfo fi in tCur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsInitOnly) continue;
                    if (tCur == typeof(Transform) && (fi.Name == nameof(Transform.m_parent) || fi.Name == nameof(Transform.listChild))) continue;
                    if (bEngine || Wiring.IsSerialized(fi)) list.Add(fi);
                }
            }
            s_dictCopyFields[t] = list;
            return list;
        }

        static void CopyFields(Component cSrc, Component cDst, Dictionary<Object, Object> dictMap)
        {
            if (cSrc is Behaviour bSrc) ((Behaviour)cDst).m_bEnabled = bSrc.m_bEnabled;
            foreach (FieldInfo fi in CopyFieldsOf(cSrc.GetType()))
                fi.SetValue(cDst, Remap(fi.GetValue(cSrc), dictMap));
        }

        static object Remap(object v, Dictionary<Object, Object> dictMap)
        {
            if (v is Object o) return dictMap.TryGetValue(o, out var oNew) ? oNew : v;
            if (v is Array ary)
            {
                Array aryNew = Array.CreateInstance(ary.GetType().GetElementType(), ary.Length);
                for (int i = 0; i < ary.Length; i++) aryNew.SetValue(Remap(ary.GetValue(i), dictMap), i);
                return aryNew;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var listNew = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) listNew.Add(Remap(e, dictMap));
                return listNew;
            }
            // Instances of other reference types, such as serializable classes held in fields,
            // come back as they are, so the clone shares them with the original and the Object
            // references inside them are not remapped, unlike Unity, which copies serialized
            // nested data and remaps the references in it.
            return v;
        }
    }
}
