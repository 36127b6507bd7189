using UnityEngine;

/// <summary>
/// Script to rotate diffirent objects, e.g. Flying box
/// </summary>
public class RotateObject : MonoBehaviour {
    public Vector3 axisSpeed;
    // Update is called once per frame
    void Update() {
        // axisSpeed is in degrees per second on each axis.
        transform.Rotate(axisSpeed * Time.deltaTime);
    }
}
