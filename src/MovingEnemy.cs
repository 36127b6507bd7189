using UnityEngine;

/// <summary>
/// An enemy that stands still until Active, then walks along its own forward until it is switched
/// off or destroyed.
/// </summary>
public class MovingEnemy : MonoBehaviour {

	public float speed = 3f;
	bool isActive = false;

	public void Active()
	{
		isActive = true;
	}

	void Update () {
		if(isActive)
		{
			transform.position += speed * Time.deltaTime * transform.forward;
		}
	}
}
