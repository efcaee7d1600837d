/// <summary>
/// Shows the camp level as "Camp Lv.N" and opens as a popup.
/// </summary>
public class Popup_CampLevelUp : Popup
{
    public UILabel lb_Level;

    public void Show()
    {
        lb_Level.text = $"Camp Lv.{Singleton<Character>.Get.CampLevel}";
        Open();
    }
}
