// Stand-in for the EasyTouch touch controls: the host raises the joystick and button events.
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveHandler On_JoystickMoveEnd;

	/// <summary>
	/// Here these events are raised only by these static calls, while in EasyTouch touches on the
	/// joystick raise them.
	/// </summary>
	public static void Move(Vector2 axis)
	{
		if (On_JoystickMove != null) On_JoystickMove(new MovingJoystick { joystickAxis = axis });
	}

	public static void MoveEnd()
	{
		if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(new MovingJoystick());
	}
}

public class EasyButton : MonoBehaviour
{
	public delegate void ButtonHandler(string buttonName);
	public static event ButtonHandler On_ButtonDown;
	public static event ButtonHandler On_ButtonUp;

	public static void Down(string buttonName)
	{
		if (On_ButtonDown != null) On_ButtonDown(buttonName);
	}

	public static void Up(string buttonName)
	{
		if (On_ButtonUp != null) On_ButtonUp(buttonName);
	}
}
