/*
 * Stand-in for Unity's value types (Vector2, Vector3, Quaternion, Matrix4x4, Color, Rect) and Mathf.
 * System.Numerics does the arithmetic where it has it. Matrix4x4 keeps Unity's layout: [row, column]
 * of a matrix that multiplies column vectors.
 */
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public record struct Vector2(float x, float y)
	{
		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator *(Vector2 a, float d)
		{
			return new Vector2(a.x * d, a.y * d);
		}
	}

	public record struct Vector3(float x, float y, float z)
	{
		internal N.Vector3 value
		{
			get { return new N.Vector3(x, y, z); }
		}

		internal static Vector3 From(N.Vector3 v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}

		public float magnitude
		{
			get { return value.Length(); }
		}

		public void Normalize()
		{
			this = magnitude > 1e-5f ? From(N.Vector3.Normalize(value)) : new Vector3(0, 0, 0);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return From(N.Vector3.Cross(a.value, b.value));
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return N.Vector3.Dot(a.value, b.value);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return From(N.Vector3.Lerp(a.value, b.value, Math.Clamp(t, 0f, 1f)));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return From(a.value + b.value);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return From(a.value - b.value);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return From(-a.value);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		internal N.Quaternion value;

		internal Quaternion(N.Quaternion value)
		{
			this.value = value;
		}

		/// <summary>
		/// The rotation that turns +z to forward, with the world's up kept up.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			N.Vector3 z = N.Vector3.Normalize(forward.value);
			N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
			N.Vector3 y = N.Vector3.Cross(z, x);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion(N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0f, 1f)));
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			return Vector3.From(N.Vector3.Transform(point.value, rotation.value));
		}
	}

	public struct Matrix4x4
	{
		internal N.Matrix4x4 value;

		internal Matrix4x4(N.Matrix4x4 value)
		{
			this.value = value;
		}

		public float this[int row, int column]
		{
			get { return value[row, column]; }
			set { this.value[row, column] = value; }
		}

		/// <summary>
		/// The point through the matrix, before the division by w.
		/// </summary>
		internal N.Vector4 Apply(Vector3 point)
		{
			return N.Vector4.Transform(new N.Vector4(point.value, 1), N.Matrix4x4.Transpose(value));
		}
	}

	public record struct Color(float r, float g, float b, float a = 1f);

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		/// <summary>
		/// A half goes to the even number, as in Unity.
		/// </summary>
		public static float Round(float f)
		{
			return MathF.Round(f);
		}

		public static float Ceil(float f)
		{
			return MathF.Ceiling(f);
		}
	}
}
