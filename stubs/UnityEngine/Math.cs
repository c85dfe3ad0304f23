// Stand-in for Unity's math value types (vectors, Quaternion, Matrix4x4, Color, Mathf, Rect, Bounds, Ray, Random, AnimationCurve).
// Real math from the documented behaviour; computed properties are [JsonIgnore] so field-based JSON stays flat.
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new(0, 0);
    public static Vector2 one => new(1, 1);
    public static Vector2 up => new(0, 1);
    public static Vector2 down => new(0, -1);
    public static Vector2 left => new(-1, 0);
    public static Vector2 right => new(1, 0);
    [JsonIgnore] public float sqrMagnitude => x * x + y * y;
    [JsonIgnore] public float magnitude => MathF.Sqrt(x * x + y * y);
    [JsonIgnore] public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public void Normalize() { this = normalized; }
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t) => new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    public static Vector2 Scale(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => new(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override bool Equals(object p) => p is Vector2 o && x == o.x && y == o.y;
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => Mathf.Tup("F2", x, y);
}

/// <summary>
/// MoveTowards, Reflect, SignedAngle, ClampMagnitude and Slerp from Unity's Vector3 are absent
/// here.
/// </summary>
[Serializable]
public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 back => new(0, 0, -1);
    public float this[int i] { get => At(i); set => At(i) = value; }
    [UnscopedRef] ref float At(int i) { if ((uint)i > 2) throw new IndexOutOfRangeException(); return ref Unsafe.Add(ref x, i); }
    [JsonIgnore] public float sqrMagnitude => x * x + y * y + z * z;
    [JsonIgnore] public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    [JsonIgnore] public Vector3 normalized => Normalize(this);
    public void Normalize() { this = Normalize(this); }
    public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Angle(Vector3 a, Vector3 b) { float den = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude); return den < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / den, -1, 1)) * Mathf.Rad2Deg; }
    public static Vector3 Project(Vector3 v, Vector3 n) { float s = n.sqrMagnitude; return s < Mathf.Epsilon ? zero : n * (Dot(v, n) / s); }
    public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) => v - Project(v, n);
    public static Vector3 Min(Vector3 a, Vector3 b) => new(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object p) => p is Vector3 o && x == o.x && y == o.y && z == o.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => Mathf.Tup("F2", x, y, z);
}

