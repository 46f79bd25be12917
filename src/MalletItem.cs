/*
 * Store item for a mallet, adding a set of sound effect clips.
 */
using UnityEngine;
[System.Serializable]
public class MalletItem : StoreItem
{
    [Space(10)]
    public AudioClip[] soundEffects;
}
