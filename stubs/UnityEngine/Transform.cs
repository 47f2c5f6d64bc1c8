// Stand-in for the game engine: positions, turns and the object tree (2D: only z turns anything).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        Vector3 _position;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => _position;
            set
            {
                var delta = value - _position;
                _position = value;
                // Only moves are passed down, so turning or scaling a parent leaves its children's
                // positions, turns and scales as they were, unlike Unity.
                foreach (var child in children) child.position += delta;
            }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            var local = _position - (_parent is null ? Vector3.zero : _parent._position);
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
            // Keeps only the offset from the old parent's position, whereas Unity also applies the
            // new parent's turn and scale to the local position.
            if (!worldPositionStays) position = (_parent is null ? Vector3.zero : _parent._position) + local;
        }

        internal Transform Root => _parent is null ? this : _parent.Root;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                float angle = rotation.eulerAngles.z * Mathf.Deg2Rad, cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
                translation = new Vector3(translation.x * cos - translation.y * sin, translation.x * sin + translation.y * cos, translation.z);
            }
            position += translation;
        }

        internal virtual void CopyFrom(Transform source)
        {
            _position = source._position;
            rotation = source.rotation;
            localScale = source.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => position - (parent is null ? Vector3.zero : parent.position);
            set => position = (Vector3)value + (parent is null ? Vector3.zero : parent.position);
        }

        internal bool Contains(Vector2 point) =>
            Mathf.Abs(point.x - position.x) <= sizeDelta.x / 2 && Mathf.Abs(point.y - position.y) <= sizeDelta.y / 2;

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform rect) sizeDelta = rect.sizeDelta;
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }
}
