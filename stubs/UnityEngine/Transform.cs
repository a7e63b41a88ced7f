// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        /// <summary>
        /// This property can only be set in this stub; Unity's eulerAngles can also be read.
        /// </summary>
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// In Unity lossyScale is public; here only code in the same assembly can read it.
        /// </summary>
        internal Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentField == null ? v : parentField.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * ((parentField == null ? p : parentField.InverseTransformPoint(p)) - localPosition);
            return Vector3.Scale(v, Inv(localScale));
        }
        static float Inv(float f) => f == 0f ? 0f : 1f / f;
        static Vector3 Inv(Vector3 s) => new Vector3(Inv(s.x), Inv(s.y), Inv(s.z));

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulerAngles) => localRotation *= Quaternion.Euler(eulerAngles);

        public Transform parent
        {
            get => parentField;
            set
            {
                if (value == parentField) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                AttachTo(value);
                position = wp;
                rotation = wr;
                localScale = Vector3.Scale(ws, Inv(value == null ? Vector3.one : value.lossyScale));
                Runtime.SyncTree(gameObject);
            }
        }
        internal void AttachTo(Transform p)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
                if ((t = t.children.Find(c => !c.destroyed && c.name == part)) == null) return null;
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal List<Transform> Tree(List<Transform> l = null)
        {
            l = l ?? new List<Transform>();
            l.Add(this);
            foreach (Transform c in children) c.Tree(l);
            return l;
        }
    }
}