/// <summary>
/// Unlike Unity's Vector4, this one has no normalized, Normalize, Distance or Project.
/// </summary>
[Serializable]
public struct Vector4
{
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public Vector4(float x, float y, float z) : this(x, y, z, 0) { }
    public static Vector4 zero => new(0, 0, 0, 0);
    public static Vector4 one => new(1, 1, 1, 1);
    public float this[int i] { get => At(i); set => At(i) = value; }
    [UnscopedRef] ref float At(int i) { if ((uint)i > 3) throw new IndexOutOfRangeException(); return ref Unsafe.Add(ref x, i); }
    [JsonIgnore] public float sqrMagnitude => Dot(this, this);
    [JsonIgnore] public float magnitude => MathF.Sqrt(Dot(this, this));
    public static float Dot(Vector4 a, Vector4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static Vector4 Lerp(Vector4 a, Vector4 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector4 Scale(Vector4 a, Vector4 b) => new(a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w);
    public static Vector4 operator +(Vector4 a, Vector4 b) => new(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
    public static Vector4 operator -(Vector4 a, Vector4 b) => new(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
    public static Vector4 operator -(Vector4 a) => new(-a.x, -a.y, -a.z, -a.w);
    public static Vector4 operator *(Vector4 a, float d) => new(a.x * d, a.y * d, a.z * d, a.w * d);
    public static Vector4 operator *(float d, Vector4 a) => a * d;
    public static Vector4 operator /(Vector4 a, float d) => new(a.x / d, a.y / d, a.z / d, a.w / d);
    public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
    public static implicit operator Vector4(Vector3 v) => new(v.x, v.y, v.z, 0);
    public static implicit operator Vector3(Vector4 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector4(Vector2 v) => new(v.x, v.y, 0, 0);
    public static implicit operator Vector2(Vector4 v) => new(v.x, v.y);
    public override bool Equals(object p) => p is Vector4 o && x == o.x && y == o.y && z == o.z && w == o.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => Mathf.Tup("F2", x, y, z, w);
}

/// <summary>
/// Slerp, SlerpUnclamped, RotateTowards and ToAngleAxis from Unity's Quaternion are absent, so Lerp
/// is the only interpolation here.
/// </summary>
[Serializable]
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);

    // Unity order: rotate about Z, then X, then Y (q = qY * qX * qZ), angles in degrees.
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    [JsonIgnore]
    public Vector3 eulerAngles
    {
        get
        {
            double qx = x, qy = y, qz = z, qw = w, n = qx * qx + qy * qy + qz * qz + qw * qw;
            if (n < 1e-20) return Vector3.zero;
            double s = 2 / n;
            double r00 = 1 - s * (qy * qy + qz * qz), r01 = s * (qx * qy - qw * qz), r02 = s * (qx * qz + qw * qy);
            double r10 = s * (qx * qy + qw * qz), r11 = 1 - s * (qx * qx + qz * qz), r12 = s * (qy * qz - qw * qx);
            double r22 = 1 - s * (qx * qx + qy * qy);
            // R = Ry*Rx*Rz: r12 = -sin(x), (r10, r11) = cos(x)*(sin z, cos z), (r02, r22) = cos(x)*(sin y, cos y)
            double cx = Math.Sqrt(r10 * r10 + r11 * r11), sx = -r12, ex = Math.Atan2(sx, cx), ey, ez;
            if (cx > 3e-4) { ey = Math.Atan2(r02, r22); ez = Math.Atan2(r10, r11); }
            else { ey = Math.Atan2(sx >= 0 ? r01 : -r01, r00); ez = 0; }
            return new(Wrap(ex), Wrap(ey), Wrap(ez));
        }
        set { this = Euler(value); }
    }
    static float Wrap(double rad) { double d = rad * (180.0 / Math.PI) % 360.0; if (d < -1e-4) d += 360; float f = (float)Math.Max(d, 0.0); return f >= 360f ? 0f : f; }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float m = axis.magnitude; if (m < 1e-6f) return identity;
        float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h) / m;
        return new(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
    }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        // A zero forward returns identity silently; Unity also returns identity but logs that the
        // look rotation viewing vector is zero.
        Vector3 f = forward.normalized; if (f.sqrMagnitude < 1e-10f) return identity;
        Quaternion q = FromToRotation(Vector3.forward, f); // then twist about f so local up leans towards `up`
        Vector3 u = Vector3.ProjectOnPlane(up, f), c = q * Vector3.up;
        return u.sqrMagnitude < 1e-10f ? q : AngleAxis(MathF.Atan2(Vector3.Dot(Vector3.Cross(c, u), f), Vector3.Dot(c, u)) * Mathf.Rad2Deg, f) * q;
    }
    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Vector3 a = from.normalized, b = to.normalized; float d = Vector3.Dot(a, b);
        if (d < -0.999999f) { Vector3 ax = Vector3.Cross(Vector3.right, a); if (ax.sqrMagnitude < 1e-6f) ax = Vector3.Cross(Vector3.up, a); return AngleAxis(180, ax); }
        Vector3 c = Vector3.Cross(a, b); return new Quaternion(c.x, c.y, c.z, 1 + d).normalized;
    }
    public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-20f ? identity : new(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b) { float d = MathF.Min(MathF.Abs(Dot(a, b)), 1); return d > 1 - 1e-6f ? 0 : MathF.Acos(d) * 2 * Mathf.Rad2Deg; }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }
    [JsonIgnore] public Quaternion normalized => Normalize(this);
    public void Normalize() { this = Normalize(this); }
    public static Quaternion Normalize(Quaternion q) { float m = MathF.Sqrt(Dot(q, q)); return m < 1e-6f ? identity : new(q.x / m, q.y / m, q.z / m, q.w / m); }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
    /// <summary>
    /// Here a quaternion and its negation count as equal because the absolute value of the dot
    /// product is compared; Unity's operator compares the plain dot product, so two opposite-sign
    /// quaternions for the same rotation are unequal there.
    /// </summary>
    public static bool operator ==(Quaternion a, Quaternion b) => MathF.Abs(Dot(a, b)) > 1 - 1e-6f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object p) => p is Quaternion o && x == o.x && y == o.y && z == o.z && w == o.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => Mathf.Tup("F5", x, y, z, w);
}

