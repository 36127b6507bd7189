/*
 * Unlocks level buttons from the stored CurrentLevel: every level up to CurrentLevel + 1 can be
 * played, and its button is tinted white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelector : MonoBehaviour {

	// Use this for initialization
	void Start () {
		int level = PlayerPrefs.GetInt ("CurrentLevel") + 1;
		// Child i is the button for level i + 1; for example, CurrentLevel 2 tints the first three
		// buttons.
		for (int i = 0; i < transform.childCount && i < level; i++) {
			transform.GetChild (i).GetComponent<UnityEngine.UI.Image> ().color = Color.white;
		}
	}

	public void SelectLevel(int Level){
		int l = PlayerPrefs.GetInt ("CurrentLevel") + 1;
		// Requests for locked levels are ignored without any feedback.
		if (Level <= l) {
			SceneManager.LoadScene ("Level" + Level.ToString ());
		}
	}

	public void Back(){
		SceneManager.LoadScene ("MainMenu");
	}
}
