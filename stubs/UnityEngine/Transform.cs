// Stand-in for the Unity engine, not Unity's own code: a transform keeps its place and turn
// relative to its parent, so a child follows its parent as the parent moves and turns.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPosition = Vector3.zero;
        private Quaternion localRotation = Quaternion.identity;

        internal Transform(GameObject owner)
        {
            gameObject = owner;
        }

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>
        /// Setting it looks along the direction with Y up; a zero direction leaves the turn as it is.
        /// </summary>
        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set
            {
                if (value != Vector3.zero)
                {
                    rotation = Quaternion.LookRotation(value);
                }
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }
}
