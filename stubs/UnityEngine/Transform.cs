// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal List<Transform> mKids = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mKids.Count; } }
        public Transform GetChild(int index) { return mKids[index]; }
        public IEnumerator GetEnumerator() { return mKids.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.mParent) if (t == p) return true; return false; }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == mParent || p != null && p.IsChildOf(this)) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if ((object)mParent != null) mParent.mKids.Remove(this); else World.roots.Remove(gameObject);
            mParent = p;
            if (p != null) p.mKids.Add(this); else if (!gameObject.asset) World.roots.Add(gameObject);
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            if (was != gameObject.activeInHierarchy) World.ActiveChanged(gameObject, !was);
        }

        public int GetSiblingIndex() { return mParent != null ? mParent.mKids.IndexOf(this) : World.roots.IndexOf(gameObject); }
        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is in this stub, unlike Unity, which also reorders
            // root objects among the scene's roots.
            if (mParent == null) return;
            mParent.mKids.Remove(this);
            mParent.mKids.Insert(Mathf.Clamp(index, 0, mParent.mKids.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by a path of names (inactive children too); on a placeholder prefab a missing child is made.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var k in t.mKids) if (k.name == part) { next = k; break; }
                if (next == null)
                {
                    if (!gameObject.lenient) return null;
                    next = World.MakeChild(t, part);
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// In this stub anchoredPosition is just localPosition. In Unity it is measured from the
        /// anchor reference point, so the two differ unless that point is at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// The size here is always sizeDelta, with anchors and the parent ignored. In Unity,
        /// stretched anchors add the parent rect's extent, so sizeDelta is only the difference from
        /// it.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
