// Stand-in for UnityEngine's Transform and RectTransform: a hierarchy of local position, rotation
// about z and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] float m_LocalAngle;
        [SerializeField] Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Scale(parent.lossyScale, localScale);

        float Angle => (parent == null ? 0f : parent.Angle) + m_LocalAngle;

        public Quaternion rotation
        {
            get => new Quaternion(Angle);
            set => m_LocalAngle = value.angle - (parent == null ? 0f : parent.Angle);
        }

        public Vector3 position
        {
            get => parent == null ? m_LocalPosition : parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        /// <summary>
        /// Keeps world position and rotation but leaves localScale as is, so world scale changes
        /// under a scaled parent; Unity also adjusts the local scale.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            rotation = worldRotation;
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == part);
            }
            return found;
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = new Quaternion(-Angle) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        /// <summary>
        /// Turns about z only: an axis whose z is not below zero adds angle, any other subtracts
        /// it, while Unity turns about the given axis itself.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => m_LocalAngle += axis.z < 0 ? -angle : angle;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
