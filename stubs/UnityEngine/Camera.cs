/*
 * Stand-in for Unity's Camera and Screen. There is no renderer: the camera keeps the matrices that
 * scripts set and otherwise works them out as the engine would, from the field of view and the
 * screen's aspect, and from its transform. The screen is a fixed 1280 x 720 phone screen.
 */
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		private Matrix4x4? projection;
		private Matrix4x4? worldToCamera;

		/// <summary>
		/// The scene's first camera.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject first = PlayerLoop.objects.Find(o => o.GetComponent<Camera>() != null);
				return first == null ? null : first.GetComponent<Camera>();
			}
		}

		public Matrix4x4 projectionMatrix
		{
			get { return projection ?? Perspective(); }
			set { projection = value; }
		}

		public void ResetProjectionMatrix()
		{
			projection = null;
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return worldToCamera ?? FromTransform(); }
			set { worldToCamera = value; }
		}

		public void ResetWorldToCameraMatrix()
		{
			worldToCamera = null;
		}

		/// <summary>
		/// Pixels from the screen's bottom left; z is the distance in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Matrix4x4 view = worldToCameraMatrix;
			N.Vector4 clip = new Matrix4x4(projectionMatrix.value * view.value).Apply(position);
			float x = rect.x + rect.width * (clip.X / clip.W + 1) / 2;
			float y = rect.y + rect.height * (clip.Y / clip.W + 1) / 2;
			return new Vector3(x * Screen.width, y * Screen.height, -view.Apply(position).Z);
		}

		private Matrix4x4 Perspective()
		{
			float f = 1f / MathF.Tan(fieldOfView * MathF.PI / 360f);
			float near = nearClipPlane;
			float far = farClipPlane;
			Matrix4x4 matrix = new Matrix4x4();
			matrix[0, 0] = f * Screen.height / Screen.width;
			matrix[1, 1] = f;
			matrix[2, 2] = (far + near) / (near - far);
			matrix[2, 3] = 2f * far * near / (near - far);
			matrix[3, 2] = -1f;
			return matrix;
		}

		/// <summary>
		/// The inverse of the transform, with z turned round, since a camera looks down its -z.
		/// </summary>
		private Matrix4x4 FromTransform()
		{
			N.Matrix4x4 flip = N.Matrix4x4.CreateScale(1, 1, -1);
			N.Matrix4x4 unturn = N.Matrix4x4.CreateFromQuaternion(transform.rotation.value);
			N.Matrix4x4 unmove = N.Matrix4x4.Transpose(N.Matrix4x4.CreateTranslation(-transform.position.value));
			return new Matrix4x4(flip * unturn * unmove);
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
