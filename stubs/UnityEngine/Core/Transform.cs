// Stand-in for the Unity engine, written for this project: Transform and RectTransform (the object tree and its spaces).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Positions, rotations and scales are stored locally, and world values are found by walking up
    /// the parent chain. SetParent keeps the world pose when asked and raises activation changes.
    /// RectTransform derives its local position from its anchors, pivot and the parent's rect.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        public bool hasChanged { get; set; } = true;

        internal virtual Vector3 GetLocalPosition() => m_localPosition;
        internal virtual void SetLocalPosition(Vector3 v) { m_localPosition = v; }

        public Vector3 localPosition { get => GetLocalPosition(); set { SetLocalPosition(value); hasChanged = true; } }
        public Quaternion localRotation { get => m_localRotation; set { m_localRotation = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => m_localScale; set { m_localScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p) { var r = localPosition + m_localRotation * Vector3.Scale(m_localScale, p); return m_parent == null ? r : m_parent.TransformPoint(r); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) { if (m_parent != null) p = m_parent.InverseTransformPoint(p); return Div(Quaternion.Inverse(m_localRotation) * (p - localPosition), m_localScale); }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformVector(Vector3 v) { var r = m_localRotation * Vector3.Scale(m_localScale, v); return m_parent == null ? r : m_parent.TransformVector(r); }
        public Vector3 TransformVector(float x, float y, float z) => TransformVector(new Vector3(x, y, z));
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (m_destroyed || p == m_parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't set a transform's parent to one of its children."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = m_go.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) { p.m_children.Add(this); m_go.m_dontDestroy = false; }
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            bool now = m_go.activeInHierarchy;
            if (!was && now) Engine.Activate(m_go);
            else if (was && !now) Engine.Deactivate(m_go, true);
            hasChanged = true;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_anchoredPosition, m_sizeDelta = new Vector2(100, 100), m_pivot = new Vector2(0.5f, 0.5f);
        internal float m_z;

        public Vector2 sizeDelta { get => Driven ? new Vector2(Screen.width, Screen.height) : m_sizeDelta; set => m_sizeDelta = value; }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }

        // A root canvas in screen space is driven to the screen: centred on it, the screen's size (world units are pixels).
        bool Driven => m_parent == null && Engine.IsScreenCanvas(m_go);
        internal Rect ParentRect() => m_parent is RectTransform pr ? pr.rect : new Rect(0, 0, 0, 0);
        public Rect rect
        {
            get
            {
                var size = Driven ? new Vector2(Screen.width, Screen.height) : m_sizeDelta + Vector2.Scale(ParentRect().size, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
        Vector2 AnchorReference()
        {
            var pr = ParentRect();
            var a = new Vector2(Mathf.LerpUnclamped(m_anchorMin.x, m_anchorMax.x, m_pivot.x), Mathf.LerpUnclamped(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
            return pr.position + Vector2.Scale(pr.size, a);
        }
        internal override Vector3 GetLocalPosition()
        {
            if (Driven) return new Vector3(Screen.width * m_pivot.x, Screen.height * m_pivot.y, 0);
            var r = AnchorReference() + m_anchoredPosition; return new Vector3(r.x, r.y, m_z);
        }
        internal override void SetLocalPosition(Vector3 v) { m_anchoredPosition = (Vector2)v - AnchorReference(); m_z = v.z; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            // With no camera the screen point is returned as it is, with z of 0, whereas Unity
            // still intersects the ray with the rectangle's plane, so the two agree only for an
            // unrotated rectangle lying at z 0.
            if (cam == null) return true;
            var ray = cam.ScreenPointToRay(screenPoint);
            var n = rect.rotation * Vector3.back;
            float d = Vector3.Dot(ray.direction, n);
            if (Math.Abs(d) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / d;
            worldPoint = ray.GetPoint(t);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
