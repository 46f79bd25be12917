/*
 * Drives the score text and flashing-light state for GameManager. ChangeText plays a series of
 * animated state labels and then restores the score, and IncreaseScores turns a hit type into
 * points or gems and refreshes both counters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
	public FlashingLights flashingLights;
	public GAMESTATES[] m_WheelStates;

	public string[] m_StatesScore;
	public int[] m_StatesScoreEndSize;

	public Text m_textScore;
	public Text m_textGems;

	void Awake()
	{
		flashingLights.m_curState = GAMESTATES.UI;
		MenuUI.OnContinue += OnContinue;
	}

	private void Start()
	{
		StartCoroutine(flashingLights.StartFlashingLights());
	}

	public IEnumerator ChangeText()
	{
		Color colOriginal = m_textScore.color;
		for (int a = 0; a < m_WheelStates.Length; a++)
		{
			// The state's enum value indexes both m_StatesScore and m_StatesScoreEndSize, so each
			// array needs an entry at every value listed in m_WheelStates.
			int nIndex = (int)m_WheelStates[a];
			m_textScore.fontSize = 1;
			m_textScore.text = m_StatesScore[nIndex];
			flashingLights.m_curState = m_WheelStates[a];
			yield return new WaitForSeconds(GameManager.WAITBETWEENSTATES);
			yield return flashingLights.TextAnimation(m_textScore, m_textScore.fontSize, m_StatesScoreEndSize[nIndex], GameManager.TEXTANIMTIME);
		}
		m_textScore.fontSize = 60;
		m_textScore.text = GameManager.m_nPoints.ToString();
		m_textScore.color = colOriginal;
		m_textScore.gameObject.SetActive(true);
	}

	public void IncreaseScores(GEEMYTYPE nGeemyType)
	{
		// Pink scores 5, yellow 3 and blue 1; a gem adds to the gem count rather than to points,
		// and any other type returns without touching the texts.
		switch(nGeemyType)
		{
			case GEEMYTYPE.PINK:
				GameManager.m_nPoints+=5;
				break;
			case GEEMYTYPE.YELLOW:
				GameManager.m_nPoints+=3;
				break;
			case GEEMYTYPE.BLUE:
				GameManager.m_nPoints++;
				break;
			case GEEMYTYPE.GEM:
				GameManager.m_nGems++;
				break;
			default:
				return;
		}
		m_textScore.text = GameManager.m_nPoints.ToString();
		m_textGems.text = GameManager.m_nGems.ToString();
	}

	void OnContinue()
	{
		m_textGems.text = ProgressData.Gems.ToString();
	}
}
