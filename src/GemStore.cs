/*
 * Runs the gem store panel: it shows the gem balance, sends pack purchases to the IAP controller
 * and grants gems for watched rewarded ads. Purchases go out through the static OnPurchaseGems
 * event to IAPController.BuyConsumable, and the controller's completion callback adds gems to
 * ProgressData and raises OnGemsUpdated, which refreshes the balance text here and in any other
 * subscriber. Initialise must run before those events are raised, since it does all of the wiring.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class GemStore : MonoBehaviour
{
    public Text txtGems;
    public static UnityAction<Gems> OnPurchaseGems;
    public static UnityAction OnGemsUpdated;
    public Button btnCloseGemStore, btnGainGems;
    private List<GameObject> activeObjects;
    public IAPController IAPController;

    public void Initialise()
    {
        btnCloseGemStore.onClick.AddListener(OnStoreClosePressed);
        btnGainGems.onClick.AddListener(OnGainMoreGems);
        OnPurchaseGems += IAPController.BuyConsumable;
        IAPController.OnPurchaseComplete += PurchaseComplete;
        OnGemsUpdated += UpdateGems;

        UpdateGems();
    }

    /// <summary>
    /// Hides each active child of the root transform and remembers it, so the store panel shows
    /// alone; if the IAP controller is not initialised, only an error appears.
    /// </summary>
    public void OpenStore()
    {
        if (IAPController.IsInitialized)
        {
            activeObjects = new List<GameObject>();
            foreach (Transform obj in transform.root)
            {
                if (obj.gameObject.activeInHierarchy)
                {
                    activeObjects.Add(obj.gameObject);
                    obj.gameObject.SetActive(false);
                }
            }
            gameObject.SetActive(true);
        }
        else
        {
            MenuUI.ShowError("In - App purchases are not available at the moment.");
        }
    }

    /// <summary>
    /// Restores the objects recorded by the last OpenStore call.
    /// </summary>
    public void OnStoreClosePressed()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].SetActive(true);
        }
    }

    public void UpdateGems()
    {
        txtGems.text = ProgressData.Gems.ToString();
    }

    /// <summary>
    /// Each Gems value is its gem count, so a successful PileOfGems purchase adds 550.
    /// </summary>
    public void PurchaseComplete(Gems purchasedGems, bool isSuccessful)
    {
        if (isSuccessful)
        {
            ProgressData.AddGems((int)purchasedGems);
            OnGemsUpdated();
        }
    }

    void OnGainMoreGems()
    {
        if (UnityAdvertsManager.IsAdAvailable(UnityAdvertsManager.AdType.RewardedVideo))
        {
            // Only a finished ad grants 10 gems, but the balance text refreshes whatever the
            // result.
            UnityAdvertsManager.ShowAd(UnityAdvertsManager.AdType.RewardedVideo, (done, result) =>
            {
                switch (result)
                {
                    case UnityAdvertsManager.AdResult.Finished:
                        ProgressData.AddGems(10);
                        break;
                    case UnityAdvertsManager.AdResult.Failed:
                        break;
                    case UnityAdvertsManager.AdResult.Skipped:
                        break;
                    case UnityAdvertsManager.AdResult.AnotherAdShowing:
                        break;
                    case UnityAdvertsManager.AdResult.NotReady:
                        break;
                    default:
                        break;
                }
                OnGemsUpdated();
            });
        }
        else
        {
            MenuUI.ShowError("No Ads available at the moment. Please check again later.");
        }
    }
}