/// <summary>
/// Unity's Matrix4x4 also offers MultiplyPoint with its perspective divide, transpose, determinant
/// and SetTRS; none of these are here, so points and directions can only be transformed with
/// MultiplyPoint3x4 and MultiplyVector.
/// </summary>
[Serializable]
public struct Matrix4x4
{
    // Column-major field order so that index = row + col * 4 maps onto declaration order.
    public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
    [UnscopedRef] ref float At(int i) { if ((uint)i > 15) throw new IndexOutOfRangeException("Invalid matrix index!"); return ref Unsafe.Add(ref m00, i); }
    public float this[int index] { get => At(index); set => At(index) = value; }
    public float this[int row, int col] { get => At(row + col * 4); set => At(row + col * 4) = value; }
    public static Matrix4x4 zero => new Matrix4x4();
    public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

    public Vector4 GetColumn(int c) => new(this[0, c], this[1, c], this[2, c], this[3, c]);
    public Vector4 GetRow(int r) => new(this[r, 0], this[r, 1], this[r, 2], this[r, 3]);

    public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1 };
    public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
    public static Matrix4x4 Rotate(Quaternion q) => TRS(Vector3.zero, q, Vector3.one);
    public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
    {
        float x = q.x, y = q.y, z = q.z, w = q.w;
        return new Matrix4x4
        {
            m00 = (1 - 2 * (y * y + z * z)) * s.x, m01 = 2 * (x * y - w * z) * s.y, m02 = 2 * (x * z + w * y) * s.z, m03 = p.x,
            m10 = 2 * (x * y + w * z) * s.x, m11 = (1 - 2 * (x * x + z * z)) * s.y, m12 = 2 * (y * z - w * x) * s.z, m13 = p.y,
            m20 = 2 * (x * z - w * y) * s.x, m21 = 2 * (y * z + w * x) * s.y, m22 = (1 - 2 * (x * x + y * y)) * s.z, m23 = p.z,
            m33 = 1
        };
    }
    public static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
    {
        float f = 1 / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f), d = near - far;
        return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = (far + near) / d, m23 = 2 * far * near / d, m32 = -1 };
    }
    public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float near, float far) => new Matrix4x4
    {
        m00 = 2 / (right - left), m11 = 2 / (top - bottom), m22 = -2 / (far - near),
        m03 = -(right + left) / (right - left), m13 = -(top + bottom) / (top - bottom), m23 = -(far + near) / (far - near), m33 = 1
    };

    [JsonIgnore] public Matrix4x4 inverse => Invert(this, out var m) == 0 ? zero : m;
    // Gauss-Jordan with partial pivoting in double; returns the determinant (0 when singular).
    static double Invert(Matrix4x4 src, out Matrix4x4 inv)
    {
        var a = new double[4, 8]; double det = 1; inv = zero;
        for (int i = 0; i < 4; i++) { a[i, i + 4] = 1; for (int j = 0; j < 4; j++) a[i, j] = src[i, j]; }
        for (int c = 0; c < 4; c++)
        {
            int p = c; for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
            if (Math.Abs(a[p, c]) < 1e-30) return 0;
            if (p != c) { det = -det; for (int k = 0; k < 8; k++) (a[p, k], a[c, k]) = (a[c, k], a[p, k]); }
            double d = a[c, c]; det *= d; for (int k = 0; k < 8; k++) a[c, k] /= d;
            for (int r = 0; r < 4; r++) if (r != c) { double f = a[r, c]; for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k]; }
        }
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) inv[i, j] = (float)a[i, j + 4];
        return det;
    }
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
    {
        var r = new Matrix4x4();
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
        return r;
    }
    public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new(
        m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w, m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
        m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w, m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
    public Vector3 MultiplyPoint3x4(Vector3 p) => new(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    public Vector3 MultiplyVector(Vector3 v) => new(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
    /// <summary>
    /// This compares all sixteen elements exactly, while Unity's operator compares the four columns
    /// with Vector4's approximate equality, so matrices that differ only by rounding are unequal
    /// here but equal in Unity.
    /// </summary>
    public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
    public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);
    public override bool Equals(object p) { if (p is not Matrix4x4 o) return false; for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false; return true; }
    public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
    public override string ToString() { string t = ""; for (int r = 0; r < 4; r++) { Vector4 v = GetRow(r); t += string.Join("\t", Array.ConvertAll(new[] { v.x, v.y, v.z, v.w }, e => Mathf.Fmt(e, "F5"))) + "\n"; } return t; }
}

/// <summary>
/// There is no linear, gamma, grayscale or HSV conversion here, unlike Unity's Color.
/// </summary>
[Serializable]
public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color white => new(1, 1, 1, 1);
    public static Color black => new(0, 0, 0, 1);
    public static Color red => new(1, 0, 0, 1);
    public static Color green => new(0, 1, 0, 1);
    public static Color blue => new(0, 0, 1, 1);
    public static Color yellow => new(1, 0.92156863f, 0.015686275f, 1);
    public static Color cyan => new(0, 1, 1, 1);
    public static Color magenta => new(1, 0, 1, 1);
    public static Color grey => new(0.5f, 0.5f, 0.5f, 1);
    public static Color clear => new(0, 0, 0, 0);
    public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
    public static Color LerpUnclamped(Color x, Color y, float t) => new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, Color y) => new(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
    public static Color operator *(Color x, float d) => new(x.r * d, x.g * d, x.b * d, x.a * d);
    public static Color operator *(float d, Color x) => x * d;
    public static Color operator /(Color x, float d) => new(x.r / d, x.g / d, x.b / d, x.a / d);
    public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
    public static bool operator !=(Color x, Color y) => !(x == y);
    public static implicit operator Vector4(Color c) => new(c.r, c.g, c.b, c.a);
    public static implicit operator Color(Vector4 v) => new(v.x, v.y, v.z, v.w);
    public override bool Equals(object p) => p is Color o && r == o.r && g == o.g && b == o.b && a == o.a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => "RGBA" + Mathf.Tup("F3", r, g, b, a);
}

