/*
 * Moves a coin over two phases, one per-frame lerp each, and destroys the coin when the second
 * phase ends.
 */
using UnityEngine;

public class CoinMoving : MonoBehaviour {

	public bool IsMoveToPlayer;
	Vector3 startPosition;
	float distance = 1f;
	
	void Start () {
		startPosition = transform.position;
	}
	
	void Update () {
		if(IsMoveToPlayer)
		{
			Vector3 target = PlayerController.Instance.transform.position + 3*Camera.main.transform.forward;
			// t starts at 1 (coin at target) and drops by 0.1 per frame, not per second, so the
			// coin travels from the point ahead of the camera back to startPosition.
			transform.position = Vector3.Lerp(startPosition , target, distance);
			distance -= 0.1f;
			if(distance <= 0f)
			{
				distance = 1f;
				IsMoveToPlayer = false;
			}
		}
		else
		{
			Vector3 target = PlayerController.Instance.transform.position + 3*Camera.main.transform.up - Camera.main.transform.right + Camera.main.transform.forward;
			// distance was reset to 1, so this phase runs from the up-left offset point down to
			// the player's position.
			transform.position = Vector3.Lerp(PlayerController.Instance.transform.position , target, distance);
			distance -= 0.1f;
			if(distance <= 0f)
			{
				Destroy(gameObject);
			}
		}
	}
}
