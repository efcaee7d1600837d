/*
 * Checks the interface side of play. Keys, on-screen buttons and the joystick drive attacks,
 * skills, dodges and walking. The tests also cover the stamina and HP bars, the quick slot,
 * inventory and storage slots, gold and dia limits, potions, camp levels and throttled saving.
 * Messages such as EndAnimation, OnPress and OnDrag go through SendMessage as the engine or the UI
 * would send them, so a test can end an animation or press a button without waiting. Notices and
 * warnings are compared with LM.DATA entries rather than with literal text.
 */
using UnityEngine;
using Xunit;
using static Play;
using State = Character.CharacterState;
using Button = IngameUI_Manager.PressButtonName;

/// <summary>The interface, driven by keys, buttons and the character's calls.</summary>
public class InterfaceJobs
{
    private static IngameUI_Manager UI
    {
        get { return Singleton<IngameUI_Manager>.Get; }
    }

    private static Popup_Manager Popups
    {
        get { return Singleton<Popup_Manager>.Get; }
    }

    /// <summary>
    /// Scans the sound manager's audio sources for a looping one whose clip is Sound/&lt;name&gt;.
    /// The first such source decides the result, and false comes back when there is none.
    /// </summary>
    private static bool LoopPlaying(string _name)
    {
        foreach (AudioSource source in Singleton<Sound_Manager>.Get.GetComponentsInChildren<AudioSource>())
        {
            if (source.clip != null && source.clip.name == $"Sound/{_name}" && source.loop)
                return source.isPlaying;
        }
        return false;
    }

    [Fact]
    public void KeysButtonsAndStickAttackUseSkillsAndWalk()
    {
        Character c = NewGame();
        KeyCode[] skillKeys = { KeyCode.X, KeyCode.C, KeyCode.V };
        // For each of the three weapons, Z starts a normal attack and X, C and V start the three
        // skills. STA is reset to 100 before each skill so that its cost can be read from the
        // weapon's skill table.
        foreach (int id in new[] { 200000, 210000, 220000 })
        {
            c.ChangeWeapon(Item(id));
            Frames(1, KeyCode.Z);
            Assert.Equal(State.Attack, c.currentState);
            // EndAnimation is sent as the animation event would be, so the next key can start a
            // new action.
            c.SendMessage("EndAnimation");
            for (int i = 0; i < 3; i++)
            {
                c.STA = 100;
                Frames(1, skillKeys[i]);
                // Skill_1 + i relies on the three skill states being consecutive in the enum.
                Assert.Equal(State.Skill_1 + i, c.currentState);
                // li_SkillData is indexed by the weapon type as an int, and li_Cost by the skill's
                // position.
                Assert.Equal(100 - Singleton<Table_Manager>.Get.li_SkillData[(int)c.currentWeaponType].li_Cost[i], c.STA);
                c.SendMessage("EndAnimation");
            }
        }
        // With STA 5 the third skill is refused: the state stays Idle, nothing is spent and notice
        // 15 shows.
        c.STA = 5;
        Frames(1, KeyCode.V);
        Assert.Equal((State.Idle, 5), (c.currentState, c.STA));
        Assert.Equal(LM.DATA[15], c.noticeSay.lb_Notice.text);

        // OnPress true holds the attack button until the matching false, and one frame while it is
        // held starts an attack.
        UI.li_Button[(int)Button.Attack].SendMessage("OnPress", true);
        Frames(1);
        Assert.Equal(State.Attack, c.currentState);
        UI.li_Button[(int)Button.Attack].SendMessage("OnPress", false);
        c.SendMessage("EndAnimation");
        // A drag of 50 to the right walks and turns like the right arrow does. Releasing the stick
        // with OnPress false stops the walk a frame later.
        UI.joyStick.SendMessage("OnDrag", new Vector2(50f, 0f));
        Frames(10);
        Assert.Equal((State.Move, 180f), (c.currentState, c.RotationPivot.rotation.eulerAngles.y));
        UI.joyStick.SendMessage("OnPress", false);
        Frames(1);
        Assert.Equal(State.Idle, c.currentState);

        // While a warning popup is open Z does nothing, and closing the popup lets the same key
        // attack again.
        Popups.Warning.Show("note");
        Frames(1, KeyCode.Z);
        Assert.Equal(State.Idle, c.currentState);
        Popups.Warning.Close();
        Frames(1, KeyCode.Z);
        Assert.Equal(State.Attack, c.currentState);
    }

