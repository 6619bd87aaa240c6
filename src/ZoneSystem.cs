/*
 * Base for zone owners; Zonenscript triggers call these empty virtual hooks.
 */
using UnityEngine;

public class ZoneSystem : MonoBehaviour
{
    public virtual void EnterZone(ZoneType zoneType) { }

    public virtual void ExitZone(ZoneType zoneType) { }
}
