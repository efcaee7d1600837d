public class SceneEffect : Singleton<SceneEffect>
{
    public UISprite sp_Blood;

    /// <summary>0 hides the blood overlay, 1 shows it fully.</summary>
    public void SetBlood(float _amount)
    {
        sp_Blood.alpha = _amount;
    }
}