    [Fact]
    public void DodgeWaitsItsCoolTimeAndChargesEndOnRelease()
    {
        Character c = NewGame();
        c.ChangeWeapon(Item(200000));
        // Right after the dodge ends, its button cover is full (1), so a second Space is ignored.
        Frames(1, KeyCode.Space);
        Assert.Equal(State.Dodge, c.currentState);
        c.SendMessage("EndAnimation");
        Assert.Equal(1f, UI.li_Button[(int)Button.Dodge].sp_Cover.fillAmount);
        Frames(1, KeyCode.Space);
        Assert.Equal(State.Idle, c.currentState);
        // One second, which is 60 frames, empties the cover and lets Space dodge again.
        Seconds(1f);
        Assert.Equal(0f, UI.li_Button[(int)Button.Dodge].sp_Cover.fillAmount);
        Frames(1, KeyCode.Space);
        Assert.Equal(State.Dodge, c.currentState);
        c.SendMessage("EndAnimation");

        // Holding C with the one-hand weapon shows the charge gauge at once. After 40 more frames
        // the skill has fired as Skill_2, and the gauge hides one frame after release.
        Frames(1, KeyCode.C);
        Assert.True(c.sp_Charge.gameObject.activeSelf);
        Frames(40, KeyCode.C);
        Assert.Equal(State.Skill_2, c.currentState);
        Frames(1);
        Assert.False(c.sp_Charge.gameObject.activeSelf);
        c.SendMessage("EndAnimation");

        c.ChangeWeapon(Item(210000));
        // With the two-hand weapon, X charges while a loop sound plays.
        Frames(1, KeyCode.X);
        Assert.True(c.sp_Charge.gameObject.activeSelf && LoopPlaying("Effect_TwoHand_Charge"));
        Frames(40, KeyCode.X);
        // After 1 + 40 held frames the fill is expected at 40/60/4, about 0.167.
        Assert.Equal(40f / 60f / 4f, c.sp_Charge.fillAmount, 3);
        Frames(1);
        // Releasing the key stops both the gauge and the loop sound.
        Assert.False(c.sp_Charge.gameObject.activeSelf || LoopPlaying("Effect_TwoHand_Charge"));
        Assert.Equal(274f / 60f, c.anim["TwoHand_Skill_1"].time, 3);
        // The recorded charge spans all 41 held frames.
        Assert.Equal(41f / 60f, c.chargeEndTime - c.chargeStartTime, 3);
    }

    [Fact]
    public void StaminaComesBackWhileAliveAndTheBarsFollow()
    {
        Character c = NewGame();
        // STA 50 and a hit of 30 leave HP 70, so the HP bar reads 0.7 and the blood overlay 0.3,
        // the share of HP lost.
        c.STA = 50;
        c.GetDamaged(30);
        Assert.Equal(0.7f, c.topStatUI.sp_HP.fillAmount, 3);
        Assert.Equal(0.3f, Singleton<SceneEffect>.Get.sp_Blood.alpha, 3);
        // One second takes STA from 50 to 58, about 8 a second, and the label follows.
        Seconds(1f);
        Assert.Equal(58, c.STA);
        Assert.Equal("58/100", c.topStatUI.lb_STA.text);
        // After Death the next second adds no STA, the HP label reads 0/100 and the blood overlay
        // is full.
        c.Death();
        Seconds(1f);
        Assert.Equal((58, "0/100"), (c.STA, c.topStatUI.lb_HP.text));
        Assert.Equal(1f, Singleton<SceneEffect>.Get.sp_Blood.alpha);
    }

