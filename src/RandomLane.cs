using UnityEngine;
/// <summary>
/// Script to randomly determine lcoations on game
/// </summary>
public class RandomLane : MonoBehaviour {

    // Use this for initialization
    void Start() {
        //position
        transform.localPosition = new Vector3((1 - Random.Range(0, 3)) * PlayerController.Instance.laneWidth / 1.8f, transform.localPosition.y, transform.localPosition.z);
    }
}
