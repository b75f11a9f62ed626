/*
 * Moves and zooms the main camera from touch input. Update polls Input.touches each frame: one
 * touch pans the camera against the finger's movement since the last frame, scaled by frame time
 * and moveSpeed and clamped to cameraMinPos and cameraMaxPos; two or more take the first two,
 * split them into left and right by x, and let each one's sideways movement change the
 * orthographic size between CAMERA_ORTHOR_MIN_SIZE and orthoSize. EventSystem pointer callbacks
 * keep a list of pressed pointers and raise OnTouchBegan and, for short presses, OnTouchEnd. Start
 * runs initCamera, which computes background-bound limits and the starting size used by
 * handleDrag, handlePinch and validateCameraPosition.
 */
using WeldeLix;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Unity adds an AudioSource when this component is added and keeps it from being removed while
/// this component stays.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TouchManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    /// <summary>
    /// Inset from each background edge when initCamera computes the limits.
    /// </summary>
    [SerializeField] private float m_Padding;

    private enum DragMode
    {
        NONE,
        DRAG,
        PINCH
    }

    public delegate void TouchDelegate(Vector2 position);
    public delegate void PinchDelegate(Vector2 position1, Vector2 position2);

    private float m_DragSpeed = Config.MAP_MOVE_FACTOR;
    /// <summary>
    /// Lower bound for orthographic size in Update and handlePinch; public, so other code or the
    /// Inspector can change it.
    /// </summary>
    public float CAMERA_ORTHOR_MIN_SIZE = 8.5f;

    private float m_OrthoZoomSpeed = Config.MAP_ORTHO_ZOOM_FACTOR;        // The rate of change of the orthographic size in orthographic mode.
    private float m_PerspectiveZoomSpeed = Config.MAP_PERSPECTIVE_ZOOM_FACTOR; // The rate of change of the field of view in perspective mode.

    private DragMode m_DragMode;

    /// <summary>
    /// Pressed pointers, at most one entry per pointerId; handlePinch reads the first two.
    /// </summary>
    private List<PointerEventData> m_Touches = new List<PointerEventData>();
    private Vector2 m_TouchBeganPos = Vector2.zero;
    /// <summary>
    /// Serialized, but initCamera overwrites it at Start with the camera's size.
    /// </summary>
    [SerializeField] private float m_OriginalCameraOrthoSize;

    private Vector3 m_CameraOriginalPosition = Vector3.zero;
    private Vector3 m_CameraMinPos = Vector3.zero;
    private Vector3 m_CameraMaxPos = Vector3.zero;

    /// <summary>
    /// Last-frame touch positions for Update; Vector3.zero means none is being tracked.
    /// </summary>
    private Vector3 startLeft;
    private Vector3 startRight;
    private Vector3 startMove;

    public event TouchDelegate OnTouchBegan;
    public event TouchDelegate OnTouchEnd;
    public event TouchDelegate OnSwipe;
    public event PinchDelegate OnPinch;
    /// <summary>
    /// Pan limits for Update's one-finger pan, separate from m_CameraMinPos and m_CameraMaxPos.
    /// </summary>
    public Vector2 cameraMinPos;
    public Vector2 cameraMaxPos;
    public float moveSpeed;

    public float maxOrthosize;
    /// <summary>
    /// Upper bound for zoom in Update: starting size plus maxOrthosize, e.g. 10 + 5 = 15.
    /// </summary>
    public float orthoSize
    {
        get { return m_OriginalCameraOrthoSize + maxOrthosize; }
    }
    public float zoomSpeed;

    void Start()
    {
        initCamera();
    }

    private void initCamera()
    {
        #region Handle camera min-max
        //Calulate camera width height
        float cameraHeight = Camera.main.orthographicSize * 2;
        float cameraWidth = cameraHeight * Camera.main.aspect;

        m_CameraMinPos = Camera.main.transform.position;
        //Min camera pos
        m_CameraMinPos.x = Background.Instance.BackgroundSprite.bounds.min.x + cameraWidth / 2 + m_Padding;
        m_CameraMinPos.y = Background.Instance.BackgroundSprite.bounds.min.y + cameraHeight / 2 + m_Padding;

        m_CameraMaxPos = Camera.main.transform.position;
        //Max camera pos
        m_CameraMaxPos.x = Background.Instance.BackgroundSprite.bounds.max.x - cameraWidth / 2 - m_Padding;
        m_CameraMaxPos.y = Background.Instance.BackgroundSprite.bounds.max.y - cameraHeight / 2 - m_Padding;
        #endregion
        m_OriginalCameraOrthoSize = Camera.main.orthographicSize;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // Each new pointer resets the press start and the camera anchor that handleDrag measures
        // from, and the start used by the tap check in OnPointerUp.
        m_TouchBeganPos = eventData.position;
        m_CameraOriginalPosition = Camera.main.transform.position;
        // A pointer id already listed is not added again.
        if (!m_Touches.Exists(ev => ev.pointerId == eventData.pointerId))
        {
            m_Touches.Add(eventData);
        }
        if (OnTouchBegan != null)
        {
            OnTouchBegan(eventData.position);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_Touches.Exists(ev => ev.pointerId == eventData.pointerId))
        {
            m_Touches.Remove(eventData);
        }
        // Tap rule: squared distance from the press under DRAG_THRESHOLD times current over
        // starting size raises OnTouchEnd; e.g. zoomed out to twice the size, the threshold
        // doubles.
        float difDragFactor = Camera.main.orthographicSize / m_OriginalCameraOrthoSize;
        if ((eventData.position - m_TouchBeganPos).sqrMagnitude < Config.DRAG_THRESHOLD *difDragFactor)
        {
            if (OnTouchEnd != null)
            {
                OnTouchEnd(eventData.position);
            }
        }
    }

    private void handleDrag(Vector2 position)
    {
        // Offset is from the press start, not the last frame, and the camera is set from the
        // position saved at press time, so repeated calls do not accumulate; e.g. at starting size
        // a finger 30 px right of the press puts the camera 30 times m_DragSpeed left of where it
        // started.
        Vector2 delta = position - m_TouchBeganPos;

        float difDragFactor = Camera.main.orthographicSize / m_OriginalCameraOrthoSize;

        Camera.main.transform.position = m_CameraOriginalPosition - new Vector3(delta.x, delta.y, 0) * m_DragSpeed * difDragFactor;

        validateCameraPosition();
    }

    /// <summary>
    /// Looks up Camera.main on each access.
    /// </summary>
    private Camera eventCamera
    {
        get
        {
            return Camera.main;
        }
    }

    void Update()
    {
        // One-finger pan. startMove holds last frame's finger position, and Vector3.zero means no
        // press is being tracked (none yet, or two fingers were down), so a Moved then only marks
        // where the next one is measured from.
        if (Input.touchCount == 1)
        {
           
            var touch1 = Input.GetTouch(0);
            switch (touch1.phase)
            {
                case TouchPhase.Began:
                    startMove = touch1.position;
                    break;
                case TouchPhase.Moved:
                    if (startMove == Vector3.zero)
                    {
                        startMove = touch1.position;
                        break;
                    }
                    // Square root of a square is the absolute value, so kc holds how far the
                    // finger moved on each axis since the last frame.
                    var kc = new Vector3(Mathf.Sqrt(Mathf.Pow(touch1.position.x - startMove.x, 2)), Mathf.Sqrt(Mathf.Pow(touch1.position.y - startMove.y, 2)));
                    // Each axis moves against the finger: a finger going from x 200 to 190 gives
                    // kc.x 10 and adds 10 × deltaTime × moveSpeed to camera x; no movement on an
                    // axis adds 0.
                    eventCamera.transform.position += new Vector3( touch1.position.x == startMove.x?0: (touch1.position.x < startMove.x ? kc.x : -kc.x),  touch1.position.y == startMove.y ? 0:(touch1.position.y < startMove.y ? kc.y : -kc.y)) * Time.deltaTime * moveSpeed;
                    // Clamped to the public pan limits; z is kept.
                    eventCamera.transform.position = new Vector3(
                        Mathf.Clamp(eventCamera.transform.position.x, cameraMinPos.x , cameraMaxPos.x),
                        Mathf.Clamp(eventCamera.transform.position.y, cameraMinPos.y , cameraMaxPos.y),
                        eventCamera.transform.position.z);
                    // Storing the position makes the next Moved measure only that frame's
                    // movement.
                    startMove = touch1.position;
                    break;
                case TouchPhase.Ended:
                    startMove = Vector3.zero;
                    break;
            }
        }
        // With two or more touches panning stops and startMove is cleared, so a finger left alone
        // afterwards starts a fresh pan from its next Moved.
        if (Input.touchCount > 1)
        {
            startMove = Vector3.zero;
            // Only the first two touches are used; extra fingers are ignored.
            var touchs = Input.touches.Take(2).ToList();
            // touchLeft holds the touch with the smaller x and touchRight the greater. If both
            // have equal x, both refer to the first touch.
            var touchRight = touchs.FirstOrDefault(t => t.position.x == touchs.Max(tc => tc.position.x));
            var touchLeft = touchs.FirstOrDefault(t => t.position.x == touchs.Min(tc => tc.position.x));
            switch (touchLeft.phase)
            {
                case TouchPhase.Began:
                    startLeft = touchLeft.position;
                    break;
                case TouchPhase.Moved:
                    // Unlike the one-finger pan, no start is taken from a Moved here, so this side
                    // zooms only after a Began has been seen.
                    if (startLeft == Vector3.zero)
                    {
                        break;
                    }
                    // null when the finger has not moved sideways; moving left, away from the
                    // other finger, gives true and lowers the size (zoom in), moving right raises
                    // it.
                    var isZoomIn = touchLeft.position.x == startLeft.x ? (bool?)null : touchLeft.position.x < startLeft.x;
                    var deltaZoomLeft = Mathf.Sqrt(Mathf.Pow(touchLeft.position.x - startLeft.x, 2));
                    if (isZoomIn != null )
                    {
                        if (!isZoomIn.Value)
                        {
                            // Example: left finger moves 4 px right, zoomSpeed 2, deltaTime 0.02:
                            // the size grows by 0.16, kept between CAMERA_ORTHOR_MIN_SIZE and
                            // orthoSize.
                            eventCamera.orthographicSize = Mathf.Clamp(eventCamera.orthographicSize + deltaZoomLeft * zoomSpeed * Time.deltaTime, CAMERA_ORTHOR_MIN_SIZE, orthoSize);
                        }
                        else if (isZoomIn.Value)
                        {
                            eventCamera.orthographicSize = Mathf.Clamp(eventCamera.orthographicSize - deltaZoomLeft * zoomSpeed * Time.deltaTime, CAMERA_ORTHOR_MIN_SIZE, orthoSize);
                        }
                    }
                    startLeft = touchLeft.position;
                    break;
                case TouchPhase.Ended:
                    startLeft = Vector3.zero;
                    break;
            }
            switch (touchRight.phase)
            {
                case TouchPhase.Began:
                    startRight = touchRight.position;
                    break;
                case TouchPhase.Moved:
                    if (startRight == Vector3.zero)
                    {
                        break;
                    }
                    // Mirror of the left side: moving right, away from the left finger, zooms in.
                    var isZoomIn = touchRight.position.x == startRight.x ? (bool?)null : touchRight.position.x > startRight.x;
                    var deltaZoomRight = Mathf.Sqrt(Mathf.Pow(touchRight.position.x - startRight.x, 2));
                    if (isZoomIn != null)
                    {
                        if (!isZoomIn.Value)
                        {
                            eventCamera.orthographicSize = Mathf.Clamp(eventCamera.orthographicSize + deltaZoomRight * zoomSpeed * Time.deltaTime, CAMERA_ORTHOR_MIN_SIZE, orthoSize);
                        }
                        else if (isZoomIn.Value)
                        {
                            eventCamera.orthographicSize = Mathf.Clamp(eventCamera.orthographicSize - deltaZoomRight * zoomSpeed * Time.deltaTime, CAMERA_ORTHOR_MIN_SIZE, orthoSize);
                        }
                    }
                    startRight = touchRight.position;
                    break;
                case TouchPhase.Ended:
                    startRight = Vector3.zero;
                    break;
            }

        }


    }

    /// <summary>
    /// Pinch zoom from EventSystem data: each pointer's previous position is its position minus its
    /// delta, and offset is old distance minus new, so closing fingers give a positive offset and a
    /// larger size. Needs at least two entries in m_Touches, or the indexing throws.
    /// </summary>
    private void handlePinch()
    {
        Camera camera = Camera.main;
        PointerEventData c1 = m_Touches[0];
        PointerEventData c2 = m_Touches[1];

        Vector2 c1PrevPos = c1.position - c1.delta;
        Vector2 c2PrevPos = c2.position - c2.delta;

        float oldDistance = (c1PrevPos - c2PrevPos).magnitude;
        float distance = (c1.position - c2.position).magnitude;
        float offset = oldDistance - distance;

        if (camera.orthographic)
        {
            // Kept so the zoom can be undone if the camera would end outside the recomputed
            // limits.
            float preOrthosize = camera.orthographicSize;
            // ... change the orthographic size based on the change in distance between the touches.
            camera.orthographicSize += offset * m_OrthoZoomSpeed;

            // Make sure the orthographic size never drops below the minimum.
            camera.orthographicSize = Mathf.Max(camera.orthographicSize, CAMERA_ORTHOR_MIN_SIZE);

            //Calulate camera width height
            float cameraHeight = Camera.main.orthographicSize * 2;
            float cameraWidth = cameraHeight * Camera.main.aspect;

            // Limits for the new size, without m_Padding; validateCameraPosition clamps to these.
            m_CameraMinPos.x = Background.Instance.BackgroundSprite.bounds.min.x + cameraWidth / 2;
            m_CameraMinPos.y = Background.Instance.BackgroundSprite.bounds.min.y + cameraHeight / 2;

            m_CameraMaxPos.x = Background.Instance.BackgroundSprite.bounds.max.x - cameraWidth / 2;
            m_CameraMaxPos.y = Background.Instance.BackgroundSprite.bounds.max.y - cameraHeight / 2;
            Vector3 newPos = Camera.main.transform.position;
            // If the current centre lies outside the new limits, the previous size is restored.
            if (newPos.x < m_CameraMinPos.x || newPos.x > m_CameraMaxPos.x || newPos.y < m_CameraMinPos.y || newPos.y > m_CameraMaxPos.y)
            {
                camera.orthographicSize = preOrthosize;
            }
        }
        else
        {
            float preFieldOfView = camera.fieldOfView;
            // ... change the field of view based on the change in distance between the touches.
            camera.fieldOfView += offset * m_PerspectiveZoomSpeed;

            // Clamp the field of view to make sure it's between 0 and 180.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);

            //Calulate camera width height
            float cameraHeight = Camera.main.orthographicSize * 2;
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

    /// <summary>
    /// Clamps x and y to m_CameraMinPos and m_CameraMaxPos independently and writes the result
    /// back; z is unchanged.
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

}
