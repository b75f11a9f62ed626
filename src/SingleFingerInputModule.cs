using UnityEngine;
using UnityEngine.EventSystems;
using WeldeLix;

/// <summary>
/// Tracks the first pointer pressed on this object and reports its down, drag and up to an
/// ISingleFingerHandler on the same GameObject.
/// </summary>
public class SingleFingerInputModule : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler 
{

	private ISingleFingerHandler needsUs;
	private int kountFingersDown;
	private int currentFinger = -1;

	void Awake()
	{
		// Null when there is no handler; every call is guarded.
		needsUs = GetComponent(typeof(ISingleFingerHandler)) as ISingleFingerHandler;
	}

	//IPointerDownHandler
	public void OnPointerDown(PointerEventData data)
	{
		kountFingersDown += 1;

		// Only the pointer that brings the count to 1 is tracked; later fingers are counted but
		// ignored.
		if (currentFinger == -1 && kountFingersDown == 1)
		{
			currentFinger = data.pointerId;

			if (needsUs != null)
				needsUs.OnSingleFingerDown(data.position);
		}
	}

	//IPointerUpHandler
	public void OnPointerUp(PointerEventData data)
	{
		kountFingersDown -= 1;

		if (currentFinger == data.pointerId)
		{
			currentFinger = -1;

			if (needsUs != null)
				needsUs.OnSingleFingerUp(data.position);
		}
	}

	//IDragHandler
	public void OnDrag(PointerEventData data)
	{
		// Drag is reported only while exactly one finger is down, so a pinch does not pan.
		if (currentFinger == data.pointerId && kountFingersDown == 1)
		{
			if (needsUs != null)
				needsUs.OnSingleFingerDrag(data.delta);
		}
	}
}
