/// <summary>
/// Armour slot kinds; the status panel's equipment slots follow this order.
/// </summary>
public enum EquipType
{
    Armor,
    Arm,
    Hand,
    Leg,
    Foot,
    Helm
}
