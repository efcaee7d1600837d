/*
 * Plays fights and stages by sending the engine's messages directly. OnTriggerEnter2D with a
 * weapon, arrow or enemy attack collider stands for a hit, and Attack, EndAnimation, SetChargeTime
 * and similar messages stand for animation events. Fight starts a new game with the chosen weapon
 * and critical chance 0, creates one enemy and waits a second. Shoot fires one bow shot, Strike
 * waits for one enemy attack and delivers it, and damage is read as HP lost. The stage helpers
 * select and start a stage, wait out its opening popup and beat every enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;
using State = Character.CharacterState;

/// <summary>Enemies, hits, arrows, stages and the camp, with hits sent as the engine would.</summary>
public class WorldJobs
{
    /// <summary>
    /// Lists the enemies found under the enemy manager, in child order.
    /// </summary>
    private static List<Enemy> Enemies()
    {
        return new List<Enemy>(Singleton<Enemy_Manager>.Get.GetComponentsInChildren<Enemy>());
    }

    /// <summary>A new game with the weapon equipped, no criticals, and one enemy out.</summary>
    private static Enemy Fight(int _weaponID)
    {
        Character c = NewGame();
        c.ChangeWeapon(Item(_weaponID));
        c.equip_Weapon.data.critical = 0;
        Singleton<Enemy_Manager>.Get.CreateEnemy();
        // One second, 60 frames, passes before the first listed enemy is taken.
        Seconds(1f);
        return Enemies()[0];
    }

    private static void Hit(Enemy _enemy, Collider2D _collider)
    {
        // Calls the enemy's trigger handler as the physics engine would when the collider enters
        // it.
        _enemy.SendMessage("OnTriggerEnter2D", _collider);
    }

    private static Arrow Shoot(State _state)
    {
        // Puts the character in the given state and sends Attack true, then takes the first Arrow
        // under the equipped weapon. Attack false and EndAnimation close the attack, and the arrow
        // is returned for the test to use.
        Character c = C;
        c.ChangeState(_state);
        c.SendMessage("Attack", true);
        Arrow arrow = c.equip_Weapon.GetComponentsInChildren<Arrow>()[0];
        c.SendMessage("Attack", false);
        c.SendMessage("EndAnimation");
        return arrow;
    }

    /// <summary>Runs frames until the enemy strikes, holding the keys.</summary>
    private static void UntilStrike(Enemy _enemy, params KeyCode[] _keys)
    {
        // Stops as soon as the enemy's attack collider turns on, or after at most 600 frames,
        // which is 10 s.
        for (int i = 0; i < 600 && !_enemy.col_Attack.enabled; i++)
        {
            Frames(1, _keys);
        }
    }

    private static void Strike(Enemy _enemy, Component _target, params KeyCode[] _keys)
    {
        UntilStrike(_enemy, _keys);
        // The hit is then handed to the target's trigger handler directly.
        _target.SendMessage("OnTriggerEnter2D", _enemy.col_Attack);
    }

    [Fact]
    public void MeleeHitsKillGiveExpAndCountForTheQuest()
    {
        Enemy enemy = Fight(200000);
        Character c = C;
        Collider2D sword = c.equip_Weapon.GetComponent<Collider2D>();
        // With STA 50, one Z frame starts an attack. The first hit comes before the Attack
        // message, so the enemy keeps its 30 HP.
        c.STA = 50;
        Frames(1, KeyCode.Z);
        Hit(enemy, sword);
        Assert.Equal(30, enemy.HP);
        // After Attack true the same collider deals 16 and gives back 7 STA, taking it from 50 to
        // 57.
        c.SendMessage("Attack", true);
        Hit(enemy, sword);
        Assert.Equal((30 - 16, 57), (enemy.HP, c.STA));
        // The third hit takes the remaining 14. The enemy object is then expected to test false,
        // and the kill gives 20 EXP and one quest count.
        Hit(enemy, sword);
        Assert.False(enemy);
        Assert.Equal((20, 1), (c.EXP, c.QuestCount));
    }

    [Fact]
    public void EachStateAndChargeBandDealsItsDamage()
    {
        // (weapon, state, charge seconds, damage) against DEF 2 at Level 1: ATK 20, 26 and 22 with the weapon.
        var cases = new (int, State, float, int)[]
        {
            (200000, State.Attack, 0f, 16), (200000, State.Skill_1, 0f, 36), (200000, State.Skill_2, 0.5f, 72),
            (200000, State.Skill_2, 1.5f, 109), (200000, State.Skill_2, 2.5f, 181), (200000, State.Skill_3, 0f, 63),
            (210000, State.Attack, 0f, 32), (210000, State.Skill_1, 0.5f, 65), (210000, State.Skill_1, 1.5f, 130),
            (210000, State.Skill_1, 2.5f, 212), (210000, State.Skill_1, 3.5f, 283), (210000, State.Skill_2, 0f, 59),
            (210000, State.Skill_3, 0f, 47), (220000, State.Attack, 0f, 18), (220000, State.Skill_1, 0.5f, 50),
            (220000, State.Skill_1, 1.5f, 100), (220000, State.Skill_1, 2.5f, 140), (220000, State.Skill_1, 3.5f, 180),
            (220000, State.Skill_2, 0f, 64), (220000, State.Skill_3, 0f, 45)
        };
        // At Level 2 the DEF of 2 is no longer above Level, so the Level-based penetration ignores all of it.
        var levelTwo = new (int, State, float, int)[]
        {
            (200000, State.Skill_1, 0f, 40), (200000, State.Skill_3, 0f, 70), (210000, State.Skill_2, 0f, 65)
        };
        foreach ((int weapon, State state, float charge, int damage) in System.Linq.Enumerable.Concat(cases, levelTwo))
        {
            // Each case starts a new fight, and cases found in levelTwo run at Level 2. Setting
            // the start to 0 and the end to the case's seconds makes the charge exactly that long.
            Enemy enemy = Fight(weapon);
            Character c = C;
            c.Level = System.Array.IndexOf(levelTwo, (weapon, state, charge, damage)) < 0 ? 1 : 2;
            enemy.HP = 1000;
            c.chargeStartTime = 0f;
            c.chargeEndTime = charge;
            // The bow hits through an arrow fired by Shoot. Melee weapons set the state, send
            // Attack true and touch the enemy with the weapon's collider.
            if (weapon == 220000)
            {
                Hit(enemy, Shoot(state).GetComponent<Collider2D>());
            }
            else
            {
                c.currentState = state;
                c.SendMessage("Attack", true);
                Hit(enemy, c.equip_Weapon.GetComponent<Collider2D>());
            }
            // Comparing whole tuples puts the failing case into the assertion message.
            Assert.Equal((weapon, state, charge, damage), (weapon, state, charge, 1000 - enemy.HP));
        }
    }

    [Fact]
    public void CriticalsAndTheLongChargeHeal()
    {
        int[] weapons = { 200000, 210000, 220000 };
        // Expected damage of each weapon's normal attack with critical raised to 10000.
        int[] critical = { 33, 81, 36 };
        for (int i = 0; i < 3; i++)
        {
            Enemy enemy = Fight(weapons[i]);
            Character c = C;
            c.equip_Weapon.data.critical = 10000;
            enemy.HP = 1000;
            c.currentState = State.Attack;
            // Only the melee weapons need Attack true, because the bow's arrow comes from Shoot.
            if (i < 2)
            {
                c.SendMessage("Attack", true);
            }
            Hit(enemy, (i == 2) ? Shoot(State.Attack).GetComponent<Collider2D>() : c.equip_Weapon.GetComponent<Collider2D>());
            Assert.Equal(critical[i], 1000 - enemy.HP);
        }

        // The two-hand Skill_1 with 1.5 s of charge is expected to heal, taking HP from 50 to 56,
        // while 0.5 s leaves HP at 50.
        foreach ((float charge, int hp) in new[] { (0.5f, 50), (1.5f, 56) })
        {
            Enemy enemy = Fight(210000);
            Character c = C;
            c.GetDamaged(50);
            c.currentState = State.Skill_1;
            c.chargeEndTime = c.chargeStartTime + charge;
            c.SendMessage("Attack", true);
            Hit(enemy, c.equip_Weapon.GetComponent<Collider2D>());
            Assert.Equal(hp, c.HP);
        }
    }

    [Fact]
    public void ArrowsFlyTheWayTheCharacterFacesAndHitWithTheReleaseState()
    {
        Enemy enemy = Fight(220000);
        Character c = C;
        // The bow is driven through its events by hand: SetChargeTime, Attack true to release the
        // arrow, EndChargeTime, Attack false and EndAnimation.
        Frames(1, KeyCode.Z);
        c.SendMessage("SetChargeTime");
        c.SendMessage("Attack", true);
        Arrow arrow = c.equip_Weapon.GetComponentsInChildren<Arrow>()[0];
        Assert.True(arrow.gameObject.activeSelf);
        c.SendMessage("EndChargeTime");
        c.SendMessage("Attack", false);
        c.SendMessage("EndAnimation");
        float x = arrow.transform.position.x;
        Frames(6);
        // Six frames move the arrow 0.8 toward negative x, about 8 units a second.
        Assert.Equal(x - 0.8f, arrow.transform.position.x, 3);
        Hit(enemy, arrow.GetComponent<Collider2D>());
        // The hit deals 18, taking the enemy from 30 to 12, and the arrow hides.
        Assert.Equal(30 - 18, enemy.HP);
        Assert.False(arrow.gameObject.activeSelf);

        // The same arrow object carries the charged X shot. After 1.5 s of charge it deals 100,
        // the bow's 1.5 s band in the table above.
        enemy.HP = 1000;
        Frames(1, KeyCode.X);
        c.SendMessage("SetChargeTime");
        c.SendMessage("Attack", true);
        Seconds(1.5f, KeyCode.X);
        c.SendMessage("EndChargeTime");
        c.SendMessage("Attack", false);
        c.SendMessage("EndAnimation");
        Hit(enemy, arrow.GetComponent<Collider2D>());
        Assert.Equal(100, 1000 - enemy.HP);

        // An arrow that hits nothing is expected to hide within 1.5 s.
        Shoot(State.Attack);
        Seconds(1.5f);
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void TakingHitsBlocksDodgesAndDeath()
    {
        Enemy enemy = Fight(200000);
        Character c = C;
        // With the enemy 0.3 to the right, its strike costs 5 HP and a pooled label shows 5.
        enemy.transform.position = c.transform.position + new Vector3(0.3f, 0f, 0f);
        Strike(enemy, c.hitBox);
        Assert.Equal(100 - 5, c.HP);
        Assert.Contains(Singleton<ObjectPool_Manager>.Get.GetComponentsInChildren<UILabel>(), r => r.text == "5");

        enemy.transform.position = c.transform.position - new Vector3(0.3f, 0f, 0f);
        // With the enemy on the left and C held through the one-hand charge, the strike is
        // blocked. HP stays at 95, 5 STA is paid instead and the label reads Block.
        Frames(40, KeyCode.C);
        UntilStrike(enemy, KeyCode.C);
        int sta = c.STA;
        c.hitBox.SendMessage("OnTriggerEnter2D", enemy.col_Attack);
        Assert.Equal((95, sta - 5), (c.HP, c.STA));
        Assert.Contains(Singleton<ObjectPool_Manager>.Get.GetComponentsInChildren<UILabel>(), r => r.text == "Block");
        Frames(1);
        c.SendMessage("EndAnimation");
        Seconds(1.5f);

        // A strike during the dodge is expected to do no damage, and invincibility(5) turns the
        // next strike away with notice 61. After that wears off, the bow's Skill_2 also takes no
        // damage, so HP stays at 95.
        Frames(1, KeyCode.Space);
        Strike(enemy, c.hitBox);
        c.SendMessage("EndAnimation");
        c.invincibility(5f);
        Strike(enemy, c.hitBox);
        Assert.Equal(LM.DATA[61], c.noticeSay.lb_Notice.text);
        Seconds(5f);
        c.ChangeWeapon(Item(220000));
        c.ChangeState(State.Skill_2);
        Strike(enemy, c.hitBox);
        Assert.Equal(95, c.HP);

        c.ChangeState(State.Idle);
        // A hit of 100 from Idle kills: the state is Die, the character is not alive and the death
        // BGM plays. Keys do nothing until Resirrection restores full HP and STA and the Idle
        // state.
        c.GetDamaged(100);
        Assert.Equal((State.Die, false, "Sound/Bgm_death"), (c.currentState, c.isLive, Singleton<Sound_Manager>.Get.bgmSource.clip.name));
        Frames(1, KeyCode.Z);
        Assert.Equal(State.Die, c.currentState);
        c.Resirrection();
        Assert.Equal((100, 100, State.Idle), (c.HP, c.STA, c.currentState));
    }

    [Fact]
    public void BlockChanceFollowsTheState()
    {
        // A seed whose first roll blocks at the Attack chance (3500) but not at the Idle chance (2000).
        int seed = 0;
        while (new System.Random(seed).Next(0, 10000) is < 2000 or >= 3500)
        {
            seed++;
        }
        foreach ((State state, int hp) in new[] { (State.Idle, 95), (State.Attack, 100) })
        {
            Enemy enemy = Fight(200000);
            Character c = C;
            enemy.transform.position = c.transform.position - new Vector3(0.3f, 0f, 0f);
            Frames(1);
            c.ChangeState(state);
            // Seeding just before the hit makes the chosen roll the first one. It fails at the
            // Idle chance, so 5 damage lands, and blocks at the Attack chance.
            Random.InitState(seed);
            c.GetDamaged(enemy.StrikeDamage(c.DEF), enemy.transform);
            Assert.Equal(hp, c.HP);
        }
    }

    private static void StartStage(int _stageID)
    {
        // The start popup shows at once, and 1.6 s, which is 96 frames, later no popup may be
        // left.
        Singleton<Map_Manager>.Get.SelectStage(_stageID);
        Singleton<Stage_Manager>.Get.StartStage();
        Assert.True(Singleton<Popup_Manager>.Get.StageStart.gameObject.activeSelf);
        Seconds(1.6f);
        Assert.True(Singleton<Popup_Manager>.Get.isEmptyList());
    }

    private static void ClearNormalStage()
    {
        // After 2 s stage 1 has created all its enemies. Each then takes 100 damage, and one more
        // frame lets the stage see it is cleared.
        StartStage(1);
        Seconds(2f);
        Assert.True(Singleton<Enemy_Manager>.Get.isEndCreateEnemy());
        foreach (Enemy enemy in Enemies())
        {
            enemy.Damaged(new DamageData { Dmg = 100 });
        }
        Frames(1);
    }

    [Fact]
    public void ANormalStageIsClearedOnceAllEnemiesAreBeaten()
    {
        Character c = NewGame();
        ClearNormalStage();
        Popup_StageResult result = Singleton<Popup_Manager>.Get.StageResult;
        // The first clear gives 1 dia and opens stageLevel 2. A repeat gives 50 gold and leaves
        // stageLevel at 2.
        Assert.Equal((1, 2, "First Clear"), (c.dia, c.stageLevel, result.lb_Result.text));
        result.Close();
        ClearNormalStage();
        Assert.Equal((50, 2, "Gold +50"), (c.gold, c.stageLevel, result.lb_Reward.text));
    }

    [Fact]
    public void TimedStagesWinOrLoseByTheirRules()
    {
        Character c = NewGame();
        StartStage(3);
        // Right after the start the remaining time is expected between 49.8 and 50, and outlasting
        // 50 s more kills the character.
        Assert.InRange(Singleton<IngameUI_Manager>.Get.GetRemainTime(), 49.8f, 50f);
        Seconds(50f);
        Assert.False(c.isLive);

        c = NewGame();
        StartStage(4);
        // In stage 4 the defended object has 50 HP. One enemy strike takes 8, and stamina potion
        // 410000 gives it back 4. Holding out 40 s wins 1 dia and hides the object.
        DefenceObject defence = Singleton<Map_Manager>.Get.defenceObj;
        Assert.Equal(50, defence.HP);
        Seconds(1f);
        Strike(Enemies()[0], defence);
        Assert.Equal(42, defence.HP);
        c.AddItem(410000);
        c.UseItem(Item(410000));
        Assert.Equal(46, defence.HP);
        Seconds(40f);
        Assert.Equal((1, false), (c.dia, defence.gameObject.activeSelf));

        c = NewGame();
        StartStage(4);
        defence = Singleton<Map_Manager>.Get.defenceObj;
        // An object at 0 HP loses the stage on the next frame and kills the character.
        defence.HP = 0;
        Frames(1);
        Assert.False(c.isLive);

        c = NewGame();
        StartStage(5);
        Seconds(1f);
        // Stage 5 takes 4 HP within its first second. After ResetStage, 2 more seconds cost
        // nothing and the remaining-time label hides.
        Assert.Equal(96, c.HP);
        Singleton<Stage_Manager>.Get.ResetStage();
        Seconds(2f);
        Assert.Equal(96, c.HP);
        Assert.False(Singleton<IngameUI_Manager>.Get.lb_RemainTime.gameObject.activeSelf);
    }

    [Fact]
    public void CampObjectsAndTheQuake()
    {
        Character c = NewGame();
        c.AddGold(1000);
        c.CampLevelUp();
        // Camp level 1 shows the first two of the three camp objects.
        Assert.Equal(new[] { true, true, false }, Singleton<Map_Manager>.Get.camp.li_CampObject.ConvertAll(r => r.activeSelf));

        Singleton<Popup_Manager>.Get.CampLevelUp.Close();
        c.ChangeWeapon(Item(210000));
        // Holding X with the two-hand weapon for 1.5 s and then for 2.5 s: only the longer charge
        // leaves a BashQuakeEffect clone under the pivot once SetSkillObject is sent.
        foreach ((float seconds, int quakes) in new[] { (1.5f, 0), (2.5f, 1) })
        {
            Frames(1, KeyCode.X);
            Seconds(seconds, KeyCode.X);
            Frames(1);
            c.SendMessage("SetSkillObject");
            c.SendMessage("EndAnimation");
            Assert.Equal(quakes, System.Array.FindAll(c.RotationPivot.GetComponentsInChildren<Transform>(), r => r.name == "BashQuakeEffect(Clone)").Length);
            Frames(1);
        }
    }
}
