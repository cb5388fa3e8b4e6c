// Stand-in for the Unity engine: vectors and rotations on System.Numerics, random, time.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
	internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
	internal N.Vector3 n => new N.Vector3(x, y, z);
	public static Vector3 zero => new Vector3();
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a.n - b.n).LengthSquared() < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n);
	public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";

	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
	{
		float distance = Distance(current, target);
		return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
	}

	/// <summary>
	/// Ignores maxMagnitudeDelta and keeps the length of current; Unity moves the length toward the
	/// target's by that amount.
	/// </summary>
	public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
	{
		N.Vector3 from = N.Vector3.Normalize(current.n), to = N.Vector3.Normalize(target.n), axis = N.Vector3.Cross(from, to);
		if(target == zero)
			return current;
		if(axis.LengthSquared() < 1e-12f)
			axis = N.Vector3.UnitY;
		float angle = MathF.Min(MathF.Acos(Math.Clamp(N.Vector3.Dot(from, to), -1, 1)), maxRadiansDelta);
		return new Vector3(N.Vector3.Transform(current.n, N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle)));
	}
}

public struct Quaternion
{
	internal N.Quaternion q;
	internal Quaternion inverse => new Quaternion { q = N.Quaternion.Inverse(q) };
	public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
	public static Quaternion Euler(Vector3 euler) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad) };
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Lerp(a.q, b.q, t) };
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
	public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.n, rotation.q));

	public static Quaternion LookRotation(Vector3 forward)
	{
		N.Vector3 z = N.Vector3.Normalize(forward.n), x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z)), y = N.Vector3.Cross(z, x);
		// A forward parallel to up gives identity here, whereas Unity still returns a rotation
		// facing straight up or down.
		return float.IsNaN(x.X) ? identity : new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)) };
	}
}

public static class Mathf
{
	public const float PI = MathF.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180;
	public static float Sin(float f) => MathF.Sin(f);
	public static float Round(float f) => MathF.Round(f);
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
	static System.Random random = new System.Random();
	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
	/// <summary>
	/// Plain fields that Engine.Frame advances in 0.02 s steps; in Unity these are read-only and
	/// the engine updates them.
	/// </summary>
	public static float deltaTime, time, realtimeSinceStartup, timeScale = 1;
}
