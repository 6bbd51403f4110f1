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

        Vector3 lossyScale {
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

        static float Norm(float deg) { deg %= 360f; return deg < 0 ? deg + 360f : deg; }

        // Turns the object (about z only) so that its y axis points along value in world space; the callers only set it.
        public Vector3 up {
            set {
                if (value.x == 0f && value.y == 0f) return;
                float z = (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI);
                localEuler.z = Norm(z - (parentT == null ? 0f : parentT.WorldZ));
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
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            return children[index];
        }

        // A direct child by name (the callers pass no "a/b" paths).
        public Transform Find(string n)
        {
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }

        // Like Unity's enumerator: walks child indices live, so changes during the walk shift it.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }
}
