/*
 * Dead flings the enemy along the player's heading with a random upward and sideways push and a
 * random spin. It also plays a sound, disables MovingEnemy if present and destroys the object two
 * seconds later. Update animates the flight.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	bool isDead = false;
	float[] posMoving;
	Vector3 direction ;
	Vector3 rotate ;
	
	public void Dead()
	{
		isDead = true;
		direction = PlayerController.Instance.currentDirection.normalized;
		direction = 2*direction + Random.Range(0.3f,0.6f)*Vector3.up +  Random.Range(-0.3f,0.3f)*Vector3.Cross(direction,Vector3.up);
		rotate = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f));
		AudioController.Instance.Play("enemydie");
		Invoke("DestroyAfterTime",2);
		MovingEnemy moving = GetComponent<MovingEnemy>();
		if(moving != null)
		{
			moving.enabled = false;
		}
	}
	
	void DestroyAfterTime()
	{
		Destroy(gameObject);
	}
	
	void Update(){
		if(isDead)
		{
			Vector3 pos = transform.position;
			pos += direction*50*Time.deltaTime ;
			// Only the vertical part decays, by 0.98 per second; the position moves 50 times
			// direction per second.
			direction.y -= 0.98f * Time.deltaTime;
			transform.position = pos;
			transform.Rotate(rotate,5) ;
		}
	}
}
