/*
 * Store button for a background item: it shows the item's name, applies the item once bought, and
 * otherwise asks the store to start a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundButton : ItemButton {

	public Text txtDescription;

	protected override void Start()
	{
		base.Start();

		txtDescription.text = item.name;
	}

	protected override void ButtonClick()
	{
		if(item.isBought)
		{
			Store.OnBackgroundChanged(item);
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
			// The name label is switched on here only for bought backgrounds.
			txtDescription.gameObject.SetActive(true);
		}
	}
}
