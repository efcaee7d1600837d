using System.Collections.Generic;

public class Popup_Manager : Singleton<Popup_Manager>
{
    /// <summary>The in-game screen, always on; it is not one of the listed popups.</summary>
    public Popup_Ingame Ingame;

    public Popup_Warning Warning;

    public Popup_StageStart StageStart;

    public Popup_StageResult StageResult;

    public Popup_CampLevelUp CampLevelUp;

    public List<Popup> li_Open = new List<Popup>();

    public bool isEmptyList()
    {
        return li_Open.Count == 0;
    }
}
