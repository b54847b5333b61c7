// Stand-in for UnityEngine's Transform (the Unity engine is not here): the parent/child hierarchy and the local/world pose.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each transform stores its local position, rotation and scale; world values are composed up
    /// the parent chain on every read, and world writes are solved back into local ones through the
    /// parent's inverse.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 localPos, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public bool hasChanged { get; internal set; } = true;

        #region Pose
        /// <summary>
        /// Only this transform's flag is raised, and its children keep theirs even though their
        /// world pose moves too; Unity flags them as well.
        /// </summary>
        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return scale; } set { scale = value; hasChanged = true; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? scale : Mul(parentT.lossyScale, scale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Mul(scale, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void CopyLocalPose(Transform t) { localPos = t.localPos; localRot = t.localRot; scale = t.scale; }
        #endregion

        #region Hierarchy
        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get { return parentT; }
            set
            {
                var pos = position; var rot = rotation; var lossy = lossyScale;
                SetParentRaw(value);
                position = pos; rotation = rot;
                var p = parentT == null ? Vector3.one : parentT.lossyScale;
                localScale = new Vector3(Div(lossy.x, p.x), Div(lossy.y, p.y), Div(lossy.z, p.z));
                gameObject.UpdateActive();
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentT != null) parentT.children.RemoveAll(c => ReferenceEquals(c, this));
            parentT = value;
            if (value != null) value.children.Add(this);
            hasChanged = true;
        }

        internal Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A child by name, or by path "a/b/c" (inactive children too).
        public Transform FindChild(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        #endregion
    }
}
