// Stand-in for FingerGestures, a touch-gesture plug-in that can't be had: its swipe recognizer
// turns a finger's move into a SwipeGesture and raises OnGestureEvent.
using System;
using UnityEngine;

public class Gesture { }

public class SwipeGesture : Gesture
{
    public Vector2 Move { get; set; }
    public FingerGestures.SwipeDirection Direction { get; set; }
}

public class DragRecognizer : MonoBehaviour { }

public static class FingerGestures
{
    public enum SwipeDirection { None, Right, Left, Up, Down, RightUp, RightDown, LeftUp, LeftDown }

    public delegate void GestureEventHandler(Gesture gesture);

    public static event GestureEventHandler OnGestureEvent;

    // The eight 45-degree sectors counter-clockwise from the right, screen y pointing up.
    static readonly SwipeDirection[] Sectors = { SwipeDirection.Right, SwipeDirection.RightUp, SwipeDirection.Up,
        SwipeDirection.LeftUp, SwipeDirection.Left, SwipeDirection.LeftDown, SwipeDirection.Down, SwipeDirection.RightDown };

    /// <summary>Recognizes a swipe of that move; no move is no swipe.</summary>
    public static void Swipe(Vector2 move)
    {
        if (move.magnitude == 0) return;
        int sector = (int)Math.Round(Math.Atan2(move.y, move.x) / (Math.PI / 4));
        var gesture = new SwipeGesture { Move = move, Direction = Sectors[(sector + 8) % 8] };
        if (OnGestureEvent != null) OnGestureEvent(gesture);
    }
}
