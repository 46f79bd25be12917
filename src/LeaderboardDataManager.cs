/*
 * Reads and writes leaderboard rows in a Parse class keyed by User_ID, and passes score shares to
 * a Facebook helper. The coroutine methods poll their task every 0.1 or 0.2 seconds. The other
 * methods report back from inside ContinueWith continuations. Every lookup by user assumes there
 * is at most one row per User_ID and uses the first match.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Threading.Tasks;
using System;
using Facebook.Unity;
using System.Linq;
using System.Collections.Generic;

public class LeaderboardDataManager : MonoBehaviour {

    void Awake()
    {

        // This must run before any query here, so that results come back typed as
        // Leaderboard_Scores.
        ParseObject.RegisterSubclass<Leaderboard_Scores>();
    }

    public static void GetScore(string UserID, Action<int> OnScore)
    {
        var query = new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", UserID);
        query.FirstAsync( ).ContinueWith(t => {
            
            // A failed query or a missing row reports a score of 0.
            int Score = 0;
            if( !t.IsFaulted && t.Result != null)
            {
                Score = t.Result.Score;
            }
            OnScore(Score);
        });
    }
    public static IEnumerator GetHighScores(Action<List<Leaderboard_Scores>> onSuccess)
    {
        // Rows with a score of 0 are left out, and the rest come highest first.
        var query = new ParseQuery<Leaderboard_Scores>().WhereGreaterThan("Score", 0)
                                                        .OrderByDescending("Score");
        var task = query.FindAsync();
        while( !task.IsCompleted )
            yield return new WaitForSeconds(0.2f);
        
        List<Leaderboard_Scores> scores = task.Result.ToList();
        if (onSuccess != null)
            onSuccess(scores);
    }

    public static void UpdateScore(string UserID, int Score, Action onSuccess )
    { 
        var query = new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", UserID);
        query.FirstAsync().ContinueWith(
                                        t => { 
                                         
                                            // With no existing row, nothing is written and
                                            // onSuccess is not called.
                                            if (t.IsFaulted || t.Result == null)
                                                return;

                                            Leaderboard_Scores scores = t.Result;
                                            // This overwrites the stored score even when the
                                            // stored one is higher.
                                            scores.Score = Score;
                                            scores.SaveAsync().ContinueWith( save => {
                                             
                                                if (onSuccess != null && !save.IsFaulted)
                                                    onSuccess(); } );
                                            });
        
        
    }

    public static void UpdateHighScore(string UserID, int Score, Action<bool,int> onSuccess )
    { 
        var query = new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", UserID);
        query.FirstAsync().ContinueWith(
                                        t => { 
            
             if (t.IsFaulted || t.Result == null)
                 return;

                                            Leaderboard_Scores scores = t.Result;
                                            // A lower score leaves the row unchanged and reports
                                            // (false, stored score). An equal or higher score is
                                            // saved and reports (true, new score) after a save
                                            // without fault.
                                            if (Score < scores.Score)
                                            { 
                                                 if (onSuccess != null)
                    onSuccess(false,scores.Score);

                return;
            }
                                        
         
                                            scores.Score = Score;
                                            scores.SaveAsync().ContinueWith( save => {
                                             
                                                if (onSuccess != null && !save.IsFaulted)
                                                    onSuccess(true,Score);} );
                                            });
        
        
    }

    /// <summary>
    /// Reports the larger of the stored and given scores without saving anything; a failed query or
    /// a missing row calls nothing.
    /// </summary>
    public static IEnumerator GetHighestScore(string UserID, int Score, Action<int> onSuccess)
    {
        var query = new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", UserID);
        var task = query.FirstAsync();
        while( !task.IsCompleted )
            yield return new WaitForSeconds(0.1f);
       
        Debug.Log ("here");
         Debug.Log (UserID);

        if (task.IsFaulted || task.Result == null)
            yield break;

        Leaderboard_Scores leaderScore = task.Result;
       
        int ret = leaderScore.Score;
        Debug.Log (ret);
        Debug.Log (Score);
        if (Score > leaderScore.Score)
        { 
            ret = Score;
        }

        if (onSuccess != null)
            onSuccess(ret );
      
    }
    
    public static IEnumerator CreateUserIfNotExists(string UserID, string Name, string Surname, LOGINTYPE Type, Action onSuccess, Action onFailed)
    {   
        var query = new ParseQuery<Leaderboard_Scores>()
            .WhereEqualTo("User_ID", UserID);

        Task<int> count = query.CountAsync( );
        while( !count.IsCompleted )
            yield return new WaitForSeconds(0.1f);

        // A user who already has a row counts as success, and nothing is written.
        if (count.Result != 0)
        { 
            onSuccess();
            yield break;
        }

        Leaderboard_Scores scores = ParseObject.Create<Leaderboard_Scores>();
        scores.User_ID = UserID;
        // New rows start at 0, so GetHighScores leaves them out until a higher score is saved.
        scores.Score = 0;
        scores.Name = Name;
        scores.Surname = Surname;
        scores.Type = (int)Type;        
        Task save = scores.SaveAsync();
        while( !save.IsCompleted )
            yield return new WaitForSeconds(0.1f);

        
        // The outcome is judged by the save's exception: none calls onSuccess, any calls onFailed.
        if( save.Exception == null )
        {
            if (onSuccess != null)
                onSuccess();
        }
        else if( onFailed != null )
            onFailed();
    }

    public static void DoesUserExists(string UserID, Action<bool> OnFinish)
    {   
        var query = new ParseQuery<Leaderboard_Scores>()
            .WhereEqualTo("User_ID", UserID);

        query.CountAsync().ContinueWith(t => {

            bool Exists = false;
            // Any nonzero count means the user exists.
            if (t.Result != 0)
                Exists = true;

           
            if(OnFinish!=  null)
                OnFinish(Exists); });

    }

    public static void ShareScore(string Title, string Description, FacebookDelegate<IShareResult> ShareCallBack)
    {
        // Builds a Facebook ShareLink from the title and description and passes it, with the
        // callback, to FB_Helpers.
        ShareLink link = new ShareLink();
        link.contentTitle = Title;
        link.contentDescription = Description;
        FB_Helpers.SharePostOnUserTimeLine(link, ShareCallBack);
    }
}
