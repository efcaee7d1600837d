using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host: builds the scene, then reads one line a frame from standard input naming the KeyCodes
/// held during it; a leading number repeats the line that many frames. Lines from # are notes.
/// At the end it prints what the screen would show of the character.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            List<string> words = new List<string>(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            int frames = 1;
            if (words.Count > 0 && int.TryParse(words[0], out int count))
            {
                frames = count;
                words.RemoveAt(0);
            }
            Input.heldKeys.Clear();
            foreach (string word in words)
            {
                Input.heldKeys.Add(Enum.Parse<KeyCode>(word));
            }
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Step(1f / 60f);
            }
        }
        Character character = Singleton<Character>.Get;
        Console.WriteLine($"Position {character.transform.localPosition} | State {character.currentState} | Weapon {character.currentWeaponType} | HP {character.HP}/{character.tableData.maxHp} STA {character.STA}/{character.tableData.maxSta} | Level {character.Level} | Gold {character.gold}");
    }
}
