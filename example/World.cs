// The example's builders for the trees, the bears and their waves, the task chain, the build sites and the pickups.
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int BearLayer = 9;

    static readonly Vector3[] TreeSpots =
    {
        new Vector3(-12f, 0f, -20f), new Vector3(12f, 0f, -20f), new Vector3(-28f, 0f, -8f),
        new Vector3(28f, 0f, -8f), new Vector3(0f, 0f, -32f)
    };

    static GameObject Placeholder(string name, Vector3 pos, Transform parent, Vector3 size, bool trigger)
    {
        var g = Obj(name, pos, parent);
        Add<Renderer>(g);
        Box(g, size, trigger, new Vector3(0f, size.y / 2f, 0f));
        return g;
    }

    static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };

    static GameObject Effect(string name)
    {
        var g = Obj(name, Vector3.zero);
        Add<ParticleSystem>(g);
        return Engine.Prefab(g);
    }

    // ---- Szene Terrain ----
    static partial void TerrainWorld()
    {
        // The log a felled tree drops: touching it gives 4 wood.
        var log = Placeholder("Log", Vector3.zero, null, new Vector3(1f, 1f, 1f), true);
        Add<WoodItem>(log);
        Engine.Prefab(log);
        var logMaterial = new Material { name = "Log Material" };

        for (int i = 0; i < TreeSpots.Length; i++)
        {
            var tree = Placeholder("Tree " + (i + 1), TreeSpots[i], null, new Vector3(1f, 6f, 1f), false);
            Add<Renderer>(Obj("Tree " + (i + 1) + " Crown", new Vector3(0f, 5f, 0f), tree.transform));
            Add<Tree>(tree, t => { t.logPrefab = log; t.logMaterial = logMaterial; });
        }
    }

    // ---- Szene 1 ----
    static partial void LogicWorld(Refs r)
    {
        // Task bar, shown by TaskManager with the first task.
        var taskbar = Ui("Taskbar", r.hud.transform);
        var title = Text("TaskTitle", taskbar.transform);
        var description = Text("TaskDescription", taskbar.transform);
        taskbar.SetActive(false);

        // Pickup popups
        var popup = Obj("PickupPopup", Vector3.zero, null, typeof(RectTransform));
        Add<StackedPickupPopup>(popup, p => p.textMesh = Text("PickupPopupText", popup.transform));
        Engine.Prefab(popup);
        r.inventory.pickupPopupPrefab = popup;
        r.inventory.popupCanvas = Ui("PopupCanvas", r.hud.transform).transform;

        // Axe effects and sounds
        var axe = r.player.GetComponent<PlayerAxe>();
        axe.woodHitEffect = Effect("WoodHitEffect");
        axe.bloodHitEffect = Effect("BloodHitEffect");
        axe.attackSound = Clip("AxeSwing");
        axe.woodHitSound = Clip("WoodHit");
        axe.bloodHitSound = Clip("BloodHit");

        // Spawn points
        var start = Obj("StartSpawnPoint", new Vector3(0f, 0f, 30f));
        start.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        var points = new[]
        {
            Obj("SpawnPoint North", new Vector3(0f, 0f, 45f)).transform,
            Obj("SpawnPoint East", new Vector3(45f, 0f, 0f)).transform,
            Obj("SpawnPoint South", new Vector3(0f, 0f, -45f)).transform,
            Obj("SpawnPoint West", new Vector3(-45f, 0f, 0f)).transform
        };
        foreach (var p in points) p.LookAt(Vector3.zero);

        // Build sites, activated one by one by TaskManager
        var fenceSite = BuildSite("Fence", new Vector3(0f, 0f, 8f), 8, r.fenceArea);
        var fireplaceSite = BuildSite("Fireplace", new Vector3(-10f, 0f, 4f), 12, r.fireplaceArea);
        var cartSite = BuildSite("Sales Cart", new Vector3(10f, 0f, 4f), 12, r.salesCartArea);
        var upgradeSite = BuildSite("Upgrade", new Vector3(0f, 0f, -14f), 16, r.upgradeArea);

        Add<TaskManager>(r.manager, t =>
        {
            t.taskbar = taskbar;
            t.titleText = title;
            t.descriptionText = description;
            t.bearPrefab = BearPrefab();
            t.player = r.player.transform;
            t.startSpawnPoint = start.transform;
            t.normalSpawnPoints = points;
            // Solid objects (trees, the player, other bears) keep a spawn spot free; the ground does not.
            t.blockedSpawnLayers = (1 << 0) | (1 << BearLayer);
            t.afterFirstWaveObject = fenceSite;
            t.areaAfterSecondWave = fireplaceSite;
            t.areaAfterCollectCooked = cartSite;
            t.upgradeArea = upgradeSite;
        });

        // A generic pickup: it plays its sound and vanishes.
        var pile = Placeholder("Wood Pile", new Vector3(6f, 0f, -8f), null, new Vector3(1.5f, 1f, 1.5f), true);
        Add<AudioSource>(pile);
        var sparkle = Obj("Wood Pile Sparkle", Vector3.up, pile.transform);
        Add<ParticleSystem>(sparkle);
        Add<vPickupItem>(pile, p => { p._audioClip = Clip("PickupSound", 0.5f); p._particle = sparkle; });
    }

    static GameObject BuildSite(string name, Vector3 pos, int wood, GameObject area)
    {
        var site = Obj(name + " Build Site", pos);
        Box(site, new Vector3(3f, 2f, 3f), true, new Vector3(0f, 1f, 0f));
        Add<AudioSource>(site);
        var circle = Obj(name + " Build Circle", Vector3.zero, site.transform);
        Add<Image>(circle);
        var text = Text(name + " Build Text", site.transform);
        text.transform.localPosition = new Vector3(0f, 2f, 0f);
        Placeholder(name + " Placeholder", Vector3.zero, site.transform, new Vector3(2f, 0.1f, 2f), true);
        var spawn = Obj(name + " Spawn Point", Vector3.zero, site.transform);

        var structure = Placeholder(name, Vector3.zero, null, new Vector3(2f, 2f, 2f), false);
        Engine.Prefab(structure);
        Add<BuildStructure>(site, b =>
        {
            b.buildText = text;
            b.buildCircle = circle;
            b.structureName = name;
            b.structurePrefab = structure;
            b.spawnPoint = spawn.transform;
            b.requiredWood = wood;
            b.buildEffectPrefab = Effect(name + " Build Effect");
            b.completeSound = Clip(name + " Built");
            b.unlockNewArea = area;
            b.objectToRemoveAfterBuild = name + " Placeholder";
        });
        site.SetActive(false);
        return site;
    }

    static GameObject BearPrefab()
    {
        var bear = Obj("Bear", Vector3.zero);
        bear.layer = BearLayer;
        Box(bear, new Vector3(1.2f, 2f, 2f), false);
        Add<Renderer>(bear);
        // Like the player, the bear's pivot is its body's centre, one unit above the ground.
        Add<NavMeshAgent>(bear, a => a.baseOffset = 1f);
        Add<Animator>(bear);
        Add<AudioSource>(bear);
        var canvas = Ui("BearCanvas", bear.transform);
        canvas.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        var bar = Add<Slider>(Ui("BearHealthBar", canvas.transform));
        var level = Text("BearLevelText", canvas.transform);

        // The meat a dead bear drops: touching it gives 2 raw beef.
        var meat = Placeholder("Meat", Vector3.zero, null, new Vector3(0.8f, 0.8f, 0.8f), true);
        Add<BeefItem>(meat);
        Engine.Prefab(meat);

        Add<BearAI>(bear, b => { b.healthBar = bar; b.levelText = level; b.meatPrefab = meat; b.hitSound = Clip("BearHit"); });
        return Engine.Prefab(bear);
    }
}
