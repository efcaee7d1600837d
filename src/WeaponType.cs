/// <summary>
/// The order matches Character.li_Weapon and the rows of Table_Manager.li_SkillData, which are
/// indexed by these values.
/// </summary>
public enum WeaponType
{
    OneHand,
    TwoHand,
    Bow,
    NoWeapon
}
