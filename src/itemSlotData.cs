/// <summary>
/// One inventory or storage slot. Key is "<id>_<n>"; count is -1 for an equipped piece, 0 for an
/// unequipped one, and the amount for a stack.
/// </summary>
public class itemSlotData
{
    public string Key;

    public int count;

    public Table_Manager.Item tableData;

    public void SetTableData()
    {
        int id = int.Parse(Key.Split('_')[0]);
        tableData = Singleton<Table_Manager>.Get.FindItem(id);
    }
}
