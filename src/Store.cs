/*
 * Runs the item store for mallets and backgrounds, with two toggle-driven pages. Buy requests
 * arrive through the static OnBuyItem event. BuyItem opens the confirmation dialog when the
 * balance covers the price; otherwise it opens the gem store and reports failure to the button.
 * Selection changes arrive through OnMalletChanged and OnBackgroundChanged, which ProgressData
 * also subscribes to, so the isSelected flags here and the saved choice change together.
 * Initialise does all of the wiring and must run before the store is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum BACKGROUNDS
{
    DEFAULT,
    MARINE,
    WINTER,
    STELLAR
}

public enum MALLETS
{
    DEFAULT,
    FLYSWATTER,
    LOLLIPOP,
    BROOM,
    PLUNGER,
    FRYINGPAN,
    FISH,
    GREENFIST,
    CHICKEN
}

public class Store : MonoBehaviour
{
    public Button btnCloseStore, btnGemStore, btnNextPage, btnPreviousPage;
    [Space(10)]
    public Text txtStoreDescription;
    public Text txtGems;
    public Toggle tglHammersPage, tglBackgroundsPage;
    public GameObject hammersPage, backgroundsPage;
    List<GameObject> activeObjects;
    public GemStore gemStore;
    public static UnityAction<ItemButton> OnBuyItem;
    public static UnityAction<StoreItem> OnMalletChanged;
    public static UnityAction<StoreItem> OnBackgroundChanged;
    public CurrentItems currentItems;
    public GameObject currentBackground;
    public ConfirmPurchase confirmPurchaseDialog;

    public void Initialise()
    {
        btnCloseStore.onClick.AddListener(OnStoreClosePressed);
        tglHammersPage.onValueChanged.AddListener(HammersPageToggle);
        tglBackgroundsPage.onValueChanged.AddListener(BackgroundsPageToggle);

        btnGemStore.onClick.AddListener(gemStore.OpenStore);

        // Setting isOn fires the toggle's onValueChanged, which runs the page handler.
        btnNextPage.onClick.AddListener(() =>
        {
            tglBackgroundsPage.isOn = true;
        });
        btnPreviousPage.onClick.AddListener(() =>
        {
            tglHammersPage.isOn = true;
        });

        OnBuyItem += BuyItem;
        OnMalletChanged += UpdateCurrentMallet;  
        OnBackgroundChanged += UpdateCurrentBackground;  
        GemStore.OnGemsUpdated += UpdateGems;

        UpdateGems();
    }

    /// <summary>
    /// Re-marks the current items as selected each time the store is shown.
    /// </summary>
    public void OnEnable()
    {
        if(currentItems.mallet != null)
            currentItems.mallet.isSelected = true;
        if(currentItems.background != null)
            currentItems.background.isSelected = true;
    }

    /// <summary>
    /// Clearing the old item's flag first keeps just one mallet marked as selected.
    /// </summary>
    void UpdateCurrentMallet(StoreItem newMallet)
    {
        if(currentItems.mallet != null)
            currentItems.mallet.isSelected = false;
        currentItems.mallet = (MalletItem)newMallet;
        currentItems.mallet.isSelected = true;
    }

    void UpdateCurrentBackground(StoreItem newBackground)
    {
        if (currentItems.background != null)
            currentItems.background.isSelected = false;
        currentItems.background = newBackground;
        // Replaces the live background object with a new instance of the chosen prefab.
        Destroy(currentBackground);
        currentBackground = Instantiate(newBackground.prefab);
        currentItems.background.isSelected = true;
    }

    /// <summary>
    /// Uses the same hide-and-restore scheme as the gem store, but opens without any availability
    /// check.
    /// </summary>
    public void OpenStore()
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

    public void OnStoreClosePressed()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// While a page is on, the button leading to it is hidden; turning Hammers on hides Previous.
    /// </summary>
    public void HammersPageToggle(bool isOn)
    {
        hammersPage.SetActive(isOn);
        btnPreviousPage.gameObject.SetActive(!isOn);
        txtStoreDescription.text = "Toys";
    }

    public void BackgroundsPageToggle(bool isOn)
    {
        backgroundsPage.SetActive(isOn);
        btnNextPage.gameObject.SetActive(!isOn);
        txtStoreDescription.text = "Backgrounds";
    }

    public void UpdateGems()
    {
        txtGems.text = ProgressData.Gems.ToString();
    }

    public void BuyItem(ItemButton button)
    {
        // An equal price and balance pass, so a 100-gem item with 100 gems opens the confirmation.
        if (button.item.gemPrice <= ProgressData.Gems)
        {
            confirmPurchaseDialog.Confirm(button);
        }
        else
        {
            gemStore.OpenStore();
            button.OnPurchaseComplete(false);
        }
    }
}
