// Stand-in for the Unity engine's player loop and scene loading (UnityEngine.SceneManagement):
// EngineLoop is what the host drives (one Frame() at a time, scenes built by registered
// builders); Wiring plays the part of a scene file's references when a component is added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float fStep = 1f / 30f;
        public static string strCurrentScene;

        static readonly Dictionary<string, Action> s_dictScene = new Dictionary<string, Action>();
        internal static List<GameObject> listObj = new List<GameObject>();
        internal static List<MonoBehaviour> listBehaviour = new List<MonoBehaviour>();
        internal static List<Coroutine> listCo = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> s_listDestroy = new List<KeyValuePair<Object, float>>();
        internal static string strPendingScene;
        internal static AsyncOperation opPending;
        internal static int nFrame;

        public static void RegisterScene(string strName, Action build) { s_dictScene[strName] = build; }

        internal static bool HasScene(string strName) { return s_dictScene.ContainsKey(strName); }

        /// <summary>
        /// An unregistered name throws KeyNotFoundException from the dictionary here, before
        /// anything is destroyed. Unity's SceneManager.LoadScene logs an error instead.
        /// </summary>
        public static void LoadScene(string strName)
        {
            Action build = s_dictScene[strName];
            foreach (GameObject go in listObj.ToArray())
                if (!go.bDestroyed && go.transform.m_parent == null && !go.bDontDestroy) DestroyNow(go);
            Sweep();
            Time.fTimeSinceLevelLoad = 0f;
            strCurrentScene = strName;
            build();
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject go in listObj.ToArray())
                if (!go.bDestroyed) yield return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in listObj.ToArray())
                if (!go.bDestroyed && go.transform.m_parent == null) DestroyNow(go);
            listObj.Clear();
            listBehaviour.Clear();
            listCo.Clear();
            s_listDestroy.Clear();
            s_dictScene.Clear();
            strCurrentScene = null;
            strPendingScene = null;
            opPending = null;
            nFrame = 0;
            Time.ResetClock();
            Input.Clear();
            Random.InitState(0);
            Application.bQuit = false;
        }

        /// <summary>
        /// No FixedUpdate message is ever sent in this loop, unlike Unity's player loop, so code
        /// placed there never runs here.
        /// </summary>
        public static void Frame()
        {
            nFrame++;
            Input.BeginFrame();
            if (opPending != null)
            {
                AsyncOperation op = opPending;
                opPending = null;
                LoadScene(strPendingScene);
                op.progress = 1f;
                op.isDone = true;
            }
            foreach (MonoBehaviour mb in listBehaviour.ToArray())
                if (!mb.bStarted && Live(mb)) { mb.bStarted = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in listBehaviour.ToArray())
                if (mb.bStarted && Live(mb)) Call(mb, "Update");
            foreach (Coroutine co in listCo.ToArray())
                if (!co.bDone && co.nFrame != nFrame && Ready(co)) Step(co);
            listCo.RemoveAll(co => co.bDone);
            foreach (MonoBehaviour mb in listBehaviour.ToArray())
                if (mb.bStarted && Live(mb)) Call(mb, "LateUpdate");
            var listDue = s_listDestroy.FindAll(kv => kv.Value <= Time.fTime);
            s_listDestroy.RemoveAll(kv => kv.Value <= Time.fTime);
            foreach (var kv in listDue) DestroyNow(kv.Key);
            Sweep();
            Time.Advance(fStep);
        }

        // Drops destroyed objects from the lists (once after a batch of destroys).
        static void Sweep()
        {
            listObj.RemoveAll(go => go.bDestroyed);
            listBehaviour.RemoveAll(mb => mb.bDestroyed);
        }

        static bool Live(MonoBehaviour mb) { return !mb.bDestroyed && mb.m_bEnabled && mb.m_go.activeInHierarchy; }

        // ---- lifecycle ----
        static readonly Dictionary<(Type, string), MethodInfo> s_dictMethod = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type t, string strName)
        {
            if (s_dictMethod.TryGetValue((t, strName), out MethodInfo mi)) return mi;
            for (Type tCur = t; mi == null && tCur != null && tCur != typeof(MonoBehaviour); tCur = tCur.BaseType)
                mi = tCur.GetMethod(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            s_dictMethod[(t, strName)] = mi;
            return mi;
        }

        internal static void Call(MonoBehaviour mb, string strName)
        {
            MethodInfo mi = FindMethod(mb.GetType(), strName);
            if (mi == null) return;
            try
            {
                mi.Invoke(mb, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its enabled flag and its
        // object's activeInHierarchy; an inactive object's coroutines stop.
        internal static void Refresh(Behaviour b)
        {
            if (b.bDestroyed) return;
            var mb = b as MonoBehaviour;
            if (!b.m_go.activeInHierarchy)
            {
                if (b.bOn) { b.bOn = false; if (mb != null) Call(mb, "OnDisable"); }
                if (mb != null) mb.StopAllCoroutines();
                return;
            }
            if (mb != null && !mb.bAwake) { mb.bAwake = true; Call(mb, "Awake"); }
            bool bWant = !b.bDestroyed && b.m_bEnabled && b.m_go.activeInHierarchy;
            if (bWant && !b.bOn) { b.bOn = true; if (mb != null) Call(mb, "OnEnable"); }
            else if (!bWant && b.bOn) { b.bOn = false; if (mb != null) Call(mb, "OnDisable"); }
        }

        internal static void RefreshTree(GameObject go)
        {
            var list = new List<Behaviour>();
            CollectBehaviours(go.transform, list);
            foreach (Behaviour b in list) Refresh(b);
        }

        static void CollectBehaviours(Transform tr, List<Behaviour> list)
        {
            foreach (Component c in tr.gameObject.listComp)
                if (c is Behaviour b) list.Add(b);
            foreach (Transform trChild in tr.listChild) CollectBehaviours(trChild, list);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            s_listDestroy.Add(new KeyValuePair<Object, float>(obj, Time.fTime + t));
        }

        /// <summary>
        /// No OnDestroy message is sent to destroyed behaviours here, unlike Unity. Only OnDisable
        /// runs, and only for those that were enabled.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.bDestroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<Behaviour>();
                CollectBehaviours(go.transform, list);
                foreach (Behaviour b in list)
                    if (b.bOn) { b.bOn = false; if (b is MonoBehaviour mb) Call(mb, "OnDisable"); }
                go.transform.AttachTo(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored in this stub, while Unity refuses it
                // with an error.
                if (c is Transform) return;
                if (c is Behaviour b && b.bOn) { b.bOn = false; if (b is MonoBehaviour mb) Call(mb, "OnDisable"); }
                c.bDestroyed = true;
                c.m_go.listComp.Remove(c);
                if (c is MonoBehaviour mbGone) mbGone.StopAllCoroutines();
            }
            else obj.bDestroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.bDestroyed = true;
            foreach (Component c in go.listComp)
            {
                c.bDestroyed = true;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform trChild in go.transform.listChild) MarkDestroyed(trChild.gameObject);
        }

        // ---- coroutines ----
        static bool Ready(Coroutine co)
        {
            switch (co.objWait)
            {
                case WaitForSeconds _: return Time.fTime >= co.fUntil;
                case WaitForSecondsRealtime _: return Time.fRealtime >= co.fUntil;
                case Coroutine coInner: return coInner.bDone;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the coroutine to its next yield.
        internal static void Step(Coroutine co)
        {
            while (!co.bDone)
            {
                IEnumerator e = co.stack.Peek();
                bool bMore;
                try { bMore = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.bDone = true; return; }
                if (co.bDone) return;
                if (!bMore)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.bDone = true;
                    continue;
                }
                object objCur = e.Current;
                if (objCur is IEnumerator eInner) { co.stack.Push(eInner); continue; }
                co.objWait = objCur;
                if (objCur is WaitForSeconds w) co.fUntil = Time.fTime + w.fSeconds;
                if (objCur is WaitForSecondsRealtime wr) co.fUntil = Time.fRealtime + wr.fSeconds;
                co.nFrame = nFrame;
                return;
            }
        }
    }

    // The scene's wiring in its plainest form: a new component's null serialized fields of engine
    // types get blank objects (a child named after the field), those of the project's own
    // component types the nearest such component on the object or its parents, else a new child.
    static class Wiring
    {
        const int MAX_DEPTH = 4;
        static int s_nDepth;
        static readonly Dictionary<Type, List<FieldInfo>> s_dictFields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly s_asmEngine = typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo fi)
        {
            if (fi.IsStatic || fi.IsInitOnly || fi.IsLiteral || fi.IsNotSerialized) return false;
            return fi.IsPublic || fi.IsDefined(typeof(SerializeField), true);
        }

        static List<FieldInfo> FieldsOf(Type t)
        {
            if (s_dictFields.TryGetValue(t, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type tCur = t; tCur != null && tCur.Assembly != s_asmEngine; tCur = tCur.BaseType)
            {
                foreach (FieldInfo fi in tCur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = fi.FieldType;
                    // A [HideInInspector] field can't be set in the Inspector: the code sets it.
                    if (!IsSerialized(fi) || fi.IsDefined(typeof(HideInInspector), true)) continue;
                    if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)))
                        list.Add(fi);
                }
            }
            s_dictFields[t] = list;
            return list;
        }

        internal static void Wire(Component c)
        {
            foreach (FieldInfo fi in FieldsOf(c.GetType()))
            {
                if (fi.GetValue(c) != null) continue;
                Type ft = fi.FieldType;
                if (ft == typeof(GameObject)) { fi.SetValue(c, NewChild(c, fi.Name)); continue; }
                if (ft.Assembly == s_asmEngine)
                {
                    if (ft.IsAbstract) continue;
                    GameObject goChild = NewChild(c, fi.Name);
                    fi.SetValue(c, typeof(Transform).IsAssignableFrom(ft) ? goChild.transform : goChild.AddComponent(ft));
                    continue;
                }
                Component cFound = c.m_go.GetComponentInParent(ft);
                if (cFound != null) { fi.SetValue(c, cFound); continue; }
                if (ft.IsAbstract || s_nDepth >= MAX_DEPTH) continue;
                s_nDepth++;
                try { fi.SetValue(c, NewChild(c, fi.Name).AddComponent(ft)); }
                finally { s_nDepth--; }
            }
        }

        static GameObject NewChild(Component c, string strName)
        {
            var go = new GameObject(strName);
            go.transform.AttachTo(c.transform);
            return go;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The load happens all at once at the start of the next Frame, so progress jumps from 0 to
        /// 1 with no steps between, unlike Unity's gradual load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineLoop.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            EngineLoop.strPendingScene = sceneName;
            EngineLoop.opPending = op;
            return op;
        }
    }
}
