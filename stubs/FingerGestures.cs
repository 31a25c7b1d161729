// Stand-in for FingerGestures, a touch-gesture plug-in that can't be had. The bookshelf issue
// completes the swipe recognizer's work.
using UnityEngine;

public class Gesture { }

public class SwipeGesture : Gesture
{
    public Vector2 Move { get; set; }
    public float Velocity { get; set; }
    public FingerGestures.SwipeDirection Direction { get; set; }
}

public class DragRecognizer : MonoBehaviour { }

public static class FingerGestures
{
    public enum SwipeDirection { None, Right, Left, Up, Down, RightUp, RightDown, LeftUp, LeftDown }

    public delegate void GestureEventHandler(Gesture gesture);

    public static event GestureEventHandler OnGestureEvent;
}
