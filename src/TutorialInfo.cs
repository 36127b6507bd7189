using UnityEngine;

/// <summary>
/// Information of Tutorial block
/// </summary>
public class TutorialInfo : MonoBehaviour {
    public TutorialType type; //Type
    [Multiline]
    public string infoText; //tutorial
    public int lane; //default lane is 0
}
