using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for store cards; subclasses define what a click does.
/// </summary>
public abstract class ItemButton : MonoBehaviour
{
	public StoreItem item; // assign the desired script object in the inspector. Make sure to do this before starting the game.

	[Space (10f)]
	public Text txtPrice;
	public Image gem;

	[Space (10f)]
	public Image itemPreview; // UI image on the card
	public Image tick; // UI image that displays a green tick

	private bool bPrevSelection;

	protected abstract void ButtonClick ();

	protected virtual void Start ()
	{
		// Without an item, no click handler is added, but Update and OnEnable still read item.
		if (item == null) {
			Debug.LogError ("No store item is assigned to this button.");
			return;
		}
		txtPrice.text = item.gemPrice.ToString ();
		// Set the button click function for this button.
		GetComponent<Button> ().onClick.AddListener (() => ButtonClick ());
		UnlockItem ();
	}

	public void Update(){
		// Refreshes the tick only when the selection changes, not every frame.
		if(bPrevSelection != item.isSelected){
			SetTick(item.isSelected);
		}
		bPrevSelection = item.isSelected;
	}

	public void OnEnable(){
		SetTick(item.isSelected);
	}

	protected virtual void UnlockItem ()
	{
		if (item.isBought) {
			gem.gameObject.SetActive (false);
			txtPrice.gameObject.SetActive (false);
			itemPreview.sprite = item.image;
			itemPreview.gameObject.SetActive (true);
			// A bought item hides the card's own background image so only the preview shows.
			GetComponent<Image> ().enabled = false;
		} else {
			itemPreview.gameObject.SetActive (false);
		}
	}

	protected virtual void SetTick(){
		tick.gameObject.SetActive(false);
	}

	protected virtual void SetTick(bool isActive){
		tick.gameObject.SetActive(isActive);
	}

	public void OnPurchaseComplete(bool isSuccessful){
		// On success the card refreshes to its bought look, then acts as if clicked, so the item
		// gets selected.
		if (isSuccessful) {
			UnlockItem ();
			ButtonClick ();
		}
	}
}
