/*
 * Tests the LeaderboardDataManager calls against the Parse store, each test starting from a fresh
 * run. Players and scores are set up with Fresh.OnBoard. Coroutine calls are stepped to their end
 * with Fresh.Drain, and callback calls are waited on with Fresh.Answer for up to five seconds.
 * Results are checked through the answers and also by querying the stored Leaderboard_Scores rows
 * directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Parse;
using Xunit;

public class LeaderboardTests
{
    /// <summary>
    /// Reads a player's rows straight from Parse and blocks on the query, so tests check what was
    /// written, not only what the manager answered.
    /// </summary>
    static List<Leaderboard_Scores> Stored(string id)
    {
        return new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", id).FindAsync().Result.ToList();
    }

    [Fact]
    public void CreateUserIfNotExistsStoresANewPlayerOnce()
    {
        Fresh.Game();
        // The callback must run on both calls, yet only one row may result, so the second call
        // finds the player already stored.
        int answers = 0;
        for (int i = 0; i < 2; i++)
            Fresh.Drain(LeaderboardDataManager.CreateUserIfNotExists("7", "Ann", "Lee", LOGINTYPE.FACEBOOK, () => answers++, null));
        Assert.Equal(2, answers);
        Leaderboard_Scores stored = Assert.Single(Stored("7"));
        // A new player starts with score 0.
        Assert.Equal(("Ann", "Lee", 0), (stored.Name, stored.Surname, stored.Score));
    }

    [Fact]
    public void GetHighScoresListsThePlayersAboveZeroHighestFirst()
    {
        Fresh.Game();
        Fresh.OnBoard("1", "Low", 5);
        // A player at 0 is stored but must be left off the board.
        Fresh.OnBoard("2", "None", 0);
        Fresh.OnBoard("3", "High", 12);
        List<Leaderboard_Scores> board = null;
        Fresh.Drain(LeaderboardDataManager.GetHighScores(scores => board = scores));
        // The order is by score, so 12 comes before 5.
        Assert.Equal(new[] { "High", "Low" }, board.Select(s => s.Name));
    }

    [Fact]
    public void UpdateHighScoreRaisesButNeverLowersWhileUpdateScoreSets()
    {
        Fresh.Game();
        Fresh.OnBoard("1", "Ann", 0);
        // The answer is whether the score rose and the score after the call: 10 beats 0, giving
        // (true, 10); 4 loses to 10, giving (false, 10), and the row keeps 10.
        Assert.Equal((true, 10), Fresh.Answer<(bool, int)>(done => LeaderboardDataManager.UpdateHighScore("1", 10, (raised, score) => done((raised, score)))));
        Assert.Equal((false, 10), Fresh.Answer<(bool, int)>(done => LeaderboardDataManager.UpdateHighScore("1", 4, (raised, score) => done((raised, score)))));
        Assert.Equal(10, Stored("1")[0].Score);
        // UpdateScore overwrites without comparing, so 3 replaces 10.
        Fresh.Answer<bool>(done => LeaderboardDataManager.UpdateScore("1", 3, () => done(true)));
        Assert.Equal(3, Stored("1")[0].Score);
    }

    [Fact]
    public void GetHighestScoreIsTheHigherOfTheStoredAndTheLocalScore()
    {
        Fresh.Game();
        Fresh.OnBoard("1", "Ann", 10);
        // A lower local 4 yields the stored 10, a higher local 15 wins, and an unknown player
        // yields null even with a local score.
        foreach ((string id, int local, int? expected) in new (string, int, int?)[] { ("1", 4, 10), ("1", 15, 15), ("2", 15, null) })
        {
            int? highest = null;
            Fresh.Drain(LeaderboardDataManager.GetHighestScore(id, local, score => highest = score));
            Assert.Equal(expected, highest);
        }
    }

    [Fact]
    public void GetScoreAndDoesUserExistsAnswerForStoredAndUnknownPlayers()
    {
        Fresh.Game();
        Fresh.OnBoard("1", "Ann", 8);
        Assert.Equal(8, Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("1", done)));
        // An unknown id answers 0.
        Assert.Equal(0, Fresh.Answer<int>(done => LeaderboardDataManager.GetScore("2", done)));
        Assert.True(Fresh.Answer<bool>(done => LeaderboardDataManager.DoesUserExists("1", done)));
        Assert.False(Fresh.Answer<bool>(done => LeaderboardDataManager.DoesUserExists("2", done)));
    }
}
