/*
 * Fits an orthographic main camera to the screen and adds one-finger pan and two-finger pinch
 * zoom. Start enlarges the view on screens narrower than the target aspect and keeps that size as
 * the most zoomed-out view. ZoomAndPan keeps the camera within that view, and ResetScreen returns
 * to it.
 */
using UnityEngine;

public class ScreenResizer : MonoBehaviour
{
    public static ScreenResizer instance;

    public float screenRatioTargetX;

    public float screenRatioTargetY;

    public float camTargetSize;

    /// <summary>
    /// Size after the fit in Start; it is both the zoom-out limit and the basis of the pan bounds.
    /// </summary>
    private float camOrthoSizeEffective;

    private float screenWidth;

    private float screenHeight;

    private float screenRatioTarget;

    private float screenRatio;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        screenRatioTarget = screenRatioTargetX / screenRatioTargetY;

        screenWidth = Screen.width;
        screenHeight = Screen.height;
        screenRatio = screenWidth / screenHeight;

        // Example: a 9:16 target gives 0.5625, and a 1080×2400 screen with a camera aspect of 0.45
        // gives a size of camTargetSize × 0.5625 / 0.45 = 1.25 × camTargetSize, which keeps the
        // target width in view. Wider screens keep the size set on the camera.
        if (screenRatio < screenRatioTarget)
        {

            Camera.main.orthographicSize = camTargetSize * (screenRatioTarget / Camera.main.aspect);

        }

        camOrthoSizeEffective = Camera.main.orthographicSize;
        
    }

    public void ZoomAndPan()
    {
        float panSpeed = 0.001f;

        Vector3 temp = Camera.main.transform.position;

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 touchZeroDelta = Input.GetTouch(0).deltaPosition;
                // Moves against the finger, 0.001 world units per pixel of drag.
                Camera.main.transform.Translate(-touchZeroDelta.x * panSpeed, -touchZeroDelta.y * panSpeed, 0);
            }
        }

        // The pan range is the fitted size minus the current size. At full zoom-out it is 0 and
        // the camera is held at the center; with a fitted size of 10 and a current size of 6, x
        // stays within ±4 × screenRatio and y within ±4.
        temp.x = Mathf.Clamp(transform.position.x, -(camOrthoSizeEffective - Camera.main.orthographicSize) * screenRatio, (camOrthoSizeEffective - Camera.main.orthographicSize) * screenRatio);
        temp.y = Mathf.Clamp(transform.position.y, -(camOrthoSizeEffective - Camera.main.orthographicSize), (camOrthoSizeEffective - Camera.main.orthographicSize));
        temp.z = -10f;

        Camera.main.transform.position = temp;

        if (Input.touchCount == 2) {

            float orthoZoomSpeed = 0.005f;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);



            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDelta = (touchZeroPrevPos - touchOnePrevPos).magnitude;

            float touchDelta = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move together, which grows the size and zooms out;
            // spreading them zooms in.
            float deltaMagnitudeDiff = prevTouchDelta - touchDelta;

            Camera.main.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

            // Keeps the size between 1 and the fitted size from Start.
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, 1, camOrthoSizeEffective);

        }
    }

    public void ResetScreen()
    {

        Camera.main.transform.position = new Vector3(0, 0, -10);
        Camera.main.orthographicSize = camOrthoSizeEffective;
    }
}
