/*
 * Plays the game and checks the player's walking, sprinting and turning, then health: damage shown
 * on the health bar, a single death that loads the death scene, a fresh start at full health, and
 * the regeneration timing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    static PlayerHealth Health => Get<PlayerHealth>("Player");

    [Fact]
    public void WalkSprintLookTakeDamageDieAndPlayAgain()
    {
        Play();
        Do("walk 0 1 1");
        // The player starts at z = -5, so adding 5 gives the distance walked in one second,
        // expected between 3.5 and 4.5.
        float walked = Find("Player").transform.position.z + 5f;
        Assert.InRange(walked, 3.5f, 4.5f);
        Assert.Equal(1f, Find("Player").transform.position.y, 2);
        Assert.True(Get<Animator>("PlayerModel").GetFloat("MoveY") > 0.5f);
        Do("walk 0 1 1 sprint");
        Assert.True(Find("Player").transform.position.z + 5f - walked > 6.5f);
        Assert.True(Get<Animator>("PlayerModel").GetFloat("Speed") > 0.8f);
        Do("look 54 0");
        // The int 1 here is a decimal precision, not a tolerance: the yaw must round to 90.0.
        Assert.Equal(90f, Find("Player").transform.eulerAngles.y, 1);

        Health.TakeDamage(30);
        Assert.Equal(70f, Get<Slider>("HealthBar").value);
        Assert.Equal(0.7f, Get<Slider>("HealthBar").normalizedValue, 3);
        // A second bite before the death scene applies must not die again.
        var log = new System.IO.StringWriter();
        // Console output is captured so the Player died line can be counted, and finally restores
        // it even if the try block throws.
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            Health.TakeDamage(100);
            Health.TakeDamage(10);
            Do("wait 0.1");
        }
        finally { System.Console.SetOut(stdout); }
        Assert.Single(log.ToString().Split('\n'), line => line.Trim() == "Player died");
        Assert.Equal(new[] { "Szene You Died", "Szene Terrain" }, Engine.LoadedScenes);
        Assert.True(Cursor.visible);
        Play();
        Assert.Equal(new[] { "Szene Terrain", "Szene 1" }, Engine.LoadedScenes);
        Assert.Equal(100, Health.currentHealth);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RegenerationWaitsFromTheLastHitAndStopsAtMax()
    {
        Play();
        Do("key P\nwait 0.1");
        Health.TakeDamage(8);
        Do("wait 4");
        Health.TakeDamage(4);
        // Damage 8 then 4 leaves 88. Regeneration counts from the last hit, so 4.9 s later it is
        // still 88, 0.2 s after that 93, a second later 98, and then it stops at 100.
        Do("wait 4.9");
        Assert.Equal(88, Health.currentHealth);
        Do("wait 0.2");
        Assert.Equal(93, Health.currentHealth);
        Do("wait 1");
        Assert.Equal(98, Health.currentHealth);
        Do("wait 3");
        Assert.Equal(100, Health.currentHealth);
        Assert.Equal(100f, Get<Slider>("HealthBar").value);
        Health.TakeDamage(-50);
        Assert.Equal(100, Health.currentHealth);
    }
}
