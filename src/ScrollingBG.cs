using UnityEngine;

/// <summary>
/// Script to scrolling map texture and BG Layer;
/// </summary>
public class ScrollingBG : MonoBehaviour {
    Vector2 offset;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (PlayerController.Instance.state != GameState.Run) return; //is not on run
        // Advances by a fixed amount each frame, not scaled by deltaTime.
        float speed = 0.1f * PlayerController.Instance.speed; 
        Vector3 dir = PlayerController.Instance.currentDirection.normalized;
        // The run direction's x and z map to the texture's u and v.
        offset += speed * new Vector2(dir.x, dir.z); //scroll
        // Keeps each offset within 0..1, for example 1.03 becomes 0.03.
        if (offset.x > 1) {
            offset.x -= 1;
        }
        if (offset.y > 1) {
            offset.y -= 1;
        }
        if (offset.x < 0) {
            offset.x += 1;
        }
        if (offset.y < 0) {
            offset.y += 1;
        }
        //Scrolling
        this.gameObject.GetComponent<Renderer>().material.mainTextureOffset = offset;
    }
}
