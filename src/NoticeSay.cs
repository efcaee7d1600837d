using UnityEngine;

/// <summary>A line of text over the character for a few seconds, blinking if asked.</summary>
public class NoticeSay : MonoBehaviour
{
    public UILabel lb_Notice;

    public Color defaultColor = Color.white;

    private bool isBlinking;

    private float remainTime;

    public void Show(string _text, bool isBlink, float _time)
    {
        lb_Notice.text = _text;
        lb_Notice.color = defaultColor;
        isBlinking = isBlink;
        remainTime = _time;
        gameObject.SetActive(true);
    }

    public void ChangeColor(Color _color)
    {
        lb_Notice.color = _color;
    }

    private void Update()
    {
        remainTime -= Time.deltaTime;
        if (remainTime <= 0f)
        {
            gameObject.SetActive(false);
        }
        else if (isBlinking)
        {
            // Four times a second the text fades and comes back.
            lb_Notice.alpha = ((int)(remainTime * 4f) % 2 == 0) ? 1f : 0.3f;
        }
    }
}
