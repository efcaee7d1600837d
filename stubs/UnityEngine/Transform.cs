// Stand-in of Unity's Transform: not the engine. Positions add up along the parents, with no
// rotation or scale applied to them; rotations add their Euler angles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> li_Child = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition;

        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation = Quaternion.identity;

        public void SetParent(Transform _parent)
        {
            parent?.li_Child.Remove(this);
            parent = _parent;
            _parent?.li_Child.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : Quaternion.Euler(parent.rotation.eulerAngles + localRotation.eulerAngles); }
        }

        public void Translate(float _x, float _y, float _z)
        {
            localPosition = localPosition + new Vector3(_x, _y, _z);
        }
    }
}
