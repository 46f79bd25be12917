/*
 * Shows the end-of-round results and keeps the stored best score up to date.
 * CompareCurrentScoreWithPreviousScore caches the score and restarts the flashing-light and text
 * loops with it. It also reports the score to the leaderboard when logged in and saves it to
 * PlayerPrefs when it beats the stored value. OnEnable starts both loops with whatever score is
 * cached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HighscorePanel : MonoBehaviour
{
	public const string PP_Highscore = "Highscore";

	public AudioSource newHighscoreSound;
	public Text txtBestScore;
	public Text txtScore;

	public Text txtGems;
	public GameObject GemsImage;

	public FlashingLights scoreBoard;

	/// <summary>
	/// Starts at zero, so enabling the panel before any call shows 0.
	/// </summary>
	private int score; // the current score. This is hold in cache temporarily.

	public void CompareCurrentScoreWithPreviousScore (int currentScore)
	{
		score = currentScore;
		// Enabling the panel already started both loops with the old score.
		StopAllCoroutines ();
		// Stopping first keeps two light loops from running at once.
		scoreBoard.StopAllCoroutines ();
		scoreBoard.StartCoroutine(scoreBoard.StartFlashingLights ());
		txtScore.text = currentScore.ToString ();
		StartCoroutine (FlashScore (currentScore));
		// Check if previous score is lesser than current score
		int prevHighscore = PlayerPrefs.GetInt (PP_Highscore);
		if (FB_Helpers.IsLoggedIn ()) {
			LeaderboardDataManager.UpdateHighScore (FB_Helpers.GetUserID (), currentScore, null);
		}
		if (prevHighscore < currentScore) {
			PlayerPrefs.SetInt (PP_Highscore, currentScore);  // save new score to playerprefs
			txtBestScore.text = "New highscore!";
			if (newHighscoreSound != null)
				newHighscoreSound.Play ();
		} else
			txtBestScore.text = string.Format ("Best  score\n{0}", PlayerPrefs.GetInt (PP_Highscore));
	}

	void OnEnable(){
		scoreBoard.StartCoroutine(scoreBoard.StartFlashingLights ());
		StartCoroutine(FlashScore(score));
	}

	/// <summary>
	/// Repeats a six-second cycle until stopped: 2s "Game Over", 2s score, 2s gem count.
	/// </summary>
	IEnumerator FlashScore(int score){
		while (true) {
			txtScore.gameObject.SetActive (true);
			txtGems.gameObject.SetActive (false);
			GemsImage.SetActive (false);
			txtScore.text = "Game Over";
			yield return new WaitForSeconds (2f);
			txtScore.text = score.ToString ();
			yield return new WaitForSeconds (2f);

			txtScore.gameObject.SetActive (false);
			txtGems.gameObject.SetActive (true);
			GemsImage.SetActive (true);
			txtGems.text = " x " + GameManager.GetGemsForRound ();
			yield return new WaitForSeconds (2f);
		}
	}
}
