/*
 * Checks the character's own work on a new game: starting values, save and load, equipment and its
 * stats, walking, customizing and dye, alchemy, levelling and quests. Each test calls NewGame,
 * which clears PlayerPrefs, rebuilds the scene and runs one frame, and Play's assembly attribute
 * runs the tests one at a time because they share static singletons and PlayerPrefs. Item looks up
 * an inventory entry by table id and gives null when none is held.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The character's own jobs from a new game on.</summary>
public class CharacterJobs
{
    [Fact]
    public void NewGameStartsFromTheTables()
    {
        Character c = NewGame();
        Assert.Equal(1, c.Level);
        Assert.Equal((100, 100), (c.HP, c.STA));
        Assert.Equal((20, 10), (c.MaxInventory, c.MaxStorage));
        List<Slot_Item> slots = Singleton<Popup_Manager>.Get.Ingame.li_InventorySlot;
        Assert.Equal(20, slots.Count);
        // Only five items start in the inventory, so the sixth of the 20 slots (MaxInventory) is
        // empty.
        Assert.Equal(new[] { "Icon_OneHand_0", "Icon_TwoHand_0", "Icon_Bow_0", "Icon_Armor_0", "Icon_Leg_0", "" }, slots.GetRange(0, 6).ConvertAll(r => r.sp_Icon.spriteName));
        Assert.Equal(new Color(1f, 0.86f, 0.74f), Get<SpriteRenderer>("Body").color);
        Assert.Equal("Character/Face_0_Idle", c.sp_Face.sprite.name);
        Assert.Equal("Character/Hair_0", c.sp_Hair.sprite.name);
        Assert.Equal(ColorPreset.HexToColor("3C2A1EFF"), c.sp_Hair.color);
        Assert.Equal(new[] { 200000, 210000, 220000, 100200, 130200 }, c.GetList_Item().ConvertAll(r => r.tableData.id));
        // Every starting piece has count 0, while equipped pieces are expected at -1, so nothing
        // starts equipped, which matches NoWeapon.
        Assert.All(c.GetList_Item(), r => Assert.Equal(0, r.count));
        Assert.Equal(WeaponType.NoWeapon, c.currentWeaponType);
    }

    [Fact]
    public void SaveAndLoadGiveAllBack()
    {
        Character c = NewGame();
        c.ChangeWeapon(Item(210000));
        c.ChangeArmor(Item(100200));
        c.AddGold(500);
        c.AddExp(30);
        c.AddItem(400000, 2);
        c.MoveItem_Storage(Item(400000));
        c.AddCustomizing(300100);
        // Restart does not clear PlayerPrefs, so everything checked after it has to come back from
        // this one save.
        c.SavePlayerLocalData();

        c = Restart();
        Assert.Equal((500, 30), (c.gold, c.EXP));
        Assert.Equal(2, c.GetList_Storage().Find(r => r.tableData.id == 400000).count);
        Assert.True(c.CheckHaveCustomizing(300100));
        // Count -1 marks the two restored equipped pieces and 0 an unequipped one.
        Assert.Equal((-1, -1, 0), (Item(210000).count, Item(100200).count, Item(200000).count));
        Assert.Equal(WeaponType.TwoHand, c.currentWeaponType);
        Assert.True(c.dic_Equipment["Equip_Armor"].gameObject.activeSelf);
        // 2 + 1 is the DEF with the two-hand weapon alone, as in the next test, and armour 100200
        // adds 3.
        Assert.Equal(2 + 1 + 3, c.DEF);
    }

    [Fact]
    public void EquipShowsAndCountsEachPiece()
    {
        Character c = NewGame();
        c.ChangeWeapon(Item(210000));
        // Only the second of the three weapon objects shows, the one for the two-hand weapon
        // 210000.
        Assert.Equal(new[] { false, true, false }, c.li_Weapon.ConvertAll(w => w.gameObject.activeSelf));
        // Six frames of 1/60 s move the TwoHand_Idle clock to 0.1 s, checked to three decimals.
        Frames(6);
        Assert.Equal(0.1f, c.anim["TwoHand_Idle"].time, 3);
        Assert.Equal(2 + 1, c.DEF);

        c.ChangeArmor(Item(130200));
        Assert.True(c.dic_Equipment["Equip_LeftLeg"].gameObject.activeSelf && c.dic_Equipment["Equip_RightLeg"].gameObject.activeSelf);
        Assert.Equal("Equip/Leg_0", c.dic_Equipment["Equip_RightLeg"].sprite.name);
        // The bare values are ATK 10 and DEF 2, as seen after both pieces come off, so weapon and
        // leg 130200 together add 1 ATK and 3 DEF.
        Assert.Equal((11, 5), (c.ATK, c.DEF));

        c.AddItem(130300);
        c.ChangeArmor(Item(130300));
        // The replaced leg piece goes back to 0 and the new one to -1, so a swap needs no unequip
        // first.
        Assert.Equal((0, -1), (Item(130200).count, Item(130300).count));
        Assert.Equal("Equip/Leg_1", c.dic_Equipment["Equip_LeftLeg"].sprite.name);
        Assert.Equal((13, 8), (c.ATK, c.DEF));

        c.UnEquipArmor(Item(130300));
        c.UnEquipWeapon(Item(210000));
        Assert.False(c.dic_Equipment["Equip_LeftLeg"].gameObject.activeSelf);
        Assert.Equal((10, 2, WeaponType.NoWeapon), (c.ATK, c.DEF, c.currentWeaponType));
        Assert.DoesNotContain(c.li_Weapon, w => w.gameObject.activeSelf);

        c.AddItem(150200);
        c.ChangeArmor(Item(150200));
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, c.sp_Hair.maskInteraction);
        // Each ChangeVisible call flips a setting and stores it: the hidden helm frees the hair
        // from its mask and saves 0, and the shown chick saves 1.
        c.ChangeVisible_Helm();
        c.ChangeVisible_Chick();
        Assert.False(c.dic_Equipment["Equip_Helm"].gameObject.activeSelf);
        Assert.Equal(SpriteMaskInteraction.None, c.sp_Hair.maskInteraction);
        Assert.True(c.go_Chick.activeSelf);
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Character_Visible_Helm"), PlayerPrefs.GetInt("Character_Visible_Chick")));
    }

    [Fact]
    public void ArrowKeysWalkAndTurn()
    {
        Character c = NewGame();
        Frames(30, KeyCode.RightArrow);
        Assert.Equal(Character.CharacterState.Move, c.currentState);
        // Facing right reads 180 on the pivot's y angle, and facing left reads 0.
        Assert.Equal(180f, c.RotationPivot.rotation.eulerAngles.y);
        float x = c.transform.localPosition.x;
        // 30 frames is half a second of walking, and the test only asks for more than 0.2 units.
        Assert.True(x > 0.2f);
        // One frame with no key held is enough to fall back to Idle.
        Frames(1);
        Assert.Equal(Character.CharacterState.Idle, c.currentState);
        Frames(30, KeyCode.LeftArrow);
        Assert.Equal(0f, c.RotationPivot.rotation.eulerAngles.y);
        Assert.True(c.transform.localPosition.x < x - 0.2f);
    }

    [Fact]
    public void CustomizingAndDye()
    {
        Character c = NewGame();
        c.ChangeSkin(300100);
        c.ChangeFace(FaceType.Surprise, 310000);
        c.ChangeHair(320100);
        Assert.Equal(new Color(0.78f, 0.6f, 0.45f), Get<SpriteRenderer>("Head").color);
        Assert.Equal("Character/Face_0_Surprise", c.sp_Face.sprite.name);
        Assert.Equal("Character/Hair_1", c.sp_Hair.sprite.name);

        c.AddItem(450100, 2);
        // Dye 450100 sets the hair colour, keeps its id as HairColorIndex and spends one of the
        // two.
        c.UseItem(Item(450100));
        Assert.Equal(ColorPreset.HexToColor("FF4040FF"), c.sp_Hair.color);
        Assert.Equal((450100, 1), (c.HairColorIndex, Item(450100).count));

        Assert.False(c.AddCustomizing(320000));
        Assert.True(c.AddCustomizing(320100));
    }

    [Fact]
    public void AlchemyTakesMaterialsAndRollsWithTheCampLevel()
    {
        // A seed whose first roll falls between the lowered first chance (7000 - 600) and 7000.
        int seed = 0;
        // Each seed gets a fresh System.Random, the generator the Random stub builds in InitState,
        // so its first Next(0, 10000) equals the first Random.Range(0, 10000) after
        // InitState(seed).
        while (new System.Random(seed).Next(0, 10000) is < 6400 or >= 7000)
        {
            seed++;
        }
        Character c = NewGame();
        c.AddItem(500000, 7);
        // Seeding just before the craft makes the chosen roll its first. That roll is below the
        // full chance of 7000 and gives 400000. After CampLevel = 2 lowers the chance to 6400, the
        // same roll lands above it and gives 410000.
        Random.InitState(seed);
        Assert.Equal(new[] { 400000 }, c.AlchemyItem(0, 1));
        // Each craft of recipe 0 takes three of material 500000, so the count goes from 7 to 4 and
        // then to 1.
        Assert.Equal(4, Item(500000).count);

        c.CampLevel = 2;
        Random.InitState(seed);
        Assert.Equal(new[] { 410000 }, c.AlchemyItem(0, 1));
        Assert.Equal(1, Item(500000).count);
        Assert.Equal((1, 1), (Item(400000).count, Item(410000).count));
    }

    [Fact]
    public void ExpLevelsUpOnceAndStopsAtTheTop()
    {
        Character c = NewGame();
        c.GetDamaged(40);
        // 130 from 0 passes the first threshold of 100 and leaves 30. The earlier 40 damage is
        // gone because HP comes back full at the new maximum of 120.
        c.AddExp(130);
        Assert.Equal((2, 30), (c.Level, c.EXP));
        Assert.Equal((120, 110), (c.HP, c.STA));
        // 30 + 500 = 530 gives a single level, leaving 330 after a threshold of 200.
        c.AddExp(500);
        Assert.Equal((3, 330), (c.Level, c.EXP));
        // At Level 3 the test expects EXP to stay at 0.
        c.AddExp(10);
        Assert.Equal((3, 0), (c.Level, c.EXP));
    }

    [Fact]
    public void QuestsCountPayAndMoveOn()
    {
        Character c = NewGame();
        // Five kill checks, one of them for monster 600100, leave the count at 3.
        c.CheckKillQuestMonster(600100);
        for (int i = 0; i < 4; i++)
        {
            c.CheckKillQuestMonster(600000);
        }
        Assert.Equal(3, c.QuestCount);
        // A clear pays 100 gold, moves on to quest 1 and resets the count.
        c.QuestClear();
        Assert.Equal((100, 1, 0), (c.gold, c.QuestID, c.QuestCount));

        // A clear with the count still short leaves quest 1 in place.
        c.QuestClear();
        Assert.Equal(1, c.QuestID);
        c.QuestCount = 2;
        // Quest 1 clears at a count of 2, pays 1 dia and leaves QuestID at -1.
        c.QuestClear();
        Assert.Equal((1, -1), (c.dia, c.QuestID));

        // GetLoopQuest picks 100 or 101 and writes it to PlayerPrefs at once. A count of 5 then
        // clears it, and the ID returns to -1.
        c.GetLoopQuest();
        Assert.Contains(c.QuestID, new[] { 100, 101 });
        Assert.Equal(c.QuestID, PlayerPrefs.GetInt("Character_QuestID"));
        c.QuestCount = 5;
        c.QuestClear();
        Assert.Equal(-1, c.QuestID);
    }
}
