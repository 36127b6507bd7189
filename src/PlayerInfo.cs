using UnityEngine;

/// <summary>
/// Object to show in shop (not in game player)
/// </summary>
public class PlayerInfo : MonoBehaviour {
    public GameObject SkateBoard; //object Skateboard
    public GameObject[] Shoes;
    public GameObject Magnet;
    public GameObject JetPack;
    public string Name; //name item
    public string Description;
    public int Price; //price
                  // Use this for initialization
    void Start() {
        // All gear starts hidden on the shop model. Every reference must be assigned; an empty
        // Shoes array is fine.
        SkateBoard.SetActive(false); //default not active 
        Magnet.SetActive(false);
        JetPack.SetActive(false);
        foreach (GameObject g in Shoes) {
            g.SetActive(false); //default not active 
        }
    }
}
