/*
 * Creates every object the game expects, names and parents each one, and sets the fields its
 * components read, so the whole scene is wired before any frame is stepped. Build works in a fixed
 * order: the managers, a hidden Prefabs holder, the character with its body, equipment and weapon
 * children, the UI tree, the object pool, then the map. Later steps read earlier results; for
 * example, the quiver takes the bow's transform from the weapon list. All objects are made through
 * Child and the small creators built on it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds in code the scene that Unity would load, and sets the references the Inspector would.
/// The example and the tests start from it.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The ten equipment sprite children, each made under RotationPivot with the tag Equip. Left
    /// and right pieces are named apart, so this list does not line up with EquipType's six values.
    /// </summary>
    public static readonly string[] EquipNames = { "Equip_Armor", "Equip_LeftArm", "Equip_RightArm", "Equip_LeftHand", "Equip_RightHand", "Equip_LeftLeg", "Equip_RightLeg", "Equip_LeftFoot", "Equip_RightFoot", "Equip_Helm" };

    public static void Build()
    {
        EngineLoop.Clear();
        // Game_Manager's Start uses Table_Manager, LM, the character and Popup_Manager.Ingame, and
        // this one call creates all of them.
        new GameObject("Game").AddComponent<Game_Manager>();
        new GameObject("Table_Manager").AddComponent<Table_Manager>();
        new GameObject("Sprite_Manager").AddComponent<Sprite_Manager>();
        new GameObject("Sound_Manager").AddComponent<Sound_Manager>();
        new GameObject("Stage_Manager").AddComponent<Stage_Manager>();
        new GameObject("Enemy_Manager").AddComponent<Enemy_Manager>();
        // Prefabs is a root object that is turned off at once, so anything placed under it stays
        // inactive as a template.
        Transform prefabs = Child(null, "Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // The character's visible parts all go under RotationPivot, so they move and turn with
        // that one transform.
        Character character = new GameObject("Character").AddComponent<Character>();
        Transform root = character.transform;
        character.anim = character.gameObject.AddComponent<Animation>();
        character.RotationPivot = Child(root, "RotationPivot").transform;
        foreach (string body in new[] { "Body", "Head", "LeftArm", "RightArm", "LeftLeg", "RightLeg" })
        {
            // No field keeps these body parts; only their names and the BodySprite tag set them
            // apart.
            Child(character.RotationPivot, body, "BodySprite").AddComponent<SpriteRenderer>();
        }
        foreach (string equip in EquipNames)
        {
            Child(character.RotationPivot, equip, "Equip").AddComponent<SpriteRenderer>();
        }
        character.sp_Hair = Child(character.RotationPivot, "Hair").AddComponent<SpriteRenderer>();
        character.sp_Face = Child(character.RotationPivot, "Face").AddComponent<SpriteRenderer>();
        character.Helm_Mask = Child(character.RotationPivot, "Helm_Mask").AddComponent<SpriteMask>();
        character.go_Chick = Child(character.RotationPivot, "Chick");
        // The list order OneHand, TwoHand, Bow must match WeaponType, because the quiver below and
        // Arrow.Hit index this list by (int)WeaponType.Bow. The bow alone gets no Collider2D, so
        // it never triggers an enemy directly; its damage comes through Arrow.Hit.
        character.li_Weapon = new List<Weapon> { MakeWeapon<Weapon_OneHand>(character, true), MakeWeapon<Weapon_TwoHand>(character, true), MakeWeapon<Weapon_Bow>(character, false) };
        character.go_Touch = Child(root, "Touch");
        character.hitBox = Child(root, "HitBox").AddComponent<Character_HitBox>();
        // Without this collider, Character_HitBox.OnTriggerEnter2D would never run when an enemy's
        // attack collider meets the hit box.
        character.hitBox.gameObject.AddComponent<Collider2D>();
        character.noticeSay = Child(root, "NoticeSay").AddComponent<NoticeSay>();
        character.noticeSay.lb_Notice = character.noticeSay.gameObject.AddComponent<UILabel>();
        // The notice starts hidden, as does the level-up effect below; their Show methods turn
        // them on.
        character.noticeSay.gameObject.SetActive(false);
        character.levelUpEffect = Child(root, "LevelUpEffect").AddComponent<LevelUpEffect>();
        character.levelUpEffect.gameObject.SetActive(false);
        character.sp_Charge = Widget<UISprite>(root, "Charge");
        character.sp_Charge.gameObject.SetActive(false);
        // The bash quake effect is made under the inactive Prefabs holder, not under the
        // character.
        character.go_BashQuakeEffect = Child(prefabs, "BashQuakeEffect");

        Transform ui = Child(null, "UI Root").transform;
        TopStatUI top = Child(ui, "TopStatUI").AddComponent<TopStatUI>();
        character.topStatUI = top;
        top.sp_HP = Widget<UISprite>(top.transform, "HP");
        top.lb_HP = Widget<UILabel>(top.transform, "HP_Text");
        top.sp_STA = Widget<UISprite>(top.transform, "STA");
        top.lb_STA = Widget<UILabel>(top.transform, "STA_Text");
        top.sp_EXP = Widget<UISprite>(top.transform, "EXP");
        top.lb_EXP = Widget<UILabel>(top.transform, "EXP_Text");
        top.lb_Level = Widget<UILabel>(top.transform, "Level");
        top.lb_ATK = Widget<UILabel>(top.transform, "ATK");
        top.lb_DEF = Widget<UILabel>(top.transform, "DEF");
        top.lb_MaxHP = Widget<UILabel>(top.transform, "MaxHP");
        top.lb_Quest = Widget<UILabel>(top.transform, "Quest");
        top.go_NewQuest = Hidden(top.transform, "NewQuest");
        top.go_FlyingGold = Hidden(top.transform, "FlyingGold");
        top.go_FlyingDia = Hidden(top.transform, "FlyingDia");
        top.go_Save = Hidden(top.transform, "Save");

        Popup_Manager popups = Child(ui, "Popup_Manager").AddComponent<Popup_Manager>();
        popups.Ingame = Child(ui, "Popup_Ingame").AddComponent<Popup_Ingame>();
        popups.Ingame.tr_Inventory = Child(popups.Ingame.transform, "Inventory").transform;
        popups.Ingame.tr_Storage = Child(popups.Ingame.transform, "Storage").transform;
        popups.Ingame.lb_Gold = Widget<UILabel>(popups.Ingame.transform, "Gold");
        // There is one slot per EquipType value. Popup_Ingame.SetEquipIcon indexes this list by
        // (int)EquipType, so the count and order must match.
        for (int i = 0; i < 6; i++)
        {
            popups.Ingame.li_EquipSlot.Add(Slot_Item.Create(popups.Ingame.transform));
        }
        popups.Ingame.slot_Weapon = Slot_Item.Create(popups.Ingame.transform);
        popups.Warning = Child(ui, "Popup_Warning").AddComponent<Popup_Warning>();
        popups.Warning.lb_Text = popups.Warning.gameObject.AddComponent<UILabel>();
        popups.StageStart = Child(ui, "Popup_StageStart").AddComponent<Popup_StageStart>();
        popups.StageStart.lb_Stage = popups.StageStart.gameObject.AddComponent<UILabel>();
        popups.StageResult = Child(ui, "Popup_StageResult").AddComponent<Popup_StageResult>();
        popups.StageResult.lb_Result = Widget<UILabel>(popups.StageResult.transform, "Result");
        popups.StageResult.lb_Reward = Widget<UILabel>(popups.StageResult.transform, "Reward");
        popups.CampLevelUp = Child(ui, "Popup_CampLevelUp").AddComponent<Popup_CampLevelUp>();
        popups.CampLevelUp.lb_Level = popups.CampLevelUp.gameObject.AddComponent<UILabel>();
        // All four start off, so only Popup.Open shows them and puts them on the open list.
        // Popup_Ingame is not a Popup and stays active.
        foreach (Popup popup in new Popup[] { popups.Warning, popups.StageStart, popups.StageResult, popups.CampLevelUp })
        {
            popup.gameObject.SetActive(false);
        }

        IngameUI_Manager ingameUI = Child(ui, "IngameUI_Manager").AddComponent<IngameUI_Manager>();
        ingameUI.joyStick = Child(ingameUI.transform, "Joystick").AddComponent<Joystick>();
        ingameUI.joyStick.tr_Thumb = Child(ingameUI.joyStick.transform, "Thumb").transform;
        // Buttons are added in PressButtonName value order 0 to 4, which isPress relies on when it
        // indexes li_Button by (int)_name. Each cover starts empty; IngameButton only changes it
        // after SetTimer.
        foreach (string name in System.Enum.GetNames(typeof(IngameUI_Manager.PressButtonName)))
        {
            IngameButton button = Child(ingameUI.transform, $"Button_{name}").AddComponent<IngameButton>();
            button.sp_Icon = button.gameObject.AddComponent<UISprite>();
            button.sp_Cover = Widget<UISprite>(button.transform, "Cover");
            button.sp_Cover.fillAmount = 0f;
            ingameUI.li_Button.Add(button);
        }
        ingameUI.slot_HP = Slot_Item.Create(ingameUI.transform);
        ingameUI.slot_STA = Slot_Item.Create(ingameUI.transform);
        ingameUI.sp_MapObject = Widget<UISprite>(ingameUI.transform, "MapObject");
        ingameUI.lb_RemainTime = Widget<UILabel>(ingameUI.transform, "RemainTime");
        ingameUI.lb_RemainTime.gameObject.SetActive(false);
        // The blood sprite is created directly under the UI root, beside SceneEffect rather than
        // inside it.
        Child(ui, "SceneEffect").AddComponent<SceneEffect>().sp_Blood = Widget<UISprite>(ui, "Blood");

        ObjectPool_Manager pool = new GameObject("ObjectPool_Manager").AddComponent<ObjectPool_Manager>();
        pool.quiver = Child(pool.transform, "Quiver").AddComponent<Quiver>();
        pool.quiver.tr_Bow = character.li_Weapon[(int)WeaponType.Bow].transform;

        Map_Manager map = new GameObject("Map_Manager").AddComponent<Map_Manager>();
        map.camp = Child(map.transform, "Camp").AddComponent<Camp>();
        // The order sets when each object appears. Camp.SetCampObject shows index i when i is at
        // most CampLevel, so level 0 shows Tent, 1 adds Alchemy and 2 adds Storage.
        foreach (string name in new[] { "Tent", "Alchemy", "Storage" })
        {
            map.camp.li_CampObject.Add(Child(map.camp.transform, name));
        }
        map.defenceObj = Child(map.transform, "DefenceObject").AddComponent<DefenceObject>();
        map.defenceObj.sp_HP = Widget<UISprite>(map.defenceObj.transform, "HP");
        // The collider lets DefenceObject.OnTriggerEnter2D receive enemy strikes; the object stays
        // off until DefenceObject.Show.
        map.defenceObj.gameObject.AddComponent<Collider2D>();
        map.defenceObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null parent leaves the object at the scene root.
    /// </summary>
    private static GameObject Child(Transform _parent, string _name, string _tag = "Untagged")
    {
        GameObject go = new GameObject(_name) { tag = _tag };
        go.transform.SetParent(_parent);
        return go;
    }

    private static GameObject Hidden(Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        go.SetActive(false);
        return go;
    }

    private static T Widget<T>(Transform _parent, string _name) where T : UIWidget, new()
    {
        return Child(_parent, _name).AddComponent<T>();
    }

    /// <summary>
    /// Each weapon is a RotationPivot child named after its type, for example Weapon_Bow, with a
    /// sprite and a Trail child set as go_Trail.
    /// </summary>
    private static Weapon MakeWeapon<T>(Character _character, bool _hasCollider) where T : Weapon, new()
    {
        GameObject go = Child(_character.RotationPivot, typeof(T).Name);
        go.AddComponent<SpriteRenderer>();
        if (_hasCollider)
        {
            go.AddComponent<Collider2D>();
        }
        T weapon = go.AddComponent<T>();
        weapon.go_Trail = Child(go.transform, "Trail");
        return weapon;
    }
}
