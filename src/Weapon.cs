using UnityEngine;

/// <summary>
/// The weapon object held by the character, one per WeaponType. Its trigger collider is on while
/// an attack can hit, and the enemy it meets takes FinalDamage.
/// </summary>
public abstract class Weapon : MonoBehaviour
{
    public Table_Manager.WeaponData data;

    public GameObject go_Trail;

    protected int Penetration;

    protected float SkillMultiple = 1f;

    private SpriteRenderer sp_Weapon;

    private Collider2D col_Weapon;

    public void Init()
    {
        sp_Weapon = GetComponent<SpriteRenderer>();
        col_Weapon = GetComponent<Collider2D>();
        if (col_Weapon != null)
        {
            col_Weapon.enabled = false;
        }
        SetTrailRender(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ChangeWeapon(Table_Manager.WeaponData _data)
    {
        data = _data;
        sp_Weapon.sprite = Singleton<Sprite_Manager>.Get.GetSprite_Equip(_data.spriteName);
    }

    public virtual void SetCollider(bool _isActive)
    {
        col_Weapon.enabled = _isActive;
    }

    public void SetTrailRender(bool _isOn)
    {
        go_Trail.SetActive(_isOn);
    }

    /// <summary>The weapon's ATK plus the character's own ATK with its equipment.</summary>
    public int CalcDamage()
    {
        return data.ATK + Singleton<Character>.Get.AdditionalATK();
    }

    /// <summary>A roll out of 10000 against the weapon's critical chance.</summary>
    public bool CalcCritical()
    {
        return Random.Range(0, 10000) < data.critical;
    }

    public abstract DamageData FinalDamage(Table_Manager.EnemyData _TargetData);

    public virtual DamageData FinalDamage(Table_Manager.EnemyData _TargetData, Character.CharacterState _state)
    {
        return FinalDamage(_TargetData);
    }
}
