// Stands in for UnityEngine.Transform: hierarchy, positions (world = parent's position + parent's scale x local), z rotation only.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one, localEuler;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = value; } }

        public Vector3 lossyScale {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 position {
            get { return parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos); }
            set {
                if (parentT == null) { localPos = value; return; }
                Vector3 d = value - parentT.position, s = parentT.lossyScale;
                localPos = new Vector3(Div(d.x, s.x, localPos.x), Div(d.y, s.y, localPos.y), Div(d.z, s.z, localPos.z));
            }
        }

        static float Div(float a, float b, float fallback) { return b == 0f ? fallback : a / b; }

        float WorldZ { get { return localEuler.z + (parentT == null ? 0f : parentT.WorldZ); } }

        public Vector3 eulerAngles {
            get { return new Vector3(localEuler.x, localEuler.y, Norm(WorldZ)); }
            set { localEuler = new Vector3(value.x, value.y, Norm(value.z - (parentT == null ? 0f : parentT.WorldZ))); }
        }

        static float Norm(float deg) { deg %= 360f; return deg < 0 ? deg + 360f : deg; }

        // The direction of the object's y axis in world space (rotation about z only).
        public Vector3 up {
            get { float r = WorldZ * Mathf.Deg2Rad; return new Vector3(-Mathf.Sin(r), Mathf.Cos(r), 0f); }
            set {
                if (value.x == 0f && value.y == 0f) return;
                float z = (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI);
                eulerAngles = new Vector3(localEuler.x, localEuler.y, z);
            }
        }

        // Rotates about an axis through point; only the z axis is supported (the sign of axis.z gives the direction).
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            if (axis.z == 0f) return;
            if (axis.z < 0f) angle = -angle;
            float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            Vector3 d = position - point;
            position = new Vector3(point.x + d.x * c - d.y * s, point.y + d.x * s + d.y * c, position.z);
            localEuler.z = Norm(localEuler.z + angle);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (Transform t = p; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("SetParent: cannot parent " + name + " under its own child"); return; }
            Vector3 wp = position, ws = lossyScale;
            float wz = WorldZ;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x, localScl.x), Div(ws.y, ps.y, localScl.y), Div(ws.z, ps.z, localScl.z));
                localEuler.z = Norm(wz - (p == null ? 0f : p.WorldZ));
            }
            EnginePlayer.RefreshTree(gameObject);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }

        // Finds a child by name or by a "a/b/c" path.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/')) {
                Transform next = null;
                foreach (Transform c in cur.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        // Like Unity's enumerator: walks child indices live, so changes during the walk shift it.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
