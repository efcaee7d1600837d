using UnityEngine;

/// <summary>The character's body trigger: an enemy strike that meets it damages the character.</summary>
public class Character_HitBox : MonoBehaviour
{
    private Character character;

    public void Init(Character _character)
    {
        character = _character;
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        Enemy enemy = Enemy.FindStriker(_other);
        if (enemy != null)
        {
            character.GetDamaged(enemy.StrikeDamage(character.DEF), enemy.transform);
        }
    }
}
