using UnityEngine;

/// <summary>
/// Script to rotate object in game (Coins and Gem objects)
/// </summary>
public class Rotate : MonoBehaviour {
    public float rotateSpeed = 2;
    private float rotate;
    public float startAngle; //starting angle
    private static float currentAngle = 0;
    public bool isAuto; //is auto or not
    // Use this for initialization
    void Start() {
        // currentAngle is static and shared by every Rotate, so each started object is offset 5
        // degrees from the previous one (0, 5, 10…).
        startAngle = currentAngle; //assign cureent angle to Coins
        currentAngle += 5f; //increase angle to rotate
        if (isAuto) { //rotate
            transform.Rotate(Vector3.up, startAngle);
        }
    }
    public void DoRotate() {
        // Adds a quarter turn on top of the steady spin; this is only visible when isAuto is
        // false.
        rotate += 90f;
    }
    // Update is called once per frame
    void Update() {
        if (isAuto) {
            transform.Rotate(Vector3.up, rotateSpeed);
        }
        else {
            // Steps a fixed amount each frame, not scaled by deltaTime.
            transform.localRotation = Quaternion.Euler(0f, 0f, rotate);
            rotate += rotateSpeed;
        }
    }
}
