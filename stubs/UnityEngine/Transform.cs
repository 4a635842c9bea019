// Stand-in for Unity: transforms and the value types the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => "(" + x + ", " + y + ")";
    }

    public struct Vector3 {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);
        public static readonly Vector3 forward = new Vector3(0, 0, 1);

        public Vector3(float x, float y, float z = 0) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Quaternion {
        /// <summary>
        /// All four components are zero here, while Unity's identity has w = 1.
        /// </summary>
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
    }

    public struct Bounds {
        public Vector3 center, size;
    }

    public class Transform : Component, IEnumerable {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position {
            // Parent rotation is ignored here, unlike in Unity: parent at (2, 0) with scale 2 and
            // localPosition (1, 1) gives (2 + 2·1, 0 + 2·1) = (4, 2).
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set {
                Vector3 offset = parent == null ? value : value - parent.position;
                Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Turns about the z axis through point, the one a 2D scene turns on.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            double radians = angle * axis.z * Math.PI / 180;
            Vector3 d = position - point;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            position = point + new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
            Vector3 turned = eulerAngles + axis * angle;
            eulerAngles = new Vector3(turned.x % 360, turned.y % 360, turned.z % 360);
        }
    }

    public class RectTransform : Component {
        public Vector2 sizeDelta;
    }
}
