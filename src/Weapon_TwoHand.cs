/*
 * Computes two-hand damage from the character's current state using the same DEF formula as the
 * other weapons. It applies heavier multipliers and a 2.5× critical. Plain attacks restore
 * stamina, and longer charges heal by a percentage.
 */
using UnityEngine;

public class Weapon_TwoHand : Weapon
{
    public Weapon_TwoHand()
    {

    }

    public override DamageData FinalDamage(Table_Manager.EnemyData _TargetData)
    {
        DamageData data = new DamageData();
        float damage = CalcDamage();

        Penetration = 0;
        SkillMultiple = 1;

        switch (Singleton<Character>.Get.currentState)
        {
            case Character.CharacterState.Attack:
                // Even plain attacks deal 1.5× damage and restore 10 stamina.
                SkillMultiple = 1.5f;
                Singleton<Character>.Get.Heal_STA(10);
                break;
            case Character.CharacterState.Skill_1:
                float time = Singleton<Character>.Get.chargeEndTime - Singleton<Character>.Get.chargeStartTime;
                // Longer charges raise both multiplier and penetration. Under 1s gives 3× with no
                // penetration, under 2s gives 6× ignoring a third of DEF, and under 3s gives 9×.
                // Anything longer gives 12×, and both of the top tiers ignore half of DEF.
                if (time < 1)
                {
                    SkillMultiple = 3;
                }
                else if (time < 2)
                {
                    Penetration = _TargetData.DEF / 3;
                    SkillMultiple = 6;
                }
                else if (time < 3)
                {
                    Penetration = _TargetData.DEF / 2;
                    SkillMultiple = 9;
                }
                else
                {
                    Penetration = _TargetData.DEF / 2;
                    SkillMultiple = 12;
                }

                // The strict comparison means a charge of exactly 1s reaches the 6× tier but gives
                // no heal. For example, a 2.5s charge at Level 10 heals 9 + 10/5 = 11 percent.
                if (time > 1)
                {
                    float percent = SkillMultiple + Singleton<Character>.Get.Level / 5;
                    Singleton<Character>.Get.Heal_Pecent((int)percent);
                }

                break;
            case Character.CharacterState.Skill_2:
                SkillMultiple = 2.5f;
                if (_TargetData.DEF > Singleton<Character>.Get.Level)
                {
                    Penetration = Singleton<Character>.Get.Level;
                }
                else
                {
                    Penetration = _TargetData.DEF;
                }
                break;
            case Character.CharacterState.Skill_3:
                SkillMultiple = 2;
                // Unlike Skill_2, this penetration does not depend on Level.
                Penetration = _TargetData.DEF / 2;
                break;

        }

        damage = (damage * 10) / (10 + (_TargetData.DEF - Penetration));
        damage *= SkillMultiple;

        // The critical roll uses the two-hand weapon's chance.
        bool isCritcal = Singleton<Character>.Get.li_Weapon[(int)WeaponType.TwoHand].CalcCritical();

        if (isCritcal)
        {
            damage *= 2.5f;
        }

        // The cast truncates, so a critical hit of 41 × 2.5 = 102.5 stores 102.
        data.Dmg = (int)damage;
        data.isCritcal = isCritcal;

        return data;
    }
}
