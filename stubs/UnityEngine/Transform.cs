// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy where world position is the
// parent's world position plus the local position scaled by the parent's scale (no rotation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }

        public Transform root { get { return parent_ == null ? this : parent_.root; } }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent_ == null ? Vector3.one : parent_.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        internal Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = new Quaternion { eulerAngles = value }; } }

        /// <summary>
        /// Adds the local point scaled by lossyScale to position and ignores localRotation, unlike
        /// Unity, whose TransformPoint also rotates the point.
        /// </summary>
        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            return position + new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale, d = world - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this); else Engine.roots.Remove(gameObject);
            parent_ = newParent;
            if (parent_ != null) parent_.children.Add(this); else if (!gameObject.isPrefab) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public void SetAsLastSibling() { MoveSibling(int.MaxValue); }
        public void SetAsFirstSibling() { MoveSibling(0); }

        void MoveSibling(int index)
        {
            List<Transform> list = parent_ != null ? parent_.children : null;
            // A transform with no parent stays where it is in this stub, unlike Unity, which
            // reorders it among the scene's root objects.
            if (list == null) return;
            list.Remove(this);
            list.Insert(System.Math.Min(index, list.Count), this);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
        }

        internal IEnumerable<Transform> SelfAndActiveDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (Transform t in child.SelfAndActiveDescendants()) yield return t;
        }

        /// <summary>The path from the root, such as "Canvas/Home/CoinLabel".</summary>
        public string path { get { return parent_ == null ? gameObject.name : parent_.path + "/" + gameObject.name; } }
    }

    /// <summary>
    /// Adds nothing to Transform here, unlike Unity's RectTransform, which carries anchors, pivot
    /// and size.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
