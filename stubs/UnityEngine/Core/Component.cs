// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not rebuilt): the members the game
// calls. Lifecycle messages (Awake, OnEnable, Start, Update, ...) are found by reflection and run by EngineHook.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        // engine state (reset on Instantiate)
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnabledCalled;
        [NonSerialized] internal bool m_PendingStart;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject != null ? m_GameObject.transform : null;

        internal override string GetNameInternal() => m_GameObject != null ? m_GameObject.name : base.GetNameInternal();
        internal override void SetNameInternal(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetNameInternal(value); }

        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        // A plain component counts as enabled; Behaviour overrides this.
        internal virtual bool IsEnabledFlag => true;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        internal override bool IsEnabledFlag => m_Enabled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHook.OnBehaviourEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_EnabledCalled;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> m_Coroutines;


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHook.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            EngineHook.StopCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null || m_Coroutines == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_Routine == routine) EngineHook.StopCoroutine(c);
        }

        public void StopAllCoroutines() { EngineHook.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineHook.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHook.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHook.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHook.CancelInvoke(this, methodName); }
        public bool IsInvoking() => EngineHook.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineHook.IsInvoking(this, methodName);

        public static void print(object message) { Debug.Log(message); }
    }
}
