/*
 * Runs the end-of-run screen as a tap-driven state machine: an optional new-record panel, then an
 * optional gift box, then the score panel. Start sorts the player prefabs by price, prepares the
 * number pieces from PlayerPrefs, hides every panel and picks the first step. Update then advances
 * the step on each mouse press and animates either the record counter or the piece highlight. The
 * static gift type set by AddGift survives scene loads and is cleared only once the opened gift is
 * dismissed. Reaching the score panel submits the distance and unlocks achievements through the
 * Google Play plugin, connecting first if needed.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public class GameOverMenu: MonoBehaviour{
	public GameObject[] BestScores;
	public GameObject[] GiftBox;
	public GameObject[] GiftBoxOpened;
	public GameObject[] ShowScore;
	public Text bestScore;
	public Text bestScoreMenu;
	public Text prevBestScore;
	public Text title;
	public Text action;
	public Text coinText;
	public Text distanceText;
	public Text totalCoinText;
	/// <summary>
	/// Counts up from zero toward toreachBestScore during the record step; taps in that step are
	/// ignored until it gets there.
	/// </summary>
	float countDistance;

	/// <summary>
	/// Current stage of the screen; Update switches on it to decide what a tap does.
	/// </summary>
	MenuStep step = MenuStep.ShowScore;

	/// <summary>
	/// Unopened number sprites under the pieces container, in child order; Update indexes it with
	/// prevIndex.
	/// </summary>
	List<GameObject> pieces = new List<GameObject>();

	enum GiftType {
		None,
		Coin,
		Surfboard,
		Piece,
	}

	enum MenuStep {
		NewDistance,
		ShowGiftBox,
		OpenGiftBox,
		ShowScore,
	}

	/// <summary>
	/// Static so a gift granted during the run is still pending when this scene loads; reset to
	/// None after the opened gift is dismissed.
	/// </summary>
	static GiftType giftType = GiftType.None;

	/// <summary>
	/// Index into pieces of the highlighted sprite, or -1 before the first highlight.
	/// </summary>
	int prevIndex = -1;
	/// <summary>
	/// First character index from 1 to 3 not yet purchased, or -1 when all are.
	/// </summary>
	int playerTargetIndex = -1;

	/// <summary>
	/// Maps each piece's instance ID to its original child position, so saved values keep naming
	/// original positions after earlier pieces are removed.
	/// </summary>
	Dictionary<int,string> numbers = new Dictionary<int, string>();

	void Start () {
		// Sorts players ascending by Price with pairwise swaps; info is reassigned after a swap so
		// it keeps tracking the element now at i. Prices 300, 100, 200 become 100, 200, 300.
		for(int i = 0; i < players.Length-1;i++){
			PlayerInfo info = players[i].GetComponent<PlayerInfo>();
			for(int j = i+1; j < players.Length; j++){
				PlayerInfo other = players[j].GetComponent<PlayerInfo>();
				if(info.Price > other.Price){
					players[i] = other.gameObject;
					players[j] = info.gameObject;
					info = other;
				}
			}
		}
		// LoadPieces runs before the gift check because it may reroll a Piece gift into Coin or
		// Surfboard.
		LoadPieces();
		HideScores ();
		HideGiftBox ();
		HideOpenedGiftBox ();
		HideBestScores ();

		// On a new record, BestScore has already entered the record step, and the gift or score
		// panel waits for a tap in Update.
		if(!BestScore()){
			if(giftType != GiftType.None)
				ShowGiftBox();
			else
			    ShowScores ();
		}
	}

	public static void AddGift(){
		// Range with int bounds excludes the upper one, so this yields Coin, Surfboard or Piece
		// with equal odds.
		giftType = (GiftType)UnityEngine.Random.Range (1, 4);
	}

	void SubmitScore(){
		long score = (long) GameUI.distance;
		SA_Singleton<GooglePlayManager>.instance.SubmitScoreById("YOUR_LEADERBOARD_ID", score);
		// Each band also unlocks every lower band's achievements: a score of 6000 unlocks IDs 1, 2
		// and 3, while 0 submits the score but unlocks none.
		if(score > 0 && score <= 3000)
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
		else if(score > 3000 && score <= 5000){
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_2");
		}else if(score > 5000 && score <= 8000){
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_2");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_3");
		}else if(score > 8000 && score <= 11000){
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_2");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_3");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_4");
		}else if(score > 11000){
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_2");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_3");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_4");
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_5");
		}
	}

	public void ShowLeaderBoard(){
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
		}else{
			// One-shot handler: it replaces itself with a no-op before acting, so later connection
			// results do not reopen the leaderboard.
			GooglePlayConnection.ActionConnectionResultReceived = (r) => {
				GooglePlayConnection.ActionConnectionResultReceived = (a) => {};
				if(r.IsSuccess){
					SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
				}
			};
			SA_Singleton<GooglePlayConnection>.instance.connect ();
		}
		            
	}

	void LoadPieces(){
		// Characters 1 to 3 are checked in price order, so the cheapest locked one becomes the
		// piece reward.
		for(int i = 1; i < 4; i++){
			if(PlayerPrefs.GetInt("isPlayer" + i + "Purchased",0)==0){
				playerTargetIndex = i;
				break;
			}
		}

		if(playerTargetIndex < 0){
			if(giftType == GiftType.Piece){
				// With no locked character left, a Piece gift is rerolled to Coin or Surfboard.
				giftType = (GiftType)UnityEngine.Random.Range(1,3);
			}
		}else{

			if(giftType == GiftType.Piece){
				GameObject player = GameObject.Instantiate(players[playerTargetIndex]);
				// GiftBoxOpened[2] is the Piece panel, matching giftType - 1 in OpenGiftBox.
				player.transform.parent = this.GiftBoxOpened[2].transform;
				player.transform.localRotation = Quaternion.Euler (0, 180, 0);
				player.transform.localPosition = new Vector3 (0, -1.65f, 0);
				player.transform.localScale = new Vector3 (2, 2, 2);
				Animator animator = player.GetComponent<Animator> ();
				animator.applyRootMotion = false;
				animator.Play ("Idle");
			}
		}

		Transform piecesContainer = this.GiftBoxOpened [2].transform.FindChild ("pieces");
		for(int i = 0; i < piecesContainer.childCount; i++){
			GameObject child = piecesContainer.GetChild (i).gameObject;
			numbers.Add(child.GetInstanceID(),i.ToString());
			pieces.Add(child);
		}

		// OPENED_PIECES holds comma-separated original positions, for example 0,3,5.
		string save = PlayerPrefs.GetString ("OPENED_PIECES", string.Empty);
		if(save.Length > 0){
			List<string> saveList = new List<string>(save.Split (",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));

			foreach(string s in saveList){
				int i = int.Parse(s);
				// Detaching comes first because Destroy is deferred to the end of the frame;
				// without it, childCount below would still count removed pieces. The loop indexes
				// the unmodified list, so saved positions stay valid.
				pieces[i].transform.parent = null;
				GameObject.Destroy (pieces[i]);
			}
			pieces = new List<GameObject>();

			for(int i = 0; i < piecesContainer.childCount; i++){
				pieces.Add (piecesContainer.GetChild (i).gameObject);
			}
		}
	}

	void HideScores(){
		foreach(GameObject go in ShowScore){
			go.SetActive (false);
		}
	}

	void HideGiftBox(){
		foreach(GameObject go in GiftBox){
			go.SetActive (false);
		}
	}

	void HideOpenedGiftBox(){
		foreach(GameObject go in GiftBoxOpened){
			go.SetActive (false);
		}
	}

	void HideBestScores(){
		foreach(GameObject go in BestScores){
			go.SetActive (false);
		}
	}

	/// <summary>
	/// Enters the ShowGiftBox step; the next tap calls OpenGiftBox.
	/// </summary>
	void ShowGiftBox(){
		title.gameObject.SetActive (true);
		action.gameObject.SetActive (true);
		action.text = "Tap to open...";
		title.text = "You got a gift box!";
		step = MenuStep.ShowGiftBox;
		foreach(GameObject go in GiftBox){
			go.SetActive (true);
		}
	}

	/// <summary>
	/// Character prefabs, sorted by Price in Start; indices 1 to 3 line up with the
	/// isPlayerNPurchased keys.
	/// </summary>
	public GameObject[] players;

	void OpenGiftBox(){
		step = MenuStep.OpenGiftBox;
		title.gameObject.SetActive (true);
		action.gameObject.SetActive (true);
		// Panel index is the enum value minus one: Coin 0, Surfboard 1, Piece 2.
		GiftBoxOpened [(int)giftType - 1].SetActive (true);
		AudioController.Instance.Play("success");

		if(giftType == GiftType.Surfboard){
			title.text = "You've got a new skate board!";
			action.text = "Tap to continue...";

			int current = PlayerPrefs.GetInt("SURBOARD_COUNT",0);
			current++;
			PlayerPrefs.SetInt("SURBOARD_COUNT",current);
			PlayerPrefs.Save ();
		}else if(giftType == GiftType.Coin){
			title.text = "You've just got extras 500 coins!";
			action.text = "Tap to continue...";

			// The coin gift is credited and saved here, before the score panel reads TOTAL_COIN.
			PlayerPrefs.SetInt("TOTAL_COIN",PlayerPrefs.GetInt("TOTAL_COIN",0) + 500);
			PlayerPrefs.Save ();
		}else if(giftType == GiftType.Piece){
			title.text = "Collect numbers to unlock new character.";
			action.text = "Tap to open one number.";
			// Clearing this starts the highlight cycle in Update and arms the next tap to claim a
			// piece.
			isSelectedPiece = false;
		}
	}

	void ShowScores(){
		title.gameObject.SetActive (false);
		action.gameObject.SetActive (false);
		DisplayLabel ();
		step = MenuStep.ShowScore;
		foreach(GameObject go in ShowScore){
			go.SetActive (true);
		}
		// The score is submitted now if connected; otherwise it is submitted after a successful
		// connection, through a self-clearing handler.
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED){
			GooglePlayConnection.ActionConnectionResultReceived = (r) => {
				if(r.IsSuccess){
					SubmitScore();
				}
				GooglePlayConnection.ActionConnectionResultReceived = (a) => {};
			};
			SA_Singleton<GooglePlayConnection>.instance.connect ();
		}else{
			SubmitScore ();
		}
	}

	void DisplayLabel () {
		coinText.text = GameUI.coinCount.ToString();
		distanceText.text = Mathf.RoundToInt(GameUI.distance).ToString();
		totalCoinText.text = PlayerPrefs.GetInt("TOTAL_COIN",0).ToString();
	}

	int toreachBestScore;

	/// <summary>
	/// Compares the rounded stored best with the rounded run distance. For example, stored 1234.4
	/// and run 1300.6 give 1234 &lt; 1301, so 1301 is saved and both values are shown. When the
	/// best is not beaten, it returns false and only sets bestScoreMenu.
	/// </summary>
	bool BestScore(){
		bool result = false;
		toreachBestScore = Mathf.RoundToInt (PlayerPrefs.GetFloat("BEST_DISTANCE",0));
		bestScoreMenu.text = toreachBestScore.ToString();
		int best = toreachBestScore;
		if(toreachBestScore < Mathf.RoundToInt(GameUI.distance)){
			title.text = "Congratulations! You just hit a new record.";
			best = Mathf.RoundToInt(GameUI.distance);
			PlayerPrefs.SetFloat("BEST_DISTANCE",best);
			PlayerPrefs.Save();
			result = true;
			step = MenuStep.NewDistance;
			bestScore.text = best.ToString();
			prevBestScore.text = toreachBestScore.ToString();
			foreach(GameObject go in BestScores){
				go.SetActive (true);
			}
			// The action label stays hidden until Update finishes counting up.
			action.gameObject.SetActive(false);

			// Shows the character used in the run, running in place under the record panel.
			GameObject player = GameObject.Instantiate(players[PlayerController.PlayerIndex]);
			player.transform.parent = BestScores[0].transform;
			player.transform.localRotation = Quaternion.Euler (0, 160, 0);
			player.transform.localPosition = new Vector3 (0, 0, 0);
			player.transform.localScale = new Vector3 (2.5f, 2.5f, 2.5f);
			Animator animator = player.GetComponent<Animator> ();
			animator.applyRootMotion = false;
			animator.Play ("Run");
			animator.SetFloat("Speed", 3f);
            AudioController.Instance.Play("win");
		}
		return result;
	}

	/// <summary>
	/// Unmatched button names do nothing. Both scene changes reset the coin counter before loading.
	/// </summary>
	public void OnButtonClick(string buttonName){
		switch(buttonName){
		case "PlayAgain":
			GameUI.coinCount = 0;
			AdsController.ShowInterstitialAd();
			SceneManager.LoadScene("Endless");
			break;
		case "FbShare":
			ShowShareFaceBook();
			break;
		case "FbLike":
			Application.OpenURL("https://www.facebook.com/example-games-studio");
			break;
		case "Leaderboard":
			ShowLeaderBoard();
			break;
		case "Home":
			GameUI.coinCount = 0;
			AdsController.ShowInterstitialAd();
			SceneManager.LoadScene("MainMenu");
			break;
		}
	}

	public Texture2D TakeSnapshot( int width, int height ) {
		// Reads the bottom-left width-by-height region of the active render target into an RGB24
		// texture with mipmaps; Apply uploads the pixels.
		Texture2D snapshot = new Texture2D( width, height, TextureFormat.RGB24, true );
		snapshot.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
		snapshot.Apply();

		return snapshot;
	}

	/// <summary>
	/// True once a piece has been claimed for the current Piece gift; the next tap then closes the
	/// gift.
	/// </summary>
	bool isSelectedPiece = false;

	/// <summary>
	/// Frame counter for the piece highlight; a new piece is chosen every 10 frames.
	/// </summary>
	int countToNextPiece;

	public void ShowShareFaceBook(){
		Texture2D screenshot = TakeSnapshot( Screen.width, Screen.height );
		AndroidSocialGate.StartShareIntent("Temple Princess Run", "I have completed distance on Temple Princess Run: https://play.google.com/store/apps/details?id=com.example.templeprincessrun", screenshot,"com.example.templeprincessrun");
	}

	// Update is called once per frame
	void Update () {
		// Each mouse press advances at most one step.
		if (Input.GetMouseButtonDown (0)) {
			if (step == MenuStep.ShowGiftBox) {
				HideGiftBox ();

				OpenGiftBox ();

				AudioController.Instance.Play("click");
				AudioController.Instance.Play("win");
			} else if (step == MenuStep.OpenGiftBox) {
				AudioController.Instance.Play("click");
				if(giftType == GiftType.Piece 
				   && !isSelectedPiece){
					// A tap before the first highlight, while prevIndex is -1, claims nothing.
					if(prevIndex>=0){
						GameObject child = pieces[prevIndex];
						isSelectedPiece = true;
						string save = PlayerPrefs.GetString ("OPENED_PIECES", string.Empty);
						List<string> saveList = new List<string>(save.Split (",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));

						if(saveList.Count>0 && saveList[0]==string.Empty){
							saveList[0] = numbers[child.GetInstanceID()];
						}else{
							saveList.Add (numbers[child.GetInstanceID()]);
						}
						action.text = "Tap to continue...";
						// The saved value comes from numbers, which holds the original child
						// position, not prevIndex, which shifts as pieces are removed.
						PlayerPrefs.SetString ("OPENED_PIECES", string.Join (",", saveList.ToArray ()));
						GameObject.Destroy (child);
						pieces.RemoveAt(prevIndex);
						// Last piece collected: the target character is marked purchased and the
						// saved list is cleared for the next character.
						if(pieces.Count == 0){
							PlayerPrefs.SetInt("isPlayer" + playerTargetIndex + "Purchased",1);
							AudioController.Instance.Play("Win");
							PlayerPrefs.DeleteKey("OPENED_PIECES");
						}
						PlayerPrefs.Save ();
					}
				}else{
					// Reached for Coin and Surfboard gifts, and after a piece has been claimed.
					HideOpenedGiftBox ();
					giftType = GiftType.None;
					ShowScores ();
				}
			} else if (step == MenuStep.NewDistance && countDistance >= toreachBestScore) {
				AudioController.Instance.Play("click");
				HideBestScores();
				if(giftType != GiftType.None)
					ShowGiftBox();
				else
					ShowScores ();
			}
		}
		if (step == MenuStep.OpenGiftBox 
		    && giftType == GiftType.Piece
		    && !isSelectedPiece) {
			if (pieces.Count > 0) {
				countToNextPiece++;
				// The random pick may land on the same piece again.
				if (countToNextPiece >= 10) {
					countToNextPiece = 0;
					if (prevIndex >= 0) {
						pieces [prevIndex].GetComponent<SpriteRenderer> ().color = Color.white;
					}
					prevIndex = UnityEngine.Random.Range (0, pieces.Count);
					pieces [prevIndex].GetComponent<SpriteRenderer> ().color = Color.Lerp (Color.white, Color.blue, 0.9f);
				}
			}
		}else if (step == MenuStep.NewDistance) {
			if (countDistance < toreachBestScore) {
				// The step is the old best divided by 100 with integer division, at least 1: 1234
				// moves 12 per frame, about 103 frames; 50 moves 1 per frame.
				countDistance = Mathf.MoveTowards (countDistance, toreachBestScore, Mathf.Max(Mathf.RoundToInt (toreachBestScore / 100), 1));
				bestScoreMenu.text = countDistance.ToString ();
			} else {
				action.gameObject.SetActive (true);
			}
		}
	}

	public static event EventHandler silentScoreUpload;
}
