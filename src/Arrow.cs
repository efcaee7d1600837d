using UnityEngine;

/// <summary>
/// An arrow from the quiver. Once shot it flies until it hits an enemy, with the character's
/// state from the moment of release, or passes its range; either way it goes back to the pool.
/// </summary>
public class Arrow : MonoBehaviour
{
    public float speed = 8f;

    public float range = 10f;

    private bool isFlying;

    private float direction;

    private float startX;

    private Character.CharacterState state;

    public void Shoot(float _direction, Character.CharacterState _state, Transform _pool)
    {
        Vector3 position = transform.position;
        transform.SetParent(_pool);
        transform.position = position;
        direction = _direction;
        state = _state;
        startX = position.x;
        isFlying = true;
    }

    private void Update()
    {
        if (!isFlying)
        {
            return;
        }
        transform.Translate(direction * speed * Time.deltaTime, 0f, 0f);
        if (System.Math.Abs(transform.position.x - startX) > range)
        {
            Back();
        }
    }

    public void Hit(Enemy _enemy)
    {
        if (!isFlying)
        {
            return;
        }
        Weapon bow = Singleton<Character>.Get.li_Weapon[(int)WeaponType.Bow];
        _enemy.Damaged(bow.FinalDamage(_enemy.data, state));
        Back();
    }

    private void Back()
    {
        isFlying = false;
        gameObject.SetActive(false);
    }
}
