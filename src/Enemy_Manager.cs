/*
 * Spawns the current map's enemies on a coroutine, one every createDelay seconds, each
 * createDistance from its target, and keeps them for the stage checks. CreateEnemy calls
 * ResetEnemy first, so any earlier spawn run is stopped and its enemies destroyed.
 * isEndCreateEnemy turns true only after the last enemy is out, and GetRemainEnemy counts the ones
 * not yet destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Brings out the current stage's enemies one by one, beside their target.</summary>
public class Enemy_Manager : Singleton<Enemy_Manager>
{
    public float createDelay = 1f;

    public float createDistance = 3f;

    private List<Enemy> li_Enemy = new List<Enemy>();

    private bool isEndCreate;

    public void CreateEnemy()
    {
        ResetEnemy();
        StartCoroutine(CreateProgress());
    }

    private IEnumerator CreateProgress()
    {
        Table_Manager.MapData mapData = Singleton<Map_Manager>.Get.GetCurrentMapData();
        // On Defence maps the enemies go for the defended object, elsewhere for the character.
        Transform target = (mapData.type == MapType.Defence) ? Singleton<Map_Manager>.Get.defenceObj.transform : Singleton<Character>.Get.transform;
        for (int i = 0; i < mapData.li_Enemy.Count; i++)
        {
            // The wait comes before each spawn, so even the first enemy appears createDelay
            // seconds after the start.
            yield return new WaitForSeconds(createDelay);
            Table_Manager.EnemyData enemyData = Singleton<Table_Manager>.Get.li_Enemy.Find((Table_Manager.EnemyData r) => r.id == mapData.li_Enemy[i]);
            Enemy enemy = new GameObject($"Enemy_{enemyData.id}").AddComponent<Enemy>();
            enemy.transform.SetParent(transform);
            // They come from the right and the left in turn.
            enemy.transform.position = target.position + new Vector3((i % 2 == 0) ? createDistance : -createDistance, 0f, 0f);
            enemy.Init(enemyData, target);
            li_Enemy.Add(enemy);
        }
        isEndCreate = true;
    }

    public bool isEndCreateEnemy()
    {
        return isEndCreate;
    }

    public int GetRemainEnemy()
    {
        // A destroyed enemy compares equal to null in Unity, so this counts the living ones; the
        // list keeps the dead entries until ResetEnemy.
        return li_Enemy.FindAll((Enemy r) => r != null).Count;
    }

    public void ResetEnemy()
    {
        // Stopping the coroutine first keeps an unfinished spawn run from adding to the list after
        // it is cleared.
        StopAllCoroutines();
        isEndCreate = false;
        for (int i = 0; i < li_Enemy.Count; i++)
        {
            if (li_Enemy[i] != null)
            {
                Object.Destroy(li_Enemy[i].gameObject);
            }
        }
        li_Enemy.Clear();
    }
}
