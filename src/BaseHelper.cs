/*
 * Static Unity helpers: a coroutine that calls a function after a delay, a conversion from a
 * screen point to the world point on a constant-z plane seen by the main camera, and registration
 * of a callback on an EventTrigger for one event type.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BaseHelper
{
    /// <summary>
    /// The delay starts only once the returned enumerator is passed to StartCoroutine.
    /// </summary>
    public static IEnumerator RunAction(float delay, UnityAction fn)
    {
        yield return new WaitForSeconds(delay);
        fn();
    }

    public static Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        // The plane faces along z and passes through depth z, so the returned point always has
        // that z.
        Plane xy = new Plane(Vector3.forward, new Vector3(0, 0, z));
        float distance;
        xy.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    public static void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(new UnityAction<BaseEventData>(callback));
        trigger.triggers.Add(entry);
    }
}
