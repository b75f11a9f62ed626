/*
 * Pans and zooms the main camera over the background sprite from single-finger and pinch
 * callbacks, keeping the view inside the sprite's bounds. Start runs initCamera, which turns the
 * current view size and the sprite bounds into minimum and maximum camera centre positions and
 * records the starting orthographic size. A drag moves the camera against the finger, scaled by
 * the current size over that starting size, then validateCameraPosition clamps it to the limits. A
 * pinch changes orthographic size or field of view, recomputes the limits, and restores the old
 * value if the camera now sits outside them. Finger down, drag and a short finger-up also raise
 * OnTouchBegan, OnSwipe and OnTouchEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WeldeLix;
using DG.Tweening;

public class FingerMove : MonoBehaviour , ISingleFingerHandler, IPinchHandler
{
    public delegate void TouchDelegate(Vector2 position);
    public delegate void PinchDelegate(Vector2 position1, Vector2 position2);

    private float m_DragSpeed = Config.MAP_MOVE_FACTOR;
    /// <summary>
    /// Smallest orthographic size a pinch can reach; _processPinch raises any smaller result to
    /// this.
    /// </summary>
    private const float CAMERA_ORTHOR_MIN_SIZE = 8.5f;

    private float m_OrthoZoomSpeed = Config.MAP_ORTHO_ZOOM_FACTOR;        // The rate of change of the orthographic size in orthographic mode.
    private float m_PerspectiveZoomSpeed = Config.MAP_PERSPECTIVE_ZOOM_FACTOR; // The rate of change of the field of view in perspective mode.

    /// <summary>
    /// Orthographic size captured in initCamera; the current size divided by it scales drag
    /// distance and the tap threshold, so at twice the size each factor is 2.
    /// </summary>
    private float m_OriginalCameraOrthoSize;

    /// <summary>
    /// Where the current press started, compared with the release point in OnSingleFingerUp.
    /// </summary>
    private Vector2 m_TouchBeganPos = Vector2.zero;

    private Vector3 m_CameraOriginalPosition = Vector3.zero;
    /// <summary>
    /// Camera centre limits; each starts as a copy of the camera position so z keeps the camera's
    /// depth, and only x and y are clamped.
    /// </summary>
    private Vector3 m_CameraMinPos = Vector3.zero;
    private Vector3 m_CameraMaxPos = Vector3.zero;

    public event TouchDelegate OnTouchBegan;
    public event TouchDelegate OnTouchEnd;
    public event TouchDelegate OnSwipe;
    public event PinchDelegate OnPinch;

    void Start()
    {
        
        initCamera();
    }

    private void initCamera()
    {
        #region Handle camera min-max
        //Calulate camera width height
        float cameraHeight = Camera.main.orthographicSize * 2;
        // Example: size 10 and aspect 1.5 give height 20 and width 30; with sprite x from -50 to
        // 50 and padding 5, min x is -50 + 15 + 5 = -30 and max x is 50 - 15 - 5 = 30.
        float cameraWidth = cameraHeight * Camera.main.aspect;
        float m_padding = 5;
        m_CameraMinPos = Camera.main.transform.position;
        //Min camera pos
        m_CameraMinPos.x = Background.Instance.BackgroundSprite.bounds.min.x + cameraWidth / 2 + m_padding;
        m_CameraMinPos.y = Background.Instance.BackgroundSprite.bounds.min.y + cameraHeight / 2 + m_padding;

        m_CameraMaxPos = Camera.main.transform.position;
        //Max camera pos
        m_CameraMaxPos.x = Background.Instance.BackgroundSprite.bounds.max.x - cameraWidth / 2 - m_padding;
        m_CameraMaxPos.y = Background.Instance.BackgroundSprite.bounds.max.y - cameraHeight / 2 - m_padding;
        #endregion
        m_OriginalCameraOrthoSize = Camera.main.orthographicSize;
    }

  
    public void OnSingleFingerDown(Vector2 position)
    {
        m_TouchBeganPos = position;
        if (OnTouchBegan != null)
        {
            OnTouchBegan(position);
        }
    }

    public void OnSingleFingerUp(Vector2 position)
    {
        float difDragFactor = Camera.main.orthographicSize / m_OriginalCameraOrthoSize;
        // A release counts as a tap when its squared screen distance from the press is under
        // DRAG_THRESHOLD times the zoom ratio; longer moves raise nothing here.
        if ((position - m_TouchBeganPos).sqrMagnitude < Config.DRAG_THRESHOLD * difDragFactor)
        {
            if (OnTouchEnd != null)
            {
                OnTouchEnd(position);
            }
        }
    }


    public void OnSingleFingerDrag(Vector2 delta)
    {
        // The camera moves before listeners get OnSwipe, so they see the updated position.
        _processSwipe(delta);

        if (OnSwipe != null)
        {
            OnSwipe(delta);
        }
    }


    public void OnPinchStart()
    {

    }


    public void OnPinchEnd()
    {
    }


    public void OnPinchZoom(float delta)
    {
        _processPinch(delta);
    }
    #region try scale
    /// <summary>
    /// Subtracting the delta moves the camera opposite to the finger, so the map follows it; e.g.
    /// delta (10, 0) at twice the starting size moves x back by 20 times m_DragSpeed.
    /// </summary>
    void _processSwipe(Vector2 delta)
    {
        float difDragFactor = Camera.main.orthographicSize / m_OriginalCameraOrthoSize;

        Camera.main.transform.position -= new Vector3(delta.x, delta.y, 0) * m_DragSpeed * difDragFactor;

        validateCameraPosition();
    }

    /// <summary>
    /// Clamps x and y to the current limits independently and writes the position back; z is left
    /// as it was.
    /// </summary>
    void validateCameraPosition()
    {
        Vector3 cameraPos = Camera.main.transform.position;

        if (cameraPos.x < m_CameraMinPos.x)
        {
            cameraPos.x = m_CameraMinPos.x;
        }
        else if (cameraPos.x > m_CameraMaxPos.x)
        {
            cameraPos.x = m_CameraMaxPos.x;
        }

        if (cameraPos.y < m_CameraMinPos.y)
        {
            cameraPos.y = m_CameraMinPos.y;
        }
        else if (cameraPos.y > m_CameraMaxPos.y)
        {
            cameraPos.y = m_CameraMaxPos.y;
        }

        Camera.main.transform.position = cameraPos;
    }

    void _processPinch(float delta)
    {
        // Negated so a positive delta, as PinchInputModule sends when fingers spread, shrinks the
        // size or field of view and zooms in.
        delta *= -1;
        Camera camera = Camera.main;
        if (camera.orthographic)
        {
            // Kept so the zoom can be undone if the new view would leave the camera outside its
            // limits.
            float preOrthosize = camera.orthographicSize;
            // ... change the orthographic size based on the change in distance between the touches.
            camera.orthographicSize += delta * m_OrthoZoomSpeed;

            // Make sure the orthographic size never drops below the minimum.
            camera.orthographicSize = Mathf.Max(camera.orthographicSize, CAMERA_ORTHOR_MIN_SIZE);

            //Calulate camera width height
            float cameraHeight = Camera.main.orthographicSize * 2;
            float cameraWidth = cameraHeight * Camera.main.aspect;

            // Limits are recomputed for the new view size without the padding initCamera used, and
            // later drags clamp to these.
            m_CameraMinPos.x = Background.Instance.BackgroundSprite.bounds.min.x + cameraWidth / 2;
            m_CameraMinPos.y = Background.Instance.BackgroundSprite.bounds.min.y + cameraHeight / 2;

            m_CameraMaxPos.x = Background.Instance.BackgroundSprite.bounds.max.x - cameraWidth / 2;
            m_CameraMaxPos.y = Background.Instance.BackgroundSprite.bounds.max.y - cameraHeight / 2;
            Vector3 newPos = Camera.main.transform.position;
            // Zooming out widens the view and narrows the limits; if the current centre falls
            // outside them the old size is restored.
            if (newPos.x < m_CameraMinPos.x || newPos.x > m_CameraMaxPos.x || newPos.y < m_CameraMinPos.y || newPos.y > m_CameraMaxPos.y)
            {
                camera.orthographicSize = preOrthosize;
            }
        }
        else
        {
            // For a perspective camera the visible height at the background's depth d is
            // 2·d·tan(fov/2); e.g. d 10 and fov 90 give height 20.
            float preFieldOfView = camera.fieldOfView;
            // ... change the field of view based on the change in distance between the touches.
            camera.fieldOfView += delta * m_PerspectiveZoomSpeed;

            // Clamp the field of view to make sure it's between 0 and 180.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);

            //Calulate camera width height, at the background's distance from the camera
            float cameraHeight = 2 * Mathf.Abs(Background.Instance.BackgroundSprite.bounds.center.z - camera.transform.position.z) * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float cameraWidth = cameraHeight * Camera.main.aspect;

            m_CameraMinPos.x = Background.Instance.BackgroundSprite.bounds.min.x + cameraWidth / 2;
            m_CameraMinPos.y = Background.Instance.BackgroundSprite.bounds.min.y + cameraHeight / 2;

            m_CameraMaxPos.x = Background.Instance.BackgroundSprite.bounds.max.x - cameraWidth / 2;
            m_CameraMaxPos.y = Background.Instance.BackgroundSprite.bounds.max.y - cameraHeight / 2;
            Vector3 newPos = Camera.main.transform.position;
            if (newPos.x < m_CameraMinPos.x || newPos.x > m_CameraMaxPos.x || newPos.y < m_CameraMinPos.y || newPos.y > m_CameraMaxPos.y)
            {
                camera.fieldOfView = preFieldOfView;
            }

        }
    }
    #endregion
}
