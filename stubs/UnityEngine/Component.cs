// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        /// <summary>
        /// Any string compares here, whereas Unity reports an error for a tag that is not defined
        /// in the project.
        /// </summary>
        public bool CompareTag(string t) => go.tag == t;

        public Renderer renderer => go.GetComponent<Renderer>();
        public Animation animation => go.GetComponent<Animation>();
        public AudioSource audio => go.GetComponent<AudioSource>();

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb) Runtime.Sync(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started, queued;
        internal readonly Action[] calls = new Action[3];

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Runtime.StartRoutine(this, (IEnumerator)Runtime.FindMethod(GetType(), methodName).Invoke(this, null), methodName);
        public void StopCoroutine(string methodName) => Runtime.StopRoutines(this, methodName);
        public void StopAllCoroutines() => Runtime.StopRoutines(this, null);

        public void Invoke(string methodName, float time) => Runtime.AddInvoke(this, methodName, time);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName = null) => Runtime.CancelInvokes(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
