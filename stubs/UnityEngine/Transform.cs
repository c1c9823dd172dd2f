// Stand-in for Unity's UnityEngine.Transform: the hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children_ = new List<Transform>();
        Vector3 local_position_;
        Quaternion local_rotation_ = Quaternion.identity;
        Vector3 local_scale_ = Vector3.one;

        public Vector3 localPosition { get { return local_position_; } set { local_position_ = value; } }
        public Quaternion localRotation { get { return local_rotation_; } set { local_rotation_ = value; } }
        public Vector3 localScale { get { return local_scale_; } set { local_scale_ = value; } }
        public Vector3 localEulerAngles { get { return local_rotation_.eulerAngles; } set { local_rotation_ = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parent_ == null ? local_position_ : parent_.TransformPoint(local_position_); }
            set { local_position_ = parent_ == null ? value : parent_.ToLocal(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? local_rotation_ : parent_.rotation * local_rotation_; }
            set { local_rotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parent_ == null ? local_scale_ : Vector3.Scale(parent_.lossyScale, local_scale_); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            p = local_position_ + local_rotation_ * Vector3.Scale(local_scale_, p);
            return parent_ == null ? p : parent_.TransformPoint(p);
        }
        Vector3 ToLocal(Vector3 p)
        {
            if (parent_ != null) p = parent_.ToLocal(p);
            p = Quaternion.Inverse(local_rotation_) * (p - local_position_);
            return new Vector3(p.x / local_scale_.x, p.y / local_scale_.y, p.z / local_scale_.z);
        }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(local_position_, local_rotation_, local_scale_);
                return parent_ == null ? m : parent_.localToWorldMatrix * m;
            }
        }

        public void Rotate(Vector3 eulerAngles) { local_rotation_ = local_rotation_ * Quaternion.Euler(eulerAngles); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { return parent_ == null ? this : parent_.root; } }

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children_.Remove(this);
            parent_ = p;
            if (p != null) p.children_.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                local_scale_ = p == null ? scale : new Vector3(scale.x / p.lossyScale.x, scale.y / p.lossyScale.y, scale.z / p.lossyScale.z);
            }
            if (gameObject.in_scene_ && was != gameObject.activeInHierarchy) gameObject.Propagate();
        }

        public int childCount { get { return children_.Count; } }
        public Transform GetChild(int index) { return children_[index]; }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
                if ((t = t.children_.FirstOrDefault(c => c.name == part)) == null) break;
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        /// <summary>
        /// Enumerates a copy of the child list, so reparenting children inside a foreach still
        /// visits each of them, whereas Unity enumerates the live children and can skip some.
        /// </summary>
        public IEnumerator GetEnumerator() { return children_.ToList().GetEnumerator(); }
    }
}
