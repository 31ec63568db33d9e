/*
 * Each frame after Update, fits this camera's viewport rect to the screen box between two
 * transforms seen by a source camera, which defaults to the main camera, and sets orthographicSize
 * to fullSize times the box's height fraction.
 */
using UnityEngine;
 
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
   
    Camera mCam;
 
    void Start() {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }
   
    void LateUpdate() {
        if (topLeft != null && bottomRight != null) {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
           
            // Example: tl (100,500) and br (300,200) on an 800x600 screen give x 0.125, y 0.333,
            // width 0.25, height 0.5.
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
            float size = fullSize * rect.height;
           
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
