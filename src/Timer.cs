/*
 * Full-screen button that either waits for a tap or counts down, then hides itself and calls the
 * completion action. With zero seconds the next click ends it. With more, clicks are disabled
 * while CountDown shows each number and plays a tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Timer : MonoBehaviour {

	private int timeRemaining;

	private Text txtTimer;
	private Button btnTimer;
	private AudioSource SFX;

	void Awake()
	{
		btnTimer = GetComponent<Button>();
		txtTimer = GetComponentInChildren<Text>();
		SFX = GetComponent<AudioSource>();
		// Ticks keep playing while AudioListener is paused.
		SFX.ignoreListenerPause = true;
	}

	void OnEnable()
	{
		btnTimer.interactable = true;
		txtTimer.text = "Press anywhere to start";
		txtTimer.fontSize = 32;
	}


	public void Show(UnityAction OnComplete, int seconds = 0)
	{
		gameObject.SetActive(true);

		timeRemaining = seconds;
		// Clearing the old listeners stops repeated Show calls from stacking completion actions.
		btnTimer.onClick.RemoveAllListeners();
		if(seconds == 0)
		{
			btnTimer.onClick.AddListener( () => {gameObject.SetActive(false);if(OnComplete!= null) OnComplete();}  );
		}
		else
		{
			btnTimer.interactable = false;
			StartCoroutine( CountDown( OnComplete));
		}
	}

	IEnumerator CountDown(UnityAction OnComplete)
	{
		txtTimer.text =string.Format("{0}", timeRemaining);
        txtTimer.fontSize = 100;
		if(SFX) SFX.Play();

		while (0 < timeRemaining)
		{
			// Waiting timeScale*0.5 scaled seconds lasts about half a real second whenever
			// timeScale is above zero; at timeScale 2, for example, it is 1.0 scaled second.
			yield return new WaitForSeconds(Time.timeScale*0.5f);
			txtTimer.text = string.Format("{0}", --timeRemaining);
			if(SFX) SFX.Play();
		}
		
		gameObject.SetActive(false);
		if(OnComplete != null) OnComplete();
	}



}