    [Fact]
    public void InventoryAndStorageStackMoveAndRefuse()
    {
        Character c = NewGame();
        c.AddItem(400000, 2);
        // Potion 400000 fills the HP quick slot. The slot's label counts down, and using the last
        // potion empties the slot.
        c.UseItem(Item(400000));
        Assert.Equal("1", UI.slot_HP.lb_Count.text);
        c.UseItem(Item(400000));
        Assert.Null(UI.slot_HP.data);
        c.AddItem(400000, 3);
        Assert.Equal((Item(400000), "3"), (UI.slot_HP.data, UI.slot_HP.lb_Count.text));
        // Each move to storage takes the whole stack, first 5 and then 2. Storage merges them into
        // one stack of 7, and a single move brings it all back.
        c.AddItem(400000, 2);
        c.MoveItem_Storage(Item(400000));
        c.AddItem(400000, 2);
        c.MoveItem_Storage(Item(400000));
        Assert.Null(Item(400000));
        c.MoveItem_Inventory(c.GetList_Storage()[0]);
        Assert.Equal(7, Item(400000).count);
        Assert.Empty(c.GetList_Storage());

        // Six entries plus 14 swords that do not stack fill all 20 slots. Another weapon is then
        // refused with notice 12, while one more potion still joins its stack.
        Assert.True(c.AddItem(200000, 14));
        Assert.False(c.AddItem(210000));
        Assert.Equal(LM.DATA[12], c.noticeSay.lb_Notice.text);
        Assert.True(c.AddItem(400000));
        Assert.Equal(20, c.GetList_Item().Count);

        // Eleven moves of the last sword: storage takes 10, its maximum, and the eleventh is
        // refused with warning 13, leaving 10 entries in each list.
        for (int i = 0; i < 11; i++)
        {
            c.MoveItem_Storage(c.GetList_Item().FindLast(r => r.tableData.id == 200000));
        }
        Assert.Equal((10, 10), (c.GetList_Storage().Count, c.GetList_Item().Count));
        Assert.Equal(LM.DATA[13], Popups.Warning.lb_Text.text);
        // Ten more swords fill the inventory again, so moving one back from storage is refused
        // with warning 12.
        c.AddItem(200000, 10);
        c.MoveItem_Inventory(c.GetList_Storage()[0]);
        Assert.Equal((10, 20), (c.GetList_Storage().Count, c.GetList_Item().Count));
        Assert.Equal(LM.DATA[12], Popups.Warning.lb_Text.text);

        // Refresh rebuilds the slots so the potion's slot index matches its place in the list. Its
        // stack reads 8, that is 7 + 1.
        Popups.Ingame.Refresh();
        Slot_Item potionSlot = Popups.Ingame.li_InventorySlot[c.GetList_Item().IndexOf(Item(400000))];
        Assert.Equal(("Icon_HP_Potion", "8"), (potionSlot.sp_Icon.spriteName, potionSlot.lb_Count.text));
        Assert.Equal("Icon_OneHand_0", Popups.Ingame.li_StorageSlot[9].sp_Icon.spriteName);
    }

    [Fact]
    public void SellSortRemoveAndTheQuickSlot()
    {
        Character c = NewGame();
        c.AddItem(400000, 4);
        // The quick slot holds the very same entry object as the inventory.
        Assert.Same(Item(400000), UI.slot_HP.data);
        // Selling 3 potions gives 30 gold, 10 each, and leaves 1 potion.
        c.Sell_Item(Item(400000), 3, false);
        Assert.Equal((30, 1, "30"), (c.gold, Item(400000).count, Popups.Ingame.lb_Gold.text));

        c.ChangeWeapon(Item(220000));
        c.Sorting_Inventory();
        // After the bow is equipped, sorting puts it first, then the armour and leg, then the
        // other weapons, then the potion. The first slot shows the equipped mark.
        Assert.Equal(new[] { 220000, 100200, 130200, 200000, 210000, 400000 }, c.GetList_Item().ConvertAll(r => r.tableData.id));
        Popups.Ingame.Refresh();
        Assert.True(Popups.Ingame.li_InventorySlot[0].go_Equip.activeSelf);
        c.Remove_Item(Item(100200));
        Assert.Null(Item(100200));

        // Moving the potion stack to storage also clears the HP quick slot.
        c.MoveItem_Storage(Item(400000));
        Assert.Null(UI.slot_HP.data);
    }

