/// <summary>
/// Armor is another name for Equipment: the inventory code names armour pieces both ways.
/// </summary>
public enum ItemType
{
    Equipment = 0,
    Weapon = 1,
    Armor = Equipment,
    ETC = 2,
    Dye,
    HP_Potion,
    STA_Potion,
    TeleportScroll
}
