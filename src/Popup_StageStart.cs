/// <summary>The start banner of a stage; it closes by itself after showTime seconds.</summary>
public class Popup_StageStart : Popup
{
    public UILabel lb_Stage;

    public float showTime = 1.5f;

    public void Show()
    {
        lb_Stage.text = $"Stage {Singleton<Map_Manager>.Get.GetCurrentMapData().stageID}";
        Open();
        Invoke("Close", showTime);
    }
}
