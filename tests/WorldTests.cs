/*
 * Drives a scripted play session to check the task chain, bear waves and stats, tree felling,
 * pickups and build sites. Bears filters out dying bears by their disabled agent. Counted reads
 * the private bearsAlive field of the TaskManager instance by reflection. Flat writes a goto with
 * invariant formatting, so decimals keep a dot under any culture.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests : GameTest
{
    // Living bears: a dead one turns its agent off and stays 3 s.
    static BearAI[] Bears() => Object.FindObjectsOfType<BearAI>().Where(b => b.GetComponent<NavMeshAgent>().enabled).ToArray();
    static int Counted() => (int)typeof(TaskManager).GetField("bearsAlive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TaskManager.Instance);
    static Inventory Inv => Get<Inventory>("Player");
    static string Title => TextOf("TaskTitle");
    static string Flat(Vector3 p) => System.FormattableString.Invariant($"goto {p.x} {p.z}");

    // ---- one test per job ----
    [Fact]
    public void J1_TaskChainRunsFromFirstAttackToTheEndgame()
    {
        Play();
        Tough();
        Assert.True(Find("Taskbar").activeSelf);
        Assert.Equal("Watch out!", Title);
        // The first attack has 3 bears. Later steps check the counted wave of 5, two side waves of
        // 5 level 2 bears each, and 17 living bears 30 s into the endgame.
        Assert.Equal(3, Bears().Length);
        Do("key K\nwait 0.1");
        Assert.Equal("Good job!", Title);
        Assert.True(Find("Fence Build Site").activeSelf);
        Do("key H\ngoto Fence Build Site\nwait 0.1");
        Assert.Equal("They are back!", Title);
        // Reaching the fence site with the wood from H finishes the fence and sends the second
        // counted wave of 5.
        Assert.Equal(5, Counted());
        Do("key K\nwait 0.1");
        Assert.Equal("You are a true Warrior!", Title);
        Do("goto Fireplace Build Site\nwait 0.1");
        Assert.Equal("Lets start Cooking!", Title);
        Assert.Equal(5, Bears().Count(b => b.bearLevel == 2));
        Do("key C\nwait 0.1");
        Assert.Equal("Gordon Ramsay who?", Title);
        Do("key H\ngoto Sales Cart Build Site\nwait 0.1");
        Assert.Equal("Money Money Money!", Title);
        Do("key M\nwait 0.1");
        Assert.Equal("Ready for Business!", Title);
        Assert.Equal(10, Bears().Count(b => b.bearLevel == 2));
        Do("goto Upgrade Build Site\nwait 0.1");
        Assert.Equal("Only the Hard get in the Yard!", Title);
        Assert.Equal("Your Leaderboard time starts now!", TextOf("TaskDescription"));
        Do("wait 30");
        Assert.Equal(17, Bears().Length);
        Assert.Equal("00:30", TextOf("TimerText"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J2_BearChasesAttacksTakesAxeDamageDiesAndDropsMeat()
    {
        Play();
        var bear = Bears()[0];
        float before = Vector3.Distance(bear.transform.position, Find("Player").transform.position);
        Do("wait 1");
        // In 1 s the bear must close the gap by more than 3 units, so it is moving toward the
        // player.
        Assert.True(Vector3.Distance(bear.transform.position, Find("Player").transform.position) < before - 3f);
        // Places the player 2 units south of the bear on the ground plane, inside its attack
        // reach.
        Do(Flat(bear.transform.position - new Vector3(0f, 0f, 2f)));
        // Every bear in reach strikes at once (level 1: 8 damage).
        int health = Get<PlayerHealth>("Player").currentHealth;
        // Damage must be a nonzero multiple of 8, so it allows any number of bears hitting in the
        // same moment.
        Assert.True(health < 100 && (100 - health) % 8 == 0);
        // The three swings are 1.1 s apart so that each one clears the cooldown. Three hits empty
        // a level 1 bear's 3 health.
        Do("click\nwait 1.1\nclick\nwait 1.1\nclick\nwait 0.1");
        // The swing hits the nearest bear in front, maybe another than the one aimed at.
        bear = Object.FindObjectsOfType<BearAI>().Single(b => !b.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal(0f, bear.healthBar.value);
        // The first wave counted 3 and one has died.
        Assert.Equal(2, Counted());
        Assert.Contains("Death", bear.GetComponent<Animator>().triggers);
        // The meat lies where the bear fell, unless the player stands in it and picks it up.
        var meat = Engine.All.SingleOrDefault(g => g.name == "Meat(Clone)");
        if (meat) Assert.Equal(bear.transform.position + Vector3.up, meat.transform.position);
        else Assert.Equal(2, Inv.rawBeefCount);
        Do("wait 3");
        // After the 3 s death delay the bear is destroyed, so Unity's object check reads false.
        Assert.False(bear);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J3_AxeSwingsWithCooldownAndFellsATree()
    {
        Play();
        var tree = Get<Tree>("Tree 1");
        Do("goto -12 -21.5\nclick");
        // A tree starts at 3 health and each hit removes 1.
        Assert.Equal(2, tree.health);
        Assert.Equal("Attack", Get<Animator>("PlayerModel").state);
        Do("wait 0.2\nclick");
        // A second click 0.2 s after the first falls inside the cooldown and does nothing.
        Assert.Equal(2, tree.health);
        // These two clicks are spaced past the cooldown, so 3 hits in total bring health to 0.
        Do("wait 1\nclick\nwait 1.1\nclick\nwait 0.1");
        Assert.Equal(0, tree.health);
        Assert.False(tree.GetComponent<Collider>().enabled);
        Assert.False(tree.GetComponent<Renderer>().enabled);
        var log = Find("Log(Clone)");
        // The log spawns one unit above the tree's position.
        Assert.Equal(tree.transform.position + Vector3.up, log.transform.position);
        Assert.Equal("Log Material", log.GetComponent<Renderer>().material.name);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J4_PickupsStackPopupsAndDebugKeysFillTheInventory()
    {
        Play();
        Do("goto -12 -21.5\nclick\nwait 1.1\nclick\nwait 1.1\nclick\ngoto Log(Clone)\nwait 0.1");
        Assert.Equal("4", TextOf("WoodText"));
        Do("key H\nwait 0.1");
        // The log gave 4 and H adds 28. The popup sums amounts that arrive while it is still
        // showing, so it reads +32.
        Assert.Equal("32", TextOf("WoodText"));
        Assert.Equal("+32 Wood", TextOf("PickupPopupText"));
        Do("wait 1.2\nkey H\nwait 0.1");
        // After 1.2 s the earlier popup has gone, so this H shows its own 28 alone.
        Assert.Equal("+28 Wood", TextOf("PickupPopupText"));
        Do("key K\nwait 0.1\ngoto Meat(Clone)\nwait 0.1");
        Assert.Equal("2", TextOf("BeefText"));
        Do("key B\nkey C\nkey M\nwait 0.1");
        // Wood is 4 + 28 + 28 = 60.
        Assert.Equal(new[] { 60, 3, 1, 10 }, new[] { Inv.woodCount, Inv.rawBeefCount, Inv.cookedBeefCount, Inv.coinsCount });
        Assert.Equal(new[] { "3", "1", "10" }, new[] { TextOf("BeefText"), TextOf("CookedBeefText"), TextOf("CoinsText") });

        var pile = Find("Wood Pile");
        Do("goto Wood Pile\nwait 0.1");
        // The pile hides its renderer at once, plays its sound, and is destroyed within 0.5 s.
        Assert.False(pile.GetComponent<Renderer>().enabled);
        Assert.Equal("PickupSound", pile.GetComponent<AudioSource>().lastOneShot.name);
        Do("wait 0.5");
        Assert.False(pile);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J5_FullDeliveryBuildsPopsInUnlocksAndRemovesThePlaceholder()
    {
        Play();
        Do("key K\nwait 0.1\nkey H\ngoto Fence Build Site\nwait 0.1");
        // The fence costs 8 of the 28 wood from H, which leaves 20.
        Assert.Equal(20, Inv.woodCount);
        var fence = Find("Fence(Clone)");
        // The fence pops in from a smaller scale and reaches full size within 0.3 s.
        Assert.True(fence.transform.localScale.x < 1f);
        Do("wait 0.3");
        Assert.Equal(Vector3.one, fence.transform.localScale);
        Assert.Equal(new Vector3(0f, 0f, 8f), fence.transform.position);
        Assert.True(Find("FenceArea").activeSelf);
        Assert.False(Find("Fence Placeholder").activeSelf);
        Assert.False(Find("Fence Build Text").activeSelf);
        Assert.False(Find("Fence Build Circle").activeSelf);
        Assert.Equal("They are back!", Title);
        // The player leaves and re-enters the finished site, which must take no more wood.
        Do("goto 0 0\ngoto Fence Build Site\nwait 0.1");
        Assert.Equal(20, Inv.woodCount);
        Assert.Empty(Engine.errors);
    }

    // ---- rules ----
    [Fact]
    public void OnlyCountedDeathsInAnAttackAdvanceTheChain()
    {
        Play();
        Tough();
        // A structure report during the first attack does not move the chain on.
        TaskManager.Instance.RegisterStructureBuilt();
        Assert.Equal("Watch out!", Title);
        Do("key K\nwait 0.1");
        // An extra death report after the wave is cleared does not skip past the fence task.
        TaskManager.Instance.RegisterBearDeath();
        Assert.Equal("Good job!", Title);
        Do("key H\ngoto Fence Build Site\nwait 0.1");
        var wave = Bears();
        for (int i = 0; i < 4; i++) wave[i].TakeDamage(99);
        Assert.Equal("They are back!", Title);
        // Four of the 5 counted bears are dead, so one remains and the chain waits for it.
        Assert.Equal(1, Counted());
        wave[4].TakeDamage(99);
        Assert.Equal("You are a true Warrior!", Title);
        // Side waves count for nothing: the sales cart task's wave follows after 20 s.
        Do("goto Fireplace Build Site\nkey C\nwait 0.1");
        int side = Bears().Length;
        Do("wait 20");
        Assert.Equal(side + 5, Bears().Length);
        Assert.Equal(0, Counted());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PSkipsToTheEndgameWhoseWavesFollowTheSchedule()
    {
        Play();
        Tough();
        Do("key P\nwait 0.1");
        // Skipping with P removes every living bear and turns on all four build sites.
        Assert.Empty(Bears());
        foreach (var site in new[] { "Fence", "Fireplace", "Sales Cart", "Upgrade" }) Assert.True(Find(site + " Build Site").activeSelf);
        Assert.Equal("Have fun, get stronger and dont die!", TextOf("TaskDescription"));
        Do("wait 30");
        // The first endgame wave, 30 s in, has 4 level 1 bears and 3 level 2 bears.
        Assert.Equal(new[] { 4, 3 }, new[] { 1, 2 }.Select(l => Bears().Count(b => b.bearLevel == l)));
        Do("wait 30");
        // The next wave at 60 s brings the total to 13.
        Assert.Equal(13, Bears().Length);
        Assert.Equal("01:00", TextOf("TimerText"));
        // A second P clears the bears and restarts the timer. After 29.9 s it shows 00:29.
        Do("key P\nwait 0.1\nwait 29.8");
        Assert.Empty(Bears());
        Assert.Equal("00:29", TextOf("TimerText"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BearsSpawnApartAroundTheirPoints()
    {
        Play();
        var start = Find("StartSpawnPoint").transform.position;
        var first = Bears().Select(b => b.transform.position).ToList();
        // Spread 4 around the point, plus the few steps walked since.
        Assert.All(first, p => Assert.True(Vector3.Distance(p, start) <= 4.5f && p.y == 1f));
        for (int i = 0; i < first.Count; i++)
            for (int j = i + 1; j < first.Count; j++)
                Assert.True(Vector3.Distance(first[i], first[j]) > 1.5f);
        Do("key K\nwait 0.1\nkey H\ngoto Fence Build Site");
        var points = new[] { "North", "East", "South", "West" }.Select(n => Find("SpawnPoint " + n).transform.position).ToList();
        // Each bear of the second wave lies near one of the four compass spawn points.
        Assert.All(Bears(), b => Assert.Contains(points, p => Vector3.Distance(b.transform.position, p) <= 4.5f));
    }

    [Fact]
    public void BearLevelsSetStatsAndWithoutFencesTheBearGoesForThePlayer()
    {
        Play();
        var agent = Bears()[0].GetComponent<NavMeshAgent>();
        Do("wait 0.1");
        // The extra wait lets the agent take the player's position as its destination.
        Assert.Equal(Find("Player").transform.position, agent.destination);
        var prefab = TaskManager.Instance.bearPrefab;
        // Each row is level, max health, damage and agent speed. Level 9 gets the level 7 stats,
        // and its level reads back as 7.
        var expected = new[] { (1, 3, 8, 3.5f), (2, 4, 10, 3.7f), (3, 5, 13, 3.9f), (4, 10, 15, 4.1f), (5, 15, 20, 5f), (6, 20, 25, 6f), (7, 25, 30, 8.1f), (9, 25, 30, 8.1f) };
        var bears = expected.Select(e => { var b = Object.Instantiate(prefab).GetComponent<BearAI>(); b.bearLevel = e.Item1; return b; }).ToList();
        // The wait lets the new bears apply their level before their stats are read.
        Do("wait 0.1");
        for (int i = 0; i < expected.Length; i++)
        {
            var b = bears[i];
            Assert.Equal((System.Math.Min(expected[i].Item1, 7), expected[i].Item2, expected[i].Item3, expected[i].Item4),
                (b.bearLevel, b.maxHealth, b.damage, b.GetComponent<NavMeshAgent>().speed));
            Assert.Equal("Level " + b.bearLevel + " Bear", b.levelText.text);
            Assert.Equal(b.maxHealth, b.healthBar.maxValue);
        }
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AFelledTreeIgnoresSwingsAndRespawnsWhole()
    {
        Play();
        var tree = Get<Tree>("Tree 1");
        Do("goto -12 -21.5\nclick\nwait 1.1\nclick\nwait 1.1\nclick\nwait 1.1\nclick\nwait 0.1");
        Assert.Equal(0, tree.health);
        // The fourth click lands on a felled tree and must not drop a second log.
        Assert.Single(Engine.All, g => g.name == "Log(Clone)");
        Do("wait 14");
        Assert.True(tree.GetComponent<Collider>().enabled);
        Assert.True(Find("Tree 1 Crown").GetComponent<Renderer>().enabled);
        // About 14 s after felling, the tree is back with its collider, its crown renderer and
        // full health.
        Assert.Equal(3, tree.health);
        Do("click");
        Assert.Equal(2, tree.health);
    }

    [Fact]
    public void PartialDeliveryIsKeptAndShowsWhatIsMissing()
    {
        Play();
        Do("key K\nwait 0.1");
        Inv.woodCount = 3;
        Do("goto Fence Build Site\nwait 0.1");
        // A partial delivery takes all 3 wood, and the site text shows 3 of 8 delivered.
        Assert.Equal(0, Inv.woodCount);
        Assert.Equal("Fence \n3/8       -", TextOf("Fence Build Text"));
        Assert.Equal("Good job!", Title);
        Inv.woodCount = 12;
        // Moving away first makes the player enter the site again. Only the missing 5 of the 12
        // wood are taken, which leaves 7 and builds the fence.
        Do("goto 0 0\ngoto Fence Build Site\nwait 0.1");
        Assert.Equal(7, Inv.woodCount);
        Assert.NotNull(Find("Fence(Clone)"));
        Assert.Equal("They are back!", Title);
    }
}
