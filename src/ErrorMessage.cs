/*
 * Popup that shows an error text and hides itself when its own button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessage : MonoBehaviour {

    public Text txtError;
    public void Awake()
    {
        // Needs a Button on this same object.
        GetComponent<Button>().onClick.AddListener(HideError);
    }
    public void ShowError(string error)
    {
        txtError.text = error;
        gameObject.SetActive(true);
    }

    public void HideError()
    {
        gameObject.SetActive(false);
    }
}
