/*
 * Runs one stage from start to result. StartStage launches a coroutine that waits for the start
 * popup to close, sets up timers or hazards by map type, and spawns enemies. It then sets
 * isStageProgress, so Update begins polling CheckClear each frame. When the character is alive and
 * the clear condition holds, EndStage resets the stage and enemies and pays a reward. ResetStage
 * clears the flag and stops every coroutine on this object, including the per-second damage loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage_Manager : Singleton<Stage_Manager>
{
    /// <summary>
    /// Gates Update: true only from enemy spawn until ResetStage, so clear checks never run while
    /// the start popup is showing.
    /// </summary>
    bool isStageProgress;

    private void Update()
    {
        if (!isStageProgress)
            return;

        if (Singleton<Character>.Get.isLive == true && CheckClear())
        {
            EndStage();
        }
    }

    public void ResetStage()
    {
        isStageProgress = false;
        Singleton<IngameUI_Manager>.Get.SetActiveRemainTime(false);
        Singleton<Map_Manager>.Get.defenceObj.Hide();
        // Ends the Survival damage loop and any StageProgress still waiting on the popup.
        StopAllCoroutines();
    }

    public void StartStage()
    {
        StartCoroutine(StageProgress());
    }

    IEnumerator StageProgress()
    {
        Singleton<Popup_Manager>.Get.StageStart.Show();

        while (true)
        {
            if (Singleton<Popup_Manager>.Get.StageStart.gameObject.activeSelf == false)
                break;

            yield return null;
        }

        switch (Singleton<Map_Manager>.Get.GetCurrentMapData().type)
        {
            case MapType.TimeAttack:
                // The time limit shrinks by 5 per difficulty, so difficulty 2 gives 60 - 10 = 50.
                Singleton<IngameUI_Manager>.Get.SetActiveRemainTime(true,  60- Singleton<Map_Manager>.Get.GetCurrentMapData().difficult*5);
                break;
            case MapType.Defence:
                Singleton<IngameUI_Manager>.Get.SetActiveRemainTime(true, 40);
                // Defence object value also drops 5 per difficulty, so difficulty 3 gives 65 - 15
                // = 50.
                Singleton<Map_Manager>.Get.defenceObj.Show(65- Singleton<Map_Manager>.Get.GetCurrentMapData().difficult*5);
                break;
            case MapType.Survival:
                Singleton<IngameUI_Manager>.Get.SetActiveRemainTime(true, 30);
                StartCoroutine(DamagedField());
                break;
        }

        Singleton<Enemy_Manager>.Get.CreateEnemy();
        isStageProgress = true;
        yield return null;
    }

    IEnumerator DamagedField()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // Deals twice the difficulty each second until ResetStage stops it.
            Singleton<Character>.Get.GetDamaged(Singleton<Map_Manager>.Get.GetCurrentMapData().difficult*2);
        }
    }

    void EndStage()
    {
        // Resets first so Update stops polling before rewards are paid.
        ResetStage();
        Singleton<Enemy_Manager>.Get.ResetEnemy();

        // Clearing a stage whose ID is at or above stageLevel gives one diamond and raises
        // stageLevel. Replays of lower stages pay gold instead.
        if (Singleton<Map_Manager>.Get.GetCurrentMapData().stageID >= Singleton<Character>.Get.stageLevel)
        {
            Singleton<Character>.Get.AddDia(1);
            Singleton<Character>.Get.stageLevel++;
            Singleton<Popup_Manager>.Get.StageResult.Show(true);
        }
        else
        {
            // Gold is 50 per full block of five stage IDs, with a minimum of 50. Stage 3 gives 50
            // and stage 12 gives 100.
            int blocks = Singleton<Map_Manager>.Get.GetCurrentMapData().stageID / 5;
            if (blocks == 0)
                blocks = 1;
            int value = blocks * 50;
            Singleton<Character>.Get.AddGold(value);
            Singleton<Popup_Manager>.Get.StageResult.Show(false, value);
        }
    }

    bool CheckClear()
    {
        switch(Singleton<Map_Manager>.Get.GetCurrentMapData().type)
        {
            case MapType.Normal:
            case MapType.Boss:
                if (Singleton<Enemy_Manager>.Get.isEndCreateEnemy() && Singleton<Enemy_Manager>.Get.GetRemainEnemy() == 0)
                {
                    return true;
                }
                break;
            case MapType.TimeAttack:
                if (Singleton<Enemy_Manager>.Get.isEndCreateEnemy() && Singleton<Enemy_Manager>.Get.GetRemainEnemy() == 0)
                {
                    return true;
                }
                // Running out of time here is a loss, not a clear: Death is called and false is
                // returned.
                if (Singleton<IngameUI_Manager>.Get.GetRemainTime() <= 0)
                    Singleton<Character>.Get.Death();

                break;
            case MapType.Defence:
                // In Defence and Survival, outlasting the timer is the win.
                if (Singleton<IngameUI_Manager>.Get.GetRemainTime() <= 0)
                    return true;
                if (Singleton<Map_Manager>.Get.defenceObj.HP <= 0)
                    Singleton<Character>.Get.Death();
                break;
            case MapType.Survival:
                if (Singleton<IngameUI_Manager>.Get.GetRemainTime() <= 0)
                    return true;
                break;
            
        }


        return false;
    }
}
