/*
 * Keeps a coin hidden until the player comes within 15 units, then shows it and spawns the
 * "CoinEffect" prefab for half a second. That prefab is loaded once into a static field shared by
 * all coins.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {

	bool isEnable = false;
	static GameObject effect;
	GameObject instanceEffect;
	
	void Start () {
		if(effect == null)
			effect = (GameObject)Resources.Load("CoinEffect");
		GetComponent<Renderer>().enabled = false;
	}
	
	void Update () {
		if(isEnable == false)
		{
			if(Vector3.Distance(PlayerController.Instance.transform.position , transform.position) <= 15)
			{
				GetComponent<Renderer>().enabled = true;
				isEnable = true;
				instanceEffect = (GameObject)Instantiate(effect,transform.position , Quaternion.identity);
				// isEnable stays true afterwards, so each coin spawns the effect once.
				Invoke("DestroyEffectInstance",0.5f);
			}
		}
	}
	
	void DestroyEffectInstance()
	{
		Destroy(instanceEffect);
	}
}
