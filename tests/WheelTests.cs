/*
 * Tests the wheel. WheelRotate(n) stops the wheel at n × 45 degrees, and the next spin starts from
 * there. In each round, the colours the wheel points to must match what GameManager counts as a
 * correct geemy.
 */
using UnityEngine;
using Xunit;

public class WheelTests
{
    [Fact]
    public void TheWheelStopsOnTheSegmentAskedAndTheNextSpinStartsFromThere()
    {
        Fresh.Game();
        WheelAnimation wheel = GameObject.Find("GameManager").GetComponent<WheelAnimation>();
        Transform angle = GameObject.Find("Wheel").transform;
        Fresh.Run(wheel.WheelRotate(3));
        // Segment 3 gives 3 × 45 = 135 degrees.
        Assert.Equal(135f, angle.eulerAngles.z);

        GameObject.Find("GameManager").GetComponent<GameManager>().StartCoroutine(wheel.WheelRotate(6));
        // Right after starting, the angle is still near 135; segment 6 ends at 270.
        Assert.InRange(angle.eulerAngles.z, 134f, 137f);
        Fresh.Until(() => angle.eulerAngles.z == 270f, 3);
    }

    [Fact]
    public void EachRoundTheWheelShowsWhatScores()
    {
        GameHost game = Fresh.Played();
        game.Command("click btnPlay");
        for (int round = 1; round <= 3; round++)
        {
            game.PlayUntil(() => GameManager.m_nRound == round && GameManager.m_nGeemiesUp > 0);
            // ToHit reads the colours from the wheel's angle; IsCorrectGeemy must agree with it
            // for each colour and for the gem.
            foreach (string colour in new[] { "yellow", "blue", "pink", "gem" })
                Assert.Equal(System.Array.IndexOf(Fresh.ToHit(), colour) >= 0, GameManager.IsCorrectGeemy(GameManager.GetGeemyFlagValue((GEEMYINDEX)System.Enum.Parse(typeof(GEEMYINDEX), colour.ToUpper()))));
        }
    }
}
