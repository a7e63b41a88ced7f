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
        public bool CompareTag(string t) => go.tag == t;

        public Renderer renderer => go.GetComponent<Renderer>();
        public Animation animation => go.GetComponent<Animation>();
        public AudioSource audio => go.GetComponent<AudioSource>();
        public Collider collider => go.GetComponent<Collider>();
        public Camera camera => go.GetComponent<Camera>();

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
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
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Runtime.FindMethod(GetType(), methodName);
            if (m != null) return Runtime.StartRoutine(this, m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopCoroutine(string methodName) => Runtime.StopRoutines(this, methodName, null);
        public void StopCoroutine(IEnumerator routine) => Runtime.StopRoutines(this, null, routine);
        public void StopAllCoroutines() => Runtime.StopRoutines(this, null, null);

        public void Invoke(string methodName, float time) => Runtime.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName = null) => Runtime.CancelInvokes(this, methodName);
        public bool IsInvoking(string methodName = null) => Runtime.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
