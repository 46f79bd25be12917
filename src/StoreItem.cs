/*
 * Asset describing one store entry: its prefab, image, gem price, bought and selected flags, type,
 * and index into MALLETS or BACKGROUNDS.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public enum STOREITEMTYPE
{
    BACKGROUND,
    MALLET
}

public class StoreItem:ScriptableObject
{
    public bool isSelected;
    [Space(10)] public GameObject prefab;
    public Sprite image;
    public int gemPrice;
    public bool isBought;
    public GameObject dustParticle;
    public STOREITEMTYPE itemType;
    public int itemIndex;
}
