public class Popup_StageResult : Popup
{
    public UILabel lb_Result;

    public UILabel lb_Reward;

    /// <summary>A first clear pays 1 dia; a replay pays the gold given.</summary>
    public void Show(bool _isFirstClear, int _gold = 0)
    {
        lb_Result.text = _isFirstClear ? "First Clear" : "Clear";
        lb_Reward.text = _isFirstClear ? "Dia +1" : $"Gold +{_gold}";
        Open();
    }
}
