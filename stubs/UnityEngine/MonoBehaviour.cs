// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and the coroutine types
// (Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime). The engine loop
// (EngineLoop.cs) calls the lifecycle methods (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable) found by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        internal override bool IsAlive { get { return !bDestroyed && m_go != null && !m_go.bDestroyed; } }

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }

        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        internal bool bOn;      // OnEnable called, OnDisable not yet

        public bool enabled
        {
            get { return m_bEnabled; }
            set { if (m_bEnabled == value) return; m_bEnabled = value; EngineLoop.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bAwake, bStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.listCo.Add(co);
            EngineLoop.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.mbOwner == this) routine.bDone = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineLoop.listCo)
                if (co.mbOwner == this && co.eRoot == routine) co.bDone = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineLoop.listCo)
                if (co.mbOwner == this) co.bDone = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mbOwner;
        internal readonly IEnumerator eRoot;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object objWait;
        internal float fUntil;
        internal int nFrame;
        internal bool bDone;

        internal Coroutine(MonoBehaviour mb, IEnumerator e)
        {
            mbOwner = mb;
            eRoot = e;
            stack.Push(e);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float fSeconds;
        public WaitForSeconds(float seconds) { fSeconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float fSeconds;
        public WaitForSecondsRealtime(float time) { fSeconds = time; }
    }
}
