/// <summary>
/// Stage kinds; on Defence maps enemies go for the defended object.
/// </summary>
public enum MapType
{
    Normal,
    Boss,
    TimeAttack,
    Defence,
    Survival
}
