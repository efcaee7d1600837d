/*
 * Computes one-hand damage from the character's current state, which it reads from the singleton
 * rather than taking as an argument. A per-skill multiplier and penetration feed the shared DEF
 * formula, and a critical doubles the result. Basic attacks also restore 7 stamina.
 */
using UnityEngine;

public class Weapon_OneHand : Weapon
{
    public Weapon_OneHand()
    {

    }

    public override DamageData FinalDamage(Table_Manager.EnemyData _TargetData)
    {
        DamageData data = new DamageData();
        float damage = CalcDamage();

        // Both values are reset on every call, so a previous skill's multiplier or penetration
        // cannot carry into a plain attack.
        Penetration = 0;
        SkillMultiple = 1;

        switch (Singleton<Character>.Get.currentState)
        {
            case Character.CharacterState.Attack:
                Singleton<Character>.Get.Heal_STA(7);
                break;
            case Character.CharacterState.Skill_1:
                SkillMultiple = 2;
                // Penetration equals the character's Level, but no more than DEF, so effective
                // DEF never drops below zero here.
                if (_TargetData.DEF > Singleton<Character>.Get.Level)
                {
                    Penetration = Singleton<Character>.Get.Level;
                }
                else
                {
                    Penetration = _TargetData.DEF;
                }
                break;
            case Character.CharacterState.Skill_2:
                float time = Singleton<Character>.Get.chargeEndTime - Singleton<Character>.Get.chargeStartTime;

                // Charge time picks the multiplier: under 1s gives 4, under 2s gives 6, and
                // anything longer gives 10. Every tier ignores half of DEF.
                if (time < 1f)
                {
                    SkillMultiple = 4;
                }
                else if (time < 2f)
                {
                    SkillMultiple = 6;
                }
                else
                {
                    SkillMultiple = 10;
                }
                Penetration = _TargetData.DEF / 2;
                break;
            case Character.CharacterState.Skill_3:
                // This uses the same Level-capped penetration as Skill_1. For example, Level 5
                // against DEF 8 ignores 5, leaving 3 effective DEF.
                SkillMultiple = 3.5f;
                if (_TargetData.DEF > Singleton<Character>.Get.Level)
                {
                    Penetration = Singleton<Character>.Get.Level;
                }
                else
                {
                    Penetration = _TargetData.DEF;
                }
                break;

        }

        // With base 100, DEF 12 and penetration 6, this gives 1000/16 = 62.5 before the skill
        // multiplier. Zero effective DEF leaves damage unchanged.
        damage = (damage * 10) / (10 + (_TargetData.DEF - Penetration));
        damage *= SkillMultiple;

        // The critical roll uses the one-hand weapon's chance.
        bool isCritcal = Singleton<Character>.Get.li_Weapon[(int)WeaponType.OneHand].CalcCritical();

        if (isCritcal)
        {
            damage *= 2;
        }

        data.Dmg = (int)damage;
        data.isCritcal = isCritcal;

        return data;
    }
}
