/*
 * Labels a gem pack button with its amount and store price, and raises GemStore.OnPurchaseGems on
 * click; the product ID is the Gems member name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PurchaseGems : MonoBehaviour
{
    public Gems purchaseGems;
    public Text txtGems, txtPrice;

    void Start()
    {
        txtGems.text = string.Format("+{0}", (int)purchaseGems);
        txtPrice.text = IAPController.m_StoreController.products.WithID(purchaseGems.ToString()).metadata.localizedPriceString;

        GetComponent<Button>().onClick.AddListener(() =>
        {
            GemStore.OnPurchaseGems.Invoke(purchaseGems);
        });
    }
}
