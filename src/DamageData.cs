/// <summary>One hit: its damage (-1 for a blocked hit), whether it was critical, and who took it.</summary>
public class DamageData
{
    public int Dmg;

    public bool isCritcal;

    public DamagedType Type;
}
