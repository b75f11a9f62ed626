/*
 * Turns EventSystem pointer events on this object into pinch events for an IPinchHandler on the
 * same GameObject. Pointers fill a first and a second slot by pointerId; when the second lands the
 * pinch starts, each drag of a tracked pointer updates the distance change, and zoom is reported
 * only while exactly two pointers are down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PinchInputModule : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler 
{

	private IPinchHandler needsUs;
	private int kountFingersDown;
	/// <summary>
	/// Slot pointer ids; -1 marks an empty slot.
	/// </summary>
	private int currentFirstFinger = -1;
	private int currentSecondFinger =-1;

	private Vector2 positionFirst = Vector2.zero;
	private Vector2 positionSecond = Vector2.zero;

	private bool pinching;
	private float previousDistance;
	/// <summary>
	/// Change in distance between the two tracked positions since the previous FigureDelta;
	/// positive when they spread.
	/// </summary>
	private float delta;

	void Awake()
	{
		needsUs = GetComponent(typeof(IPinchHandler)) as IPinchHandler;
	}

	//IPointerDownHandler
	public void OnPointerDown(PointerEventData data)
	{
		kountFingersDown += 1;

		if (currentFirstFinger == -1 && kountFingersDown == 1)
		{
			currentFirstFinger = data.pointerId;
			positionFirst = data.position;
		}
		else if (currentFirstFinger != -1 && currentSecondFinger == -1 && kountFingersDown == 2)
		{
			currentSecondFinger = data.pointerId;
			positionSecond = data.position;
			// Sets previousDistance to the starting spread, so the first zoom delta measures
			// movement since this finger landed.
			FigureDelta();

			pinching = true;

			if (needsUs != null)
				needsUs.OnPinchStart();
		}
	}

	//IPointerUpHandler
	public void OnPointerUp(PointerEventData data)
	{
		kountFingersDown -= 1;

		if (currentFirstFinger == data.pointerId)
		{
			// The second finger, if still down, becomes the first, so a new finger can pinch with it.
			currentFirstFinger = currentSecondFinger;
			positionFirst = positionSecond;
			currentSecondFinger = -1;

			if (pinching)
			{
				pinching = false;

				if (needsUs != null)
					needsUs.OnPinchEnd();
			}
		}

		if (currentSecondFinger == data.pointerId)

		{
			currentSecondFinger = -1;

			if (pinching)
			{
				pinching = false;

				if (needsUs != null)
					needsUs.OnPinchEnd();
			}

		}
	}

	//IDragHandler
	public void OnDrag(PointerEventData data)
	{
		if (currentFirstFinger == data.pointerId)
		{
			positionFirst = data.position;
			FigureDelta();
		}

		if (currentSecondFinger == data.pointerId)
		{
			positionSecond = data.position;
			FigureDelta();
		}

		if (pinching)
		{
			if (data.pointerId == currentFirstFinger || data.pointerId == currentSecondFinger)
			{
				if (kountFingersDown == 2)
				{
					if (needsUs != null)
						needsUs.OnPinchZoom(delta);
				}
			}
		}
	}

	/// <summary>
	/// Example: positions 100 apart, then 120 apart, give delta 20 and store 120.
	/// </summary>
	void FigureDelta()
	{
		float distance = Vector2.Distance(positionFirst, positionSecond);

		delta = distance - previousDistance;

		previousDistance = distance;
	}
}
