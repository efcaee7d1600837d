using UnityEngine;

public class Map_Manager : Singleton<Map_Manager>
{
    public Camp camp;

    public DefenceObject defenceObj;

    private Table_Manager.MapData currentMapData;

    /// <summary>The chosen stage's row, or the first row until one is chosen.</summary>
    public Table_Manager.MapData GetCurrentMapData()
    {
        return currentMapData ?? Singleton<Table_Manager>.Get.li_Map[0];
    }

    public void SelectStage(int _stageID)
    {
        currentMapData = Singleton<Table_Manager>.Get.li_Map.Find((Table_Manager.MapData r) => r.stageID == _stageID);
    }
}
