/*
 * Turns hex colour text into a Unity Color, two digits per channel, each scaled to 0..1.
 */
using UnityEngine;

public static class ColorPreset
{
    /// <summary>Reads "RRGGBB" or "RRGGBBAA", for example "5AEBFFFF".</summary>
    public static Color HexToColor(string _hex)
    {
        float r = System.Convert.ToInt32(_hex.Substring(0, 2), 16) / 255f;
        float g = System.Convert.ToInt32(_hex.Substring(2, 2), 16) / 255f;
        float b = System.Convert.ToInt32(_hex.Substring(4, 2), 16) / 255f;
        // Without a seventh and eighth digit, alpha is 1; for example, "FF8000" gives r 1, g
        // 128/255 and b 0.
        float a = _hex.Length >= 8 ? System.Convert.ToInt32(_hex.Substring(6, 2), 16) / 255f : 1f;
        return new Color(r, g, b, a);
    }
}
