/*
 * Turns taps into mallet strikes. A click not over UI is raycast into the scene, and a Hole-tagged
 * collider's GeemyActions plays a hit that counts only if its Geemy is up, unhit and hittable.
 * Start applies the current background and mallet and follows later mallet changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UserActions : MonoBehaviour {

	private GeemyActions[] geemyActions;
	public CurrentItems currentItems;

	private GameObject m_Hammer;

    public static UnityAction UpdateMallet;
	public static int g_nTime = 60;
	public static int g_nPoints = 0;

	Text m_nTime;
	Text m_nPoints;
	Text m_nTotalPoints;

	GameObject m_nPanel;

	void Start () {
		geemyActions = GameObject.Find ("Holes").GetComponentsInChildren<GeemyActions> ();

		// Start subscribes to mallet changes, and OnDestroy removes that subscription.
		Store.OnBackgroundChanged.Invoke(currentItems.background);

		Store.OnMalletChanged += ChangeHammer;
		ChangeHammer(currentItems.mallet);
	}

	void OnDestroy()
	{
		Store.OnMalletChanged -= ChangeHammer;
	}

	void ChangeHammer(StoreItem newHammer)
	{
		// One hammer instance is shared by every hole; the old instance is destroyed, and the new
		// one starts inactive.
		if(m_Hammer != null) Destroy(m_Hammer);
		
		m_Hammer = Instantiate(newHammer.prefab);
		m_Hammer.SetActive(false);

		for (int i = 0; i < geemyActions.Length; ++i)
		{
			// The item must be a MalletItem, or this cast throws.
			geemyActions[i].UpdateHammer(m_Hammer.transform, ((MalletItem) newHammer).soundEffects);
		}
	}

	void Update () {
		if (!Input.GetMouseButtonDown (0)) {
			return;
		}

		if (EventSystem.current.IsPointerOverGameObject ()) {
			return;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		Debug.DrawRay (ray.origin, ray.direction * 1, Color.red);

		if (Physics.Raycast (ray, out hit)) {
			if (!hit.collider.CompareTag ("Hole")) {
				return;
			}

			GeemyActions objActions = hit.collider.gameObject.GetComponent<GeemyActions> ();
			// Clicks are ignored while the hole's hammer animation runs.
			if (objActions.m_bHammerAnimRunning) {
				return;
			}

			bool bHitGeemy = false;
			if (objActions.m_bActive && !objActions.m_bHit && objActions.m_bCanHit ) {
				bHitGeemy = true;
			}

	    	objActions.HitGeemy (bHitGeemy);
		}
	}

}
