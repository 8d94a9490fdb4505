// Stand-in for UnityEngine.Transform and RectTransform: the object hierarchy with local
// position/rotation/scale and real world-space math. Every GameObject carries a RectTransform,
// so `transform as RectTransform` never fails.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> listChild = new List<Transform>();
        Vector3 m_vLocalPosition;
        Quaternion m_qLocalRotation = Quaternion.identity;
        Vector3 m_vLocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
        public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
        public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_vLocalPosition : m_parent.TransformPoint(m_vLocalPosition); }
            set { m_vLocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; }
            set { m_qLocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>
        /// This is a plain per-axis product of the chain's local scales; Unity's lossyScale also
        /// takes rotation into account, so the two differ once a rotated child sits under a parent
        /// with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return m_parent == null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale); } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        public Transform root { get { Transform tr = this; while (tr.m_parent != null) tr = tr.m_parent; return tr; } }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 vInParent = m_vLocalPosition + m_qLocalRotation * Vector3.Scale(m_vLocalScale, v);
            return m_parent == null ? vInParent : m_parent.TransformPoint(vInParent);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 vInParent = m_parent == null ? v : m_parent.InverseTransformPoint(v);
            Vector3 vR = Quaternion.Inverse(m_qLocalRotation) * (vInParent - m_vLocalPosition);
            return new Vector3(Div(vR.x, m_vLocalScale.x), Div(vR.y, m_vLocalScale.y), Div(vR.z, m_vLocalScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 vPos = position;
            Quaternion qRot = rotation;
            Vector3 vScale = lossyScale;
            AttachTo(p);
            if (worldPositionStays)
            {
                position = vPos;
                rotation = qRot;
                Vector3 vParentScale = p == null ? Vector3.one : p.lossyScale;
                m_vLocalScale = new Vector3(Div(vScale.x, vParentScale.x), Div(vScale.y, vParentScale.y), Div(vScale.z, vParentScale.z));
            }
            EngineLoop.RefreshTree(gameObject);
        }

        // Relinks without moving and without lifecycle calls.
        internal void AttachTo(Transform p)
        {
            if (p == m_parent) return;
            if (m_parent != null) m_parent.listChild.Remove(this);
            m_parent = p;
            if (p != null) p.listChild.Add(this);
        }

        public Transform Find(string n)
        {
            Transform tr = this;
            foreach (string strPart in n.Split('/'))
            {
                Transform trFound = null;
                foreach (Transform trChild in tr.listChild)
                    if (trChild.gameObject.name == strPart) { trFound = trChild; break; }
                if (trFound == null) return null;
                tr = trFound;
            }
            return tr;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(listChild).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        // The pivot's place in the parent; taken as the local position's x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        Vector2 ParentSize() { return m_parent is RectTransform rt ? rt.rect.size : Vector2.zero; }

        public Rect rect
        {
            get
            {
                Vector2 vParent = ParentSize();
                Vector2 vSize = sizeDelta + new Vector2(vParent.x * (anchorMax.x - anchorMin.x), vParent.y * (anchorMax.y - anchorMin.y));
                return new Rect(-pivot.x * vSize.x, -pivot.y * vSize.y, vSize.x, vSize.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 vOffset = value - offsetMin;
                sizeDelta -= vOffset;
                anchoredPosition += Vector2.Scale(vOffset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 vOffset = value - offsetMax;
                sizeDelta += vOffset;
                anchoredPosition += Vector2.Scale(vOffset, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 vParent = ParentSize();
            int i = (int)axis;
            Vector2 v = sizeDelta;
            v[i] = size - vParent[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = v;
        }
    }
}
