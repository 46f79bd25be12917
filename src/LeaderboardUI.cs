/*
 * Drives the leaderboard panel, which only opens behind a Facebook login. OnLeaderBoardPressed
 * picks between a no-internet notice, the score list and the login prompt. Login goes through
 * Facebook, fetches the first and last name, and creates the Parse row before reopening the panel.
 * The list gets one row prefab per score; m_RowValues names which child gets filled with what. The
 * view scrolls to the player's row, then loads profile pictures one at a time. nIndex counts
 * finished picture loads and links UpdateFacebookImage to GetFBImages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Pairs the name of a child inside the row prefab (SELF means the row itself) with the value it
/// shows.
/// </summary>
[System.Serializable]
public class RowValues
{
    public string Name;
    public ACTION Type;
}

public class LeaderboardUI : MonoBehaviour {

    public RowValues[] m_RowValues;
    public Color[]     m_RowColours;
    public float m_SpaceBetweenRows;
    public float m_StartingY;
    public int m_NumberOfRows = 100;

    public GameObject m_RowPrefab;

    public RectTransform m_rectTransform;
    public RectTransform m_rectTransformRow;
    public ScrollRect    m_ScrollRect;

    public GameObject loginFacebook;
    public GameObject contentPanel;
    public GameObject loginToFBFailed;
    public GameObject noInternet;
    // content
    public GameObject m_ContentTest;

    public Button btnCloseError;
    public Button btnCloseInternetError;
    public Button btnLogoutFB;

    void Awake()
    {
        btnCloseError.onClick.AddListener( OnCloseError );
        btnCloseInternetError.onClick.AddListener( OnCloseInternetError );
        btnLogoutFB.onClick.AddListener( OnLogout );
    }

    /// <summary>
    /// Row whose picture is expected next; it is reset to 0 when a list is built and advanced by
    /// each picture callback.
    /// </summary>
    public int nIndex = 0;
    public void UpdateFacebookImage(IGraphResult result)
    {
        GameObject obj = m_ContentTest.transform.GetChild(nIndex).gameObject ;
        // The Image is looked up by the path RowN/Image through GameObject.Find, so it depends on
        // the row names set in OnGetHighscores.
        obj = GameObject.Find (obj.name + "/" + "Image");
        Texture2D tex = result.Texture;
        if (tex != null)
        {
            Sprite sprite = Sprite.Create(tex, new Rect(0.0f,0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
            obj.GetComponent<Image> ().sprite = sprite;
        }
        // nIndex advances even when no texture arrived, so GetFBImages still moves on to the next
        // row.
        nIndex++;
    }
   
    public static void UpdateFacebookImage(GameObject obj, Sprite image)
    {
        obj.GetComponent< Image> ().sprite = image;
    }
    public static void UpdateColor(GameObject obj, Color col)
    {
        obj.GetComponent< Image> ().color = col;
    }
    public static void UpdateRandomColor(GameObject obj)
    {
        // The int overload of Random.Range excludes the maximum, so each channel falls between 0
        // and 254.
        int R = Random.Range (0, 255);
        int G = Random.Range (0, 255);
        int B = Random.Range (0, 255);

        Color col = new Color(R / 255.0f, G / 255.0f, B / 255.0f);
        UpdateColor (obj, col);
    }
    public static void UpdateText(GameObject obj, int text)
    {
        obj.GetComponent< Text> ().text = text.ToString();
    }
    public static void UpdateText(GameObject obj, string text)
    {
        obj.GetComponent< Text> ().text = text;
    }


    public void DeleteHighscores()
    {
        foreach (Transform item in m_ContentTest.transform)
        {
            Destroy(item.gameObject);
        }
    }

    public void GetHighScores()
    {
        StartCoroutine ( LeaderboardDataManager.GetHighScores (OnGetHighscores));
    }
    void OnGetHighscores(List<Leaderboard_Scores> HighScores)
    {
        int count = HighScores.Count;
        nIndex = 0;
        // The content height fits every row plus 10 units; for example, 20 scores with 80-high
        // rows and spacing 5 give 20 * 85 + 10 = 1710.
        float Height = count * ((m_rectTransformRow.sizeDelta.y) + m_SpaceBetweenRows) + 10.0f;
        m_rectTransform.sizeDelta = new Vector2(m_rectTransform.sizeDelta.x, Height);

        int colorIndex = 0;
        string MyUserID = FB_Helpers.GetUserID ();
        for (int i = 0; i < count; i++)
        {
            GameObject target = Instantiate (m_RowPrefab);
            target.transform.SetParent (m_ContentTest.transform, false);
            target.name = "Row" + i;
            RectTransform rectT = target.GetComponent<RectTransform>();
            // Row i sits i row-steps below m_StartingY.
            float yPosition = m_StartingY - i * ((m_rectTransformRow.sizeDelta.y) + m_SpaceBetweenRows);
            rectT.localPosition = new Vector2(rectT.localPosition.x ,yPosition);

            if (HighScores[i].User_ID == MyUserID) {
                 // Turns the row's depth into a vertical scroll value where 1 is the top; with
                 // Height 1710 and yPosition -855, this gives 1 - 0.5 = 0.5.
                 float fScrollPosition = 1.0f - (Mathf.Abs( yPosition / Height ));
                m_ScrollRect.normalizedPosition = new Vector2(0.0f, fScrollPosition);
            }

            foreach (var item in m_RowValues)
            {
                GameObject SelectedObj = GetCorrectGameobject(target, item.Name);

                switch (item.Type)
                {
                    case ACTION.RANDOMCOLOUR:
                        {
                            UpdateRandomColor (SelectedObj); break;
                        }
                    case ACTION.USEROWCOLOURS:
                        {
                            // The colour counter is not reset per row, so row colours cycle across
                            // every USEROWCOLOURS entry of every row in turn.
                            UpdateColor (SelectedObj, m_RowColours [colorIndex]);
                            colorIndex++;
                            if (colorIndex >= m_RowColours.Length)
                                colorIndex = 0;
                            break;
                        }
                    case ACTION.NAME:
                        {
                            UpdateText (SelectedObj, HighScores[i].Name + " " + HighScores[i].Surname); break;
                        }
                    case ACTION.SCORE:
                        {
                            UpdateText (SelectedObj, HighScores[i].Score); break;
                        }
                    case ACTION.POSITION:
                        {
                            // The rank is 1-based and follows the descending score order.
                            UpdateText (SelectedObj, i + 1); break;
                        }
                }
                            
            }
         }

        // Pictures are requested only after every row exists.
        StartCoroutine (GetFBImages (HighScores));
    }

    private static GameObject GetCorrectGameobject(GameObject parentObj, string name)
    {

        GameObject SelectedObj = parentObj;
        // "SELF" returns the row itself; any other name is looked up as a child path through
        // GameObject.Find.
        if (name != "SELF")
            SelectedObj = GameObject.Find (parentObj.name + "/" + name);
        return SelectedObj;
    }

 
    public IEnumerator GetFBImages(List<Leaderboard_Scores> HighScores)
    {
        int childCount = m_ContentTest.transform.childCount;
        for (int i = 0; i < childCount; i++) {
            GameObject Child = m_ContentTest.transform.GetChild (i).gameObject;
            GameObject target = GetCorrectGameobject (Child, "Image");
            StartCoroutine(FB_Helpers.GetFBPictureAPI (target, HighScores[i].User_ID, UpdateFacebookImage));
            // The next request starts only after the previous callback has advanced nIndex, so
            // pictures load one at a time and in row order.
            while (nIndex == i)
                yield return new WaitForSeconds (0.1f);
        }

    }

    public void OnLeaderBoardPressed()
    {
        // The checks run in order: no network shows the notice; otherwise a logged-in user gets
        // the list; anyone else gets the login prompt.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            loginFacebook.SetActive(false);
            contentPanel.SetActive(false);
            noInternet.SetActive (true);
        } else if (FB_Helpers.IsLoggedIn ()) {
            contentPanel.SetActive(true);
            loginFacebook.SetActive(false);
            GetHighScores ();
        }else  {
            contentPanel.SetActive(false);
            loginFacebook.SetActive(true);
        }
    }

    public  void OnLeaderBoardFBLoginPressed()
    {
        if (FB_Helpers.IsLoggedIn ()) {
            // An existing login skips Facebook and just refreshes the panel.
            OnLeaderBoardPressed ();
            return;
        }

        FB_Helpers.LoginFacebook (true, OnLoginFinished);
    }

    void OnLoginFinished(ILoginResult result)
    {
      
       // A cancelled login does nothing. An error shows the failure panel, and success goes on to
       // request the user's names.
       if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
       {
           FB_Helpers.GetAPIData ("first_name,last_name", OnGetAPIData);
       }
       else if(!string.IsNullOrEmpty(result.Error) && !result.Cancelled )
       {
           Debug.Log("Login Error: " +result.Error);
           OnLoginFailed ();
       }
    }

    void OnGetAPIData(IGraphResult result)
    {

        // A bad Graph result shows the failure panel and also logs out of Facebook.
        if (!FB_Helpers.IsResultGood (result)) {
            OnLoginFailed ();
            Debug.Log ("FailesApi");
            FB_Helpers.LogoutFB ();
            return;
        }

        string LastName = result.ResultDictionary ["last_name"] as string;
        string FirstName = result.ResultDictionary ["first_name"] as string;

        // On success, OnLoginSuccess reopens the panel, which then lists the scores; a failed save
        // shows the failure panel.
        StartCoroutine(LeaderboardDataManager.CreateUserIfNotExists (FB_Helpers.GetUserID (), FirstName, LastName, LOGINTYPE.FACEBOOK, OnLoginSuccess, OnLoginFailed));
    }

    void OnLoginSuccess()
    {
        OnLeaderBoardPressed ();
    }

    void OnLoginFailed()
    {
        
        loginToFBFailed.SetActive (true);
    }

    void OnCloseError( )
    {
        loginToFBFailed.SetActive (false);
    }
    void OnCloseInternetError( )
    {
        noInternet.SetActive (false);
        // Closing the no-internet notice also hides the whole leaderboard.
        gameObject.SetActive (false);
    }
    void OnLogout()
    {
        FB_Helpers.LogoutFB ();
        // Logging out clears the built rows and returns to the login prompt.
        DeleteHighscores ();
        contentPanel.SetActive (false);
        loginFacebook.SetActive (true);
    }
    



}
