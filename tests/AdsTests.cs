/*
 * Plays the game into its rewarded-video, gem-store ad and analytics paths, then checks texts,
 * shown objects and stored counts. GameOver resets, stores FIRSTTIMEPLAYING as 1, restarts with
 * the given settings and plays to a game over, after which a test clicks Continue, Replay or the
 * ad buttons. The ad's outcome is set by the UNITY_ADS setting, or by Advertisement.nextResult set
 * before the click.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests
{
    /// <summary>Plays until the first points, then lets a geemy go: game over, with Continue shown.</summary>
    static GameHost GameOver(params (string, string)[] settings)
    {
        Fresh.Start();
        // Stored before Restart so that the restarted game already starts with it set.
        PlayerPrefs.SetInt(GameManager.FIRSTTIMEPLAYING, 1);
        GameHost game = Fresh.Restart(settings);
        game.PlayToGameOver();
        return game;
    }

    [Fact]
    public void ContinueGoesOnAtTheSameRoundWithTheSameScoreOnceAGame()
    {
        GameHost game = GameOver();
        // Read before Continue, so the asserts after it show that the game resumed rather than
        // restarted.
        int round = GameManager.m_nRound, points = GameManager.m_nPoints;
        game.Command("click btnContinue");
        Assert.Equal("Press anywhere to start", Fresh.Text("txtTimer"));
        game.Command("click ContinueTimer");
        Assert.False(Fresh.Shown("ContinueTimer"));
        Assert.Equal(round, GameManager.m_nRound);
        Assert.Equal(points.ToString(), Fresh.Text("m_textScore"));
        Fresh.UpHole(true);

        // The second game over offers no Continue, since this game has used it once; Replay starts
        // a new game whose game over offers it again.
        Fresh.Until(() => Fresh.Shown("btnReplay"));
        Assert.False(Fresh.Shown("btnContinue"));
        game.Command("click btnReplay");
        Fresh.Until(() => Fresh.Shown("btnReplay"));
        Assert.True(Fresh.Shown("btnContinue"));
    }

    [Fact]
    public void WhatContinueShowsDependsOnTheRewardedVideosResult()
    {
        GameHost game = GameOver(("UNITY_ADS", "notready"));
        game.Command("click btnContinue");
        Assert.True(Fresh.Shown("moreGamesPopup"));
        game.Command("click btnMoreGamesClose");
        Assert.Equal("Press anywhere to start", Fresh.Text("txtTimer"));

        // With a failing video, the error text goes away after the wait, and a later visit to the
        // more-games popup does not start the continue timer.
        game = GameOver(("UNITY_ADS", "fail"));
        game.Command("click btnContinue");
        Assert.True(Fresh.Shown("txtAdvertError"));
        Assert.True(Fresh.Shown("btnReplay"));
        game.Command("wait 2");
        Assert.False(Fresh.Shown("txtAdvertError"));
        game.Command("click btnHome");
        game.Command("click btnMoreGamesOpen");
        game.Command("click btnMoreGamesClose");
        Assert.False(Fresh.Shown("ContinueTimer"));

        game = GameOver();
        // Set after GameOver so that it governs this Continue's video; a skipped video leaves the
        // game-over buttons as they were.
        Advertisement.nextResult = ShowResult.Skipped;
        game.Command("click btnContinue");
        Assert.False(Fresh.Shown("ContinueTimer") || Fresh.Shown("moreGamesPopup"));
        Assert.True(Fresh.Shown("btnContinue") && Fresh.Shown("btnReplay"));
    }

    [Fact]
    public void GainGemsAddsTenToEveryCounterOrSaysThatNoAdIsReady()
    {
        GameHost game = Fresh.Game();
        MenuUI menu = GameObject.Find("Canvas").GetComponent<MenuUI>();
        game.Command("click btnOpenGemStore");
        game.Command("click btnGainGems");
        Assert.All(new[] { Fresh.Text("txtGemStoreGems"), menu.txtTotalGems.text, menu.store.txtGems.text, menu.txtEndgameGems.text }, t => Assert.Equal("10", t));

        // Changed without a restart, so only the second click finds no ad ready; the gems stay at
        // the 10 from the first.
        Environment.SetEnvironmentVariable("UNITY_ADS", "notready");
        game.Command("click btnGainGems");
        Assert.Equal("No Ads available at the moment. Please check again later.", Fresh.Text("txtError"));
        Assert.Equal(10, ProgressData.Gems);
    }

    [Fact]
    public void EachRoundAfterTheFirstAndTheGameOverAreSentToAnalytics()
    {
        string output = Fresh.Printed(() =>
        {
            GameHost game = Fresh.Played();
            game.Command("click btnPlay");
            // Reaching round 3 completes rounds 1 and 2, so only those are sent; round 3 is still
            // being played.
            game.PlayUntil(() => GameManager.m_nRound == 3);
            UnityAnalyticsManager.E_GameOver(95, 40);
        });
        Assert.Contains("[analytics] RoundCompleted RoundCompleted=Round_1\n", output);
        Assert.Contains("[analytics] RoundCompleted RoundCompleted=Round_2\n", output);
        Assert.DoesNotContain("Round_3", output);
        Assert.Contains("[analytics] GameOver TotalLevelTime=95, Score=40\n", output);
    }
}
