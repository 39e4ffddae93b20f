// Stand-in for the Unity engine (not Unity's code): Transform, the parent/child hierarchy with local
// and world pose kept consistent. Written from the calls that src/ makes.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        internal Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }

        public Vector3 localScale { get => localScl; set => localScl = value; }

        /// <summary>
        /// localEulerAngles, eulerAngles, forward, right and up only have getters here, while
        /// Unity's Transform lets each of them be set as well.
        /// </summary>
        public Vector3 localEulerAngles => localRot.eulerAngles;

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = (parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalized();
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>
        /// lossyScale is internal here, so scripts cannot read it, while Unity exposes it publicly.
        /// </summary>
        internal Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(localRot) * (inParent - localPos);
            return new Vector3(unrotated.x / localScl.x, unrotated.y / localScl.y, unrotated.z / localScl.z);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Engine.Wake(gameObject);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = localRot * turn;
            else
                rotation = turn * rotation;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        internal void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction);
        }
    }
}
