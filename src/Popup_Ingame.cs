/*
 * Keeps the inventory and storage slot lists at a given size, adding or destroying Slot_Item
 * objects at the end. Refresh fills the slots in list order from the character's item lists and
 * leaves the slots past the last item empty. The equipment and weapon slots only have icons set by
 * type, or reset through the SetIcon overload that takes no arguments.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The in-game panel: inventory and storage slots, gold, and the status panel's equipment.</summary>
public class Popup_Ingame : MonoBehaviour
{
    /// <summary>
    /// None is the only value; IngameUI_Manager hides the map object sprite for it.
    /// </summary>
    public enum MapObjectType
    {
        None
    }

    public Transform tr_Inventory;

    public Transform tr_Storage;

    public UILabel lb_Gold;

    /// <summary>The status panel's slots, in EquipType order.</summary>
    public List<Slot_Item> li_EquipSlot = new List<Slot_Item>();

    public Slot_Item slot_Weapon;

    public List<Slot_Item> li_InventorySlot = new List<Slot_Item>();

    public List<Slot_Item> li_StorageSlot = new List<Slot_Item>();

    public void SetInventory(int _count)
    {
        SetSlots(li_InventorySlot, tr_Inventory, _count);
    }

    public void SetStorage(int _count)
    {
        SetSlots(li_StorageSlot, tr_Storage, _count);
    }

    /// <summary>
    /// The new size is relative to the current count: 4 slots plus 2 makes 6.
    /// </summary>
    public void AddInventory(int _count)
    {
        SetSlots(li_InventorySlot, tr_Inventory, li_InventorySlot.Count + _count);
    }

    public void AddStorage(int _count)
    {
        SetSlots(li_StorageSlot, tr_Storage, li_StorageSlot.Count + _count);
    }

    private void SetSlots(List<Slot_Item> _list, Transform _parent, int _count)
    {
        // Slots are trimmed from the end, so lower indexes keep their objects; setting 5 on a list
        // of 8 destroys the last three.
        while (_list.Count > _count)
        {
            Object.Destroy(_list[_list.Count - 1].gameObject);
            _list.RemoveAt(_list.Count - 1);
        }
        while (_list.Count < _count)
        {
            _list.Add(Slot_Item.Create(_parent));
        }
    }

    public void Refresh()
    {
        List<itemSlotData> li_Item = Singleton<Character>.Get.GetList_Item();
        for (int i = 0; i < li_InventorySlot.Count; i++)
        {
            // If there are more items than slots, the extra items get no slot and are not shown.
            li_InventorySlot[i].SetData((i < li_Item.Count) ? li_Item[i] : null);
        }
        List<itemSlotData> li_Storage = Singleton<Character>.Get.GetList_Storage();
        for (int j = 0; j < li_StorageSlot.Count; j++)
        {
            li_StorageSlot[j].SetData((j < li_Storage.Count) ? li_Storage[j] : null);
        }
        RefreshGold();
    }

    public void RefreshGold()
    {
        lb_Gold.text = Singleton<Character>.Get.gold.ToString();
    }

    public void ResetStatusUI()
    {
        for (int i = 0; i < li_EquipSlot.Count; i++)
        {
            li_EquipSlot[i].SetIcon();
        }
        SetWeaponIcon();
    }

    public void SetEquipIcon(EquipType _type, string _icon, int _grade)
    {
        // li_EquipSlot needs one slot per EquipType, in the enum's order.
        li_EquipSlot[(int)_type].SetIcon(_icon, _grade);
    }

    public void SetEquipIcon(EquipType _type)
    {
        li_EquipSlot[(int)_type].SetIcon();
    }

    public void SetWeaponIcon(string _icon, int _grade)
    {
        slot_Weapon.SetIcon(_icon, _grade);
    }

    public void SetWeaponIcon()
    {
        slot_Weapon.SetIcon();
    }
}