    [Fact]
    public void GoldAndDiaHaveTheirLimits()
    {
        Character c = NewGame();
        // Gold has a cap of 1,000,000,000. The add of 11 is reported false with warning 27, yet
        // gold is expected at exactly the cap, so the excess is cut rather than the whole sum
        // refused.
        Assert.True(c.AddGold(999999990));
        Assert.False(c.AddGold(11));
        Assert.Equal(1000000000, c.gold);
        Assert.Equal(LM.DATA[27], Popups.Warning.lb_Text.text);
        // Spending more than is held fails with warning 31. Spending 1000 leaves 999,999,000 on
        // the gold label.
        Assert.False(c.UseGold(1000000001));
        Assert.Equal(LM.DATA[31], Popups.Warning.lb_Text.text);
        Assert.True(c.UseGold(1000));
        Assert.Equal("999999000", Popups.Ingame.lb_Gold.text);
        // Dia starts at 0, so spending 1 is refused with warning 46.
        Assert.False(c.UseDia(1));
        Assert.Equal(LM.DATA[46], Popups.Warning.lb_Text.text);
        c.AddDia(2);
        Assert.True(c.UseDia(1));
        Assert.Equal(1, c.dia);
    }

    [Fact]
    public void PotionsRestoreUpToTheMax()
    {
        Character c = NewGame();
        // HP 30 plus a potion gives 80, so one potion heals 50. The second potion stops at the
        // maximum of 100, and the empty stack leaves the inventory. Stamina potion 410000 adds 40,
        // taking STA from 10 to 50.
        c.GetDamaged(70);
        c.AddItem(400000, 2);
        c.UseItem(Item(400000));
        Assert.Equal((80, 1), (c.HP, Item(400000).count));
        c.UseItem(Item(400000));
        Assert.Equal(100, c.HP);
        Assert.Null(Item(400000));
        c.STA = 10;
        c.AddItem(410000);
        c.UseItem(Item(410000));
        Assert.Equal(50, c.STA);
    }

    [Fact]
    public void CampLevelUpPaysGrowsAndSaves()
    {
        Character c = NewGame();
        // Camp level 1 costs 1000, taking gold from 1200 to 200. It unlocks hair 320100 and raises
        // both slot counts and lists to 24 and 15. It also opens the level-up popup, saves the
        // level and scales the touch object to 1.2.
        c.AddGold(1200);
        c.CampLevelUp();
        Assert.Equal((1, 200), (c.CampLevel, c.gold));
        Assert.True(c.CheckHaveCustomizing(320100));
        Assert.Equal((24, 15), (c.MaxInventory, c.MaxStorage));
        Assert.Equal((24, 15), (Popups.Ingame.li_InventorySlot.Count, Popups.Ingame.li_StorageSlot.Count));
        Assert.Equal("Camp Lv.1", Popups.CampLevelUp.lb_Level.text);
        Assert.False(Popups.isEmptyList());
        Assert.Equal(1, PlayerPrefs.GetInt("Character_CampLevel"));
        Assert.Equal(1.2f, c.go_Touch.transform.localScale.x);
    }

    [Fact]
    public void ASaveWhileTheMarkShowsWritesNothing()
    {
        Character c = NewGame();
        // A save made while the save mark still shows is skipped, so gold 77 is written only once
        // about 1.1 s, 66 frames, have passed.
        c.SavePlayerLocalData();
        c.gold = 77;
        c.SavePlayerLocalData();
        Assert.Equal(0, PlayerPrefs.GetInt("Character_gold"));
        Seconds(1.1f);
        c.SavePlayerLocalData();
        Assert.Equal(77, PlayerPrefs.GetInt("Character_gold"));
    }
}
