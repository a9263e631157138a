// Stand-in for the Unity engine: not the engine. The transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTr;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { return parentTr == null ? this : parentTr.root; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        /// <summary>
        /// Nothing checks newParent here, so a transform can be parented to itself or to one of its
        /// own descendants. Unity refuses such a parent with an error.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        /// <summary>
        /// A transform with no parent always gives 0 here. Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentTr == null ? 0 : parentTr.children.IndexOf(this); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentTr == null ? localPosition : parentTr.TransformPoint(localPosition); }
            set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
            set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentTr == null ? local : parentTr.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTr == null ? p : parentTr.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            RectTransform rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentTr = old.parentTr;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform c in old.children) c.parentTr = rt;
            go.components[go.components.IndexOf(old)] = rt;
            rt.owner = go;
            old.destroyed = true;
            go.transform = rt;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }
}
