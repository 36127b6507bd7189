/*
 * Shows a power-up's icon and a progress bar that shrinks from full to empty over a given time,
 * then calls the supplied callback once. SetStart starts each countdown and Update advances it
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPanel : MonoBehaviour {
    public Sprite[] Icons;
	float startTime;
	float totalTime;
	RectTransform progress;
	bool isStarted;
	System.EventHandler onFinished;

	// Use this for initialization
	void Start () {
	    progress = transform.FindChild("Progress") as RectTransform;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isStarted)
			return;

		// Example: with time 10 and 4 seconds gone, percent is 0.6 and the bar is 60% wide; a time
		// of 0 ends on the first frame without dividing.
		float passTime = Time.timeSinceLevelLoad - startTime;
		if (passTime >= totalTime) {
			// With no callback, isStarted stays true and the panel keeps checking every frame
			// without doing anything.
			if (onFinished!=null){
				onFinished(null,new System.EventArgs());
				isStarted = false;
			}
		}
		else {
			float percent = (totalTime - passTime)/totalTime;
			progress.localScale = new Vector3(percent,1,1);
		}
	}

	public void SetStart(string icon,float time,System.EventHandler onFinished){
		foreach (Sprite s in Icons) {
	        // Picks a sprite whose name starts with the given name, ignoring case; if several
	        // match the last one wins, and if none match the previous icon stays.
	        if (s.name.ToLower().IndexOf(icon.ToLower()) == 0) {
	            transform.FindChild("ItemIcon").GetComponent<UnityEngine.UI.Image>().sprite = s;
	        }
	    }
		this.onFinished = onFinished;
		totalTime = time;
		startTime = Time.timeSinceLevelLoad;
		isStarted = true;
	}
}
