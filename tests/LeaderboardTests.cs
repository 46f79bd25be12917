using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Parse;
using Xunit;

public class LeaderboardTests
{
    /// <summary>Runs one of LeaderboardDataManager's coroutines to its end; they poll the Parse tasks.</summary>
    public static void Drain(IEnumerator routine)
    {
        while (routine.MoveNext())
            Thread.Sleep(1);
    }

    /// <summary>Calls with a callback and waits for it, which runs on another thread.</summary>
    public static T Answer<T>(Action<Action<T>> call)
    {
        T answer = default(T);
        using (ManualResetEventSlim done = new ManualResetEventSlim())
        {
            call(a => { answer = a; done.Set(); });
            Assert.True(done.Wait(5000), "no answer came");
        }
        return answer;
    }

    public static void Player(string id, string name, int score)
    {
        Drain(LeaderboardDataManager.CreateUserIfExists(id, name, "Doe", LOGINTYPE.FACEBOOK, () => { }, null));
        Answer<bool>(done => LeaderboardDataManager.UpdateScore(id, score, () => done(true)));
    }

    static List<Leaderboard_Scores> Stored(string id)
    {
        return new ParseQuery<Leaderboard_Scores>().WhereEqualTo("User_ID", id).FindAsync().Result.ToList();
    }

    [Fact]
    public void CreateUserIfExistsStoresANewPlayerOnce()
    {
        Fresh.Game();
        int answers = 0;
        for (int i = 0; i < 2; i++)
            Drain(LeaderboardDataManager.CreateUserIfExists("7", "Ann", "Lee", LOGINTYPE.FACEBOOK, () => answers++, null));
        Assert.Equal(2, answers);
        Leaderboard_Scores stored = Assert.Single(Stored("7"));
        Assert.Equal(("Ann", "Lee", 0), (stored.Name, stored.Surname, stored.Score));
    }

    [Fact]
    public void GetHighScoresListsThePlayersAboveZeroHighestFirst()
    {
        Fresh.Game();
        Player("1", "Low", 5);
        Player("2", "None", 0);
        Player("3", "High", 12);
        List<Leaderboard_Scores> board = null;
        Drain(LeaderboardDataManager.GetHighScores(scores => board = scores));
        Assert.Equal(new[] { "High", "Low" }, board.Select(s => s.Name));
    }

    [Fact]
    public void UpdateHighScoreRaisesButNeverLowersWhileUpdateScoreSets()
    {
        Fresh.Game();
        Player("1", "Ann", 0);
        Assert.Equal((true, 10), Answer<(bool, int)>(done => LeaderboardDataManager.UpdateHighScore("1", 10, (raised, score) => done((raised, score)))));
        Assert.Equal((false, 10), Answer<(bool, int)>(done => LeaderboardDataManager.UpdateHighScore("1", 4, (raised, score) => done((raised, score)))));
        Assert.Equal(10, Stored("1")[0].Score);
        Answer<bool>(done => LeaderboardDataManager.UpdateScore("1", 3, () => done(true)));
        Assert.Equal(3, Stored("1")[0].Score);
    }

    [Fact]
    public void GetHighestScoreIsTheHigherOfTheStoredAndTheLocalScore()
    {
        Fresh.Game();
        Player("1", "Ann", 10);
        foreach ((string id, int local, int? expected) in new (string, int, int?)[] { ("1", 4, 10), ("1", 15, 15), ("2", 15, null) })
        {
            int? highest = null;
            Drain(LeaderboardDataManager.GetHighestScore(id, local, score => highest = score));
            Assert.Equal(expected, highest);
        }
    }

    [Fact]
    public void GetScoreAndDoesUserExistsAnswerForStoredAndUnknownPlayers()
    {
        Fresh.Game();
        Player("1", "Ann", 8);
        Assert.Equal(8, Answer<int>(done => LeaderboardDataManager.GetScore("1", done)));
        Assert.Equal(0, Answer<int>(done => LeaderboardDataManager.GetScore("2", done)));
        Assert.True(Answer<bool>(done => LeaderboardDataManager.DoesUserExists("1", done)));
        Assert.False(Answer<bool>(done => LeaderboardDataManager.DoesUserExists("2", done)));
    }
}
