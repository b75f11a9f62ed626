/*
 * A horizontal carousel driven by pointer drags. Start registers pointer-down and pointer-up
 * handlers that switch dragging on and off. Update turns the pointer's world-space x movement into
 * a target scroll offset and eases the current offset toward it. updateScale then places the items
 * one spacing apart from that offset, shrinks each by its distance from the center and makes the
 * largest one the focused item. On release, a short movement counts as a tap on the focused item
 * and a longer one snaps to a nearby index through ScrollToIndex; the spacing is the distance from
 * this object to mLeftAnchor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
[RequireComponent(typeof(EventTrigger))]
public class CustomListView : MonoBehaviour
{
    /// <summary>
    /// Handlers receive the index passed to ScrollToIndex before it is clamped.
    /// </summary>
    public delegate void ScrollToIndexDelegate(int index);

    /// <summary>
    /// Parent of the items; ScrollToIndex clamps against its child count, not against mListItem.
    /// </summary>
    public Transform mContentView;
    public Transform mLeftAnchor;
    public int mCurrentIndex = 0; // Current item in focus
    float mMaxRotation = 45f;
    float mMinRotation = -45f;

    private bool mIsMouseDown = false; // Detect if Mouse Down
    private Vector3 mPosMouseDown;
    private Vector3 mPosMouseCurrent;
    /// <summary>
    /// World-space x offset set by dragging or ScrollToIndex; mScrollPosX eases toward it every
    /// frame.
    /// </summary>
    private float mScrollPosXTarget = 0f; // Calculated target
    private float mScrollPosX = 0f;

    public List<CustomListViewItem> mListItem;

    private bool mIsOrthographic; // Check if Camera is Orthographic
    private float mContentZOrder; // Z-order of Scroll Content
    /// <summary>
    /// Computed once in Start as center minus left anchor; its x is the spacing used both for
    /// placing items and in the scale formula.
    /// </summary>
    private Vector3 mMaxDistance; // Distance from center to left/right
    private Vector3 mCenterPosition; // Comparison for clipping
    /// <summary>
    /// Recomputed every frame as the focused item's scale.
    /// </summary>
    private float mMaxScale;
    /// <summary>
    /// Raw pointer-down position, unlike mPosMouseDown which is shifted by the scroll; only the tap
    /// test reads it.
    /// </summary>
    private Vector3 mouseDownPos;
    /// <summary>
    /// Static, so subscribers hear from every CustomListView instance.
    /// </summary>
    public static event ScrollToIndexDelegate OnScrollToIndex;

    /// <summary>
    /// Keeps direct children that carry a CustomListViewItem, in sibling order, and skips the
    /// others.
    /// </summary>
    public void UpdateListItem()
    {
        mListItem.Clear();
        for (int i = 0; i < mContentView.childCount; ++i)
        {
            var item = mContentView.GetChild(i).GetComponent<CustomListViewItem>();
            if (item != null)
            {
                mListItem.Add(item);
            }
        }
    }

    void OnValidate()
    {
        // Runs when inspector values change and lays the items out in edit mode at unit scale,
        // starting at this object's position and stepping by its offset from the left anchor.
        UpdateListItem();

        // Placement
        Vector3 currentPosition = transform.position;
        Vector3 offset = currentPosition - mLeftAnchor.position;

        Vector3 itemPosition = currentPosition;
        Transform t;
        Vector3 scale = Vector3.one;
        for (int i = 0; i < mListItem.Count; ++i)
        {
            t = mListItem[i].transform;
            t.position = itemPosition;
            t.localScale = scale;
            itemPosition += offset;
        }
    }

    public virtual void Start()
    {
        mIsMouseDown = false;
        mScrollPosX = 0f;

        // Add touch-down and touch-up trigger
        EventTrigger mEventTrigger = GetComponent<EventTrigger>();
        BaseHelper.AddEventTriggerListener(mEventTrigger, EventTriggerType.PointerDown, MouseDown);
        BaseHelper.AddEventTriggerListener(mEventTrigger, EventTriggerType.PointerUp, MouseUp);

        mIsOrthographic = Camera.main.orthographic;
        // For perspective cameras this depth is the plane used to map the pointer to world x, so
        // dragging matches the content's depth.
        mContentZOrder = mContentView.position.z;

        // Calculate max distance from center
        // We clip when the item is beyond center,
        // this way it will be smoother as they enter center.
        mCenterPosition = transform.position;
        // Both values are cached here, so moving this object or the anchor later does not change
        // the spacing.
        mMaxDistance = mCenterPosition - mLeftAnchor.position;
    }

    public virtual void Update()
    {
        if (mIsMouseDown == true)
        {
            // Update scroll when mouse is down
            if (mIsOrthographic)
            {
                mPosMouseCurrent = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                mPosMouseCurrent = BaseHelper.GetWorldPositionOnPlane(Input.mousePosition, mContentZOrder);
            }
            // mPosMouseDown already has the press-time scroll subtracted, so the target is that
            // scroll plus the drag distance. Example: scroll -2 at press and pointer at x 1 give a
            // stored x of 3; at pointer x 1.5 the target is 1.5 - 3 = -1.5.
            mScrollPosXTarget = mPosMouseCurrent.x - mPosMouseDown.x;
        }

        // Once touch is up, run scroll anyway to stabilize at center
        mScrollPosX += (mScrollPosXTarget - mScrollPosX) * Mathf.Min(10f * Time.deltaTime, 1f);

        updateScale(Time.deltaTime);
    }

    private void updateScale(float dt)
    {
        Vector3 refPosition = mCenterPosition;
        // Item 0 sits at the center plus the scroll, and each later item one spacing further on.
        refPosition.x += mScrollPosX;

        Transform t;
        Vector3 scale = Vector3.one;
        mMaxScale = 0;
        for (int i = 0; i < mListItem.Count; ++i)
        {
            t = mListItem[i].transform;
            t.position = refPosition;

            // Calculate Scale
            float newScale = mMaxDistance.x / (mMaxDistance.x + Mathf.Abs(refPosition.x - transform.position.x));
            t.localScale = scale * newScale;

            refPosition += mMaxDistance;

            // The comparison is strict, so on a tie the lower index stays focused.
            if (newScale > mMaxScale)
            {
                mMaxScale = newScale;
                mCurrentIndex = i;
            }

        }


        // Every frame only the focused item is highlighted and all the others are dimmed.
        for (int i = 0; i < mListItem.Count; ++i)
        {
            if (i == mCurrentIndex)
            {
                mListItem[mCurrentIndex].Enable();
            }
            else
            {
                mListItem[i].Disable();
            }
        }
        // This reorders mContentView's children so the focused item draws last, which also changes
        // the order a later UpdateListItem would read.
        mListItem[mCurrentIndex].transform.SetAsLastSibling();
    }

    private void updateRotation(float dt)
    {
        Vector3 refPosition = mCenterPosition;
        refPosition.x += mScrollPosX;

        foreach (var item in mListItem)
        {
            var x = item.transform.position;
            var scale = item.transform.localScale.x;
            float newRotationY = 0f;
            if (x.x < mCenterPosition.x)
            {
                newRotationY = Mathf.Lerp(mMinRotation, 0, scale / mMaxScale);
            }
            else if (x.x > mCenterPosition.x)
            {
                newRotationY = Mathf.Lerp(mMaxRotation, 0, scale / mMaxScale);
            }
            item.transform.localRotation = Quaternion.Euler(new Vector3(0f, newRotationY, 0f));
        }
    }

    protected virtual void MouseDown(BaseEventData eventData)
    {
        mIsMouseDown = true;

        // Save initial mouse position during mouse-down
        if (mIsOrthographic)
        {
            mPosMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else
        {
            mPosMouseDown = BaseHelper.GetWorldPositionOnPlane(Input.mousePosition, mContentZOrder);
        }
        // The raw position is kept for the tap test before the scroll offset is folded in below.
        mouseDownPos = mPosMouseDown;
        mPosMouseDown.x -= mScrollPosX;
    }

    protected virtual void MouseUp(BaseEventData eventData)
    {
        mIsMouseDown = false;
        Vector3 curPos = Vector3.zero;
        if (mIsOrthographic)
        {
            curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else
        {
            curPos = BaseHelper.GetWorldPositionOnPlane(Input.mousePosition, mContentZOrder);
        }
        // A release within 0.1 world units of the press in x counts as a tap, not a drag.
        if (Mathf.Abs(curPos.x - mouseDownPos.x) <= 0.1f)
        {
            Debug.Log("Clicked!");
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // This uses a 3D physics raycast, so the item needs a collider. The tap triggers only
            // when the hit collider's name equals the focused item's name.
            if (Physics.Raycast(ray, out hit, 1000.0f))
            {
                Debug.Log("Hit " + hit.collider.name);
                if (hit.collider.name == mListItem[mCurrentIndex].name)
                {
                    mListItem[mCurrentIndex].Trigger();
                }
            }

        }
        else
        {
            // Snaps by the remaining scroll gap times 3 divided by the spacing, truncated toward
            // zero. Example with spacing 2 and a gap of 1: 1.5 becomes 1, so the index drops by
            // one. A gap under a third of the spacing snaps back to the focused item.
            ScrollToIndex(mCurrentIndex - (int)((mScrollPosXTarget - mScrollPosX) * 3 /
                                                (transform.position.x - mLeftAnchor.position.x)));
        }
    }

    public virtual void ScrollToIndex(int index, bool isInstantly = false)
    {
        mCurrentIndex = Mathf.Clamp(index, 0, mContentView.childCount - 1);

        // Calculate how much do we have to scroll to get to item index
        mScrollPosXTarget = -(transform.position.x - mLeftAnchor.position.x) * mCurrentIndex;
        if (isInstantly)
        {
            // Skips the easing in Update so the list jumps straight to the item.
            mScrollPosX = mScrollPosXTarget;
        }

        if (OnScrollToIndex != null)
        {
            OnScrollToIndex(index);
        }
    }
}
