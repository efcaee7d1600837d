using UnityEngine;

/// <summary>One slot of the inventory, storage, status panel or quick slots: icon, grade, count and the equipped mark.</summary>
public class Slot_Item : MonoBehaviour
{
    public UISprite sp_Icon;

    public UISprite sp_Grade;

    public UILabel lb_Count;

    public GameObject go_Equip;

    public itemSlotData data;

    public static Slot_Item Create(Transform _parent)
    {
        Slot_Item slot = new GameObject("Slot_Item").AddComponent<Slot_Item>();
        slot.transform.SetParent(_parent);
        return slot;
    }

    private void Awake()
    {
        sp_Icon = gameObject.AddComponent<UISprite>();
        lb_Count = gameObject.AddComponent<UILabel>();
        GameObject grade = new GameObject("Grade");
        grade.transform.SetParent(transform);
        sp_Grade = grade.AddComponent<UISprite>();
        go_Equip = new GameObject("Equip");
        go_Equip.transform.SetParent(transform);
        go_Equip.AddComponent<UISprite>().spriteName = "Mark_Equip";
        go_Equip.SetActive(false);
    }

    public void SetIcon(string _icon = "", int _grade = 0)
    {
        sp_Icon.spriteName = _icon;
        sp_Grade.spriteName = (_icon == "") ? "" : $"Grade_{_grade}";
    }

    /// <summary>Shows the item, or an empty slot for null. Stacks show their count.</summary>
    public void SetData(itemSlotData _data)
    {
        data = _data;
        SetIcon((_data == null) ? "" : _data.tableData.iconName);
        lb_Count.text = (_data != null && _data.count > 0) ? _data.count.ToString() : "";
        go_Equip.SetActive(_data != null && _data.count == -1);
    }
}
