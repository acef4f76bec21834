/*
 * Fits this camera's viewport to the screen area between two world-space corners, as seen by the
 * source camera, which defaults to the main camera. It also sets the orthographic size to fullSize
 * times the rect height.
 */
using UnityEngine;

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
        mCam = base.camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // For example, on a 1000x500 screen, corners at (100,400) and (300,200) give x 0.1, y
            // 0.4, width 0.2 and height 0.4.
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			var size = fullSize * rect.height;
            if (rect != mCam.rect) { mCam.rect = rect; }
            if(mCam.orthographicSize != size) { mCam.orthographicSize = size; }
        }
    }
}
