using UnityEngine;

/// <summary>The start: loads the tables and texts, then starts the character from the save and shows its items.</summary>
public class Game_Manager : MonoBehaviour
{
    private void Start()
    {
        Singleton<Table_Manager>.Get.LoadTable();
        LM.Load();
        Singleton<Character>.Get.Init();
        Singleton<Popup_Manager>.Get.Ingame.Refresh();
    }
}
