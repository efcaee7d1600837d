using UnityEngine;

/// <summary>An on-screen button: held while pressed, with a cover that empties over a cool time.</summary>
public class IngameButton : MonoBehaviour
{
    public UISprite sp_Icon;

    public UISprite sp_Cover;

    public bool isPress;

    private float coolTime;

    private float remainTime;

    /// <summary>NGUI's press event.</summary>
    private void OnPress(bool _isPressed)
    {
        isPress = _isPressed;
    }

    public void SetTimer(float _time)
    {
        coolTime = _time;
        remainTime = _time;
        sp_Cover.fillAmount = 1f;
    }

    private void Update()
    {
        if (remainTime > 0f)
        {
            remainTime -= Time.deltaTime;
            sp_Cover.fillAmount = (remainTime > 0f) ? (remainTime / coolTime) : 0f;
        }
    }
}
