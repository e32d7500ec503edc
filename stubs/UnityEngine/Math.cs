// Stand-in for the Unity engine, not Unity's own code: vectors, rotations and rays, with
// System.Numerics doing the arithmetic.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1E-05f ? this * (1 / magnitude) : zero;

        internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        /// <summary>
        /// The angle in degrees between two directions.
        /// </summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (lengths < 1E-15f)
            {
                return 0;
            }
            float cos = Math.Clamp(Numerics.Vector3.Dot(from.ToNumerics(), to.ToNumerics()) / lengths, -1, 1);
            return MathF.Acos(cos) * 180 / MathF.PI;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// Equal within a small tolerance, as Unity's vectors are.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>
        /// Equals uses the same tolerance as ==, whereas Unity's Vector3.Equals compares the
        /// components exactly.
        /// </summary>
        public override bool Equals(object other) => other is Vector3 vector && this == vector;
        public override int GetHashCode() => ToNumerics().GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);

        internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);
        internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        private Numerics.Quaternion value;

        internal static Quaternion identity => new Quaternion { value = Numerics.Quaternion.Identity };

        /// <summary>
        /// Degrees about Z, then X, then Y.
        /// </summary>
        public static Quaternion Euler(Vector3 euler)
        {
            const float toRadians = MathF.PI / 180;
            return new Quaternion { value = Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * toRadians, euler.x * toRadians, euler.z * toRadians) };
        }

        internal static Quaternion Inverse(Quaternion rotation) => new Quaternion { value = Numerics.Quaternion.Inverse(rotation.value) };

        /// <summary>
        /// Looks along the direction with Y up.
        /// </summary>
        internal static Quaternion LookRotation(Vector3 forward)
        {
            const float toDegrees = 180 / MathF.PI;
            Vector3 f = forward.normalized;
            return Euler(new Vector3(-MathF.Asin(f.y) * toDegrees, MathF.Atan2(f.x, f.z) * toDegrees, 0));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { value = a.value * b.value };
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(Numerics.Vector3.Transform(point.ToNumerics(), rotation.value));
    }

    public struct Ray
    {
        internal readonly Vector3 origin;
        internal readonly Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>
    /// The game's scripts only ask whether something was hit, so it carries nothing.
    /// </summary>
    public struct RaycastHit
    {
    }
}
