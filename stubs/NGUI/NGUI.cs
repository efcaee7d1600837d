// Stand-in of the NGUI widgets the game uses: not NGUI. Widgets hold their sprite name, text,
// colour and fill; nothing is drawn. RealTime runs on the engine stand-in's clock.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName = "";

    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public static class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}
