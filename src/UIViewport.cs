/*
 * Each frame, projects the topLeft and bottomRight markers through sourceCamera into screen space
 * and turns the area between them into a normalized viewport rect for this camera. The
 * orthographic size is set to fullSize scaled by the rect's height. Start must run first so that
 * mCam is cached and sourceCamera falls back to the main camera.
 */
using UnityEngine;

/// <summary>
/// This script can be used to display the contents of a scene using an orthographic camera.
/// To be compatible with UIRoot and work as expected it has the scaling build into its size it is recommended for it to be a child of UIRoot.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Rectangle in screen coordinates
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			float size = fullSize * rect.height;
			// Writes happen only when a value differs from the camera's current one.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
