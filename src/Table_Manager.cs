/*
 * Holds the game's data tables as public lists, which LoadTable fills, so it must run before any
 * lookup. Load reads a JSON text asset and unwraps its li_Data array through TableList, since
 * JsonUtility cannot read an array at the top level. The row classes are plain serializable types
 * whose field names must match the JSON keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tables, read from Resources/Table/<name>.json. Each file holds its rows in li_Data.
/// </summary>
public class Table_Manager : Singleton<Table_Manager>
{
    [System.Serializable]
    public class Item
    {
        public int id;

        public ItemType itemType;

        public int price;

        public string iconName;
    }

    /// <summary>Indexed by Level; row 0 is unused by play but keeps the index equal to Level.</summary>
    [System.Serializable]
    public class CharacterData
    {
        public int maxHp;

        public int maxSta;

        public int maxExp;

        public int ATK;

        public int DEF;
    }

    /// <summary>Indexed by CampLevel from 0.</summary>
    [System.Serializable]
    public class CampData
    {
        public int invenSize;

        public int storeSize;

        public int needGold;

        public int alchemyLevel;

        public float sightLevel;

        public List<int> li_AddCustomizing;
    }

    [System.Serializable]
    public class EquipmentData
    {
        public int id;

        public EquipType equipType;

        public string spriteName;

        public string iconName;

        public int grade;

        public int ATK;

        public int DEF;
    }

    [System.Serializable]
    public class WeaponData
    {
        public int id;

        public WeaponType weaponType;

        public string spriteName;

        public string iconName;

        public int grade;

        public int ATK;

        public int DEF;

        /// <summary>The chance of a critical hit out of 10000.</summary>
        public int critical;
    }

    /// <summary>A potion's amount or a dye's hex colour.</summary>
    [System.Serializable]
    public class UseItem
    {
        public int id;

        public string value;
    }

    /// <summary>Materials needed per unit, and outcomes with chances out of 10000.</summary>
    [System.Serializable]
    public class AlchemyData
    {
        public List<int> li_Material_ID;

        public List<int> li_Material_Count;

        public List<int> li_GetItem_ID;

        public List<int> li_GetItem_Chance;
    }

    [System.Serializable]
    public class CustomizingData
    {
        public int id;

        public string SpriteName;

        /// <summary>
        /// With JsonUtility a Color is read from an object with r, g, b and a fields, each from 0
        /// to 1.
        /// </summary>
        public Color color;
    }

    [System.Serializable]
    public class QuestData
    {
        public int id;

        public int targetID;

        /// <summary>
        /// The goal of the quest, shown by TopStatUI as the right side of the progress, as in 3/10.
        /// </summary>
        public int count;

        /// <summary>
        /// This is read from the JSON as an integer by declaration order, so 0 is Gold and 1 is
        /// Dia; the other enum fields here are read the same way.
        /// </summary>
        public PriceType priceType;

        public int price;

        public bool loop;
    }

    /// <summary>Indexed by WeaponType: the STA costs of Skill_1..Skill_3 and the dodge's cool time.</summary>
    [System.Serializable]
    public class SkillData
    {
        public List<int> li_Cost;

        public float DodgeCost;
    }

    [System.Serializable]
    public class EnemyData
    {
        public int id;

        public int HP;

        public int ATK;

        public int DEF;

        public int EXP;

        public float Speed;

        public float Range;

        public float AttackDelay;
    }

    [System.Serializable]
    public class MapData
    {
        public int stageID;

        public MapType type;

        public int difficult;

        public List<int> li_Enemy;
    }

    /// <summary>
    /// This wrapper matches the file layout, an object whose li_Data key holds the array of rows.
    /// </summary>
    [System.Serializable]
    private class TableList<T>
    {
        public List<T> li_Data;
    }

    public List<Item> li_Item;

    public List<CharacterData> li_CharacterData;

    public List<CampData> li_CampData;

    public List<EquipmentData> li_Equipment;

    public List<WeaponData> li_Weapon;

    public List<UseItem> li_UseItem;

    public List<AlchemyData> li_Alchemy;

    public List<CustomizingData> li_CustomizingData;

    public List<QuestData> li_QuestData;

    public List<SkillData> li_SkillData;

    public List<EnemyData> li_Enemy;

    public List<MapData> li_Map;

    /// <summary>
    /// Every list is replaced with a newly deserialized one, so calling this again leaves any rows
    /// held from before with their old data.
    /// </summary>
    public void LoadTable()
    {
        li_Item = Load<Item>("Item");
        li_CharacterData = Load<CharacterData>("Character");
        li_CampData = Load<CampData>("Camp");
        li_Equipment = Load<EquipmentData>("Equipment");
        li_Weapon = Load<WeaponData>("Weapon");
        li_UseItem = Load<UseItem>("UseItem");
        li_Alchemy = Load<AlchemyData>("Alchemy");
        li_CustomizingData = Load<CustomizingData>("Customizing");
        li_QuestData = Load<QuestData>("Quest");
        li_SkillData = Load<SkillData>("Skill");
        li_Enemy = Load<EnemyData>("Enemy");
        li_Map = Load<MapData>("Map");
    }

    private List<T> Load<T>(string _name)
    {
        // If Table/<name> is missing, Resources.Load returns null and reading .text throws, so
        // LoadTable stops partway with the earlier lists already set.
        return JsonUtility.FromJson<TableList<T>>(Resources.Load<TextAsset>($"Table/{_name}").text).li_Data;
    }

    public Item FindItem(int _id)
    {
        // This is a linear search that returns the first row with that id, or null when none
        // matches; rows need not be ordered.
        return li_Item.Find((Item r) => r.id == _id);
    }
}
