// Stand-in for UnityEngine.Transform: the parent and child hierarchy, local values and the world
// position, rotation and scale computed from them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return this.parentTransform; }
            set { this.SetParent(value, true); }
        }

        public Transform root => this.parentTransform == null ? this : this.parentTransform.root;
        public int childCount => this.children.Count;

        public Vector3 position
        {
            get { return this.parentTransform == null ? this.localPosition : this.parentTransform.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parentTransform == null ? value : this.parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.parentTransform == null ? this.localRotation : this.parentTransform.rotation * this.localRotation; }
            set { this.localRotation = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return this.localRotation.eulerAngles; }
            set { this.localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => this.parentTransform == null ? this.localScale : Vector3.Scale(this.parentTransform.lossyScale, this.localScale);

        public Vector3 up
        {
            get { return this.rotation * Vector3.up; }
            set { this.rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return this.rotation * Vector3.right; }
            set { this.rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        /// <summary>
        /// forward has no setter in this stub, unlike Unity, where setting it turns the transform
        /// to face along the given vector.
        /// </summary>
        public Vector3 forward => this.rotation * Vector3.forward;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, not Unity's
        /// own "Transform child out of bounds" exception.
        /// </summary>
        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        /// <summary>The descendant at a path of names ("child/grandchild"), or null.</summary>
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string part in n.Split('/'))
            {
                found = found?.children.Find(c => c.name == part);
            }
            return found;
        }

        public void SetParent(Transform parent)
        {
            this.SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parentTransform == parent) return;
            Vector3 worldPosition = this.position;
            Quaternion worldRotation = this.rotation;
            Vector3 worldScale = this.lossyScale;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                this.position = worldPosition;
                this.rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                this.localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            this.gameObject?.RefreshActiveState();
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? value : value / by;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = this.localPosition + this.localRotation * Vector3.Scale(this.localScale, point);
            return this.parentTransform == null ? inParent : this.parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = this.parentTransform == null ? point : this.parentTransform.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(this.localRotation) * (inParent - this.localPosition);
            return new Vector3(Divide(unrotated.x, this.localScale.x), Divide(unrotated.y, this.localScale.y), Divide(unrotated.z, this.localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return this.rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(this.rotation) * direction;
        }

        internal void CopyFrom(Transform other)
        {
            this.localPosition = other.localPosition;
            this.localRotation = other.localRotation;
            this.localScale = other.localScale;
            this.parentTransform = other.parentTransform;
            if (this.parentTransform != null)
            {
                this.parentTransform.children[this.parentTransform.children.IndexOf(other)] = this;
            }
            foreach (Transform child in other.children)
            {
                child.parentTransform = this;
                this.children.Add(child);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.children.ToArray().GetEnumerator();
        }
    }
}
