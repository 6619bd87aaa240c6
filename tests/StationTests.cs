/*
 * Plays the game and checks the build stations, first one test per job and then the rules behind
 * them: fence parts that bears break and wood rebuilds, the fireplace cooking raw beef, the sales
 * cart turning steaks into coins, and upgrade offers paid in parts. Most tests start from
 * BuildAll, count stacked pieces as children of the stack objects and read counters from the
 * player's Inventory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StationTests : GameTest
{
    static Inventory Inv => Get<Inventory>("Player");
    /// <summary>
    /// Includes inactive objects, since a broken part is deactivated and must still be found.
    /// </summary>
    static FencePart[] Parts() => Object.FindObjectsByType<FencePart>(FindObjectsInactive.Include, FindObjectsSortMode.None);
    static int Children(string name) => Find(name).transform.childCount;

    /// <summary>P opens every build site; 84 wood builds them all, and the player then waits at the centre.</summary>
    static void BuildAll()
    {
        Play();
        Tough();
        Do("key P\nkey H\nwait 0.1\nkey H\nwait 0.1\nkey H\nwait 0.1");
        foreach (var site in new[] { "Fence", "Fireplace", "Sales Cart", "Upgrade" }) Do("goto " + site + " Build Site\nwait 0.5");
        Do("goto 0 0\nwait 2");
    }

    // ---- one test per job ----
    [Fact]
    public void J6_BearsBreakAPartThatWoodRebuildsAndTheFieldRepairs()
    {
        Play();
        Tough();
        Do("key K\nwait 0.1\nkey H\ngoto Fence Build Site\nwait 0.1\ngoto 0 0");
        Assert.Equal(8, Parts().Length);
        // Sixty seconds lets the bears break at least one of the eight parts; the first inactive
        // part is taken as the broken one.
        Do("wait 60");
        var broken = Parts().First(p => !p.gameObject.activeSelf);
        var rebuild = broken.rebuildField.gameObject;
        Assert.True(rebuild.activeSelf);
        // With no wood, standing on the rebuild field leaves the part broken; once 5 wood is set,
        // one piece is spent within 0.1 s, the part returns at full health and the field hides.
        Inv.woodCount = 0;
        Do("goto " + rebuild.name + "\nwait 0.5");
        Assert.False(broken.gameObject.activeSelf);
        Inv.woodCount = 5;
        Do("wait 0.1");
        Assert.True(broken.gameObject.activeSelf);
        Assert.False(rebuild.activeSelf);
        Assert.Equal(4, Inv.woodCount);
        Assert.Equal(1f, broken.healthFillImage.fillAmount);

        Do("key K\nwait 0.1");
        broken.TakeDamage(50);
        Assert.True(broken.healthUI.activeSelf);
        Do("goto " + broken.name + " Repair Field\nwait 1");
        // 50 damage halves the bar; after a second on the repair field it is near 0.8, about 0.3
        // of the bar per second, and full health hides the health UI again.
        Assert.InRange(broken.healthFillImage.fillAmount, 0.79f, 0.81f);
        Do("wait 1");
        Assert.Equal(1f, broken.healthFillImage.fillAmount);
        Assert.False(broken.healthUI.activeSelf);
    }

    [Fact]
    public void J7_RawBeefIsCookedPieceByPieceAndHandedBack()
    {
        BuildAll();
        Do("key B\nkey B\nwait 0.1\nkey B\ngoto Raw Zone\nwait 0.5");
        Assert.Equal(0, Inv.rawBeefCount);
        Assert.Equal(3, Children("Raw Stack"));
        Do("goto cookHereField\nwait 0.1");
        Assert.True(Get<ParticleSystem>("Fire").isPlaying);
        Assert.True(Get<AudioSource>("FireplaceArea").isPlaying);
        // 0.7 s at the field cooks one piece; after 1.5 s more all three are cooked and collected
        // from the cooked zone, and by then the fire has stopped.
        Do("wait 0.7");
        Assert.Equal((2, 1), (Children("Raw Stack"), Children("Cooked Stack")));
        Do("wait 1.5\ngoto Cooked Zone\nwait 0.5");
        Assert.Equal(3, Inv.cookedBeefCount);
        Assert.Equal(0, Children("Cooked Stack"));
        Assert.False(Get<ParticleSystem>("Fire").isPlaying);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J8_TheCartSellsTwoSteaksForFiveCoins()
    {
        BuildAll();
        Do("key C\nwait 0.1\nkey C\nwait 0.1\nkey C\ngoto DropZone\nwait 0.5");
        Assert.Equal((0, 3), (Inv.cookedBeefCount, Children("Steak Stack")));
        Do("goto SellZone\nwait 0.2");
        // Two steaks sell for 5 coins; the single steak left is never sold, as the 2 s wait shows.
        Assert.Equal((5, 1), (Inv.coinsCount, Children("Steak Stack")));
        Assert.Equal("Coins", Get<AudioSource>("SalesCartArea").lastOneShot.name);
        Do("wait 2");
        Assert.Equal(5, Inv.coinsCount);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void J9_OffersTakePartialPaymentsAndApplyTheirUpgrades()
    {
        BuildAll();
        Do("key M\nwait 0.1\ngoto Fence HP Upgrade\nwait 0.5");
        // The text is paid over price followed by a TextMeshPro sprite tag. After one M it reads
        // 10 of 20, the second M completes it and sets every part's maxHealth to 120, and after 2
        // s the offer returns at 40.
        Assert.Equal("Fence ↑\n10/20<sprite=0>", TextOf("Fence HP Upgrade Text"));
        Do("key M\nwait 0.2");
        Assert.Equal("purchased", TextOf("Fence HP Upgrade Text"));
        Assert.All(Parts(), p => Assert.Equal(120, p.maxHealth));
        Do("wait 2");
        Assert.Equal("Fence ↑\n0/40<sprite=0>", TextOf("Fence HP Upgrade Text"));

        Do("goto Auto Upgrade\nkey M\nkey M\nwait 0.1\nkey M\nwait 0.1\nkey M\nwait 0.3");
        Assert.True(Get<Cooking>("FireplaceArea").autoCookingUnlocked);
        Assert.False(Find("cookHereField").activeSelf);
        Do("key B\ngoto Raw Zone\nwait 0.2\ngoto 0 0\nwait 0.5");
        Assert.Equal(1, Children("Cooked Stack"));
        Assert.Empty(Engine.errors);
    }

    // ---- rules ----
    [Fact]
    public void APartClampsBreaksAtZeroAndOnlyRebuildingBringsItBack()
    {
        BuildAll();
        var part = Parts()[0];
        part.TakeDamage(30);
        // 30 damage gives 0.7; a 500 repair clamps to full and hides the UI; 500 damage clamps to
        // 0 and deactivates the part, and neither Repair nor IncreaseMaxHealth revives it.
        Assert.Equal(0.7f, part.healthFillImage.fillAmount, 3);
        part.Repair(500);
        Assert.Equal(1f, part.healthFillImage.fillAmount);
        Assert.False(part.healthUI.activeSelf);
        part.TakeDamage(500);
        Assert.False(part.gameObject.activeSelf);
        Assert.Equal(0f, part.healthFillImage.fillAmount);
        part.Repair(10);
        part.IncreaseMaxHealth(20);
        Assert.Equal(0f, part.healthFillImage.fillAmount);
        Assert.True(part.rebuildField.gameObject.activeSelf);
        Do("wait 0.5");
        Assert.False(part.gameObject.activeSelf);
    }

    [Fact]
    public void CookingNeedsTheFireplaceAndTakesItsDelayPerPiece()
    {
        BuildAll();
        Do("key B\nwait 0.1\nkey B\ngoto Raw Zone\nwait 0.5\nwait 2");
        Assert.Equal((2, 0), (Children("Raw Stack"), Children("Cooked Stack")));
        // Nothing cooks without standing at the cook field, nor in the second after leaving it;
        // back at the field, 0.8 s cooks one piece and another 0.8 s the next.
        Do("goto cookHereField\nwait 0.5\ngoto 0 0\nwait 1");
        Assert.Equal((2, 0), (Children("Raw Stack"), Children("Cooked Stack")));
        Do("goto cookHereField\nwait 0.8");
        Assert.Equal((1, 1), (Children("Raw Stack"), Children("Cooked Stack")));
        Do("wait 0.8");
        Assert.Equal((0, 2), (Children("Raw Stack"), Children("Cooked Stack")));
    }

    [Fact]
    public void SalesWaitASecondBetweenPairsAndAutoSaleNeedsNoPlayer()
    {
        BuildAll();
        Do("key C\nwait 0.1\nkey C\nwait 0.1\nkey C\nwait 0.1\nkey C\nwait 0.1\nkey C\ngoto DropZone\nwait 0.6\ngoto SellZone\nwait 0.2");
        Assert.Equal(5, Inv.coinsCount);
        // After the first pair, 0.7 s adds nothing and 0.4 s more sells the second pair, so sales
        // come about a second apart; the fifth steak stays.
        Do("wait 0.7");
        Assert.Equal(5, Inv.coinsCount);
        Do("wait 0.4");
        Assert.Equal((10, 1), (Inv.coinsCount, Children("Steak Stack")));
        Do("wait 2");
        Assert.Equal(10, Inv.coinsCount);
        Get<SalesCart>("SalesCartArea").UnlockAutoSale();
        Assert.False(Find("SellZone").activeSelf);
        Do("key C\ngoto DropZone\nwait 0.3");
        // With auto sale unlocked the sell zone hides, and one more steak completes a pair that
        // sells with the player away: 10 + 5 = 15.
        Assert.Equal(15, Inv.coinsCount);
    }

    [Fact]
    public void OffersWaitOutTheUnlockProtectionAndRaiseTheirPriceUntilSoldOut()
    {
        Play();
        Tough();
        Do("key P\nkey H\nwait 0.1\nkey H\nwait 0.1\nkey H\nwait 0.1\ngoto Fireplace Build Site\nwait 0.5\ngoto Sales Cart Build Site\nwait 0.5\ngoto Upgrade Build Site\nwait 0.5\nkey M\nwait 0.1\ngoto Player Upgrade\nwait 1");
        // Staying on the field right after the site is built takes no coins for three seconds;
        // leaving and coming back pays the 10 within 0.2 s.
        Assert.Equal(10, Inv.coinsCount);
        Do("wait 2");
        Assert.Equal(10, Inv.coinsCount);
        Do("goto 0 0\nwait 0.1\ngoto Player Upgrade\nwait 0.2");
        Assert.Equal((0, "Player ↑\n10/40<sprite=0>"), (Inv.coinsCount, TextOf("Player Upgrade Text")));
        Do("wait 1");
        Assert.Equal("Player ↑\n10/40<sprite=0>", TextOf("Player Upgrade Text"));
        Do(string.Concat(Enumerable.Repeat("key M\nwait 0.1\n", 9)) + "wait 2.5");
        // The numbers fit 10 coins per M: nine presses give 90, 30 complete the price of 40,
        // leaving 60, and the offer reopens at 80.
        Assert.Equal(("Player ↑\n0/80<sprite=0>", 60), (TextOf("Player Upgrade Text"), Inv.coinsCount));
        Do("key M\nwait 0.1\nkey M\ngoto 0 0\nwait 0.1\ngoto Player Upgrade\nwait 2.5");
        // Two more presses bring 60 + 20 = 80, which pays the price of 80; the offer is then sold
        // out, and after these two purchases the axe damage is 3.
        Assert.Equal(("sold out", 0), (TextOf("Player Upgrade Text"), Inv.coinsCount));
        Assert.Equal(3, Get<PlayerAxe>("Player").damage);
    }
}
