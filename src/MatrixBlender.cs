/*
 * Carries the camera's projection and world-to-camera matrices from their values now to a target
 * over a duration, element by element, a step each frame. The two blends run side by side, and a
 * new blend of one matrix replaces that matrix's blend still running.
 */
using UnityEngine;

public class MatrixBlender : MonoBehaviour
{
	private Blend projectionBlend;
	private Blend worldToCameraBlend;

	private class Blend
	{
		private readonly Matrix4x4 from;
		private readonly Matrix4x4 to;
		private readonly float duration;
		private float elapsed;

		public Blend(Matrix4x4 from, Matrix4x4 to, float duration)
		{
			this.from = from;
			this.to = to;
			this.duration = duration;
		}

		public bool Finished
		{
			get { return elapsed >= duration; }
		}

		public Matrix4x4 Step()
		{
			elapsed += Time.deltaTime;
			if (Finished)
				return to;
			float t = elapsed / duration;
			Matrix4x4 matrix = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
					matrix[row, column] = from[row, column] + (to[row, column] - from[row, column]) * t;
			}
			return matrix;
		}
	}

	public void BlendToMatrix(Matrix4x4 targetMatrix, float duration)
	{
		projectionBlend = new Blend(camera.projectionMatrix, targetMatrix, duration);
	}

	public void BlendToWorldToCameraMatrix(Matrix4x4 targetMatrix, float duration)
	{
		worldToCameraBlend = new Blend(camera.worldToCameraMatrix, targetMatrix, duration);
	}

	void Update()
	{
		if (projectionBlend != null)
		{
			camera.projectionMatrix = projectionBlend.Step();
			if (projectionBlend.Finished)
				projectionBlend = null;
		}
		if (worldToCameraBlend != null)
		{
			camera.worldToCameraMatrix = worldToCameraBlend.Step();
			if (worldToCameraBlend.Finished)
				worldToCameraBlend = null;
		}
	}
}
