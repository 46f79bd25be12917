/*
 * Checks the Facebook-backed leaderboard: signing in and out, the rows it lists from the Parse
 * score store, the score sent at a game over, the highscore read at start, and score sharing.
 * Accounts are handed to Fresh.Restart as FB_USER_ID, FB_FIRST_NAME and FB_LAST_NAME settings;
 * Login opens the board and waits for its content; PlayForPoints plays one game and goes home.
 * Work that finishes later is awaited with Fresh.Until, with a short sleep plus a wait command, or
 * through Fresh.Answer, which turns a callback into a returned value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests
{
    static (string, string)[] Account(string id, string first, string last)
    {
        return new[] { ("FB_USER_ID", id), ("FB_FIRST_NAME", first), ("FB_LAST_NAME", last) };
    }

    static void Login(GameHost game)
    {
        game.Command("click btnLeaderboards");
        game.Command("click btnLeaderboardLoginFacebook");
        Fresh.Until(() => Fresh.Shown("contentPanel"), 5);
    }

    /// <summary>
    /// The above value is handed on to PlayToGameOver; the first test passes Ann's points so that
    /// Bob ends first on the board, as it then asserts.
    /// </summary>
    static int PlayForPoints(GameHost game, int above = 0)
    {
        int points = game.PlayToGameOver(above);
        game.Command("click btnHome");
        return points;
    }

    [Fact]
    public void TwoAccountsOnTheBoardAreListedHighestFirstWithTheOwnRowInView()
    {
        Fresh.Start();
        PlayerPrefs.SetInt(GameManager.FIRSTTIMEPLAYING, 1);
        GameHost game = Fresh.Restart(Account("11", "Ann", "Lee"));
        game.Command("click btnLeaderboards");
        Assert.True(Fresh.Shown("btnLeaderboardLoginFacebook"));
        Login(game);
        // The sleep and the wait give the board's query time to answer; with no scores stored yet,
        // it lists no rows.
        System.Threading.Thread.Sleep(300);
        game.Command("wait 1");
        Assert.Equal(0, GameObject.Find("Content").transform.childCount);
        game.Command("click btnLeaderboardClose");
        int annPoints = PlayForPoints(game);

        game = Fresh.Restart(Account("22", "Bob", "Ray"));
        game.Command("click btnLeaderboards");
        // Ann's sign-in carries over the restart, so she is logged out before Bob signs in.
        game.Command("click btnLogoutFB");
        Login(game);
        Fresh.Until(() => Fresh.Text("Row0/Name") == "Ann Lee", 2);
        game.Command("click btnLeaderboardClose");
        PlayForPoints(game, annPoints);
        // Waits until both accounts have a score above 0 in the Parse store before the board is
        // reopened.
        Fresh.Until(() => new ParseQuery<Leaderboard_Scores>().WhereGreaterThan("Score", 0).CountAsync().Result == 2, 2);

        game.Command("click btnLeaderboards");
        Fresh.Until(() => Fresh.Shown("Row1/Name"), 2);
        Assert.Equal(new[] { "1", "Bob Ray", "2", "Ann Lee", annPoints.ToString() }, new[] { "Row0/Position", "Row0/Name", "Row1/Position", "Row1/Name", "Row1/Score" }.Select(Fresh.Text));
        LeaderboardUI board = GameObject.Find("leaderboardPanel").GetComponent<LeaderboardUI>();
        // The expected scroll position is 1 − 50/190 ≈ 0.737, compared to three decimal places.
        Assert.Equal(1 - 50f / 190f, board.m_ScrollRect.normalizedPosition.y, 3);
        for (int row = 0; row < 2; row++)
        {
            // Each row takes its colour from m_RowColours by its index, and gets a picture whose
            // sprite name starts with "picture of ".
            Assert.Equal(board.m_RowColours[row], GameObject.Find("Row" + row).GetComponent<Image>().color);
            Assert.StartsWith("picture of ", GameObject.Find("Row" + row + "/Image").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void AFailedLoginShowsItsPanelWhileACancelledOneChangesNothing()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnLeaderboards");
        game.Command("click btnLeaderboardLoginFacebook");
        // No account or error is set, so the login ends like a cancelled one: the login button
        // stays and neither panel opens.
        Assert.True(Fresh.Shown("btnLeaderboardLoginFacebook"));
        Assert.False(Fresh.Shown("loginToFBFailed") || Fresh.Shown("contentPanel"));

        // Makes the next login fail with this message, which opens the failure panel.
        Environment.SetEnvironmentVariable("FB_LOGIN_ERROR", "The user denied the app");
        game.Command("click btnLeaderboardLoginFacebook");
        Assert.True(Fresh.Shown("loginToFBFailed"));
        game.Command("click btnCloseError");
        Assert.False(Fresh.Shown("loginToFBFailed"));
    }

    [Fact]
    public void LogoutShowsTheLoginAgainAndClosingOrLoggingOutRemovesTheRowsThatReopeningListsAfresh()
    {
        Fresh.Start();
        GameHost game = Fresh.Restart(Account("11", "Ann", "Lee"));
        // One other account is put on the board with 9 points, so the list should hold exactly one
        // row.
        Fresh.OnBoard("22", "Bob", 9);
        Login(game);
        Transform content = GameObject.Find("Content").transform;
        Fresh.Until(() => content.childCount == 1, 2);
        game.Command("click btnLeaderboardClose");
        // Closing removes the rows at once, with no wait.
        Assert.Equal(0, content.childCount);
        game.Command("click btnLeaderboards");
        Fresh.Until(() => content.childCount == 1, 2);

        game.Command("click btnLogoutFB");
        Assert.False(FB.IsLoggedIn);
        Assert.True(Fresh.Shown("btnLeaderboardLoginFacebook"));
        Assert.False(Fresh.Shown("contentPanel"));
        Login(game);
        System.Threading.Thread.Sleep(300);
        game.Command("wait 1");
        Assert.Equal(1, content.childCount);
        Assert.Equal("Bob Doe", Fresh.Text("Row0/Name"));

        // A picture that does not come, as when the sign-in has lapsed, still moves on to the next row's.
        LeaderboardUI board = GameObject.Find("leaderboardPanel").GetComponent<LeaderboardUI>();
        FB.LogOut();
        // Reset to 0 so that the assert below shows exactly one step for the single entry.
        board.nIndex = 0;
        board.StartCoroutine(board.GetFBImages(new List<Leaderboard_Scores> { new Leaderboard_Scores { User_ID = "22" } }));
        Assert.Equal(1, board.nIndex);
    }

    [Fact]
    public void WithoutInternetTheLeaderboardSaysSoAndItsCloseHidesIt()
    {
        Fresh.Start();
        GameHost game = Fresh.Restart(("UNITY_INTERNET_REACHABILITY", "none"));
        game.Command("click btnLeaderboards");
        // Without internet the board shows only its notice, not the login button.
        Assert.True(Fresh.Shown("noInternet"));
        Assert.False(Fresh.Shown("btnLeaderboardLoginFacebook"));
        game.Command("click btnCloseInternetError");
        Assert.False(Fresh.Shown("leaderboardPanel"));
    }

    [Fact]
    public void AGameOverWhileSignedInSendsTheScoreOnlyWhenItBeatsTheStoredOne()
    {
        Fresh.Start();
        PlayerPrefs.SetInt(GameManager.FIRSTTIMEPLAYING, 1);
        GameHost game = Fresh.Restart(Account("11", "Ann", "Lee"));
        Login(game);
        game.Command("click btnLeaderboardClose");
        int points = PlayForPoints(game);
        // Polls until the stored score equals the points of the game just played.
        Fresh.Until(() => Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("11", done)) == points, 2);

        // Stores a higher score directly; a smaller game score afterwards must leave 10000
        // unchanged.
        Fresh.Answer<bool>(done => LeaderboardDataManager.UpdateScore("11", 10000, () => done(true)));
        PlayForPoints(game);
        System.Threading.Thread.Sleep(300);
        Assert.Equal(10000, Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("11", done)));
    }

    [Fact]
    public void AStartWhileSignedInShowsTheHigherOfTheBoardsAndTheSavedHighscore()
    {
        Fresh.Start();
        // The saved 20 is set against the board's 50: after the restart, both the text and
        // PlayerPrefs show 50.
        PlayerPrefs.SetInt("Highscore", 20);
        Login(Fresh.Restart(Account("11", "Ann", "Lee")));
        Fresh.Answer<bool>(done => LeaderboardDataManager.UpdateScore("11", 50, () => done(true)));

        Fresh.Restart(Account("11", "Ann", "Lee"));
        Fresh.Until(() => Fresh.Text("txtHighscore") == "Highscore:  50", 2);
        Assert.Equal(50, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void ShareScoreAnswersWithAPost()
    {
        Fresh.Game();
        IShareResult shared = null;
        // Printed captures the ShareLink line that the share call writes.
        string printed = Fresh.Printed(() => LeaderboardDataManager.ShareScore("My score", "I hit 42 geemies", result => shared = result));
        Assert.Equal("ShareLink: My score / I hit 42 geemies\n", printed);
        Assert.True(FB_Helpers.IsResultGood(shared));
        Assert.False(string.IsNullOrEmpty(shared.PostId));
    }
}
