/*
 * Builds an off-axis perspective projection for the attached camera, so that the frustum passes
 * through the corners of the projectionScreen plane as seen from an eye position. The plane is
 * first stretched to the screen's aspect ratio and its corners are taken in world space. The
 * frustum extents at the near plane are derived from those corners, and SetCameraProjectionMatrix
 * applies the result from the camera's own position.
 */
using UnityEngine;

public class OffAxisProjection : MonoBehaviour {

  public GameObject projectionScreen;
  
  //http://forum.unity3d.com/threads/generalized-perspective-projection.64984/
  public Matrix4x4 GetCameraProjectionMatrix () {
    return GetCameraProjectionMatrix (this.transform.position);
  }

  public Matrix4x4 GetCameraProjectionMatrix (Vector3 destinationPosition) {
    if (projectionScreen != null) {
      
      float aspectRatio = (float) (Screen.width)/(float)(Screen.height);
      // Width is scaled by the aspect ratio (1920×1080 gives 1.78), and a Y scale of 0 flattens
      // the plane.
      projectionScreen.transform.localScale = new Vector3(aspectRatio,0,1);
      
      // Local corners at ±5: pa and pb span the plane's right axis, and pa and pc its up axis.
      Vector3 pa =  projectionScreen.transform.TransformPoint(new Vector3(-5, 0, -5));
      Vector3 pb =  projectionScreen.transform.TransformPoint(new Vector3(5, 0, -5));
      Vector3 pc =  projectionScreen.transform.TransformPoint(new Vector3(-5, 0, 5));
      Vector3 pe = destinationPosition;
      float n = this.camera.nearClipPlane;
      float f = this.camera.farClipPlane;
            
      Vector3 va; // from pe to pa
      Vector3 vb; // from pe to pb
      Vector3 vc; // from pe to pc
      Vector3 vr; // right axis of screen
      Vector3 vu; // up axis of screen
      Vector3 vn; // normal vector of screen
      
      vr = pb - pa;
      vu = pc - pa;
      vr.Normalize ();
      vu.Normalize ();
      vn = -Vector3.Cross (vr, vu); // we need the minus sign because Unity 
      // uses a left-handed coordinate system
      vn.Normalize ();
      
      va = pa - pe;
      vb = pb - pe;
      vc = pc - pe;
      
      // d is the eye's distance to the plane along its normal. Multiplying by n / d scales each
      // corner offset down to the near plane.
      float d = -Vector3.Dot (va, vn);
      float l;
      float r;
      float b;
      float t;
      l = Vector3.Dot (vr, va) * n / d;
      r = Vector3.Dot (vr, vb) * n / d;
      b = Vector3.Dot (vu, va) * n / d;
      t = Vector3.Dot (vu, vc) * n / d;
      
      Matrix4x4 projectionMatrix;
      projectionMatrix = new Matrix4x4 ();
      // A standard frustum matrix built from l, r, b, t, n and f.
      projectionMatrix[0, 0] = 2.0f * n / (r - l);
      projectionMatrix[0, 1] = 0.0f;
      projectionMatrix[0, 2] = (r + l) / (r - l);
      projectionMatrix[0, 3] = 0.0f;
      projectionMatrix[1, 0] = 0.0f;
      projectionMatrix[1, 1] = 2.0f * n / (t - b);
      projectionMatrix[1, 2] = (t + b) / (t - b);
      projectionMatrix[1, 3] = 0.0f;
      projectionMatrix[2, 0] = 0.0f;
      projectionMatrix[2, 1] = 0.0f;
      projectionMatrix[2, 2] = (f + n) / (n - f);
      projectionMatrix[2, 3] = 2.0f * f * n / (n - f);
      projectionMatrix[3, 0] = 0.0f;
      projectionMatrix[3, 1] = 0.0f;
      projectionMatrix[3, 2] = -1.0f;
      projectionMatrix[3, 3] = 0.0f;
      
      return projectionMatrix;
      
    } else {
      // SetCameraProjectionMatrix checks for the plane itself, so this result is never applied
      // there.
      return new Matrix4x4();
    }
  }
  
  public void SetCameraProjectionMatrix() {
    if (projectionScreen != null) {
      this.camera.projectionMatrix = GetCameraProjectionMatrix ();
    }
  }
}
