/*
 * Kinds of zone trigger. Zonenscript passes its zoneType to the ZoneSystem, and Cooking, SalesCart
 * and UpgradeArea each react to their own values.
 */
public enum ZoneType
{
    Drop,
    Sell,
    Raw,
    Cooked,
    Fireplace,
    UpgradePlayer,
    UpgradeFenceHP,
    UpgradeAutoCooking
}
