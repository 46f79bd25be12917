/*
 * Store button for a mallet item. It applies the mallet once bought or requests a purchase
 * otherwise, and while ticked it spins and pulses the aura image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HammerButton : ItemButton {

	public Image imgAura;

	protected override void ButtonClick()
	{
		if(item.isBought)
		{
			Store.OnMalletChanged(item);
			SetTick(true);
		}
		else
		{
			Store.OnBuyItem(this);
		}
	}

	protected override void UnlockItem () 
	{
		base.UnlockItem();

		if(item.isBought)
		{
			imgAura.gameObject.SetActive(true);
		}
	}

	protected override void SetTick()
	{
		base.SetTick();
		StopAllCoroutines();
	}

	protected override void SetTick(bool isActive)
	{
		base.SetTick(isActive);
		if(isActive)
		{
			StopAllCoroutines();
			// Stopping first keeps repeated ticks from running two rotation loops.
			StartCoroutine(Rotate());
		}
		else
		{
			StopAllCoroutines();
		}
	}

	IEnumerator Rotate()
	{
		RectTransform rectTransform = imgAura.rectTransform;
		while(true)
		{
			rectTransform.Rotate(- Vector3.forward * Time.deltaTime * 25);
			// PingPong(Time.time/5, 0.5) takes the scale from 1 up to 1.5 and back every 5
			// seconds.
			rectTransform.localScale = Vector3.one + Vector3.one * Mathf.PingPong(Time.time/5, 0.5f);
			yield return null;
		}
	}
}
