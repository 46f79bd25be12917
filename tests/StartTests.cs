/*
 * Tests the start menu and play as a player drives them through GameHost commands: the saved start
 * screen, the tutorial, scoring, wrong taps, later rounds and gems, pause, home, sound, quit and
 * the popups. Each test begins with Fresh.Game, with Fresh.Played (tutorial already seen) or with
 * Fresh.Restart (same save folder). The scene is read through game.Look, Fresh.Text and
 * Fresh.Shown. Waits go through Fresh.Until with a time limit, so a condition that never holds
 * fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheSavedHighscoreGemsAndSoundAndBlinksInsertCoin()
    {
        // The values are saved in a first run, and Restart reuses its save folder, so the start
        // screen must load them.
        Fresh.Start();
        PlayerPrefs.SetInt("Highscore", 42);
        PlayerPrefs.SetInt("Sound", 1);
        ProgressData.AddGems(7);
        GameHost game = Fresh.Restart();

        string screen = game.Look();
        Assert.Contains("txtHighscore: Highscore:  42", screen);
        Assert.Contains("txtTotalGems: 7", screen);
        Assert.Contains("[btnSoundOn]", screen);
        Assert.DoesNotContain("[btnSoundOff]", screen);
        // Four samples half a second apart must see the insert-coin text both shown and hidden.
        bool[] blink = Enumerable.Range(0, 4).Select(i => { game.Command("wait 0.5"); return Fresh.Shown("txtInsertCoin"); }).ToArray();
        Assert.Contains(true, blink);
        Assert.Contains(false, blink);
    }

    [Fact]
    public void FirstPlayShowsTheTutorialOverTheSpinningWheelAndClosingItStartsTheGameOnce()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnPlay");
        game.Command("wait 1");
        // Two angles taken 0.2 seconds apart must differ, so the wheel spins while the tutorial is
        // up.
        float angle = GameObject.Find("Wheel").transform.eulerAngles.z;
        game.Command("wait 0.2");
        Assert.NotEqual(angle, GameObject.Find("Wheel").transform.eulerAngles.z);
        Assert.Contains("[btnCloseTutorial]", game.Look());

        // Closing the tutorial hides its button at once and starts the countdown.
        game.Command("click btnCloseTutorial");
        Assert.False(Fresh.Shown("btnCloseTutorial"));
        Fresh.Until(() => Fresh.Text("m_textScore") == "Ready");

        // After a restart on the same save the tutorial does not come back, so the first play
        // marked it as seen.
        game = Fresh.Restart();
        game.Command("click btnPlay");
        game.Command("wait 1");
        Assert.False(Fresh.Shown("btnCloseTutorial"));
    }

    [Fact]
    public void ARoundCountsReadySetGoAndARightTapScoresByColour()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        foreach (string state in new[] { "Ready", "Set", "Go" })
            Fresh.Until(() => Fresh.Text("m_textScore") == state);

        int hole = Fresh.UpHole(true);
        // Expected points by colour: pink 5, yellow 3, blue 1. For example, a yellow tap must show
        // 3.
        int points = new Dictionary<string, int> { { "pink", 5 }, { "yellow", 3 }, { "blue", 1 } }[Fresh.Colour(hole)];
        game.Command("tap " + hole);
        // The score must change within one second of the tap.
        Fresh.Until(() => Fresh.Text("m_textScore") != "0", 1);
        Assert.Equal(points.ToString(), Fresh.Text("m_textScore"));
    }

    [Fact]
    public void AWrongTapEndsTheGame()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        // PlayUntil keeps scoring right geemies until a wrong one is up, so the round is under way
        // before the wrong tap.
        game.PlayUntil(() => Fresh.Find(false) >= 0);
        int hole = Fresh.Find(false);
        game.Command("tap " + hole);
        Fresh.Until(() => Fresh.Shown("gameOverMenu"), 1);
        game.Command("wait 1");
        // A second after game over, the first wrong geemy found is still the tapped one.
        Assert.Equal(hole, Fresh.Find(false));
    }

    [Fact]
    public void LaterRoundsSpeedUpAndBringGemsWhichGameOverCreditsWithTheNewHighscore()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        // Plays to at least round 5 with a gem scored; by then the up delay must be below its easy
        // maximum.
        game.PlayUntil(() => GameManager.m_nRound >= 5 && GameManager.m_nGems > 0);
        Assert.True(GameManager.m_curMaxUpDelay < GameManager.MAXEASYUPDELAY);
        Assert.Equal(GameManager.m_nGems.ToString(), Fresh.Text("m_textGems"));

        // These are taken before game over, so the saved highscore and gems can be checked against
        // them.
        int points = GameManager.m_nPoints, gems = GameManager.m_nGems;
        // PlayUntil no longer taps, so a geemy is let go and the game ends.
        Fresh.Until(() => Fresh.Shown("gameOverMenu"));
        Assert.Equal("New highscore!", Fresh.Text("txtBestScore"));
        Assert.Equal(points, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(gems, ProgressData.Gems);
        Assert.Equal(gems.ToString(), Fresh.Text("txtEndgameGems"));
        // The end screen reads Game Over first, then after two seconds the points, then the gems,
        // then the replay and continue buttons.
        Assert.Equal("Game Over", Fresh.Text("txtScore"));
        game.Command("wait 2");
        Assert.Equal(points.ToString(), Fresh.Text("txtScore"));
        Fresh.Until(() => Fresh.Shown("txtGems"), 3);
        Assert.Equal(" x " + gems, Fresh.Text("txtGems"));
        Fresh.Until(() => Fresh.Shown("btnReplay") && Fresh.Shown("btnContinue"), 3);

        // Replay resets the points at once; the next game, played without taps, ends showing the
        // earlier best score.
        game.Command("click btnReplay");
        Assert.Equal(0, GameManager.m_nPoints);
        Fresh.Until(() => Fresh.Text("m_textScore") == "Ready");
        Fresh.Until(() => Fresh.Shown("gameOverMenu"));
        Assert.Equal("Best  score\n" + points, Fresh.Text("txtBestScore"));
    }

    [Fact]
    public void PauseStopsPlayAndResumeCountsDownThenPlayGoesOn()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        Transform geemies = GameObject.Find("Hole" + Fresh.UpHole(true) + "/Geemies").transform;
        // While paused, an up geemy keeps its height through three seconds.
        game.Command("click btnPause");
        float height = geemies.localPosition.y;
        game.Command("wait 3");
        Assert.Equal(height, geemies.localPosition.y);
        Assert.Contains("[btnResume]", game.Look());

        game.Command("click btnResume");
        List<string> countdown = new List<string>();
        // Collects each distinct timer text until the timer is gone, so the countdown order can be
        // checked.
        Fresh.Until(() =>
        {
            string text = Fresh.Text("txtTimer");
            if (text != null && !countdown.Contains(text)) countdown.Add(text);
            return text == null;
        }, 3);
        Assert.Equal(new[] { "3", "2", "1" }, countdown.Take(3));
        Assert.False(Fresh.Shown("gameOverMenu"));
        // Play goes on: the geemies move again within two seconds.
        Fresh.Until(() => geemies.localPosition.y != height, 2);
    }

    [Fact]
    public void HomeFromPauseOrGameOverShowsTheMainMenuWithTheGameReset()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        Fresh.UpHole(true);
        game.Command("click btnPause");
        game.Command("click btnHome");
        Assert.Contains("[btnPlay]", game.Look());
        Assert.DoesNotContain("pauseMenu", game.Look());
        // Home from pause must leave time running at normal speed.
        Assert.Equal(1f, Time.timeScale);
        game.Command("wait 5");
        // Five seconds on the menu must bring up no geemy.
        Assert.DoesNotContain(GameObject.Find("Holes").GetComponentsInChildren<GeemyActions>(), h => h.m_bActive);

        game.Command("click btnPlay");
        Fresh.Until(() => Fresh.Shown("btnReplay"));
        game.Command("click btnHome");
        Assert.True(Fresh.Shown("btnPlay"));
        Assert.False(Fresh.Shown("gameOverMenu"));
        // Home from game over resets the round and the points to 0.
        Assert.Equal((0, 0), (GameManager.m_nRound, GameManager.m_nPoints));
    }

    [Fact]
    public void TheSoundChoiceHoldsInBothMenusAndOutlivesARestart()
    {
        GameHost game = Fresh.Played();
        // Turning the sound off sets the volume to 0, and a restart keeps it, with the menu
        // offering sound on.
        game.Command("click btnSoundOff");
        Assert.Equal(0f, AudioListener.volume);
        game = Fresh.Restart();
        Assert.True(Fresh.Shown("btnSoundOn"));
        Assert.Equal(0f, AudioListener.volume);

        game.Command("click btnPlay");
        game.Command("click btnPause");
        // The pause menu's own sound buttons change the same setting.
        game.Command("click btnPausedSoundOn");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Fresh.Shown("btnPausedSoundOff"));
    }

    [Fact]
    public void EscapeAsksToQuitAndQuitEndsTheProgram()
    {
        GameHost game = Fresh.Game();
        // Cancel closes the popup that escape opened, and a second escape opens it again.
        game.Command("escape");
        game.Command("click btnCancelQuit");
        Assert.False(Fresh.Shown("quitGamePopup"));
        game.Command("escape");
        Assert.True(Fresh.Shown("quitGamePopup"));
        game.Command("click btnQuitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PopupsOpenAndCloseAndTheOtherGameButtonsOpenTheirStorePages()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnMoreGamesOpen");
        Assert.True(Fresh.Shown("moreGamesPopup"));
        game.Command("click btnMoreGamesClose");
        game.Command("click btnHowToPlayOpen");
        // Opening How to Play after closing More Games leaves More Games closed.
        Assert.False(Fresh.Shown("moreGamesPopup"));
        Assert.True(Fresh.Shown("txtHowToPlay"));
        game.Command("click btnHowToPlayClose");
        Assert.False(Fresh.Shown("txtHowToPlay"));

        MenuUI menu = GameObject.Find("Canvas").GetComponent<MenuUI>();
        // Each of the two buttons prints an OpenURL line, captured from the console; both must be
        // market links, and they must differ.
        string[] opened = new[] { menu.btnBungeeMummyReborn, menu.btnBungeeMummyChallenges }.Select(button => Fresh.Printed(() => game.Command("click " + button.name))).ToArray();
        Assert.All(opened, url => Assert.StartsWith("OpenURL: market://details?id=", url));
        Assert.NotEqual(opened[0], opened[1]);
        // The second link ends in challenges.
        Assert.EndsWith("challenges\n", opened[1]);
    }
}
