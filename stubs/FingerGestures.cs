// Stand-in for the FingerGestures plug-in: the gesture events that the host sends to the artwork screen, as
// plain holders of the values the game reads.
using UnityEngine;

public class FingerGestures
{
	public enum SwipeDirection
	{
		Right,
		Left
	}
}

public class DragGesture
{
	public Vector2 Position;
	public Vector2 DeltaMove;
}

public class SwipeGesture
{
	public Vector2 Position;
	public Vector2 Move;
	public FingerGestures.SwipeDirection Direction;
}

public class PinchGesture
{
	public float Delta;
}

public class TapGesture
{
	public Vector2 Position;
}

public class FingerUpEvent
{
}
