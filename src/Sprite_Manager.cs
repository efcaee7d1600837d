/*
 * Loads sprites from Resources under Equip/ or Character/ and caches each by its full path, so
 * every path is loaded at most once, even when nothing is found there.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_Manager : Singleton<Sprite_Manager>
{
    private Dictionary<string, Sprite> dic_Sprite = new Dictionary<string, Sprite>();

    public Sprite GetSprite_Equip(string _name)
    {
        return GetSprite($"Equip/{_name}");
    }

    public Sprite GetSprite_Character(string _name)
    {
        return GetSprite($"Character/{_name}");
    }

    private Sprite GetSprite(string _path)
    {
        if (!dic_Sprite.ContainsKey(_path))
        {
            dic_Sprite.Add(_path, Resources.Load<Sprite>(_path));
        }
        return dic_Sprite[_path];
    }
}
