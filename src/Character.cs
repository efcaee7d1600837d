/*
 * Runs the player character: it loads and saves progress in PlayerPrefs, keeps inventory and
 * storage lists, equips weapons and armor, computes stats, and takes damage, healing and stamina.
 * It also tracks quests and drives a per-frame state machine. Init must run first, because it
 * caches the table and sprite managers, builds the dispatch table, gathers the body and equipment
 * sprites and starts stamina regeneration before loading saved data. Each frame, Update picks a
 * handler from dic_Update by current weapon type and state. The handlers read input and move the
 * character or call ChangeState, CheckUseSkill or CheckUseDodge, and EndAnimation returns the
 * character to Idle and starts cooldowns. Inventory entries share one rule: a count of -1 marks an
 * equipped item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : Singleton<Character>
{
    /// <summary>
    /// Value names form animation clip names as WeaponType_State and sound names as
    /// Effect_WeaponType_State, so renaming a value also needs matching clips and sounds.
    /// </summary>
    public enum CharacterState
    {
        Idle,
        Move,
        Attack,
        Skill_1,
        Skill_2,
        Skill_3,
        Die,
        Sleep,
        Dodge
    }

    /// <summary>
    /// Indexes li_CharacterData directly. It defaults to 1 on a fresh load, and AddExp stops
    /// raising it at the table's last index.
    /// </summary>
    public int Level;

    /// <summary>
    /// Experience within the current level, compared against tableData.maxExp; the surplus carries
    /// over on level up.
    /// </summary>
    public int EXP;

    /// <summary>
    /// FaceIndex, SkinIndex and HairIndex are ids looked up in li_CustomizingData. HairColorIndex
    /// is an id looked up in li_UseItem, whose value field is read as a hex colour.
    /// </summary>
    public int FaceIndex;

    public int SkinIndex;

    public int HairIndex;

    public int HairColorIndex;

    /// <summary>
    /// Index into li_CampData. It sets inventory and storage sizes, unlocked customizing, the touch
    /// scale and the alchemy bonus.
    /// </summary>
    public int CampLevel;

    /// <summary>
    /// Id of the active quest row in li_QuestData; -1 means no active quest, and
    /// CheckKillQuestMonster returns early for it.
    /// </summary>
    public int QuestID;

    /// <summary>
    /// Kills counted toward the active quest; CheckKillQuestMonster stops raising it at the quest's
    /// target count.
    /// </summary>
    public int QuestCount;

    /// <summary>
    /// AddGold caps this at 1000000000; AddDia puts no cap on dia.
    /// </summary>
    public int gold;

    public int dia;

    public int stageLevel;

    /// <summary>
    /// 1 shows the helm and 0 hides it. ChangeVisible_Helm writes it to PlayerPrefs at once;
    /// SavePlayerLocalData does not.
    /// </summary>
    public int Visible_Helm;

    /// <summary>
    /// 1 shows go_Chick and 0 hides it; it is persisted the same way as Visible_Helm.
    /// </summary>
    public int Visible_Chick;

    public int AD_Count;

    /// <summary>
    /// Slot limits taken from the current camp row. CheckAddItem compares li_Item.Count with
    /// MaxInventory, and CheckAddStore compares li_Storage.Count with MaxStorage.
    /// </summary>
    public int MaxInventory;

    public int MaxStorage;

    /// <summary>
    /// RefreshStat recomputes ATK and DEF as the level's base plus equipment bonuses.
    /// </summary>
    public int ATK;

    public int DEF;

    /// <summary>
    /// Current health. Heals clamp it to tableData.maxHp, and reaching 0 or less in GetDamaged
    /// calls Death.
    /// </summary>
    public int HP;

    /// <summary>
    /// Current stamina. RefreshSTA regenerates it, and skills and one-hand guarding spend it.
    /// </summary>
    public int STA;

    /// <summary>
    /// While true, both GetDamaged overloads ignore hits; Setinvincibility sets and clears it.
    /// </summary>
    public bool isInvincibility;

    /// <summary>
    /// Death sets this to false. It gates Update dispatch, stamina regeneration and both damage
    /// paths.
    /// </summary>
    public bool isLive = true;

    /// <summary>
    /// Base horizontal speed in units per second. Move uses it as is, and dodge and skill handlers
    /// scale it by a multiplier.
    /// </summary>
    [Range(0f, 4f)]
    public float Speed = 0.5f;

    /// <summary>
    /// Row of li_CharacterData for the current Level. It is fetched again on load, in RefreshStat
    /// and on level up so max HP, STA and EXP follow the level.
    /// </summary>
    public Table_Manager.CharacterData tableData;

    /// <summary>
    /// Changed through ChangeState, which also plays the matching animation; ChangeWeaponAnimation
    /// swaps the weapon but keeps this state.
    /// </summary>
    public CharacterState currentState;

    /// <summary>
    /// Also cast to int to index li_Weapon and TM.li_SkillData, so the WeaponType order must match
    /// the order of both lists.
    /// </summary>
    public WeaponType currentWeaponType = WeaponType.NoWeapon;

    private delegate void StateFunction();

    /// <summary>
    /// Maps weapon type, then state, to the per-frame handler that Update calls;
    /// SetUpdateDictionary fills it.
    /// </summary>
    private Dictionary<WeaponType, Dictionary<CharacterState, StateFunction>> dic_Update = new Dictionary<WeaponType, Dictionary<CharacterState, StateFunction>>();

    /// <summary>
    /// The Weapon component from li_Weapon for the current weapon type, or null when unarmed;
    /// Attack dereferences it without a check.
    /// </summary>
    [HideInInspector]
    public Weapon equip_Weapon;

    /// <summary>
    /// Child sprites tagged Equip, keyed by GameObject name. The code looks up fixed names such as
    /// Equip_Helm and Equip_LeftArm, so objects with those names must exist under RotationPivot.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, SpriteRenderer> dic_Equipment = new Dictionary<string, SpriteRenderer>();

    /// <summary>
    /// Equipment rows per body slot, null when the slot is empty. AdditionalATK and AdditionalDEF
    /// add a slot's bonus only when it is non-null.
    /// </summary>
    private Table_Manager.EquipmentData equip_Armor;

    private Table_Manager.EquipmentData equip_Arm;

    private Table_Manager.EquipmentData equip_Hand;

    private Table_Manager.EquipmentData equip_Leg;

    private Table_Manager.EquipmentData equip_Foot;

    private Table_Manager.EquipmentData equip_Helm;

    /// <summary>
    /// Visual root that is flipped for facing. Move sets its rotation y to 180 for right, and the
    /// dodge and skill handlers read y == 180 as facing the positive x direction.
    /// </summary>
    public Transform RotationPivot;

    public Character_HitBox hitBox;

    public Animation anim;

    /// <summary>
    /// Gets the helm sprite so that, with VisibleInsideMask, hair only shows inside the helm's
    /// outline.
    /// </summary>
    public SpriteMask Helm_Mask;

    public SpriteRenderer sp_Hair;

    public SpriteRenderer sp_Face;

    /// <summary>
    /// Move moves go_Touch with the character, and SetTouchSize scales it by the camp's sightLevel.
    /// </summary>
    public GameObject go_Touch;

    public GameObject go_Chick;

    public TopStatUI topStatUI;

    /// <summary>
    /// Charge gauge whose fillAmount the charging handlers set from elapsed RealTime since
    /// chargeStartTime.
    /// </summary>
    public UISprite sp_Charge;

    public NoticeSay noticeSay;

    public LevelUpEffect levelUpEffect;

    /// <summary>
    /// Sprites tagged BodySprite; ChangeSkin tints each one with the skin colour.
    /// </summary>
    private List<SpriteRenderer> li_BodySprite = new List<SpriteRenderer>();

    /// <summary>
    /// Inventory entries. Weapons and armor hold count -1 when equipped and 0 otherwise; stackable
    /// items hold their stack size.
    /// </summary>
    private List<itemSlotData> li_Item = new List<itemSlotData>();

    private List<itemSlotData> li_Storage = new List<itemSlotData>();

    /// <summary>
    /// Unlocked customizing ids. AddCustomizing keeps the list free of duplicates, and it is
    /// persisted as indexed PlayerPrefs keys.
    /// </summary>
    private List<int> li_Costumizing = new List<int>();

    private Table_Manager TM;

    private Sprite_Manager SM;

    /// <summary>
    /// RealTime stamps from SetChargeTime and EndChargeTime; SetSkillObject uses their difference
    /// as the charge duration.
    /// </summary>
    public float chargeStartTime;

    public float chargeEndTime;

    /// <summary>
    /// True while one-hand Skill_2 is held in its guard window, which raises the block chance in
    /// GetDamaged to 10000, that is, every hit.
    /// </summary>
    private bool isGuardMode;

    /// <summary>
    /// EndAnimation clears this after a dodge and CheckDodgeTime sets it again; entering Die also
    /// sets it back to true.
    /// </summary>
    private bool isDodgeReady = true;

    /// <summary>
    /// Seconds of dodge cooldown. Cancelling a two-hand skill into a dodge adds 1, EndAnimation
    /// adds the weapon's DodgeCost, and CheckDodgeTime resets it to 0 when the wait ends.
    /// </summary>
    private float DodgeCoolTime;

    /// <summary>
    /// Gates the bow's Skill_2; EndAnimation clears it for 1.5 seconds after that skill ends.
    /// </summary>
    private bool isBowDodgeReady = true;

    public GameObject go_BashQuakeEffect;

    /// <summary>
    /// Face row found by the last ChangeFace call with an id. ChangeFace with id 0 reuses it, so
    /// the first call must pass a real id, as LoadPlayerLocalData does.
    /// </summary>
    private Table_Manager.CustomizingData FindFace;

    /// <summary>
    /// One Weapon per weapon type, indexed by (int)currentWeaponType in ChangeWeapon.
    /// </summary>
    public List<Weapon> li_Weapon = new List<Weapon>();

    /// <summary>
    /// Returns the live list, not a copy, so a caller's edits change the inventory directly.
    /// </summary>
    public List<itemSlotData> GetList_Item()
    {
        return li_Item;
    }

    public List<itemSlotData> GetList_Storage()
    {
        return li_Storage;
    }

    public List<int> GetList_Customizing()
    {
        return li_Costumizing;
    }

    /// <summary>
    /// Startup sequence, in an order the later steps depend on. TM and SM must be set before
    /// LoadPlayerLocalData uses them, dic_Equipment must be filled before SetVisible_Helm and
    /// ChangeArmor index it, and dic_Update must exist before the first Update.
    /// </summary>
    public void Init()
    {
        TM = Singleton<Table_Manager>.Get;
        SM = Singleton<Sprite_Manager>.Get;
        SetUpdateDictionary();
        hitBox.Init(this);
        for (int i = 0; i < li_Weapon.Count; i++)
        {
            li_Weapon[i].Init();
        }
        // Clearing first allows Init to run again, because Dictionary.Add throws on a duplicate
        // name.
        li_BodySprite.Clear();
        dic_Equipment.Clear();
        SpriteRenderer[] componentsInChildren = RotationPivot.GetComponentsInChildren<SpriteRenderer>();
        for (int j = 0; j < componentsInChildren.Length; j++)
        {
            // Sprites with neither tag are ignored; two Equip-tagged sprites with the same name
            // would make Add throw.
            if (componentsInChildren[j].tag == "BodySprite")
            {
                li_BodySprite.Add(componentsInChildren[j]);
            }
            else if (componentsInChildren[j].tag == "Equip")
            {
                // Equipment sprites start hidden, and ChangeArmor turns on the ones for worn
                // slots.
                componentsInChildren[j].gameObject.SetActive(false);
                dic_Equipment.Add(componentsInChildren[j].name, componentsInChildren[j]);
            }
        }
        // RefreshSTA is invoked by name every 0.5 seconds from now on, so renaming that method
        // stops regeneration without a compile error.
        InvokeRepeating("RefreshSTA", 0f, 0.5f);
        LoadPlayerLocalData();
    }

    /// <summary>
    /// Builds the handler table. NoWeapon has only Idle and Move, and Die and Sleep have no entries
    /// for any weapon. Update skips Sleep and every state while isLive is false, and that covers
    /// Die as Death sets it.
    /// </summary>
    private void SetUpdateDictionary()
    {
        // Cleared so a second Init does not throw on duplicate weapon keys.
        dic_Update.Clear();
        Dictionary<CharacterState, StateFunction> dictionary = new Dictionary<CharacterState, StateFunction>();
        dictionary.Add(CharacterState.Idle, NoWeapon_Idle);
        dictionary.Add(CharacterState.Move, NoWeapon_Move);
        dic_Update.Add(WeaponType.NoWeapon, dictionary);
        dictionary = new Dictionary<CharacterState, StateFunction>();
        dictionary.Add(CharacterState.Idle, OneHand_Idle);
        dictionary.Add(CharacterState.Move, OneHand_Move);
        dictionary.Add(CharacterState.Attack, OneHand_Attack);
        dictionary.Add(CharacterState.Skill_1, OneHand_Skill_1);
        dictionary.Add(CharacterState.Skill_2, OneHand_Skill_2);
        dictionary.Add(CharacterState.Skill_3, OneHand_Skill_3);
        dictionary.Add(CharacterState.Dodge, OneHand_Dodge);
        dic_Update.Add(WeaponType.OneHand, dictionary);
        dictionary = new Dictionary<CharacterState, StateFunction>();
        dictionary.Add(CharacterState.Idle, TwoHand_Idle);
        dictionary.Add(CharacterState.Move, TwoHand_Move);
        dictionary.Add(CharacterState.Attack, TwoHand_Attack);
        dictionary.Add(CharacterState.Skill_1, TwoHand_Skill_1);
        dictionary.Add(CharacterState.Skill_2, TwoHand_Skill_2);
        dictionary.Add(CharacterState.Skill_3, TwoHand_Skill_3);
        dictionary.Add(CharacterState.Dodge, TwoHand_Dodge);
        dic_Update.Add(WeaponType.TwoHand, dictionary);
        dictionary = new Dictionary<CharacterState, StateFunction>();
        dictionary.Add(CharacterState.Idle, Bow_Idle);
        dictionary.Add(CharacterState.Move, Bow_Move);
        dictionary.Add(CharacterState.Attack, Bow_Attack);
        dictionary.Add(CharacterState.Skill_1, Bow_Skill_1);
        dictionary.Add(CharacterState.Skill_2, Bow_Skill_2);
        dictionary.Add(CharacterState.Skill_3, Bow_Skill_3);
        dictionary.Add(CharacterState.Dodge, Bow_Dodge);
        dic_Update.Add(WeaponType.Bow, dictionary);
    }

    /// <summary>
    /// Rebuilds the whole character from PlayerPrefs, then resets runtime equipment and re-equips
    /// the items saved with count -1. HP and STA are not stored; they are refilled to the level's
    /// maximum.
    /// </summary>
    public void LoadPlayerLocalData()
    {
        // The second argument is the value used when the key is missing, which gives a new save
        // its level 1, zero currency and default look ids.
        Level = PlayerPrefs.GetInt("Character_Level", 1);
        EXP = PlayerPrefs.GetInt("Character_EXP", 0);
        SkinIndex = PlayerPrefs.GetInt("Character_SkinIndex", 300000);
        FaceIndex = PlayerPrefs.GetInt("Character_FaceIndex", 310000);
        HairIndex = PlayerPrefs.GetInt("Character_HairIndex", 320000);
        HairColorIndex = PlayerPrefs.GetInt("Character_HairColorIndex", 450000);
        CampLevel = PlayerPrefs.GetInt("Character_CampLevel", 0);
        gold = PlayerPrefs.GetInt("Character_gold", 0);
        dia = PlayerPrefs.GetInt("Character_dia", 0);
        QuestID = PlayerPrefs.GetInt("Character_QuestID", 0);
        QuestCount = PlayerPrefs.GetInt("Character_QuestCount", 0);
        stageLevel = PlayerPrefs.GetInt("Character_stageLevel", 1);
        Visible_Helm = PlayerPrefs.GetInt("Character_Visible_Helm", 1);
        Visible_Chick = PlayerPrefs.GetInt("Character_Visible_Chick", 0);
        // Visibility is applied before the equipment is rebuilt; ChangeArmor reads Visible_Helm
        // again when it equips a helm later in this method.
        SetVisible_Helm();
        SetVisible_Chick();
        AD_Count = PlayerPrefs.GetInt("Character_AD_Count", 0);
        li_Item.Clear();
        // Items are stored as Character_item_Key_i and Character_item_Count_i for i below the
        // saved count, so keys beyond the count are not read.
        int itemCount = PlayerPrefs.GetInt("Character_Item_Count", 0);
        for (int i = 0; i < itemCount; i++)
        {
            itemSlotData itemSlotData = new itemSlotData
            {
                Key = PlayerPrefs.GetString($"Character_item_Key_{i}"),
                count = PlayerPrefs.GetInt($"Character_item_Count_{i}")
            };
            // tableData must be set before the entry is listed, because later steps here read
            // tableData.itemType.
            itemSlotData.SetTableData();
            li_Item.Add(itemSlotData);
        }
        li_Storage.Clear();
        int storageCount = PlayerPrefs.GetInt("Character_Storage_Count", 0);
        for (int j = 0; j < storageCount; j++)
        {
            itemSlotData itemSlotData = new itemSlotData
            {
                Key = PlayerPrefs.GetString($"Character_Storage_Key_{j}"),
                count = PlayerPrefs.GetInt($"Character_Storage_Count_{j}")
            };
            itemSlotData.SetTableData();
            li_Storage.Add(itemSlotData);
        }
        li_Costumizing.Clear();
        int customizingCount = PlayerPrefs.GetInt("Character_Costumizing_Count", 0);
        for (int k = 0; k < customizingCount; k++)
        {
            li_Costumizing.Add(PlayerPrefs.GetInt($"Character_Costumizing_{k}"));
        }
        // CampLevel indexes the camp table directly, so a stored level must be within li_CampData.
        MaxInventory = Singleton<Table_Manager>.Get.li_CampData[CampLevel].invenSize;
        MaxStorage = Singleton<Table_Manager>.Get.li_CampData[CampLevel].storeSize;
        Singleton<Popup_Manager>.Get.Ingame.SetInventory(MaxInventory);
        Singleton<Popup_Manager>.Get.Ingame.SetStorage(MaxStorage);
        // Passing the saved id sets FindFace, which later expression-only ChangeFace calls depend
        // on.
        ChangeFace(FaceType.Idle, FaceIndex);
        ChangeSkin(SkinIndex);
        ChangeHair(HairIndex);
        ChangeHairColor(HairColorIndex);
        // Grants the unlocks of every camp level reached so far; AddCustomizing skips ids that are
        // already present.
        AddAllCampLevelCustomizing();
        Singleton<Map_Manager>.Get.camp.SetCampObject();
        tableData = Singleton<Table_Manager>.Get.li_CharacterData[Level];
        HP = tableData.maxHp;
        STA = tableData.maxSta;
        isLive = true;
        isInvincibility = false;
        // If the inventory holds no weapon, for example on a fresh save with no item keys, the
        // five fixed ids below are added through AddItem and its capacity check.
        int weaponCount = 0;
        for (int l = 0; l < li_Item.Count; l++)
        {
            if (li_Item[l].tableData.itemType == ItemType.Weapon)
            {
                weaponCount++;
            }
        }
        if (weaponCount == 0)
        {
            AddItem(200000);
            AddItem(210000);
            AddItem(220000);
            AddItem(100200);
            AddItem(130200);
        }
        Singleton<Popup_Manager>.Get.Ingame.ResetStatusUI();
        // Hide every weapon and clear every armor slot first, so only items saved as equipped end
        // up shown.
        for (int m = 0; m < li_Weapon.Count; m++)
        {
            li_Weapon[m].Hide();
        }
        ChangeWeaponAnimation(WeaponType.NoWeapon);
        equip_Weapon = null;
        Singleton<IngameUI_Manager>.Get.SetButtonSprite(null);
        foreach (KeyValuePair<string, SpriteRenderer> item in dic_Equipment)
        {
            item.Value.gameObject.SetActive(false);
        }
        equip_Armor = null;
        equip_Arm = null;
        equip_Hand = null;
        equip_Leg = null;
        equip_Foot = null;
        equip_Helm = null;
        for (int n = 0; n < li_Item.Count; n++)
        {
            // This entry already holds -1, so the unequip scan in ChangeWeapon or ChangeArmor may
            // match it first and set it to 0; those methods then set it back to -1.
            if (li_Item[n].count == -1)
            {
                if (li_Item[n].tableData.itemType == ItemType.Weapon)
                {
                    ChangeWeapon(li_Item[n]);
                    continue;
                }
                if (li_Item[n].tableData.itemType == ItemType.Armor)
                {
                    ChangeArmor(li_Item[n]);
                    continue;
                }
                // A count of -1 on any other item type is logged and the item is left as it is.
                Debug.LogError("잘못된 아이템 - 장비 착용");
            }
        }
        SetTouchSize();
        Singleton<IngameUI_Manager>.Get.SetMapObjectType(Popup_Ingame.MapObjectType.None);
        Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot_Init();
        topStatUI.RefreshQuest(false);
        RefreshStat();
        RefreshPlates();
    }

    /// <summary>
    /// Writes progress to PlayerPrefs unless topStatUI reports a save in progress, in which case
    /// the call does nothing. Visibility flags are not written here, and no PlayerPrefs.Save call
    /// is made.
    /// </summary>
    public void SavePlayerLocalData()
    {
        if (!topStatUI.IsSaving())
        {
            Debug.Log("세이브 시작!!");
            topStatUI.ShowSave();
            PlayerPrefs.SetInt("Character_Level", Level);
            PlayerPrefs.SetInt("Character_EXP", EXP);
            PlayerPrefs.SetInt("Character_SkinIndex", SkinIndex);
            PlayerPrefs.SetInt("Character_FaceIndex", FaceIndex);
            PlayerPrefs.SetInt("Character_HairIndex", HairIndex);
            PlayerPrefs.SetInt("Character_HairColorIndex", HairColorIndex);
            PlayerPrefs.SetInt("Character_CampLevel", CampLevel);
            PlayerPrefs.SetInt("Character_gold", gold);
            PlayerPrefs.SetInt("Character_dia", dia);
            PlayerPrefs.SetInt("Character_QuestID", QuestID);
            PlayerPrefs.SetInt("Character_QuestCount", QuestCount);
            PlayerPrefs.SetInt("Character_stageLevel", stageLevel);
            PlayerPrefs.SetInt("Character_AD_Count", AD_Count);
            // Uses the same indexed key layout that LoadPlayerLocalData reads back: a count key,
            // then one key and count pair per index.
            PlayerPrefs.SetInt("Character_Item_Count", li_Item.Count);
            for (int i = 0; i < li_Item.Count; i++)
            {
                PlayerPrefs.SetString($"Character_item_Key_{i}", li_Item[i].Key);
                PlayerPrefs.SetInt($"Character_item_Count_{i}", li_Item[i].count);
            }
            PlayerPrefs.SetInt("Character_Storage_Count", li_Storage.Count);
            for (int j = 0; j < li_Storage.Count; j++)
            {
                PlayerPrefs.SetString($"Character_Storage_Key_{j}", li_Storage[j].Key);
                PlayerPrefs.SetInt($"Character_Storage_Count_{j}", li_Storage[j].count);
            }
            PlayerPrefs.SetInt("Character_Costumizing_Count", li_Costumizing.Count);
            for (int k = 0; k < li_Costumizing.Count; k++)
            {
                PlayerPrefs.SetInt($"Character_Costumizing_{k}", li_Costumizing[k]);
            }
        }
    }

    /// <summary>
    /// Fetches the level row again, recomputes ATK from the base and armor only, and recomputes DEF
    /// from the base, armor and the weapon's DEF. The weapon goes to SetStat on its own.
    /// </summary>
    private void RefreshStat()
    {
        tableData = Singleton<Table_Manager>.Get.li_CharacterData[Level];
        ATK = AdditionalATK();
        DEF = AdditionalDEF();
        topStatUI.SetStat(ATK, DEF, tableData.maxHp, equip_Weapon);
        topStatUI.SetLevel(Level);
        topStatUI.SetEXP(EXP, tableData.maxExp);
    }

    /// <summary>
    /// Adds 4 stamina per call, or 8 per second at the 0.5-second repeat, clamped to max; for
    /// example STA 98 of 100 becomes 102 and is clamped to 100. Nothing happens while dead or
    /// already full.
    /// </summary>
    private void RefreshSTA()
    {
        if (isLive && tableData.maxSta > STA)
        {
            STA += 4;
            if (STA > tableData.maxSta)
            {
                STA = tableData.maxSta;
            }
            RefreshPlates();
        }
    }

    /// <summary>
    /// Pushes HP and STA to the plates and sets the blood overlay to the missing-HP fraction. The
    /// float cast avoids integer division, so maxHp 200 and HP 50 give 0.75 rather than 0.
    /// </summary>
    private void RefreshPlates()
    {
        topStatUI.SetHP(HP, tableData.maxHp);
        topStatUI.SetSTA(STA, tableData.maxSta);
        Singleton<SceneEffect>.Get.SetBlood((float)(tableData.maxHp - HP) / tableData.maxHp);
    }

    private void Update()
    {
        // Dispatch pauses while any popup is open, while asleep and after death.
        if (isLive && Singleton<Popup_Manager>.Get.isEmptyList() && currentState != CharacterState.Sleep)
        {
            // Both keys must exist in dic_Update for the current weapon and state, or the lookup
            // throws.
            dic_Update[currentWeaponType][currentState]();
        }
    }

    /// <summary>
    /// Clears the item's equipped mark and the slot matching its equipment row, and hides that
    /// slot's sprites. Taking off a helm also stops masking the hair. The count is reset even when
    /// no equipment row matches.
    /// </summary>
    public void UnEquipArmor(itemSlotData _data)
    {
        _data.count = 0;
        Table_Manager.EquipmentData equipmentData = Singleton<Table_Manager>.Get.li_Equipment.Find((Table_Manager.EquipmentData r) => r.id == _data.tableData.id);
        if (equipmentData == null)
        {
            Debug.LogError("없는 아이템");
            return;
        }
        switch (equipmentData.equipType)
        {
            case EquipType.Armor:
                equip_Armor = null;
                dic_Equipment["Equip_Armor"].gameObject.SetActive(false);
                break;
            case EquipType.Arm:
                equip_Arm = null;
                dic_Equipment["Equip_LeftArm"].gameObject.SetActive(false);
                dic_Equipment["Equip_RightArm"].gameObject.SetActive(false);
                break;
            case EquipType.Hand:
                equip_Hand = null;
                dic_Equipment["Equip_LeftHand"].gameObject.SetActive(false);
                dic_Equipment["Equip_RightHand"].gameObject.SetActive(false);
                break;
            case EquipType.Leg:
                equip_Leg = null;
                dic_Equipment["Equip_LeftLeg"].gameObject.SetActive(false);
                dic_Equipment["Equip_RightLeg"].gameObject.SetActive(false);
                break;
            case EquipType.Foot:
                equip_Foot = null;
                dic_Equipment["Equip_LeftFoot"].gameObject.SetActive(false);
                dic_Equipment["Equip_RightFoot"].gameObject.SetActive(false);
                break;
            case EquipType.Helm:
                equip_Helm = null;
                dic_Equipment["Equip_Helm"].gameObject.SetActive(false);
                sp_Hair.maskInteraction = SpriteMaskInteraction.None;
                break;
            default:
                Debug.Log("잘못된 타입 값");
                break;
        }
        Singleton<Popup_Manager>.Get.Ingame.SetEquipIcon(equipmentData.equipType);
        RefreshStat();
    }

    /// <summary>
    /// Equips an armor piece into the slot named by its equipment row. When UnEquipCurrent is true,
    /// it first clears the first equipped item in the same block of 10000 ids; for example 100200 /
    /// 10000 = 10 and 130200 / 10000 = 13, so those two do not displace each other.
    /// </summary>
    public void ChangeArmor(itemSlotData _data, bool UnEquipCurrent = true)
    {
        if (UnEquipCurrent)
        {
            List<itemSlotData> list = li_Item.FindAll((itemSlotData r) => r.count == -1);
            for (int i = 0; i < list.Count; i++)
            {
                if (_data.tableData.id / 10000 == list[i].tableData.id / 10000)
                {
                    list[i].count = 0;
                    // Only the first match is cleared, because of the break.
                    break;
                }
            }
        }
        _data.count = -1;
        Table_Manager.EquipmentData equipmentData = Singleton<Table_Manager>.Get.li_Equipment.Find((Table_Manager.EquipmentData r) => r.id == _data.tableData.id);
        if (equipmentData == null)
        {
            return;
        }
        EquipType equipType = equipmentData.equipType;
        switch (equipType)
        {
            case EquipType.Armor:
                equip_Armor = equipmentData;
                dic_Equipment["Equip_Armor"].gameObject.SetActive(true);
                // Paired slots show the same sprite on both sides.
                dic_Equipment["Equip_Armor"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                break;
            case EquipType.Arm:
                equip_Arm = equipmentData;
                dic_Equipment["Equip_LeftArm"].gameObject.SetActive(true);
                dic_Equipment["Equip_RightArm"].gameObject.SetActive(true);
                dic_Equipment["Equip_LeftArm"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                dic_Equipment["Equip_RightArm"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                break;
            case EquipType.Hand:
                equip_Hand = equipmentData;
                dic_Equipment["Equip_LeftHand"].gameObject.SetActive(true);
                dic_Equipment["Equip_RightHand"].gameObject.SetActive(true);
                dic_Equipment["Equip_LeftHand"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                dic_Equipment["Equip_RightHand"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                break;
            case EquipType.Leg:
                equip_Leg = equipmentData;
                dic_Equipment["Equip_LeftLeg"].gameObject.SetActive(true);
                dic_Equipment["Equip_RightLeg"].gameObject.SetActive(true);
                dic_Equipment["Equip_LeftLeg"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                dic_Equipment["Equip_RightLeg"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                break;
            case EquipType.Foot:
                equip_Foot = equipmentData;
                dic_Equipment["Equip_LeftFoot"].gameObject.SetActive(true);
                dic_Equipment["Equip_RightFoot"].gameObject.SetActive(true);
                dic_Equipment["Equip_LeftFoot"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                dic_Equipment["Equip_RightFoot"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                break;
            case EquipType.Helm:
                equip_Helm = equipmentData;
                // The helm's sprite and mask are set in both branches, so a later SetVisible_Helm
                // toggle can show the right helm without re-equipping.
                if (Visible_Helm == 1)
                {
                    dic_Equipment["Equip_Helm"].gameObject.SetActive(true);
                    dic_Equipment["Equip_Helm"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                    Helm_Mask.sprite = dic_Equipment["Equip_Helm"].sprite;
                    sp_Hair.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
                else
                {
                    dic_Equipment["Equip_Helm"].gameObject.SetActive(false);
                    sp_Hair.maskInteraction = SpriteMaskInteraction.None;
                    dic_Equipment["Equip_Helm"].sprite = SM.GetSprite_Equip(equipmentData.spriteName);
                    Helm_Mask.sprite = dic_Equipment["Equip_Helm"].sprite;
                }
                break;
            default:
                Debug.Log("잘못된 타입 값");
                break;
        }
        Singleton<Popup_Manager>.Get.Ingame.SetEquipIcon(equipType, equipmentData.iconName, equipmentData.grade);
        RefreshStat();
    }

    /// <summary>
    /// Flips between 0 and 1, writes the value to PlayerPrefs at once, and then applies it.
    /// </summary>
    public void ChangeVisible_Helm()
    {
        Visible_Helm = ((Visible_Helm == 0) ? 1 : 0);
        PlayerPrefs.SetInt("Character_Visible_Helm", Visible_Helm);
        SetVisible_Helm();
    }

    /// <summary>
    /// When the helm is set visible but no helm is worn, nothing changes, and the hair keeps its
    /// current mask mode.
    /// </summary>
    public void SetVisible_Helm()
    {
        if (Visible_Helm == 1)
        {
            if (equip_Helm != null)
            {
                dic_Equipment["Equip_Helm"].gameObject.SetActive(true);
                sp_Hair.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }
        }
        else
        {
            dic_Equipment["Equip_Helm"].gameObject.SetActive(false);
            sp_Hair.maskInteraction = SpriteMaskInteraction.None;
        }
    }

    public void ChangeVisible_Chick()
    {
        Visible_Chick = ((Visible_Chick == 0) ? 1 : 0);
        PlayerPrefs.SetInt("Character_Visible_Chick", Visible_Chick);
        SetVisible_Chick();
    }

    public void SetVisible_Chick()
    {
        go_Chick.SetActive(Visible_Chick == 1);
    }

    /// <summary>
    /// Clears the mark, returns to unarmed animations in the current state, hides all weapon
    /// objects and resets the weapon icon and the button sprites.
    /// </summary>
    public void UnEquipWeapon(itemSlotData _data)
    {
        _data.count = 0;
        ChangeWeaponAnimation(WeaponType.NoWeapon);
        for (int i = 0; i < li_Weapon.Count; i++)
        {
            li_Weapon[i].Hide();
        }
        equip_Weapon = null;
        Singleton<Popup_Manager>.Get.Ingame.SetWeaponIcon();
        RefreshStat();
        Singleton<IngameUI_Manager>.Get.SetButtonSprite(null);
    }

    /// <summary>
    /// Equips a weapon unless the state is Die. When UnEquipCurrent is true, it first clears the
    /// first equipped item in the same block of 100000 ids; 200000, 210000 and 220000 all give 2,
    /// so any of them replaces another.
    /// </summary>
    public void ChangeWeapon(itemSlotData _data, bool UnEquipCurrent = true)
    {
        if (currentState != CharacterState.Die)
        {
            if (UnEquipCurrent)
            {
                List<itemSlotData> list = li_Item.FindAll((itemSlotData r) => r.count == -1);
                for (int i = 0; i < list.Count; i++)
                {
                    if (_data.tableData.id / 100000 == list[i].tableData.id / 100000)
                    {
                        list[i].count = 0;
                        break;
                    }
                }
            }
            _data.count = -1;
            Table_Manager.WeaponData weaponData = Singleton<Table_Manager>.Get.li_Weapon.Find((Table_Manager.WeaponData r) => r.id == _data.tableData.id);
            if (weaponData == null)
            {
                Debug.LogError("없는 무기");
                return;
            }
            for (int j = 0; j < li_Weapon.Count; j++)
            {
                li_Weapon[j].Hide();
            }
            // This sets currentWeaponType, and the next line relies on it to pick the Weapon
            // object from li_Weapon.
            ChangeWeaponAnimation(weaponData.weaponType);
            equip_Weapon = li_Weapon[(int)currentWeaponType];
            equip_Weapon.Show();
            equip_Weapon.ChangeWeapon(weaponData);
            Singleton<Popup_Manager>.Get.Ingame.SetWeaponIcon(weaponData.iconName, weaponData.grade);
            RefreshStat();
            // The buttons get the sprites of the weapon data, which ChangeWeapon just loaded into
            // equip_Weapon.
            Singleton<IngameUI_Manager>.Get.SetButtonSprite(equip_Weapon.data);
        }
    }

    /// <summary>
    /// Checks inventory space for _count of an item. Weapons and Equipment each take a slot: with
    /// 18 of 20 used, adding 3 gives 21 &gt; 20 and fails. Stackable types need a free slot only
    /// when no stack of that id exists yet. Types not listed pass without a check.
    /// </summary>
    public bool CheckAddItem(int _id, int _count)
    {
        Table_Manager.Item item = Singleton<Table_Manager>.Get.FindItem(_id);
        if (item == null)
        {
            Debug.Log("잘못된 아이템");
            return false;
        }
        switch (item.itemType)
        {
            case ItemType.Equipment:
            case ItemType.Weapon:
                if (li_Item.Count + _count > MaxInventory)
                {
                    return false;
                }
                break;
            case ItemType.ETC:
            case ItemType.Dye:
            case ItemType.HP_Potion:
            case ItemType.STA_Potion:
            case ItemType.TeleportScroll:
                if (li_Item.Find((itemSlotData r) => r.tableData.id == _id) == null && li_Item.Count >= MaxInventory)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Space check by count alone: it passes while the current count plus _count stays within
    /// MaxInventory.
    /// </summary>
    public bool CheckAddItem(int _count = 1)
    {
        if (li_Item.Count + _count > MaxInventory)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds items after CheckAddItem, which returns false for an unknown id, so item is non-null
    /// past the check. Weapons and Equipment become _count separate entries with count 0, and
    /// stackable types are merged into an existing stack or start a new one.
    /// </summary>
    public bool AddItem(int _id, int _count = 1)
    {
        Table_Manager.Item item = Singleton<Table_Manager>.Get.FindItem(_id);
        if (!CheckAddItem(_id, _count))
        {
            // On failure it shows a blinking notice for 2 seconds and adds nothing.
            noticeSay.Show(LM.DATA[12], isBlink: true, 2f);
            return false;
        }
        switch (item.itemType)
        {
            case ItemType.Equipment:
            case ItemType.Weapon:
                for (int j = 0; j < _count; j++)
                {
                    li_Item.Add(MakeItem(_id));
                }
                break;
            case ItemType.ETC:
            case ItemType.Dye:
            case ItemType.HP_Potion:
            case ItemType.STA_Potion:
            case ItemType.TeleportScroll:
                {
                    itemSlotData itemSlotData = li_Item.Find((itemSlotData r) => r.tableData.id == _id);
                    if (itemSlotData != null)
                    {
                        itemSlotData.count += _count;
                    }
                    else
                    {
                        itemSlotData newItem = MakeItem(_id);
                        newItem.count = _count;
                        li_Item.Add(newItem);
                    }
                    // The quick slot for this type is refreshed whenever a stack changes.
                    Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot(item.itemType);
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Creates an unlisted entry with a key of the form id_random, for example 200000_4821. It
    /// draws again until no li_Item entry has that key; li_Storage is not checked. Returns null for
    /// an unknown id.
    /// </summary>
    public itemSlotData MakeItem(int _id)
    {
        Table_Manager.Item item = Singleton<Table_Manager>.Get.FindItem(_id);
        if (item == null)
        {
            Debug.LogError("존재 하지 않는 테이블 값");
            return null;
        }
        itemSlotData res = new itemSlotData();
        while (true)
        {
            res.Key = $"{_id}_{Random.Range(0, 100000)}";
            if (li_Item.Find((itemSlotData r) => r.Key == res.Key) == null)
            {
                break;
            }
        }
        // The count starts at 0, meaning unequipped; AddItem sets the stack size for stackables.
        res.count = 0;
        res.tableData = item;
        return res;
    }

    /// <summary>
    /// Moves one storage entry into the inventory after a one-slot space check. A stackable joins
    /// an existing stack of the same id by adding its count, and its storage entry is dropped.
    /// Otherwise the same object moves from one list to the other.
    /// </summary>
    public void MoveItem_Inventory(itemSlotData _data)
    {
        if (!CheckAddItem(_data.tableData.id, 1))
        {
            Singleton<Popup_Manager>.Get.Warning.Show(LM.DATA[12]);
            return;
        }
        switch (_data.tableData.itemType)
        {
            case ItemType.Equipment:
            case ItemType.Weapon:
                li_Item.Add(_data);
                li_Storage.Remove(_data);
                break;
            case ItemType.ETC:
            case ItemType.Dye:
            case ItemType.HP_Potion:
            case ItemType.STA_Potion:
            case ItemType.TeleportScroll:
                {
                    itemSlotData itemSlotData = li_Item.Find((itemSlotData r) => r.tableData.id == _data.tableData.id);
                    if (itemSlotData != null)
                    {
                        itemSlotData.count += _data.count;
                        li_Storage.Remove(_data);
                    }
                    else
                    {
                        li_Item.Add(_data);
                        li_Storage.Remove(_data);
                    }
                    Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot(_data.tableData.itemType);
                    break;
                }
        }
        Singleton<Sound_Manager>.Get.PlayEffect("Effect_itemmove");
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
    }

    /// <summary>
    /// Storage counterpart of CheckAddItem. It fails for Weapons and Equipment once storage is
    /// full, and for stackables only when storage is full and holds no stack of that id.
    /// </summary>
    public bool CheckAddStore(Table_Manager.Item _data, int _count)
    {
        switch (_data.itemType)
        {
            case ItemType.Equipment:
            case ItemType.Weapon:
                if (li_Storage.Count >= MaxStorage)
                {
                    return false;
                }
                break;
            case ItemType.ETC:
            case ItemType.Dye:
            case ItemType.HP_Potion:
            case ItemType.STA_Potion:
            case ItemType.TeleportScroll:
                if (li_Storage.Find((itemSlotData r) => r.tableData.id == _data.id) == null && li_Storage.Count >= MaxStorage)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Moves an inventory entry to storage, merging stackables as MoveItem_Inventory does.
    /// Stackables also have their quick slot checked, because they leave the inventory.
    /// </summary>
    public void MoveItem_Storage(itemSlotData _data)
    {
        if (!CheckAddStore(_data.tableData, _data.count))
        {
            Singleton<Popup_Manager>.Get.Warning.Show(LM.DATA[13]);
            return;
        }
        switch (_data.tableData.itemType)
        {
            case ItemType.Equipment:
            case ItemType.Weapon:
                li_Storage.Add(_data);
                li_Item.Remove(_data);
                break;
            case ItemType.ETC:
            case ItemType.Dye:
            case ItemType.HP_Potion:
            case ItemType.STA_Potion:
            case ItemType.TeleportScroll:
                {
                    itemSlotData itemSlotData = li_Storage.Find((itemSlotData r) => r.tableData.id == _data.tableData.id);
                    if (itemSlotData != null)
                    {
                        itemSlotData.count += _data.count;
                        li_Item.Remove(_data);
                    }
                    else
                    {
                        li_Storage.Add(_data);
                        li_Item.Remove(_data);
                    }
                    Singleton<IngameUI_Manager>.Get.CheckQuickSlot(_data);
                    break;
                }
        }
        Singleton<Sound_Manager>.Get.PlayEffect("Effect_itemmove");
    }

    /// <summary>
    /// Orders storage by table id, ascending.
    /// </summary>
    public void Sorting_Storage()
    {
        li_Storage.Sort(delegate (itemSlotData A, itemSlotData B)
        {
            if (A.tableData.id > B.tableData.id)
            {
                return 1;
            }
            return (A.tableData.id < B.tableData.id) ? (-1) : 0;
        });
    }

    /// <summary>
    /// Orders the inventory by table id. When A is Armor or Weapon, count is compared first, so an
    /// equipped entry (-1) comes before unequipped ones (0). Which branch applies depends only on
    /// A's type.
    /// </summary>
    public void Sorting_Inventory()
    {
        li_Item.Sort(delegate (itemSlotData A, itemSlotData B)
        {
            if (A.tableData.itemType == ItemType.Armor || A.tableData.itemType == ItemType.Weapon)
            {
                if (A.count > B.count)
                {
                    return 1;
                }
                if (A.count < B.count)
                {
                    return -1;
                }
                return (A.tableData.id > B.tableData.id) ? 1 : ((A.tableData.id >= B.tableData.id) ? 0 : (-1));
            }
            return (A.tableData.id <= B.tableData.id) ? ((A.tableData.id >= B.tableData.id) ? 0 : (-1)) : 1;
        });
    }

    public List<itemSlotData> CheckHaveItem_Inventory(ItemType _Type)
    {
        // Returns a new list, but its elements are the same entries as in the inventory.
        return li_Item.FindAll((itemSlotData r) => r.tableData.itemType == _Type);
    }

    /// <summary>
    /// With _count 0 this only tests whether an entry with the id exists; otherwise that entry must
    /// hold at least _count, so a stack of 3 checked for 5 gives false.
    /// </summary>
    public bool CheckHaveItem_Inventory(int _id, int _count = 0)
    {
        itemSlotData itemSlotData = li_Item.Find((itemSlotData r) => r.tableData.id == _id);
        if (itemSlotData == null)
        {
            return false;
        }
        if (_count != 0 && itemSlotData.count < _count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes the whole entry from the chosen list after clearing any quick slot that refers to
    /// it.
    /// </summary>
    public void Remove_Item(itemSlotData _data, bool isStorage = false)
    {
        Singleton<IngameUI_Manager>.Get.CheckQuickSlot(_data);
        if (isStorage)
        {
            li_Storage.Remove(_data);
        }
        else
        {
            li_Item.Remove(_data);
        }
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
    }

    /// <summary>
    /// Takes _count units from a stack. Entries with count below 1, meaning unequipped or equipped
    /// gear, are refused. With 5 held, removing 2 leaves 3 and removing 5 deletes the entry, while
    /// removing 7 logs and changes nothing.
    /// </summary>
    public void Remove_Item(itemSlotData _data, int _count, bool isStorage = false)
    {
        if (_data == null)
        {
            Debug.LogError("뭐야 없는 아이템 지울려고 하네?");
            return;
        }
        if (_data.count < 1)
        {
            Debug.Log("지울려는 아이템이 갯수가 있는 아이템이 아님");
            return;
        }
        List<itemSlotData> list = li_Item;
        if (isStorage)
        {
            list = li_Storage;
        }
        if (_data.count > _count)
        {
            _data.count -= _count;
        }
        else
        {
            if (_data.count != _count)
            {
                Debug.Log("소지갯수보다 많은 아이템을 지울려고 함!");
                return;
            }
            list.Remove(_data);
            Singleton<IngameUI_Manager>.Get.CheckQuickSlot(_data);
        }
        Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot(_data.tableData.itemType);
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
    }

    /// <summary>
    /// Sells from inventory or storage. With a positive _sellCount, it pays price times count and
    /// removes the entry once it runs out, so selling 4 of 10 at price 30 pays 120 and leaves 6.
    /// With zero or less it pays one price and removes the entry, which suits unstacked gear.
    /// </summary>
    public void Sell_Item(itemSlotData _data, int _sellCount, bool _isStorage)
    {
        Singleton<IngameUI_Manager>.Get.CheckQuickSlot(_data);
        List<itemSlotData> list = li_Item;
        if (_isStorage)
        {
            list = li_Storage;
        }
        if (_sellCount > 0)
        {
            AddGold(_data.tableData.price * _sellCount);
            _data.count -= _sellCount;
            if (_data.count < 1)
            {
                list.Remove(_data);
            }
        }
        else
        {
            AddGold(_data.tableData.price);
            list.Remove(_data);
        }
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
    }

    public bool CheckHaveGold(int _gold)
    {
        if (gold < _gold)
        {
            return false;
        }
        return true;
    }

    public bool CheckAddGold(int _AddGold)
    {
        if (1000000000 < gold + _AddGold)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds gold up to the 1000000000 cap. If the sum would pass it, gold is set to the cap, a
    /// warning is shown and false is returned; 999999990 plus 50 leaves exactly 1000000000.
    /// </summary>
    public bool AddGold(int _AddGold)
    {
        if (1000000000 < gold + _AddGold)
        {
            gold = 1000000000;
            Singleton<Popup_Manager>.Get.Warning.Show(LM.DATA[27]);
            return false;
        }
        gold += _AddGold;
        Singleton<Popup_Manager>.Get.Ingame.RefreshGold();
        return true;
    }

    /// <summary>
    /// Deducts gold only when enough is held; otherwise it shows a warning and returns false with
    /// gold unchanged.
    /// </summary>
    public bool UseGold(int _UseGold)
    {
        if (!CheckHaveGold(_UseGold))
        {
            Singleton<Popup_Manager>.Get.Warning.Show(LM.DATA[31]);
            return false;
        }
        gold -= _UseGold;
        Singleton<Popup_Manager>.Get.Ingame.RefreshGold();
        return true;
    }

    public bool CheckHaveDia(int _dia)
    {
        if (dia < _dia)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// No cap is applied, and it returns true.
    /// </summary>
    public bool AddDia(int _AddDia)
    {
        dia += _AddDia;
        return true;
    }

    public bool UseDia(int _UseDia)
    {
        if (!CheckHaveDia(_UseDia))
        {
            Singleton<Popup_Manager>.Get.Warning.Show(LM.DATA[46]);
            return false;
        }
        dia -= _UseDia;
        return true;
    }

    /// <summary>
    /// Applies a usable item's effect and then consumes one unit. A dye's own table id serves as
    /// the hair colour id, potions parse the use-item value as an integer, and a teleport scroll
    /// only gets consumed here.
    /// </summary>
    public void UseItem(itemSlotData _data)
    {
        switch (_data.tableData.itemType)
        {
            case ItemType.Dye:
                {
                    Singleton<Sound_Manager>.Get.PlayEffect("Effect_dye");
                    ChangeHairColor(_data.tableData.id);
                    break;
                }
            case ItemType.HP_Potion:
                {
                    Table_Manager.UseItem useItem = Singleton<Table_Manager>.Get.li_UseItem.Find((Table_Manager.UseItem r) => r.id == _data.tableData.id);
                    Heal_HP(int.Parse(useItem.value));
                    break;
                }
            case ItemType.STA_Potion:
                {
                    Table_Manager.UseItem useItem = Singleton<Table_Manager>.Get.li_UseItem.Find((Table_Manager.UseItem r) => r.id == _data.tableData.id);
                    Heal_STA(int.Parse(useItem.value));
                    if (Singleton<Map_Manager>.Get.GetCurrentMapData().type == MapType.Defence)
                    {
                        // On defence maps the defence object is also healed by a tenth of the
                        // potion value, rounded; a value of 57 gives 5.7, which rounds to 6.
                        int nValue = Mathf.RoundToInt(float.Parse(useItem.value) / 10f);
                        Singleton<Map_Manager>.Get.defenceObj.Heal(nValue);
                    }
                    break;
                }
            case ItemType.TeleportScroll:
                break;
        }
        Remove_Item(_data, 1);
    }

    /// <summary>
    /// Consumes materials for _count crafts, then rolls one result per craft and returns the ids
    /// rolled. Each roll is 0 to 9999 against running thresholds. The camp bonus is taken from the
    /// first outcome and shared across the others: chances 6000, 3000 and 1000 with alchemyLevel 2
    /// give a bonus of 600 and a share of 300, so the thresholds are 5400, 8700 and 10000.
    /// </summary>
    public List<int> AlchemyItem(int _TableIndex, int _count)
    {
        List<int> list = new List<int>();
        Table_Manager.AlchemyData alchemyData = Singleton<Table_Manager>.Get.li_Alchemy[_TableIndex];
        for (int i = 0; i < alchemyData.li_Material_ID.Count; i++)
        {
            itemSlotData data = li_Item.Find((itemSlotData r) => r.tableData.id == alchemyData.li_Material_ID[i]);
            // Each material is removed in the amount per craft times _count.
            Remove_Item(data, alchemyData.li_Material_Count[i] * _count);
        }
        for (int j = 0; j < _count; j++)
        {
            int getItemID = -1;
            int roll = Random.Range(0, 10000);
            int chanceSum = 0;
            int campBonus = 300 * CampData().alchemyLevel;
            int bonusShare = (int)Mathf.Round((float)campBonus / (alchemyData.li_GetItem_ID.Count - 1));
            for (int k = 0; k < alchemyData.li_GetItem_ID.Count; k++)
            {
                chanceSum = ((k != 0) ? (chanceSum + (alchemyData.li_GetItem_Chance[k] + bonusShare)) : (chanceSum + (alchemyData.li_GetItem_Chance[k] - campBonus)));
                if (roll < chanceSum)
                {
                    getItemID = alchemyData.li_GetItem_ID[k];
                    break;
                }
            }
            // If the roll reaches no threshold, that craft yields nothing and the loop moves on.
            if (getItemID == -1)
            {
                Debug.LogError("테이블에 헤어 확률 합이 10000이 아닌듯");
                continue;
            }
            AddItem(getItemID);
            list.Add(getItemID);
        }
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
        Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot(ItemType.HP_Potion);
        Singleton<IngameUI_Manager>.Get.SetAutoQuickSlot(ItemType.STA_Potion);
        return list;
    }

    /// <summary>
    /// Adds the id only if it is not already unlocked, and returns true only in that case.
    /// </summary>
    public bool AddCustomizing(int _id)
    {
        if (!CheckHaveCustomizing(_id))
        {
            li_Costumizing.Add(_id);
            return true;
        }
        return false;
    }

    public bool CheckHaveCustomizing(int _id)
    {
        for (int i = 0; i < li_Costumizing.Count; i++)
        {
            if (_id == li_Costumizing[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A nonzero _id selects a new face row; 0 keeps the current face and only swaps the
    /// expression. The sprite name joins the row's SpriteName with the FaceType name, such as
    /// SpriteName_Sleep.
    /// </summary>
    public void ChangeFace(FaceType _type, int _id = 0)
    {
        if (_id != 0)
        {
            FaceIndex = _id;
            FindFace = Singleton<Table_Manager>.Get.li_CustomizingData.Find((Table_Manager.CustomizingData r) => r.id == _id);
        }
        sp_Face.sprite = SM.GetSprite_Character($"{FindFace.SpriteName}_{_type}");
    }

    /// <summary>
    /// Tints every body sprite with the chosen row's colour.
    /// </summary>
    public void ChangeSkin(int _id)
    {
        SkinIndex = _id;
        Table_Manager.CustomizingData skinColorData = Singleton<Table_Manager>.Get.li_CustomizingData.Find((Table_Manager.CustomizingData r) => r.id == _id);
        for (int i = 0; i < li_BodySprite.Count; i++)
        {
            li_BodySprite[i].color = skinColorData.color;
        }
    }

    /// <summary>
    /// The hair is masked to the helm only while the helm object is active, so a hidden helm leaves
    /// the hair fully shown.
    /// </summary>
    public void ChangeHair(int _id)
    {
        HairIndex = _id;
        Table_Manager.CustomizingData customizingData = Singleton<Table_Manager>.Get.li_CustomizingData.Find((Table_Manager.CustomizingData r) => r.id == _id);
        sp_Hair.sprite = SM.GetSprite_Character(customizingData.SpriteName);
        if (!dic_Equipment["Equip_Helm"].gameObject.activeSelf)
        {
            sp_Hair.maskInteraction = SpriteMaskInteraction.None;
        }
        else
        {
            sp_Hair.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }
    }

    public void ChangeHairColor(int _id)
    {
        HairColorIndex = _id;
        Table_Manager.UseItem useItem = Singleton<Table_Manager>.Get.li_UseItem.Find((Table_Manager.UseItem r) => r.id == _id);
        // The use-item row's value is read as a hex colour string.
        sp_Hair.color = ColorPreset.HexToColor(useItem.value);
    }

    /// <summary>
    /// Raises the camp level first, so the cost charged is the needGold of the new level's row. It
    /// then grants that level's unlocks, grows the slots, rescales the touch area, refreshes the UI
    /// and saves.
    /// </summary>
    public void CampLevelUp()
    {
        CampLevel++;
        Table_Manager.CampData campData = Singleton<Table_Manager>.Get.li_CampData[CampLevel];
        UseGold(campData.needGold);
        AddCampLevelCustomizing();
        StoreExtend_CampLevel();
        SetTouchSize();
        Singleton<Map_Manager>.Get.camp.SetCampObject();
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
        Singleton<Popup_Manager>.Get.CampLevelUp.Show();
        SavePlayerLocalData();
    }

    /// <summary>
    /// Grants only the current level's unlocks, unlike AddAllCampLevelCustomizing.
    /// </summary>
    private void AddCampLevelCustomizing()
    {
        List<int> li_AddCustomizing = Singleton<Table_Manager>.Get.li_CampData[CampLevel].li_AddCustomizing;
        if (Singleton<Table_Manager>.Get.li_CampData[CampLevel].li_AddCustomizing.Count != 0)
        {
            for (int i = 0; i < li_AddCustomizing.Count; i++)
            {
                AddCustomizing(li_AddCustomizing[i]);
            }
        }
    }

    private void AddAllCampLevelCustomizing()
    {
        // Covers rows 0 through CampLevel inclusive; CampLevel 2 reads rows 0, 1 and 2.
        for (int i = 0; i < CampLevel + 1; i++)
        {
            List<int> li_AddCustomizing = Singleton<Table_Manager>.Get.li_CampData[i].li_AddCustomizing;
            if (li_AddCustomizing.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < li_AddCustomizing.Count; j++)
            {
                AddCustomizing(li_AddCustomizing[j]);
            }
        }
    }

    private void StoreExtend_CampLevel()
    {
        // The growth is computed before the maximum is overwritten; going from 20 to 30 slots adds
        // 10 to the UI, and a shrink adds nothing.
        int addStorage = Singleton<Table_Manager>.Get.li_CampData[CampLevel].storeSize - MaxStorage;
        MaxStorage = Singleton<Table_Manager>.Get.li_CampData[CampLevel].storeSize;
        if (addStorage > 0)
        {
            Singleton<Popup_Manager>.Get.Ingame.AddStorage(addStorage);
        }
        int addInventory = Singleton<Table_Manager>.Get.li_CampData[CampLevel].invenSize - MaxInventory;
        MaxInventory = Singleton<Table_Manager>.Get.li_CampData[CampLevel].invenSize;
        if (addInventory > 0)
        {
            Singleton<Popup_Manager>.Get.Ingame.AddInventory(addInventory);
        }
    }

    private void SetTouchSize()
    {
        // The camp's sightLevel is used directly as the x and y scale.
        go_Touch.transform.localScale = new Vector3(CampData().sightLevel, CampData().sightLevel, 1f);
    }

    /// <summary>
    /// Base attack plus the ATK of each of the six armor slots; empty slots add 0. The weapon is
    /// not included.
    /// </summary>
    public int AdditionalATK()
    {
        int atk = tableData.ATK;
        atk += GetEquipmentATK(equip_Armor);
        atk += GetEquipmentATK(equip_Arm);
        atk += GetEquipmentATK(equip_Hand);
        atk += GetEquipmentATK(equip_Leg);
        atk += GetEquipmentATK(equip_Foot);
        return atk + GetEquipmentATK(equip_Helm);
    }

    private int GetEquipmentATK(Table_Manager.EquipmentData _data)
    {
        if (_data != null)
        {
            return _data.ATK;
        }
        return 0;
    }

    /// <summary>
    /// Base defence plus six armor slots plus the equipped weapon's DEF.
    /// </summary>
    public int AdditionalDEF()
    {
        int def = tableData.DEF;
        def += GetEquipmentDEF(equip_Armor);
        def += GetEquipmentDEF(equip_Arm);
        def += GetEquipmentDEF(equip_Hand);
        def += GetEquipmentDEF(equip_Leg);
        def += GetEquipmentDEF(equip_Foot);
        def += GetEquipmentDEF(equip_Helm);
        return def + GetEquipmentDEF(equip_Weapon);
    }

    private int GetEquipmentDEF(Table_Manager.EquipmentData _data)
    {
        if (_data != null)
        {
            return _data.DEF;
        }
        return 0;
    }

    /// <summary>
    /// Reads DEF from the weapon's loaded data; with no weapon equipped it adds 0.
    /// </summary>
    private int GetEquipmentDEF(Weapon _data)
    {
        if (_data != null)
        {
            return _data.data.DEF;
        }
        return 0;
    }

    /// <summary>
    /// At the last row of li_CharacterData, EXP is pinned to 0 and nothing else happens. A call
    /// gains at most one level: maxExp 100, EXP 90 plus 250 gives 340, so the level rises, EXP
    /// becomes 240 and any further level waits for a later call. A level up refills HP and STA.
    /// </summary>
    public void AddExp(int _exp)
    {
        if (Level >= Singleton<Table_Manager>.Get.li_CharacterData.Count - 1)
        {
            EXP = 0;
            Debug.Log("최고레벨 도달");
            return;
        }
        EXP += _exp;
        if (EXP >= tableData.maxExp)
        {
            EXP -= tableData.maxExp;
            Level++;
            topStatUI.SetLevel(Level);
            tableData = Singleton<Table_Manager>.Get.li_CharacterData[Level];
            HP = tableData.maxHp;
            STA = tableData.maxSta;
            RefreshPlates();
            levelUpEffect.Show();
        }
        topStatUI.SetEXP(EXP, tableData.maxExp);
        RefreshStat();
    }

    /// <summary>
    /// Applies a hit unless the character is dead, dodging, invincible or in the bow's Skill_2. A
    /// block sets Dmg to -1, which skips the HP loss while the damage popup still shows.
    /// </summary>
    public void GetDamaged(DamageData _Dmg, Transform _source)
    {
        if (!isLive || currentState == CharacterState.Dodge || isInvincibility || CheckCurrentWeaponSkill(WeaponType.Bow, CharacterState.Skill_2))
        {
            return;
        }
        _Dmg.Type = DamagedType.Player;
        // Blocking is only possible with a one-hand weapon, and only when the pivot's rotation
        // differs from the source's rotation, which is treated as facing it. blockChance is out of
        // 10000, so 3500 blocks 35% of hits.
        if (currentWeaponType == WeaponType.OneHand && RotationPivot.rotation != _source.rotation)
        {
            // States not listed below, such as Idle and Move, keep the base chance of 2000, that
            // is 20%.
            int blockChance = 2000;
            switch (currentState)
            {
                case CharacterState.Attack:
                    blockChance = 3500;
                    break;
                case CharacterState.Skill_1:
                    blockChance = 2000;
                    break;
                case CharacterState.Skill_2:
                    blockChance = ((!isGuardMode) ? 2000 : 10000);
                    break;
                case CharacterState.Skill_3:
                    blockChance = 7000;
                    break;
            }
            if (currentState == CharacterState.Skill_2)
            {
                // A guard block costs 5 stamina and needs more than 5; at exactly 5 STA nothing is
                // blocked. In guard mode with 30 STA every hit is blocked, leaving 25.
                if (STA > 5 && Random.Range(0, 10000) < blockChance)
                {
                    STA -= 5;
                    Singleton<Sound_Manager>.Get.PlayEffect("Effect_Block");
                    _Dmg.Dmg = -1;
                }
            }
            else if (Random.Range(0, 10000) < blockChance)
            {
                Singleton<Sound_Manager>.Get.PlayEffect("Effect_Block");
                _Dmg.Dmg = -1;
            }
        }
        if (_Dmg.Dmg > 0)
        {
            HP -= _Dmg.Dmg;
        }
        // The popup is anchored at the helm sprite's transform, even when that object is inactive.
        Singleton<ObjectPool_Manager>.Get.ShowDamage(dic_Equipment["Equip_Helm"].transform, _Dmg);
        if (HP <= 0)
        {
            Death();
        }
        else
        {
            RefreshPlates();
        }
    }

    /// <summary>
    /// Damage from terrain. It checks only death and invincibility, so dodging or blocking does not
    /// avoid it.
    /// </summary>
    public void GetDamaged(int _nDmg)
    {
        if (!isLive || isInvincibility)
        {
            return;
        }
        DamageData damageData = new DamageData
        {
            Type = DamagedType.Terrain,
            isCritcal = false,
            Dmg = _nDmg
        };
        HP -= damageData.Dmg;
        Singleton<ObjectPool_Manager>.Get.ShowDamage(dic_Equipment["Equip_Helm"].transform, damageData);
        if (HP <= 0)
        {
            Death();
        }
        else
        {
            RefreshPlates();
        }
    }

    public Table_Manager.CampData CampData()
    {
        return Singleton<Table_Manager>.Get.li_CampData[CampLevel];
    }

    public bool CheckCurrentWeaponSkill(WeaponType _type, CharacterState _state)
    {
        if (currentWeaponType == _type && currentState == _state)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places the character at x = _dir × 580 on a fixed y of -105; a _dir of -1 gives x -580.
    /// </summary>
    public void SetCharacterPosition(int _dir)
    {
        transform.localPosition = new Vector3(_dir * 580, -105f, 0f);
    }

    public void MoveCharacterPosition(int _dirX)
    {
        transform.localPosition = new Vector3(_dirX, -105f, 0f);
    }

    /// <summary>
    /// isLive is cleared before the state change, so Update stops dispatching at once.
    /// EndChargeTime stops any looping charge sound first, while the state still names the charging
    /// skill.
    /// </summary>
    public void Death()
    {
        HP = 0;
        isLive = false;
        EndChargeTime();
        ChangeState(CharacterState.Die);
        Singleton<Sound_Manager>.Get.PlayBGM("Bgm_death");
        RefreshPlates();
    }

    /// <summary>
    /// Revives with full HP and STA. isLive is set before ChangeState so the Idle handler runs on
    /// the next frame.
    /// </summary>
    public void Resirrection()
    {
        isLive = true;
        ChangeState(CharacterState.Idle);
        HP = tableData.maxHp;
        STA = tableData.maxSta;
        RefreshPlates();
    }

    /// <summary>
    /// Heals a percentage of max HP, truncated and clamped; maxHp 250 at 3% heals 7.5, which
    /// truncates to 7.
    /// </summary>
    public void Heal_Pecent(float _value)
    {
        float heal = tableData.maxHp * (_value / 100f);
        HP += (int)heal;
        if (tableData.maxHp < HP)
        {
            HP = tableData.maxHp;
        }
        RefreshPlates();
    }

    public void Heal_HP(int _value, bool _isEffect = true)
    {
        HP += _value;
        if (tableData.maxHp < HP)
        {
            HP = tableData.maxHp;
        }
        if (_isEffect)
        {
            Singleton<ObjectPool_Manager>.Get.ShowHeal(transform);
        }
        RefreshPlates();
    }

    public void Heal_STA(int _value, bool _isEffect = true)
    {
        STA += _value;
        if (tableData.maxSta < STA)
        {
            STA = tableData.maxSta;
        }
        if (_isEffect)
        {
            Singleton<ObjectPool_Manager>.Get.ShowSTA(transform);
        }
        RefreshPlates();
    }

    /// <summary>
    /// Each call starts its own coroutine, and the first one to finish clears the flag even if a
    /// longer one is still running.
    /// </summary>
    public void invincibility(float _time)
    {
        noticeSay.Show(LM.DATA[61], isBlink: true, _time);
        noticeSay.ChangeColor(ColorPreset.HexToColor("5AEBFFFF"));
        StartCoroutine(Setinvincibility(_time));
    }

    private IEnumerator Setinvincibility(float _time)
    {
        isInvincibility = true;
        yield return new WaitForSeconds(_time);
        isInvincibility = false;
    }

    /// <summary>
    /// True when the active quest's count has been reached. For QuestID -1 no row is found unless a
    /// quest has id -1, so it logs and returns false.
    /// </summary>
    public bool CheckQuestClear()
    {
        Table_Manager.QuestData questData = Singleton<Table_Manager>.Get.li_QuestData.Find((Table_Manager.QuestData r) => r.id == QuestID);
        if (questData == null)
        {
            Debug.LogError("찾는 퀘스트 없음");
            return false;
        }
        if (questData.count > QuestCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Pays the quest reward in gold or dia. A loop quest then leaves QuestID at -1 until
    /// GetLoopQuest picks another; otherwise the next id is taken, or -1 if no row has it.
    /// </summary>
    public void QuestClear()
    {
        if (!CheckQuestClear())
        {
            return;
        }
        Table_Manager.QuestData questData = Singleton<Table_Manager>.Get.li_QuestData.Find((Table_Manager.QuestData r) => r.id == QuestID);
        if (questData == null)
        {
            Debug.LogError("찾는 퀘스트 없음");
        }
        else
        {
            Singleton<Sound_Manager>.Get.PlayEffect("Effect_getgold");
            if (questData.priceType == PriceType.Gold)
            {
                topStatUI.ShowFlyingGoods(PriceType.Gold);
                AddGold(questData.price);
            }
            else if (questData.priceType == PriceType.Dia)
            {
                topStatUI.ShowFlyingGoods(PriceType.Dia);
                AddDia(questData.price);
            }
            if (questData.loop)
            {
                QuestID = -1;
                QuestCount = 0;
            }
            else
            {
                QuestID++;
                QuestCount = 0;
                if (Singleton<Table_Manager>.Get.li_QuestData.Find((Table_Manager.QuestData r) => r.id == QuestID) == null)
                {
                    QuestID = -1;
                }
            }
            topStatUI.RefreshQuest(true);
        }
    }

    public void GetLoopQuest()
    {
        // Picks one loop quest at random and writes the id and count to PlayerPrefs at once.
        List<Table_Manager.QuestData> list = Singleton<Table_Manager>.Get.li_QuestData.FindAll((Table_Manager.QuestData r) => r.loop == true);
        int index = Random.Range(0, list.Count);
        QuestID = list[index].id;
        QuestCount = 0;
        PlayerPrefs.SetInt("Character_QuestID", QuestID);
        PlayerPrefs.SetInt("Character_QuestCount", QuestCount);
        topStatUI.RefreshQuest(true);
    }

    /// <summary>
    /// Counts a kill only for the active quest's target and only up to its required count.
    /// </summary>
    public void CheckKillQuestMonster(int _id)
    {
        if (QuestID == -1)
        {
            return;
        }
        Table_Manager.QuestData questData = Singleton<Table_Manager>.Get.li_QuestData.Find((Table_Manager.QuestData r) => r.id == QuestID);
        if (questData == null)
        {
            Debug.LogError("찾는 퀘스트 없음");
        }
        else if (questData.targetID == _id && questData.count > QuestCount)
        {
            QuestCount++;
            topStatUI.RefreshQuest(false);
        }
    }

    public void Attack(bool _isAttack)
    {
        equip_Weapon.SetCollider(_isAttack);
    }

    /// <summary>
    /// Unity object truth test, so a null or destroyed weapon is skipped.
    /// </summary>
    public void SetTrail(bool _isOn)
    {
        if (equip_Weapon)
        {
            equip_Weapon.SetTrailRender(_isOn);
        }
    }

    /// <summary>
    /// Starts the gauge and a looping charge sound. EndChargeTime picks which loop to stop from the
    /// weapon and state, so both must be unchanged when it runs.
    /// </summary>
    public void SetChargeTime()
    {
        chargeStartTime = RealTime.time;
        sp_Charge.fillAmount = 0f;
        sp_Charge.gameObject.SetActive(true);
        if (currentWeaponType == WeaponType.TwoHand)
        {
            Singleton<Sound_Manager>.Get.PlayEffect("Effect_TwoHand_Charge", isLoop: true);
        }
        else if (currentWeaponType == WeaponType.Bow)
        {
            if (currentState == CharacterState.Attack)
            {
                Singleton<Sound_Manager>.Get.PlayEffect("Effect_Bow_Charge", isLoop: true);
            }
            else if (currentState == CharacterState.Skill_1)
            {
                Singleton<Sound_Manager>.Get.PlayEffect("Effect_Bow_ChargeLong", isLoop: true);
            }
        }
    }

    public void EndChargeTime()
    {
        chargeEndTime = RealTime.time;
        sp_Charge.fillAmount = 0f;
        sp_Charge.gameObject.SetActive(false);
        if (currentWeaponType == WeaponType.TwoHand)
        {
            Singleton<Sound_Manager>.Get.StopEffect("Effect_TwoHand_Charge");
            Singleton<Sound_Manager>.Get.PlayEffect("Effect_TwoHand_Swing");
        }
        else if (currentWeaponType == WeaponType.Bow)
        {
            if (currentState == CharacterState.Attack)
            {
                Singleton<Sound_Manager>.Get.StopEffect("Effect_Bow_Charge");
                Singleton<Sound_Manager>.Get.PlayEffect("Effect_Bow_Release");
            }
            else if (currentState == CharacterState.Skill_1)
            {
                Singleton<Sound_Manager>.Get.StopEffect("Effect_Bow_ChargeLong");
                Singleton<Sound_Manager>.Get.PlayEffect("Effect_Bow_ReleaseSkill");
            }
        }
    }

    /// <summary>
    /// Finishes an action and returns to Idle. After the bow's Skill_2 it locks that skill for 1.5
    /// seconds. After a dodge it adds the weapon's DodgeCost to the cooldown; with DodgeCost 2 and
    /// a two-hand cancel that already added 1, the wait is 3 seconds.
    /// </summary>
    public void EndAnimation()
    {
        if (CheckCurrentWeaponSkill(WeaponType.Bow, CharacterState.Skill_2))
        {
            isBowDodgeReady = false;
            Singleton<IngameUI_Manager>.Get.SetButtonTimer(IngameUI_Manager.PressButtonName.Skill_2, 1.5f);
            StartCoroutine(CheckBowDodgeTime(1.5f));
        }
        else if (currentState == CharacterState.Dodge)
        {
            isDodgeReady = false;
            DodgeCoolTime += TM.li_SkillData[(int)currentWeaponType].DodgeCost;
            Singleton<IngameUI_Manager>.Get.SetButtonTimer(IngameUI_Manager.PressButtonName.Dodge, DodgeCoolTime);
            StartCoroutine(CheckDodgeTime());
        }
        ChangeState(CharacterState.Idle);
    }

    private IEnumerator CheckBowDodgeTime(float _time)
    {
        yield return new WaitForSeconds(_time);
        isBowDodgeReady = true;
    }

    private IEnumerator CheckDodgeTime()
    {
        yield return new WaitForSeconds(DodgeCoolTime);
        isDodgeReady = true;
        DodgeCoolTime = 0f;
    }

    /// <summary>
    /// Changes the weapon without going through ChangeState and plays the clip for the current
    /// state at once, such as OneHand_Idle.
    /// </summary>
    private void ChangeWeaponAnimation(WeaponType _type)
    {
        currentWeaponType = _type;
        string animName = $"{currentWeaponType}_{currentState}";
        anim.Play(animName);
    }

    /// <summary>
    /// Does nothing when the state is unchanged, so a repeated request never restarts the
    /// animation. Sleep plays the weapon's Idle clip, and Die plays Die for every weapon.
    /// </summary>
    public void ChangeState(CharacterState _state, bool _CrossFade = false)
    {
        if (currentState != _state)
        {
            currentState = _state;
            string animName = $"{currentWeaponType}_{currentState}";
            switch (currentState)
            {
                case CharacterState.Idle:
                case CharacterState.Move:
                    PlayAnimation(animName, _CrossFade);
                    ChangeFace(FaceType.Idle);
                    SetTrail(false);
                    break;
                case CharacterState.Attack:
                case CharacterState.Skill_1:
                case CharacterState.Skill_2:
                case CharacterState.Skill_3:
                    // Plays a sound named after the weapon and state, for example
                    // Effect_TwoHand_Skill_1.
                    Singleton<Sound_Manager>.Get.PlayEffect($"Effect_{currentWeaponType}_{currentState}");
                    PlayAnimation(animName, _CrossFade);
                    SetTrail(true);
                    break;
                case CharacterState.Die:
                    isDodgeReady = true;
                    PlayAnimation("Die", _CrossFade: false);
                    ChangeFace(FaceType.Surprise);
                    SetTrail(false);
                    break;
                case CharacterState.Sleep:
                    animName = $"{currentWeaponType}_{CharacterState.Idle}";
                    PlayAnimation(animName, _CrossFade: false);
                    ChangeFace(FaceType.Sleep);
                    SetTrail(false);
                    break;
                case CharacterState.Dodge:
                    Singleton<Sound_Manager>.Get.PlayEffect("Effect_dodge");
                    PlayAnimation(animName, _CrossFade: false);
                    ChangeFace(FaceType.Idle);
                    SetTrail(true);
                    break;
            }
        }
    }

    private void PlayAnimation(string _animName, bool _CrossFade)
    {
        if (!_CrossFade)
        {
            anim.Play(_animName);
        }
        else
        {
            anim.CrossFade(_animName);
        }
    }

    /// <summary>
    /// Input.GetKey is true every frame while the key is held, so holding a key repeats the action
    /// and the charging handlers can tell when it is released.
    /// </summary>
    public bool CheckKey_Attack()
    {
        if (Singleton<IngameUI_Manager>.Get.isPress(IngameUI_Manager.PressButtonName.Attack) || Input.GetKey(KeyCode.Z))
        {
            return true;
        }
        return false;
    }

    private bool CheckKey_Skill_1()
    {
        if (Singleton<IngameUI_Manager>.Get.isPress(IngameUI_Manager.PressButtonName.Skill_1) || Input.GetKey(KeyCode.X))
        {
            return true;
        }
        return false;
    }

    private bool CheckKey_Skill_2()
    {
        if (Singleton<IngameUI_Manager>.Get.isPress(IngameUI_Manager.PressButtonName.Skill_2) || Input.GetKey(KeyCode.C))
        {
            return true;
        }
        return false;
    }

    private bool CheckKey_Skill_3()
    {
        if (Singleton<IngameUI_Manager>.Get.isPress(IngameUI_Manager.PressButtonName.Skill_3) || Input.GetKey(KeyCode.V))
        {
            return true;
        }
        return false;
    }

    private bool CheckKey_Move()
    {
        if (Singleton<IngameUI_Manager>.Get.joyStick.MoveJoystick() == ButtonDirection.RIGHT || Input.GetKey(KeyCode.RightArrow) || Singleton<IngameUI_Manager>.Get.joyStick.MoveJoystick() == ButtonDirection.LEFT || Input.GetKey(KeyCode.LeftArrow))
        {
            return true;
        }
        return false;
    }

    private bool CheckKey_Dodge()
    {
        if (Singleton<IngameUI_Manager>.Get.isPress(IngameUI_Manager.PressButtonName.Dodge) || Input.GetKey(KeyCode.Space))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false with no change during cooldown. Otherwise it turns off the weapon collider,
    /// refreshes the plates and enters Dodge. Since Attack reads equip_Weapon, a weapon must be
    /// equipped.
    /// </summary>
    private bool CheckUseDodge()
    {
        if (!isDodgeReady)
        {
            return false;
        }
        Attack(_isAttack: false);
        RefreshPlates();
        ChangeState(CharacterState.Dodge);
        return true;
    }

    /// <summary>
    /// Skill states map to li_Cost slots by their distance from Skill_1, so Skill_1..Skill_3
    /// become 0..2. They must stay in that order, one after another, in CharacterState.
    /// li_SkillData is indexed by the WeaponType value in the same way.
    /// </summary>
    private void CheckUseSkill(CharacterState _changeState, bool _isUseCharge = false)
    {
        // Skill_2 gives costIndex 1, so the weapon's second cost applies.
        int costIndex = _changeState - CharacterState.Skill_1;
        // With 20 STA and a cost of 25 only a notice appears; with 40 STA the skill starts and 15
        // remains.
        if (STA < TM.li_SkillData[(int)currentWeaponType].li_Cost[costIndex])
        {
            noticeSay.Show(LM.DATA[15], isBlink: true, 2f);
            return;
        }
        STA -= TM.li_SkillData[(int)currentWeaponType].li_Cost[costIndex];
        RefreshPlates();
        ChangeState(_changeState);
        // The charge starts after the state change, so SetChargeTime sees the new state when it
        // picks the bow's charge sound.
        if (_isUseCharge)
        {
            SetChargeTime();
        }
    }

    /// <summary>
    /// Right faces the pivot to y 180 with normal scale and moves +x. Left uses identity rotation,
    /// z scale -1 and -x. At Speed 0.5 the character covers 0.5 units per second.
    /// </summary>
    private void Move()
    {
        if (Singleton<IngameUI_Manager>.Get.joyStick.MoveJoystick() == ButtonDirection.RIGHT || Input.GetKey(KeyCode.RightArrow))
        {
            RotationPivot.localScale = Vector3.one;
            RotationPivot.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            transform.Translate(Speed * Time.deltaTime, 0f, 0f);
        }
        else if (Singleton<IngameUI_Manager>.Get.joyStick.MoveJoystick() == ButtonDirection.LEFT || Input.GetKey(KeyCode.LeftArrow))
        {
            RotationPivot.localScale = new Vector3(1f, 1f, -1f);
            RotationPivot.localRotation = Quaternion.identity;
            transform.Translate(-Speed * Time.deltaTime, 0f, 0f);
        }
    }

    private void NoWeapon_Idle()
    {
        if (CheckKey_Move())
        {
            ChangeState(CharacterState.Move);
        }
    }

    private void NoWeapon_Move()
    {
        if (CheckKey_Move())
        {
            Move();
        }
        else
        {
            ChangeState(CharacterState.Idle);
        }
    }

    /// <summary>
    /// One action per frame, in priority order: move, attack, skills 1 to 3, then dodge. Skill_2
    /// starts a charge for the guard.
    /// </summary>
    private void OneHand_Idle()
    {
        if (CheckKey_Move())
        {
            ChangeState(CharacterState.Move, _CrossFade: true);
        }
        else if (CheckKey_Attack())
        {
            ChangeState(CharacterState.Attack);
        }
        else if (CheckKey_Skill_1())
        {
            CheckUseSkill(CharacterState.Skill_1);
        }
        else if (CheckKey_Skill_2())
        {
            CheckUseSkill(CharacterState.Skill_2, _isUseCharge: true);
        }
        else if (CheckKey_Skill_3())
        {
            CheckUseSkill(CharacterState.Skill_3);
        }
        else if (CheckKey_Dodge())
        {
            CheckUseDodge();
        }
    }

    /// <summary>
    /// Actions can start while walking; releasing direction input cross-fades back to Idle.
    /// </summary>
    private void OneHand_Move()
    {
        if (CheckKey_Move())
        {
            Move();
            if (CheckKey_Attack())
            {
                ChangeState(CharacterState.Attack);
            }
            else if (CheckKey_Skill_1())
            {
                CheckUseSkill(CharacterState.Skill_1);
            }
            else if (CheckKey_Skill_2())
            {
                CheckUseSkill(CharacterState.Skill_2, _isUseCharge: true);
            }
            else if (CheckKey_Skill_3())
            {
                CheckUseSkill(CharacterState.Skill_3);
            }
            else if (CheckKey_Dodge())
            {
                CheckUseDodge();
            }
        }
        else
        {
            ChangeState(CharacterState.Idle, _CrossFade: true);
        }
    }

    /// <summary>
    /// Moves backward from the facing side at 1× speed for the first 20 frames (about 0.33
    /// seconds), then at 1.5×.
    /// </summary>
    private void OneHand_Dodge()
    {
        if (anim["OneHand_Dodge"].time < FrameToSecond(20f))
        {
            Move_AnimationUpdate(-1f);
        }
        else
        {
            Move_AnimationUpdate(-1.5f);
        }
    }

    /// <summary>
    /// Lets direction input steer during the attack.
    /// </summary>
    private void OneHand_Attack()
    {
        Move();
    }

    private void OneHand_Skill_1()
    {
        Move();
    }

    private void OneHand_Skill_2()
    {
        // The gauge fills over 3 seconds of holding.
        sp_Charge.fillAmount = (RealTime.time - chargeStartTime) / 3f;
        // Inside frames 30 to 120 (0.5 to 2 seconds), holding with at least 5 STA resets the clip
        // to frame 60 each frame, which keeps the guard pose. Releasing or running low jumps to
        // frame 120 and ends the charge.
        if (anim["OneHand_Skill_2"].time > FrameToSecond(30f) && anim["OneHand_Skill_2"].time < FrameToSecond(120f))
        {
            if (STA < 5 || !CheckKey_Skill_2())
            {
                isGuardMode = false;
                anim["OneHand_Skill_2"].time = FrameToSecond(120f);
                EndChargeTime();
            }
            else if (CheckKey_Skill_2())
            {
                isGuardMode = true;
                anim["OneHand_Skill_2"].time = FrameToSecond(60f);
            }
        }
    }

    /// <summary>
    /// Forward lunge at 1.6× speed during frames 20 to 60, then 1× during frames 60 to 90.
    /// </summary>
    private void OneHand_Skill_3()
    {
        if (anim["OneHand_Skill_3"].time > FrameToSecond(20f) && anim["OneHand_Skill_3"].time < FrameToSecond(60f))
        {
            Move_AnimationUpdate(1.6f);
        }
        else if (anim["OneHand_Skill_3"].time >= FrameToSecond(60f) && anim["OneHand_Skill_3"].time < FrameToSecond(90f))
        {
            Move_AnimationUpdate(1f);
        }
    }

    /// <summary>
    /// Same priority as the one-hand idle, except Skill_1 is the charged skill here.
    /// </summary>
    private void TwoHand_Idle()
    {
        if (CheckKey_Move())
        {
            ChangeState(CharacterState.Move, _CrossFade: true);
        }
        else if (CheckKey_Attack())
        {
            ChangeState(CharacterState.Attack);
        }
        else if (CheckKey_Skill_1())
        {
            CheckUseSkill(CharacterState.Skill_1, _isUseCharge: true);
        }
        else if (CheckKey_Skill_2())
        {
            CheckUseSkill(CharacterState.Skill_2);
        }
        else if (CheckKey_Skill_3())
        {
            CheckUseSkill(CharacterState.Skill_3);
        }
        else if (CheckKey_Dodge())
        {
            CheckUseDodge();
        }
    }

    private void TwoHand_Move()
    {
        if (CheckKey_Move())
        {
            Move();
            if (CheckKey_Attack())
            {
                ChangeState(CharacterState.Attack);
            }
            else if (CheckKey_Skill_1())
            {
                CheckUseSkill(CharacterState.Skill_1, _isUseCharge: true);
            }
            else if (CheckKey_Skill_2())
            {
                CheckUseSkill(CharacterState.Skill_2);
            }
            else if (CheckKey_Skill_3())
            {
                CheckUseSkill(CharacterState.Skill_3);
            }
            else if (CheckKey_Dodge())
            {
                CheckUseDodge();
            }
        }
        else
        {
            ChangeState(CharacterState.Idle, _CrossFade: true);
        }
    }

    /// <summary>
    /// Moves forward in the facing direction at base speed for the whole dodge.
    /// </summary>
    private void TwoHand_Dodge()
    {
        if (RotationPivot.rotation.eulerAngles.y == 180f)
        {
            transform.Translate(Speed * 1f * Time.deltaTime, 0f, 0f);
        }
        else
        {
            transform.Translate(-Speed * 1f * Time.deltaTime, 0f, 0f);
        }
    }

    private void TwoHand_Attack()
    {
        // After 0.5 seconds of the attack clip, the dodge key can cancel into a dodge.
        if (anim["TwoHand_Attack"].time >= 0.5f && CheckKey_Dodge())
        {
            CheckUseDodge();
        }
    }

    private void TwoHand_Skill_1()
    {
        // A dodge cancel ends the charge and adds 1 second to the coming dodge cooldown.
        if (CheckKey_Dodge() && CheckUseDodge())
        {
            EndChargeTime();
            DodgeCoolTime += 1f;
        }
        // The gauge fills over 4 seconds.
        sp_Charge.fillAmount = (RealTime.time - chargeStartTime) / 4f;
        // Releasing between frames 30 and 270 skips to frame 273, the release part of the clip,
        // and ends the charge.
        if (anim["TwoHand_Skill_1"].time > FrameToSecond(30f) && anim["TwoHand_Skill_1"].time < FrameToSecond(270f) && !CheckKey_Skill_1())
        {
            anim["TwoHand_Skill_1"].time = FrameToSecond(273f);
            EndChargeTime();
        }
    }

    private void TwoHand_Skill_2()
    {
        // A dodge cancel here also adds 1 second to the dodge cooldown.
        if (CheckKey_Dodge() && CheckUseDodge())
        {
            DodgeCoolTime += 1f;
        }
        // Moves forward at 2× speed for the first 20 frames, then at 1× during frames 30 to 45.
        if (anim["TwoHand_Skill_2"].time < FrameToSecond(20f))
        {
            Move_AnimationUpdate(2f);
        }
        else if (anim["TwoHand_Skill_2"].time >= FrameToSecond(30f) && anim["TwoHand_Skill_2"].time < FrameToSecond(45f))
        {
            Move_AnimationUpdate(1f);
        }
    }

    private void TwoHand_Skill_3()
    {
        // Steerable for the first 45 frames (0.75 seconds); after that only a dodge cancel is
        // checked.
        if (anim["TwoHand_Skill_3"].time < FrameToSecond(45f))
        {
            Move();
        }
        else if (CheckKey_Dodge() && CheckUseDodge())
        {
            DodgeCoolTime += 1f;
        }
    }

    private void Bow_Idle()
    {
        if (CheckKey_Move())
        {
            ChangeState(CharacterState.Move, _CrossFade: true);
        }
        else if (CheckKey_Attack())
        {
            ChangeState(CharacterState.Attack);
        }
        else if (CheckKey_Skill_1())
        {
            CheckUseSkill(CharacterState.Skill_1);
        }
        else if (CheckKey_Skill_2() && isBowDodgeReady)
        {
            CheckUseSkill(CharacterState.Skill_2);
        }
        else if (CheckKey_Skill_3())
        {
            CheckUseSkill(CharacterState.Skill_3);
        }
        else if (CheckKey_Dodge())
        {
            CheckUseDodge();
        }
    }

    private void Bow_Move()
    {
        if (CheckKey_Move())
        {
            Move();
            if (CheckKey_Attack())
            {
                ChangeState(CharacterState.Attack);
            }
            else if (CheckKey_Skill_1())
            {
                CheckUseSkill(CharacterState.Skill_1);
            }
            else if (CheckKey_Skill_2() && isBowDodgeReady)
            {
                CheckUseSkill(CharacterState.Skill_2);
            }
            else if (CheckKey_Skill_3())
            {
                CheckUseSkill(CharacterState.Skill_3);
            }
            else if (CheckKey_Dodge())
            {
                CheckUseDodge();
            }
        }
        else
        {
            ChangeState(CharacterState.Idle, _CrossFade: true);
        }
    }

    /// <summary>
    /// Moves forward in the facing direction at 1.5× speed for the whole dodge.
    /// </summary>
    private void Bow_Dodge()
    {
        if (RotationPivot.rotation.eulerAngles.y == 180f)
        {
            transform.Translate(Speed * 1.5f * Time.deltaTime, 0f, 0f);
        }
        else
        {
            transform.Translate(-Speed * 1.5f * Time.deltaTime, 0f, 0f);
        }
    }

    private void Bow_Attack()
    {
        // During frames 10 to 70, the gauge fill equals elapsed seconds, so it is full after 1
        // second. Releasing the key jumps to frame 70.
        if (anim["Bow_Attack"].time >= FrameToSecond(10f) && anim["Bow_Attack"].time < FrameToSecond(70f))
        {
            sp_Charge.fillAmount = RealTime.time - chargeStartTime;
            if (!CheckKey_Attack())
            {
                anim["Bow_Attack"].time = FrameToSecond(70f);
            }
        }
        else if (anim["Bow_Attack"].time >= FrameToSecond(85f))
        {
            Move();
            if (CheckKey_Dodge())
            {
                CheckUseDodge();
            }
        }
    }

    private void Bow_Skill_1()
    {
        if (anim["Bow_Skill_1"].time >= FrameToSecond(20f) && anim["Bow_Skill_1"].time < FrameToSecond(230f))
        {
            // The gauge fills over 3.5 seconds; releasing jumps to frame 230.
            sp_Charge.fillAmount = (RealTime.time - chargeStartTime) / 3.5f;
            if (!CheckKey_Skill_1())
            {
                anim["Bow_Skill_1"].time = FrameToSecond(230f);
            }
        }
    }

    private void Bow_Skill_2()
    {
        // Moves away from the facing direction at full speed through frame 55, then at 0.75×
        // through frame 70. GetDamaged ignores hits for the whole state.
        if (anim["Bow_Skill_2"].time <= FrameToSecond(55f))
        {
            if (RotationPivot.rotation.eulerAngles.y == 180f)
            {
                transform.Translate(-Speed * Time.deltaTime, 0f, 0f);
            }
            else
            {
                transform.Translate(Speed * Time.deltaTime, 0f, 0f);
            }
        }
        else if (anim["Bow_Skill_2"].time <= FrameToSecond(70f))
        {
            if (RotationPivot.rotation.eulerAngles.y == 180f)
            {
                transform.Translate(-Speed * 0.75f * Time.deltaTime, 0f, 0f);
            }
            else
            {
                transform.Translate(Speed * 0.75f * Time.deltaTime, 0f, 0f);
            }
        }
    }

    private void Bow_Skill_3()
    {
    }

    /// <summary>
    /// Only the two-hand Skill_1 spawns anything. A charge longer than 2 seconds creates the quake
    /// effect under RotationPivot; a start at 10.0 and an end at 12.5 give 2.5, which spawns it.
    /// </summary>
    public void SetSkillObject()
    {
        switch (currentWeaponType)
        {
            case WeaponType.TwoHand:
                switch (currentState)
                {
                    case CharacterState.Skill_1:
                        {
                            float chargeTime = chargeEndTime - chargeStartTime;
                            if (chargeTime > 2f)
                            {
                                Object.Instantiate(go_BashQuakeEffect, RotationPivot);
                            }
                            break;
                        }
                    case CharacterState.Skill_2:
                        break;
                    case CharacterState.Skill_3:
                        break;
                }
                break;
            case WeaponType.OneHand:
            case WeaponType.Bow:
            case WeaponType.NoWeapon:
                break;
        }
    }

    private float FrameToSecond(float _fFrame)
    {
        // Converts at 60 frames per second, so frame 30 is 0.5 seconds.
        return _fFrame / 60f;
    }

    /// <summary>
    /// Positive _speed moves toward the facing side and negative away from it; Speed 0.5 with
    /// _speed 1.6 covers 0.8 units per second.
    /// </summary>
    private void Move_AnimationUpdate(float _speed)
    {
        if (RotationPivot.rotation.eulerAngles.y == 180f)
        {
            transform.Translate(Speed * _speed * Time.deltaTime, 0f, 0f);
        }
        else
        {
            transform.Translate(-Speed * _speed * Time.deltaTime, 0f, 0f);
        }
    }
}
