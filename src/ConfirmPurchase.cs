/*
 * Gem purchase dialog. Confirm stores the requesting button and shows the item's price. Buy
 * deducts the gems, marks the item bought, sets the saved flag for the item's type, and reports
 * success to the button. Cancel reports failure, and both buttons then hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPurchase : MonoBehaviour {

	public Text txtGemsPrice;
	public Button btnBuy;
	public Button btnCancel;

	ItemButton callBack;

	void Start()
	{
		btnBuy.onClick.AddListener(ConfirmPurchaseClicked);
		btnCancel.onClick.AddListener(CancelPurchaseClicked);
	}

	public void Confirm(ItemButton itemButton)
	{
		callBack = itemButton;
		txtGemsPrice.text = itemButton.item.gemPrice.ToString();
		gameObject.SetActive(true);
	}

	void ConfirmPurchaseClicked()
	{
		// If Confirm was never called, either button only hides the dialog and nothing is charged.
		if(callBack != null)
		{
			ProgressData.RemoveGems(callBack.item.gemPrice);
			GemStore.OnGemsUpdated();

			callBack.item.isBought = true;
			if(callBack.item.itemType == STOREITEMTYPE.BACKGROUND)
			{
				ProgressData.data.backgroundBought[callBack.item.itemIndex] = true;
				ProgressData.SetDirty();
			}
			else if(callBack.item.itemType == STOREITEMTYPE.MALLET)
			{
				ProgressData.data.malletsBought[callBack.item.itemIndex] = true;
				ProgressData.SetDirty();
			}

			callBack.OnPurchaseComplete(true);
		}

		gameObject.SetActive(false);
	}

	void CancelPurchaseClicked()
	{
		if(callBack != null)
		{
			callBack.OnPurchaseComplete(false);
		}

		gameObject.SetActive(false);
	}
}
