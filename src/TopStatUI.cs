/*
 * Updates the top-of-screen widgets: three bars that share SetBar, the stat and level labels, the
 * quest progress line and short-lived marks. Each mark runs a coroutine that shows an object for
 * showTime seconds and then hides it. IsSaving reads the save mark's active flag, so it is true
 * only while that mark is up.
 */
using System.Collections;
using UnityEngine;

/// <summary>The bars and numbers at the top of the screen, the quest line and the save mark.</summary>
public class TopStatUI : MonoBehaviour
{
    public UISprite sp_HP;

    public UILabel lb_HP;

    public UISprite sp_STA;

    public UILabel lb_STA;

    public UISprite sp_EXP;

    public UILabel lb_EXP;

    public UILabel lb_Level;

    public UILabel lb_ATK;

    public UILabel lb_DEF;

    public UILabel lb_MaxHP;

    public UILabel lb_Quest;

    public GameObject go_NewQuest;

    public GameObject go_FlyingGold;

    public GameObject go_FlyingDia;

    public GameObject go_Save;

    public float showTime = 1f;

    public void SetHP(int _hp, int _max)
    {
        SetBar(sp_HP, lb_HP, _hp, _max);
    }

    public void SetSTA(int _sta, int _max)
    {
        SetBar(sp_STA, lb_STA, _sta, _max);
    }

    public void SetEXP(int _exp, int _max)
    {
        SetBar(sp_EXP, lb_EXP, _exp, _max);
    }

    private void SetBar(UISprite _bar, UILabel _label, int _value, int _max)
    {
        // The cast makes the division fractional, so 30 of 120 fills 0.25 of the bar. Because this
        // is float division, a max of 0 gives infinity or NaN instead of throwing.
        _bar.fillAmount = (float)_value / _max;
        _label.text = $"{_value}/{_max}";
    }

    public void SetLevel(int _level)
    {
        lb_Level.text = $"Lv.{_level}";
    }

    /// <summary>The ATK shown includes the weapon's own ATK.</summary>
    public void SetStat(int _atk, int _def, int _maxHp, Weapon _weapon)
    {
        lb_ATK.text = (_atk + ((_weapon != null) ? _weapon.data.ATK : 0)).ToString();
        lb_DEF.text = _def.ToString();
        lb_MaxHP.text = _maxHp.ToString();
    }

    public void RefreshQuest(bool _isChanged)
    {
        Character character = Singleton<Character>.Get;
        Table_Manager.QuestData questData = Singleton<Table_Manager>.Get.li_QuestData.Find((Table_Manager.QuestData r) => r.id == character.QuestID);
        lb_Quest.text = (questData == null) ? "No quest" : $"{character.QuestCount}/{questData.count}";
        go_NewQuest.SetActive(_isChanged);
    }

    public void ShowFlyingGoods(PriceType _type)
    {
        StartCoroutine(ShowFor((_type == PriceType.Gold) ? go_FlyingGold : go_FlyingDia));
    }

    public void ShowSave()
    {
        StartCoroutine(ShowFor(go_Save));
    }

    public bool IsSaving()
    {
        return go_Save.activeSelf;
    }

    /// <summary>
    /// Overlapping calls each hide the object when their own wait ends. A second ShowSave half a
    /// second after the first is therefore cut short when the first coroutine finishes.
    /// </summary>
    private IEnumerator ShowFor(GameObject _go)
    {
        _go.SetActive(true);
        yield return new WaitForSeconds(showTime);
        _go.SetActive(false);
    }
}
