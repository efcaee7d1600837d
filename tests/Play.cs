using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene and drives it frame by frame, as the host does.</summary>
public static class Play
{
    public const float Frame = 1f / 60f;

    public static Character C
    {
        get { return Singleton<Character>.Get; }
    }

    /// <summary>A new game on an empty save, after its first frame.</summary>
    public static Character NewGame(int _seed = 1)
    {
        PlayerPrefs.DeleteAll();
        return Restart(_seed);
    }

    /// <summary>A fresh scene started on the save as it is.</summary>
    public static Character Restart(int _seed = 1)
    {
        Random.InitState(_seed);
        GameScene.Build();
        Frames(1);
        return C;
    }

    public static void Frames(int _count, params KeyCode[] _keys)
    {
        Input.heldKeys = new HashSet<KeyCode>(_keys);
        for (int i = 0; i < _count; i++)
        {
            EngineLoop.Step(Frame);
        }
        Input.heldKeys.Clear();
    }

    public static void Seconds(float _seconds, params KeyCode[] _keys)
    {
        Frames((int)System.Math.Round(_seconds * 60f), _keys);
    }

    public static itemSlotData Item(int _id)
    {
        return C.GetList_Item().Find((itemSlotData r) => r.tableData.id == _id);
    }

    public static T Get<T>(string _name) where T : Component
    {
        foreach (T component in Object.FindObjectOfType<Character>().transform.GetComponentsInChildren<T>(true))
        {
            if (component.name == _name)
                return component;
        }
        return null;
    }
}
