// The example's builders for the fence, the fireplace, the sales cart and the upgrade area (as a scene holds them).
using UnityEngine;

public static partial class Scenes
{
    static partial void LogicStations(Refs r)
    {
        r.fenceArea = Obj("FenceArea", Vector3.zero);
        r.fireplaceArea = Obj("FireplaceArea", new Vector3(-25f, 0f, 10f));
        r.salesCartArea = Obj("SalesCartArea", new Vector3(25f, 0f, 10f));
        r.upgradeArea = Obj("UpgradeArea", new Vector3(0f, 0f, 28f));
        foreach (var area in new[] { r.fenceArea, r.fireplaceArea, r.salesCartArea, r.upgradeArea }) area.SetActive(false);
    }
}
