using System;
using System.Collections.Generic;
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

    static int PlayForPoints(GameHost game)
    {
        int points = game.PlayToGameOver();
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
        System.Threading.Thread.Sleep(300);
        game.Command("wait 1");
        Assert.Equal(0, GameObject.Find("Content").transform.childCount);
        game.Command("click btnLeaderboardClose");
        PlayForPoints(game);

        game = Fresh.Restart(Account("22", "Bob", "Ray"));
        Login(game);
        Fresh.Until(() => Fresh.Text("Row0/Name") == "Ann Lee", 2);
        game.Command("click btnLeaderboardClose");
        PlayForPoints(game);
        Fresh.Until(() => new ParseQuery<Leaderboard_Scores>().WhereGreaterThan("Score", 0).CountAsync().Result == 2, 2);

        game.Command("click btnLeaderboards");
        Fresh.Until(() => Fresh.Shown("Row1/Name"), 2);
        Assert.True(int.Parse(Fresh.Text("Row0/Score")) >= int.Parse(Fresh.Text("Row1/Score")));
        Assert.Equal(new[] { "1", "2" }, new[] { Fresh.Text("Row0/Position"), Fresh.Text("Row1/Position") });
        LeaderboardUI board = GameObject.Find("leaderboardPanel").GetComponent<LeaderboardUI>();
        int own = Fresh.Text("Row0/Name") == "Bob Ray" ? 0 : 1;
        Assert.Equal(1 - (50f + own * 90f) / 190f, board.m_ScrollRect.normalizedPosition.y, 3);
        for (int row = 0; row < 2; row++)
        {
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
        Assert.True(Fresh.Shown("btnLeaderboardLoginFacebook"));
        Assert.False(Fresh.Shown("loginToFBFailed") || Fresh.Shown("contentPanel"));

        Environment.SetEnvironmentVariable("FB_LOGIN_ERROR", "The user denied the app");
        game.Command("click btnLeaderboardLoginFacebook");
        Assert.True(Fresh.Shown("loginToFBFailed"));
        game.Command("click btnCloseError");
        Assert.False(Fresh.Shown("loginToFBFailed"));
    }

    [Fact]
    public void LogoutShowsTheLoginAgainAndClosingRemovesTheRowsThatReopeningListsAfresh()
    {
        Fresh.Start();
        GameHost game = Fresh.Restart(Account("11", "Ann", "Lee"));
        Fresh.OnBoard("22", "Bob", 9);
        Login(game);
        Transform content = GameObject.Find("Content").transform;
        Fresh.Until(() => content.childCount == 1, 2);
        game.Command("click btnLeaderboardClose");
        Assert.Equal(0, content.childCount);
        game.Command("click btnLeaderboards");
        Fresh.Until(() => content.childCount == 1, 2);

        game.Command("click btnLogoutFB");
        Assert.False(FB.IsLoggedIn);
        Assert.True(Fresh.Shown("btnLeaderboardLoginFacebook"));
        Assert.False(Fresh.Shown("contentPanel"));
    }

    [Fact]
    public void WithoutInternetTheLeaderboardSaysSoAndItsCloseHidesIt()
    {
        Fresh.Start();
        GameHost game = Fresh.Restart(("UNITY_INTERNET_REACHABILITY", "none"));
        game.Command("click btnLeaderboards");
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
        Fresh.Until(() => Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("11", done)) == points, 2);

        Fresh.Answer<bool>(done => LeaderboardDataManager.UpdateScore("11", 10000, () => done(true)));
        PlayForPoints(game);
        System.Threading.Thread.Sleep(300);
        Assert.Equal(10000, Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("11", done)));
    }

    [Fact]
    public void AStartWhileSignedInShowsTheHigherOfTheBoardsAndTheSavedHighscore()
    {
        Fresh.Start();
        PlayerPrefs.SetInt("Highscore", 20);
        ParseObject.RegisterSubclass<Leaderboard_Scores>();
        Fresh.OnBoard("11", "Ann", 50);
        Environment.SetEnvironmentVariable("FB_USER_ID", "11");
        FB_Helpers.LoginFacebook(true, result => { });
        new GameHost();
        Fresh.Until(() => Fresh.Text("txtHighscore") == "Highscore:  50", 2);
        Assert.Equal(50, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void ShareScoreAnswersWithAPost()
    {
        Fresh.Game();
        IShareResult shared = null;
        LeaderboardDataManager.ShareScore("My score", "I hit 42 geemies", result => shared = result);
        Assert.True(FB_Helpers.IsResultGood(shared));
        Assert.False(string.IsNullOrEmpty(shared.PostId));
    }
}
