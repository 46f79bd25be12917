/*
 * ScriptableObject asset holding the selected mallet and background store items.
 */
using UnityEngine;

public class CurrentItems : ScriptableObject 
{
	public MalletItem mallet;

    public StoreItem background;
}
