/*
 * Holds the player's saved progress and keeps it in step with the store. Data is the serialised
 * record of gems, the chosen mallet and background, and which ones are bought. ProgressData keeps
 * one static Data, loads it in Awake, and copies its bought and selected flags onto the StoreItem
 * assets. It saves the record when gems are added or when Store raises a selection change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class Data
{
    public int gems;
    public MALLETS SelectedMallet;
    public BACKGROUNDS SelectedBackground;
    /// <summary>
    /// Indexed by MALLETS and BACKGROUNDS values; the sizes match their 9 and 4 members.
    /// </summary>
    public bool[] malletsBought = new bool[9];
    public bool[] backgroundBought = new bool[4];
    public int Gems
    {
        get
        {
            return gems;
        }
    }

    public Data()
    {
        gems = 0;
        SelectedMallet = MALLETS.DEFAULT;
        SelectedBackground = BACKGROUNDS.DEFAULT;
        malletsBought[(int)MALLETS.DEFAULT] = true;
        backgroundBought[(int)BACKGROUNDS.DEFAULT] = true;
        for (int i = 1; i< malletsBought.Length ; i++)
        {
            malletsBought[i] = false;
        }
        for (int i = 1; i < backgroundBought.Length; i++)
        {
            backgroundBought[i] = false;
        }
    }

    public void Add(int amount)
    {
        // Each call adds only 1 to 99999 gems; other amounts are ignored.
        if (0 < amount && amount < 100000)
        {
            gems += amount;
        }
    }

    public void Remove(int amount)
    {
        // Amounts above the balance are ignored, so with 30 gems Remove(50) leaves 30.
        if (0 <= amount && amount <= gems)
        {
            gems -= amount;
        }
    }
}

public class ProgressData : MonoBehaviour
{
    public static Data data = new Data();
    public CurrentItems items;
    public static int Gems
    {
        get
        {
            return data.Gems;
        }
    }
    public StoreItem[] mallets;
    public StoreItem[] backgrounds;
    public static void AddGems(int amount)
    {
        if (0 < amount)
        {
            data.Add(amount);
            SetDirty();
        }
    }


    public static void RemoveGems(int amount)
    {
        if (0 < amount)
        {
            data.Remove(amount);
        }
    }

    void Awake()
    {
        SaveHelpers.Load<Data>(ref data);
        // mallets[i] and backgrounds[i] must be the assets for enum value i, and neither array may
        // be longer than its saved flag array.
        for (int i = 0;i< mallets.Length;i++)
        {
            mallets[i].isBought = data.malletsBought[i];
            if(i == (int)data.SelectedMallet)
            {
                mallets[i].isSelected = true;
            }
            else
            {
                mallets[i].isSelected = false;
            }
        }
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].isBought = data.backgroundBought[i];
            if (i == (int)data.SelectedBackground)
            {
                backgrounds[i].isSelected = true;
            }
            else
            {
                backgrounds[i].isSelected = false;
            }
        }
        // The selected mallet asset must be a MalletItem, or this cast throws.
        items.mallet = (MalletItem)mallets[(int)data.SelectedMallet];
        items.background = backgrounds[(int)data.SelectedBackground];
        Store.OnMalletChanged += UpdateCurrentMallet;
        Store.OnBackgroundChanged += UpdateCurrentBackground;
    }

    public static void SetDirty()
    {
        SaveHelpers.Save(data);
    }

    void UpdateCurrentMallet(StoreItem newMallet)
    {
        // itemIndex must equal the item's MALLETS value for the saved selection to match.
        data.SelectedMallet = (MALLETS)newMallet.itemIndex;
        SetDirty();
    }

    void UpdateCurrentBackground(StoreItem newBackground)
    {
        data.SelectedBackground = (BACKGROUNDS)newBackground.itemIndex;
        SetDirty();
    }



}