/// <summary>
/// Only part of Unity's Mathf is present: members such as Approximately, Round, Pow, MoveTowards
/// and SmoothDamp are missing.
/// </summary>
public static class Mathf
{
    public const float PI = MathF.PI;
    public const float NegativeInfinity = float.NegativeInfinity;
    public static readonly float Epsilon = float.Epsilon;
    public const float Deg2Rad = MathF.PI / 180f;
    public const float Rad2Deg = 180f / MathF.PI;
    internal static string Fmt(float v, string f) => v.ToString(f, CultureInfo.InvariantCulture);
    internal static string Tup(string f, params float[] v) => "(" + string.Join(", ", Array.ConvertAll(v, e => Fmt(e, f))) + ")";

    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int v) => Math.Abs(v);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Min(params float[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Min(v);
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Max(params float[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Max(v);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Tan(float f) => MathF.Tan(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Floor(float f) => MathF.Floor(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
}

[Serializable]
public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    public static Rect zero => new(0, 0, 0, 0);
    [JsonIgnore] public float xMin { get => x; set { float m = xMax; x = value; width = m - x; } }
    [JsonIgnore] public float yMin { get => y; set { float m = yMax; y = value; height = m - y; } }
    [JsonIgnore] public float xMax { get => x + width; set => width = value - x; }
    [JsonIgnore] public float yMax { get => y + height; set => height = value - y; }
    [JsonIgnore] public Vector2 center { get => new(x + width / 2, y + height / 2); set { x = value.x - width / 2; y = value.y - height / 2; } }
    [JsonIgnore] public Vector2 size { get => new(width, height); set { width = value.x; height = value.y; } }
    [JsonIgnore] public Vector2 position { get => new(x, y); set { x = value.x; y = value.y; } }
    /// <summary>
    /// A rect with negative width or height still contains points here because its edges are
    /// ordered first; Unity's Contains without allowInverse rejects every point for such a rect.
    /// </summary>
    public bool Contains(Vector2 p) => p.x >= MathF.Min(xMin, xMax) && p.x < MathF.Max(xMin, xMax) && p.y >= MathF.Min(yMin, yMax) && p.y < MathF.Max(yMin, yMax);
    public bool Contains(Vector3 p) => Contains(new Vector2(p.x, p.y));
    public static bool operator ==(Rect a, Rect b) => a.Equals(b);
    public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
    public override bool Equals(object p) => p is Rect o && x == o.x && y == o.y && width == o.width && height == o.height;
    public override int GetHashCode() => HashCode.Combine(x, y, width, height);
    public override string ToString() => $"(x:{Mathf.Fmt(x, "F2")}, y:{Mathf.Fmt(y, "F2")}, width:{Mathf.Fmt(width, "F2")}, height:{Mathf.Fmt(height, "F2")})";
}

[Serializable]
public struct Bounds
{
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    [JsonIgnore] public Vector3 extents { get => size * 0.5f; set => size = value * 2; }
    [JsonIgnore] public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
    [JsonIgnore] public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
    public void SetMinMax(Vector3 mn, Vector3 mx) { size = mx - mn; center = mn + size * 0.5f; }
    public bool Contains(Vector3 p) => Vector3.Min(Vector3.Max(p, min), max).Equals(p);
    public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
    public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
    public bool Intersects(Bounds b) { Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max; return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z; }
    public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.size == b.size;
    public static bool operator !=(Bounds a, Bounds b) => !(a == b);
    public override bool Equals(object p) => p is Bounds o && center.Equals(o.center) && size.Equals(o.size);
    public override int GetHashCode() => HashCode.Combine(center, size);
    public override string ToString() => $"Center: {center}, Extents: {extents}";
}

/// <summary>
/// GetPoint is absent here, though Unity's Ray has it.
/// </summary>
[Serializable]
public struct Ray
{
    Vector3 m_Origin, m_Direction;
    public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
    public Vector3 origin { get => m_Origin; set => m_Origin = value; }
    public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
}

public static class Random
{
    static System.Random rng = new System.Random();
    static readonly object gate = new object();
    /// <summary>
    /// Seeding gives System.Random's sequence, so a seed yields different numbers from the ones
    /// Unity's generator gives for it, and there is no state property to save and restore.
    /// </summary>
    public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }
    public static int Range(int min, int max) { if (max <= min) return min; lock (gate) return rng.Next(min, max); }
    public static float Range(float min, float max) => min + (max - min) * value;
    public static float value { get { lock (gate) return rng.Next(0, 16777217) / 16777216f; } }
}

[Serializable]
public struct Keyframe
{
    /// <summary>
    /// Keys carry no inWeight, outWeight or weightedMode here, so every segment is an unweighted
    /// Hermite curve; Unity can also weight tangents.
    /// </summary>
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) : this(time, value, 0, 0) { }
    public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}

[Serializable]
public class AnimationCurve
{
    Keyframe[] m_Keys = Array.Empty<Keyframe>();
    public AnimationCurve() { }
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public Keyframe[] keys
    {
        get => (Keyframe[])m_Keys.Clone();
        set { var k = value == null ? Array.Empty<Keyframe>() : (Keyframe[])value.Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); m_Keys = k; }
    }
    [JsonIgnore] public int length => m_Keys.Length;
    public Keyframe this[int i] => m_Keys[i];

    public float Evaluate(float time)
    {
        var k = m_Keys; int n = k.Length;
        if (n == 0) return 0;
        // Times outside the keys hold the first or last value; this class has no preWrapMode or
        // postWrapMode, which in Unity can make the curve loop or ping-pong.
        if (n == 1 || time <= k[0].time) return k[0].value;
        if (time >= k[n - 1].time) return k[n - 1].value;
        int i = 0; while (i < n - 2 && time >= k[i + 1].time) i++;
        Keyframe a = k[i], b = k[i + 1]; float dt = b.time - a.time;
        if (dt <= 0 || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
        float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
        return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
    }
    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
        if (t0 == t1) return new AnimationCurve(new Keyframe(t0, v0));
        float s = (v1 - v0) / (t1 - t0);
        return new AnimationCurve(new Keyframe(t0, v0, s, s), new Keyframe(t1, v1, s, s));
    }
}
