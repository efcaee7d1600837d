/// <summary>Who took the damage: the character, the character from the map, or an enemy.</summary>
public enum DamagedType
{
    Player,
    Terrain,
    Enemy
}
