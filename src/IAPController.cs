/*
 * Initialises Unity Purchasing on Start with one consumable product for each Gems value, then
 * reports every purchase outcome through OnPurchaseComplete. The store controller is kept in a
 * static field, so a later instance skips initialisation and reuses it. A purchase asked for
 * before initialisation fails at once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the gem packs: one consumable product for each Gems value, its id the value's name.
/// OnPurchaseComplete tells the gem store how each purchase ended.
/// </summary>
public class IAPController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every instance shares one controller; IsInitialized only checks whether it is
    /// set.
    /// </summary>
    public static IStoreController m_StoreController;

    public UnityAction<Gems, bool> OnPurchaseComplete;

    public bool IsInitialized
    {
        get { return m_StoreController != null; }
    }

    void Start()
    {
        if (IsInitialized)
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The product id is the enum value's name, and ToGems parses it back, so the ids and the
        // Gems names must stay equal.
        foreach (Gems gems in Enum.GetValues(typeof(Gems)))
            builder.AddProduct(gems.ToString(), ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(Gems gems)
    {
        if (IsInitialized)
            m_StoreController.InitiatePurchase(m_StoreController.products.WithID(gems.ToString()));
        else if (OnPurchaseComplete != null)
            OnPurchaseComplete(gems, false);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (OnPurchaseComplete != null)
            OnPurchaseComplete(ToGems(args.purchasedProduct), true);
        // Complete tells Unity Purchasing that the purchase has been handled.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
        if (OnPurchaseComplete != null)
            OnPurchaseComplete(ToGems(product), false);
    }

    private static Gems ToGems(Product product)
    {
        // Enum.Parse throws ArgumentException for an id that names no Gems value.
        return (Gems)Enum.Parse(typeof(Gems), product.definition.id);
    }
}
