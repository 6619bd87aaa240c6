/*
 * Drives the game through the shared GameTest helpers to check the endgame survival timer and the
 * leaderboard that stores the time at death. Die deals 1000 damage and then waits 0.1 s so the
 * death handling runs before the slots are read. Slots reads the five leaderboard slot texts in
 * rank order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimerTests : GameTest
{
    static void Die() { Get<PlayerHealth>("Player").TakeDamage(1000); Do("wait 0.1"); }
    static string[] Slots() => Enumerable.Range(1, 5).Select(i => TextOf("Slot " + i)).ToArray();

    [Fact]
    public void EndgameStartsTheTimerAndDeathEntersTheTypedName()
    {
        Do("type Ana");
        Play();
        Do("wait 2");
        Assert.Equal("00:00", TextOf("TimerText"));
        // P starts the timer. While the player stands at z 46 and the warning shows, the timer
        // holds. So the time saved at death is about 3.1 + 1 + 0.1 s, which is the 4.xx pattern
        // checked below.
        Do("key P\nwait 3.1");
        Assert.Equal("00:03", TextOf("TimerText"));
        Assert.False(Find("WarningText").activeSelf);
        Do("goto 0 46\nwait 2");
        Assert.True(Find("WarningText").activeSelf);
        Assert.Equal("00:03", TextOf("TimerText"));
        Do("goto 0 44\nwait 1\nkey T");
        Assert.False(Find("TimerText").activeSelf);
        Do("key T");
        Assert.True(Find("TimerText").activeSelf);
        Die();
        Assert.Matches(@"^1\. Ana - 4\.\d\ds$", TextOf("Slot 1"));
        Assert.Equal("2. ---", TextOf("Slot 2"));
    }

    [Fact]
    public void LeaderboardKeepsTheLongestFiveSortedAcrossARestart()
    {
        Do("type Bo\ntype ");
        Play();
        Do("key P\nwait 1");
        Die();
        Assert.StartsWith("1. Spieler 1 - 1.0", TextOf("Slot 1"));
        // With the run's 1.0 s entry there are six scores. Only five are kept, so 0.5 drops out,
        // and after the restart 1.0 ranks fifth.
        foreach (float t in new[] { 40f, 25f, 60f, 0.5f, 30f }) LeaderboardManager.Instance.AddNewScore("P" + t, t);
        Host.Start();
        Assert.Equal(new[] { "1. P60 - 60.00s", "2. P40 - 40.00s", "3. P30 - 30.00s", "4. P25 - 25.00s" }, Slots().Take(4));
        Assert.StartsWith("5. Spieler 1 - 1.0", Slots()[4]);
        Assert.Equal(5, LeaderboardManager.Instance.GetEntries().Count);
    }
}
