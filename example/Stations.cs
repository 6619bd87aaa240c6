// The example's builders for the fence, the fireplace, the sales cart and the upgrade area (as a scene holds them).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // One side of the fence ring per FenceType, two parts a side, 18 units around the defence centre.
    static readonly string[] Sides = { "North", "East", "South", "West" };

    static partial void LogicStations(Refs r)
    {
        r.fenceArea = Obj("FenceArea", Vector3.zero);
        for (int s = 0; s < Sides.Length; s++)
            for (int i = 1; i <= 2; i++) FenceSection(r.fenceArea.transform, Sides[s] + " " + i, s, (i == 1 ? -5f : 5f));

        r.fireplaceArea = Obj("FireplaceArea", new Vector3(-10f, 0f, -4f));
        Add<Cooking>(r.fireplaceArea, c =>
        {
            c.rawStackPoint = Obj("Raw Stack", new Vector3(-4f, 0.5f, 2f), r.fireplaceArea.transform).transform;
            c.cookedStackPoint = Obj("Cooked Stack", new Vector3(4f, 0.5f, 2f), r.fireplaceArea.transform).transform;
            c.rawPrefab = Steak("Raw Steak");
            c.cookedPrefab = Steak("Cooked Steak");
            c.fireFX = Add<ParticleSystem>(Obj("Fire", new Vector3(0f, 0.5f, 2f), r.fireplaceArea.transform));
            c.fireAudio = Add<AudioSource>(r.fireplaceArea);
            c.fireClip = Clip("Fire Crackling", 3f);
        });
        Zone("Raw Zone", new Vector3(-4f, 0f, 0f), r.fireplaceArea.transform, ZoneType.Raw);
        Zone("cookHereField", Vector3.zero, r.fireplaceArea.transform, ZoneType.Fireplace);
        Zone("Cooked Zone", new Vector3(4f, 0f, 0f), r.fireplaceArea.transform, ZoneType.Cooked);

        r.salesCartArea = Obj("SalesCartArea", new Vector3(10f, 0f, -4f));
        Add<SalesCart>(r.salesCartArea, c =>
        {
            c.audioSource = Add<AudioSource>(r.salesCartArea);
            c.coinSound = Clip("Coins", 0.5f);
            c.steakStackPoint = Obj("Steak Stack", new Vector3(0f, 1f, 2f), r.salesCartArea.transform).transform;
            c.cookedSteakPrefab = Steak("Sold Steak");
        });
        Zone("DropZone", new Vector3(-2f, 0f, 0f), r.salesCartArea.transform, ZoneType.Drop);
        Zone("SellZone", new Vector3(2f, 0f, 0f), r.salesCartArea.transform, ZoneType.Sell);

        r.upgradeArea = Obj("UpgradeArea", new Vector3(0f, 0f, -10.5f));
        var upgrades = Add<UpgradeArea>(r.upgradeArea);
        upgrades.playerText = Offer("Player", new Vector3(-4f, 0f, 0f), r.upgradeArea.transform, ZoneType.UpgradePlayer);
        upgrades.fenceText = Offer("Fence HP", Vector3.zero, r.upgradeArea.transform, ZoneType.UpgradeFenceHP);
        upgrades.autoText = Offer("Auto", new Vector3(4f, 0f, 0f), r.upgradeArea.transform, ZoneType.UpgradeAutoCooking);

        foreach (var area in new[] { r.fenceArea, r.fireplaceArea, r.salesCartArea, r.upgradeArea }) area.SetActive(false);
    }

    /// <summary>A fence part on side s of the ring, its HP bar, the rebuild spot shown when it breaks and its repair field inside the ring.</summary>
    static void FenceSection(Transform area, string name, int s, float along)
    {
        var rotation = Quaternion.Euler(0f, 90f * s, 0f);
        var part = Obj("Fence " + name, rotation * new Vector3(along, 0f, 18f), area);
        part.transform.rotation = rotation;
        Add<Renderer>(part);
        Box(part, new Vector3(10f, 2f, 0.5f), false, new Vector3(0f, 1f, 0f));
        var hp = Ui("Fence " + name + " HP", part.transform);
        hp.transform.localPosition = new Vector3(0f, 2.5f, 0f);
        var fill = Add<Image>(Ui("Fence " + name + " HP Fill", hp.transform));

        var rebuild = Obj("Fence " + name + " Rebuild", part.transform.position, area);
        Box(rebuild, new Vector3(4f, 2f, 4f), true, new Vector3(0f, 1f, 0f));
        Add<Image>(rebuild);
        var repair = Obj("Fence " + name + " Repair Field", rotation * new Vector3(along, 0f, 15f), area);
        Box(repair, new Vector3(3f, 2f, 2f), true, new Vector3(0f, 1f, 0f));

        var fence = Add<FencePart>(part, f =>
        {
            f.fenceType = (FencePart.FenceType)s;
            f.healthUI = hp;
            f.healthFillImage = fill;
            f.rebuildField = Add<FenceRebuild>(rebuild);
        });
        fence.rebuildField.fencePart = fence;
        Add<FenceRepairField>(repair, f => f.fencePart = fence);
        rebuild.SetActive(false);
    }

    static GameObject Steak(string name) => Engine.Prefab(Obj(name, Vector3.zero, null, typeof(Renderer)));

    static GameObject Zone(string name, Vector3 pos, Transform system, ZoneType type)
    {
        var zone = Obj(name, pos, system);
        Box(zone, new Vector3(3f, 2f, 3f), true, new Vector3(0f, 1f, 0f));
        Add<Zonenscript>(zone, z => z.zoneType = type);
        return zone;
    }

    /// <summary>An upgrade offer: its zone and the price text above it.</summary>
    static TMP_Text Offer(string name, Vector3 pos, Transform area, ZoneType type)
    {
        var text = Text(name + " Upgrade Text", Zone(name + " Upgrade", pos, area, type).transform);
        text.transform.localPosition = new Vector3(0f, 2f, 0f);
        return text;
    }
}
