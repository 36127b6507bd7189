/*
 * Drives the tutorial overlay: each TutorialInfo's type selects a gesture hint with its text, text
 * alone, hiding everything, or ending the tutorial. Only one hint object is visible at a time,
 * tracked in current, and the latest instance is exposed statically.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
    private static Tutorial _Instance; //as single to call static
    public Text Title; //Tuturial Title
    public GameObject SwipeLeft; //Left
    public GameObject SwipeRight;
    public GameObject SwipeUp;
    public GameObject SwipeDown;
    public GameObject Tap; //Tap
    public GameObject Panel; //Panel contain all tutorial
    public Tutorial() {
        // Instance therefore returns the most recently constructed Tutorial, and is null before
        // any exists.
        _Instance = this;
    }
    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Instance of singleton
    /// </summary>
    public static Tutorial Instance {
        get {
            return _Instance;
        }
    }

    /// <summary>
    /// Tutorial current obejct
    /// </summary>
    private GameObject current;

    /// <summary>
    /// Show current tutorial
    /// </summary>
    /// <param name="t"></param>
    public void ShowTutorial(TutorialInfo t) {
        if (t.type == TutorialType.End) { //end
            Panel.SetActive(false);
            Title.gameObject.SetActive(false);
            // current is null before any hint or after a text-only step.
            if (current != null) {
                current.SetActive(false);
            }
        } else if (t.type == TutorialType.SwipeLeft) {
            ShowSwipeLeft(t.infoText);
        } else if (t.type == TutorialType.SwipeRight) {
            ShowSwipeRight(t.infoText);
        } else if (t.type == TutorialType.SwipeUp) {
            ShowSwipeUp(t.infoText);
        } else if (t.type == TutorialType.SwipeDown) {
            ShowSwipeDown(t.infoText);
        } else if (t.type == TutorialType.Tap) {
            ShowTap(t.infoText);
        } else if (t.type == TutorialType.TextInfo) {
            // A null object shows panel and title with no gesture hint, still hiding the previous
            // one.
            ShowTutorial(null, t.infoText);
        } else if (t.type == TutorialType.Finished) { //finish tutorial
            GameManager.Instance.isTutorial = false;
            // Counts completed tutorials: unset reads as 0, so the first finish stores 1.
            PlayerPrefs.SetInt("SHOW_TUTORIAL", PlayerPrefs.GetInt("SHOW_TUTORIAL", 0) + 1);
            Destroy(this.gameObject);
        }
    }

    private void ShowTutorial(GameObject g, string title) {
        Panel.SetActive(true);
        // Hiding the old hint first means switching from SwipeLeft to Tap leaves only Tap visible.
        if (current != null) {
            current.SetActive(false);
        }
        Title.gameObject.SetActive(true);
        Title.text = title;
        if (g != null) g.SetActive(true);
        current = g;
    }

    public void ShowSwipeLeft(string text) {
        ShowTutorial(SwipeLeft, text);
    }
    public void ShowSwipeRight(string text) {
        ShowTutorial(SwipeRight, text);
    }
    public void ShowSwipeUp(string text) {
        ShowTutorial(SwipeUp, text);
    }
    public void ShowSwipeDown(string text) {
        ShowTutorial(SwipeDown, text);
    }
    public void ShowTap(string text) {
        ShowTutorial(Tap, text);
    }
}
