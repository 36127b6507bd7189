using UnityEngine;

/// <summary>
/// Script for Swing Trigger (Used for CIty Scene), auto collect nearby collectable items
/// </summary>
public class TriggerSwing : MonoBehaviour {
    //On Collider to Swing
    private void OnTriggerEnter(Collider collider) {
        // Every collider entering the trigger is passed on, with no tag filter.
        PlayerController.Instance.AddCoinMagnet(collider.gameObject); //add Coin to Collect automatically
    }
}
