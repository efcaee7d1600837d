/*
 * Tracks the defended object's HP against the maximum set in Show, and draws the bar as their
 * ratio. Heal clamps HP to that maximum, while an enemy strike subtracts damage figured at zero
 * defence.
 */
using UnityEngine;

/// <summary>The object to defend on Defence maps; enemy strikes that meet it lower its HP.</summary>
public class DefenceObject : MonoBehaviour
{
    public int HP;

    public UISprite sp_HP;

    private int maxHP;

    public void Show(int _hp)
    {
        maxHP = _hp;
        HP = _hp;
        gameObject.SetActive(true);
        RefreshHP();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Heal(int _value)
    {
        HP += _value;
        if (HP > maxHP)
        {
            HP = maxHP;
        }
        RefreshHP();
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        Enemy enemy = Enemy.FindStriker(_other);
        if (enemy != null)
        {
            // StrikeDamage(0) works out to ATK*10/10, so an ATK of 7 takes 7 HP.
            HP -= enemy.StrikeDamage(0).Dmg;
            RefreshHP();
        }
    }

    private void RefreshHP()
    {
        // This needs Show to have set maxHP first; with HP 30 of 40, the bar fills 0.75.
        sp_HP.fillAmount = (float)HP / maxHP;
    }
}
