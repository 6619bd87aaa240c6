// The example's builders for the extras: the dropdown sample on the start menu, the door, the proximity gate
// and the objects that turn toward the player or the camera (as a scene holds them).
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    static partial void MenuExtras(Transform canvas)
    {
        var panel = Ui("DropdownSample", canvas);
        var sample = Add<DropdownSample>(panel);
        Set(sample, "text", Text("SelectionText", panel.transform));
        // The host's "select A B" sets the first two dropdowns: this one first.
        Set(sample, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>(Ui("DropdownWithoutPlaceholder", panel.transform)));
        Set(sample, "dropdownWithPlaceholder", Add<TMP_Dropdown>(Ui("DropdownWithPlaceholder", panel.transform), d => d.value = -1));
        Btn("Show Selection", panel.transform, sample.OnButtonClick);
    }

    static partial void TerrainExtras()
    {
        // Door finds its Animator at Start; any collider in the trigger opens it.
        var door = Obj("Door", new Vector3(25f, 0f, -20f));
        Add<Animator>(door);
        Box(door, new Vector3(3f, 3f, 3f), true, new Vector3(0f, 1.5f, 0f));
        Add<Door>(door);
    }

    static partial void LogicExtras(Refs r)
    {
        // Gate: two wings hinged at its ends; each ProximityGate finds the player by tag at Start.
        // The left wing's negative openAngle makes both wings swing to the same side.
        var gate = Obj("Gate", new Vector3(-25f, 0f, -20f));
        var center = Obj("GateCenter", new Vector3(0f, 1f, 0f), gate.transform).transform;
        var left = Obj("GateWingLeft", new Vector3(-2f, 0f, 0f), gate.transform);
        Obj("GatePanelLeft", new Vector3(1f, 1f, 0f), left.transform);
        Add<ProximityGate>(left, g => { g.detectionCenter = center; g.openAngle = -90f; });
        var right = Obj("GateWingRight", new Vector3(2f, 0f, 0f), gate.transform);
        Obj("GatePanelRight", new Vector3(-1f, 1f, 0f), right.transform);
        Add<ProximityGate>(right, g => g.detectionCenter = center);

        // Billboard finds the player by tag at Start; lookatplayer turns toward the camera it is given.
        Add<Billboard>(Obj("DefenseSign", new Vector3(0f, 2.5f, 4f)));
        var cam = r.player.transform.Find("CameraPivot").Find("Main Camera");
        Add<lookatplayer>(Obj("CameraMarker", new Vector3(-8f, 3f, -8f)), l => l.cam = cam);
    }
}
