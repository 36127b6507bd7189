/*
 * Coins are passed to the player's magnet. A "Start" marker hands its topmost ancestor to
 * GameManager, which queues it for removal.
 */
using UnityEngine;

public class DestroyTrigger : MonoBehaviour {

	void OnTriggerEnter (Collider collider) {
		if(collider.gameObject.tag == "Coin")
		{
			PlayerController.Instance.AddCoinMagnet(collider.gameObject);
		}
		else if(collider.gameObject.tag == "Start")
		{
			Transform t = collider.transform;
			while(t.parent != null)
			{
				t = t.parent;
			}
			GameManager.Instance.CheckDestroy(t.gameObject);
		}
	}
}
