using UnityEngine;

/// <summary>
/// An enemy of the stage. It walks toward its target and, in reach, strikes by turning on its
/// attack collider for a frame. Weapon colliders and arrows that meet it hurt it.
/// </summary>
public class Enemy : MonoBehaviour
{
    public Table_Manager.EnemyData data;

    public int HP;

    public Collider2D col_Attack;

    private Transform target;

    private float nextAttackTime;

    private void Awake()
    {
        GameObject attack = new GameObject("Attack");
        attack.transform.SetParent(transform);
        col_Attack = attack.AddComponent<Collider2D>();
        col_Attack.enabled = false;
    }

    public void Init(Table_Manager.EnemyData _data, Transform _target)
    {
        data = _data;
        HP = _data.HP;
        target = _target;
    }

    private void Update()
    {
        col_Attack.enabled = false;
        float distance = target.position.x - transform.position.x;
        // It faces its target: a y rotation of 180 is facing right, as for the character.
        transform.localRotation = (distance > 0f) ? Quaternion.Euler(new Vector3(0f, 180f, 0f)) : Quaternion.identity;
        if (System.Math.Abs(distance) > data.Range)
        {
            transform.position += new Vector3(System.Math.Sign(distance) * data.Speed * Time.deltaTime, 0f, 0f);
        }
        else if (Time.time >= nextAttackTime)
        {
            nextAttackTime = Time.time + data.AttackDelay;
            col_Attack.enabled = true;
        }
    }

    /// <summary>The strike's damage through the same defence formula as the weapons'.</summary>
    public DamageData StrikeDamage(int _DEF)
    {
        return new DamageData { Dmg = (int)((data.ATK * 10f) / (10 + _DEF)) };
    }

    /// <summary>The enemy whose enabled attack collider this is, or null.</summary>
    public static Enemy FindStriker(Collider2D _other)
    {
        Enemy enemy = _other.GetComponentInParent<Enemy>();
        if (enemy != null && _other == enemy.col_Attack && _other.isActiveAndEnabled)
        {
            return enemy;
        }
        return null;
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (HP <= 0 || !_other.isActiveAndEnabled)
        {
            return;
        }
        Weapon weapon = _other.GetComponent<Weapon>();
        if (weapon != null)
        {
            Damaged(weapon.FinalDamage(data));
        }
        Arrow arrow = _other.GetComponent<Arrow>();
        if (arrow != null)
        {
            arrow.Hit(this);
        }
    }

    /// <summary>At 0 HP the enemy is out: its EXP goes to the character and it counts for a kill quest.</summary>
    public void Damaged(DamageData _data)
    {
        _data.Type = DamagedType.Enemy;
        HP -= _data.Dmg;
        Singleton<ObjectPool_Manager>.Get.ShowDamage(transform, _data);
        if (HP <= 0)
        {
            HP = 0;
            Singleton<Character>.Get.AddExp(data.EXP);
            Singleton<Character>.Get.CheckKillQuestMonster(data.id);
            Object.Destroy(gameObject);
        }
    }
}
