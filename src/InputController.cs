using UnityEngine;

/// <summary>
/// Reads the touch, as the engine gives it through the mouse, and the arrow keys. A press moved
/// past swipeDistance before its release is a swipe and sets its flag; a release in place is a
/// tap and attacks at once, which also starts the run from Begin. The flags are played while the
/// player runs and wait otherwise, until they are played or cleared.
/// </summary>
public class InputController : MonoBehaviour {

	static InputController _static;
	public bool isJump, swipeLeft, swipeRight, swipeUp, swipeDown;
	public float swipeDistance = 50f;
	Vector3 pressPosition;

	public InputController ()
	{
		_static = this;
	}

	public static InputController Static
	{
		get
		{
			return _static;
		}
	}

	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 swipe = Input.mousePosition - pressPosition;
			if(swipe.magnitude < swipeDistance)
			{
				PlayerController.Instance.Attack();
			}
			else if(Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
			{
				swipeLeft = swipe.x < 0;
				swipeRight = swipe.x > 0;
			}
			else
			{
				swipeUp = isJump = swipe.y > 0;
				swipeDown = swipe.y < 0;
			}
		}
		swipeLeft |= Input.GetKeyDown(KeyCode.LeftArrow);
		swipeRight |= Input.GetKeyDown(KeyCode.RightArrow);
		swipeDown |= Input.GetKeyDown(KeyCode.DownArrow);
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			swipeUp = isJump = true;
		}
		if(PlayerController.Instance.state != GameState.Run)
			return;
		if(swipeLeft)
		{
			swipeLeft = false;
			PlayerController.Instance.MoveLeft();
		}
		if(swipeRight)
		{
			swipeRight = false;
			PlayerController.Instance.MoveRight();
		}
		if(swipeUp)
		{
			swipeUp = isJump = false;
			PlayerController.Instance.JumpPlayer();
		}
		if(swipeDown)
		{
			swipeDown = false;
			PlayerController.Instance.RollPlayer();
		}
	}
}
