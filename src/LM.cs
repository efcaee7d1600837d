/*
 * Loads the Language text asset as JSON through JsonUtility into TextList, then copies each id and
 * text pair into DATA.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The texts shown to the player, by id, from Resources/Language.</summary>
public static class LM
{
    [System.Serializable]
    public class Text
    {
        public int id;

        public string text;
    }

    [System.Serializable]
    private class TextList
    {
        public List<Text> li_Data;
    }

    public static Dictionary<int, string> DATA = new Dictionary<int, string>();

    public static void Load()
    {
        // Clearing first lets Load run again, but a duplicate id within the file makes
        // Dictionary.Add throw.
        DATA.Clear();
        TextList list = JsonUtility.FromJson<TextList>(Resources.Load<TextAsset>("Language").text);
        for (int i = 0; i < list.li_Data.Count; i++)
        {
            DATA.Add(list.li_Data[i].id, list.li_Data[i].text);
        }
    }
}
