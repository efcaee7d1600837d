/*
 * Holds the in-game control widgets and their small pieces of state. Buttons are found by their
 * PressButtonName value used as an index. The two potion quick slots fill themselves from the
 * inventory and give up an entry that leaves it. A countdown runs in Update only while
 * SetActiveRemainTime has turned it on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The in-game controls: buttons, joystick, potion quick slots and the stage timer.</summary>
public class IngameUI_Manager : Singleton<IngameUI_Manager>
{
    public enum PressButtonName
    {
        Attack,
        Skill_1,
        Skill_2,
        Skill_3,
        Dodge
    }

    public Joystick joyStick;

    /// <summary>In PressButtonName order.</summary>
    public List<IngameButton> li_Button = new List<IngameButton>();

    public Slot_Item slot_HP;

    public Slot_Item slot_STA;

    public UISprite sp_MapObject;

    public UILabel lb_RemainTime;

    private bool isRemainTime;

    private float remainTime;

    /// <summary>
    /// This relies on li_Button being built in PressButtonName order.
    /// </summary>
    public bool isPress(PressButtonName _name)
    {
        return li_Button[(int)_name].isPress;
    }

    /// <summary>Shows the skill buttons with that weapon's icons, or hides them with no weapon.</summary>
    public void SetButtonSprite(Table_Manager.WeaponData _data)
    {
        // The loop runs over indexes 1 to 3, the three skill buttons; the index goes into the
        // sprite name, so Skill_1's icon name ends in _1.
        for (int i = (int)PressButtonName.Skill_1; i <= (int)PressButtonName.Skill_3; i++)
        {
            li_Button[i].gameObject.SetActive(_data != null);
            if (_data != null)
            {
                li_Button[i].sp_Icon.spriteName = $"Skill_{_data.weaponType}_{i}";
            }
        }
    }

    public void SetButtonTimer(PressButtonName _name, float _time)
    {
        li_Button[(int)_name].SetTimer(_time);
    }

    public void SetMapObjectType(Popup_Ingame.MapObjectType _type)
    {
        // The name is built even for None, but the sprite is hidden then.
        sp_MapObject.spriteName = $"Button_{_type}";
        sp_MapObject.gameObject.SetActive(_type != Popup_Ingame.MapObjectType.None);
    }

    /// <summary>
    /// Both slots are cleared first, because SetAutoQuickSlot keeps whatever a slot already holds.
    /// </summary>
    public void SetAutoQuickSlot_Init()
    {
        slot_HP.SetData(null);
        slot_STA.SetData(null);
        SetAutoQuickSlot(ItemType.HP_Potion);
        SetAutoQuickSlot(ItemType.STA_Potion);
    }

    /// <summary>An empty potion slot takes the first potion of its type in the inventory.</summary>
    public void SetAutoQuickSlot(ItemType _type)
    {
        // Only the two potion types have a slot; any other type returns without a change.
        Slot_Item slot = (_type == ItemType.HP_Potion) ? slot_HP : ((_type == ItemType.STA_Potion) ? slot_STA : null);
        if (slot == null)
        {
            return;
        }
        List<itemSlotData> list = Singleton<Character>.Get.CheckHaveItem_Inventory(_type);
        // A filled slot keeps its entry; an empty one takes the first match, or stays null when
        // the inventory has none.
        slot.SetData(slot.data ?? ((list.Count > 0) ? list[0] : null));
    }

    /// <summary>
    /// This compares references, so it clears only a slot holding this very entry.
    /// </summary>
    public void CheckQuickSlot(itemSlotData _data)
    {
        if (slot_HP.data == _data)
        {
            slot_HP.SetData(null);
        }
        if (slot_STA.data == _data)
        {
            slot_STA.SetData(null);
        }
    }

    public void SetActiveRemainTime(bool _isActive, float _time = 0f)
    {
        isRemainTime = _isActive;
        remainTime = _time;
        // The "0" format rounds, so 12.6 seconds shows as 13.
        lb_RemainTime.text = remainTime.ToString("0");
        lb_RemainTime.gameObject.SetActive(_isActive);
    }

    public float GetRemainTime()
    {
        return remainTime;
    }

    private void Update()
    {
        // The countdown stops and clamps at zero. Turning it off freezes the value, which
        // GetRemainTime still returns.
        if (isRemainTime && remainTime > 0f)
        {
            remainTime -= Time.deltaTime;
            if (remainTime < 0f)
            {
                remainTime = 0f;
            }
            lb_RemainTime.text = remainTime.ToString("0");
        }
    }
}
