using UnityEngine;

namespace WeldeLix
{
    /// <summary>
    /// Receives one-finger touches: down and up with the screen position, drag with the movement.
    /// </summary>
    public interface ISingleFingerHandler
    {
        void OnSingleFingerDown(Vector2 position);
        void OnSingleFingerUp(Vector2 position);
        void OnSingleFingerDrag(Vector2 delta);
    }
}
