/// <summary>
/// Receives the pinch gestures that PinchInputModule reads; delta is the change in distance
/// between the two fingers, positive when they spread.
/// </summary>
public interface IPinchHandler
{
    void OnPinchStart();
    void OnPinchEnd();
    void OnPinchZoom(float delta);
}
