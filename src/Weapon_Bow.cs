/*
 * Computes bow hit damage and links the bow's collider toggle to the pooled arrow quiver. The
 * state-taking FinalDamage scales base damage by skill and charge time. It then divides by the
 * target's DEF minus any penetration and rolls a critical that doubles the result.
 */
using UnityEngine;

public class Weapon_Bow : Weapon
{
    public Weapon_Bow()
    {

    }

    /// <summary>
    /// Turning the collider on readies an arrow from the pooled quiver, and turning it off releases
    /// it.
    /// </summary>
    public override void SetCollider(bool _isActive)
    {
        if (_isActive)
        {
            Singleton<ObjectPool_Manager>.Get.quiver.ReadyArrow();
        }
        else
        {
            Singleton<ObjectPool_Manager>.Get.quiver.ReleaseArrow();
        }
    }

    /// <summary>
    /// The bow gives no damage data from this overload, so damage comes from the overload that
    /// takes the character's state.
    /// </summary>
    public override DamageData FinalDamage(Table_Manager.EnemyData _TagetData)
    {
        return null;
    }
    public override DamageData FinalDamage(Table_Manager.EnemyData _TargetData, Character.CharacterState _state)
    {
        DamageData data = new DamageData();
        float damage = CalcDamage();

        Penetration = 0;
        SkillMultiple = 1;

        switch (_state)
        {
            case Character.CharacterState.Attack:
                Singleton<Character>.Get.Heal_STA(4);
                break;
            case Character.CharacterState.Skill_1:
                float time = Singleton<Character>.Get.chargeEndTime - Singleton<Character>.Get.chargeStartTime;
                // Charge time picks the multiplier: under 1s gives 2.5, under 2s gives 5, under 3s
                // gives 7, and anything longer gives 9. For example, with base 100, a 1.5s charge
                // against DEF 20 ignores 10 DEF, giving 1000/20 = 50 × 5 = 250.
                if (time < 1)
                {
                    SkillMultiple *= 2.5f;
                }
                else if (time < 2)
                {
                    SkillMultiple *= 5;
                }
                else if (time < 3)
                {
                    SkillMultiple *= 7;
                }
                else
                {
                    SkillMultiple *= 9;
                }
                Penetration = _TargetData.DEF / 2;
                break;
            case Character.CharacterState.Skill_2:
                damage *= 3.5f;
                break;
            case Character.CharacterState.Skill_3:
                damage *= 2.5f;
                break;
        }

        damage = (damage * 10) / (10 + (_TargetData.DEF - Penetration));
        damage *= SkillMultiple;

        // The critical roll comes from the bow's chance.
        bool isCritcal = Singleton<Character>.Get.li_Weapon[(int)WeaponType.Bow].CalcCritical();

        if (isCritcal)
        {
            damage *= 2;
        }

        // The cast drops the fraction, so 66.7 becomes 66.
        data.Dmg = (int)damage;
        data.isCritcal = isCritcal;

        return data;
    }


}
