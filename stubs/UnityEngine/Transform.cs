// Stand-in for UnityEngine's Transform and RectTransform: the object tree with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTr;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { return parentTr == null ? this : parentTr.root; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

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
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (gameObject.isTemplate || Engine.Building) return;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Engine.Activate(gameObject);
            else if (was && !now) Engine.Deactivate(gameObject);
        }

        internal void SetParentQuiet(Transform p)
        {
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (parentTr != null) SetSiblingIndex(parentTr.children.Count - 1); }
        public void SetSiblingIndex(int index)
        {
            if (parentTr == null) return;
            parentTr.children.Remove(this);
            parentTr.children.Insert(System.Math.Min(index, parentTr.children.Count), this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space space) { Translate(new Vector3(x, y, z), space); }
        public void Translate(Vector3 v, Space space) { position += space == Space.World ? v : rotation * v; }

        public void Rotate(Vector3 e) { Rotate(e.x, e.y, e.z); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = Vector2.zero;
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size goes straight into sizeDelta because this stub has no anchors, unlike
            // Unity, where sizeDelta is the size minus the span between the anchors and equals it
            // only when the anchors coincide.
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }
}
