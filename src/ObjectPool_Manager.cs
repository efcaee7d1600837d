using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Pooled damage texts and heal effects, each shown for showTime seconds; and the quiver.</summary>
public class ObjectPool_Manager : Singleton<ObjectPool_Manager>
{
    public Quiver quiver;

    public float showTime = 1f;

    /// <summary>The damage text colour of each DamagedType, and of a critical hit.</summary>
    public Color[] arr_DamageColor = { new Color(1f, 0.2f, 0.2f), new Color(0.7f, 0.3f, 1f), Color.white };

    public Color criticalColor = new Color(1f, 0.85f, 0f);

    private List<GameObject> li_DamageText = new List<GameObject>();

    private List<GameObject> li_Heal = new List<GameObject>();

    private List<GameObject> li_STA = new List<GameObject>();

    public void ShowDamage(Transform _target, DamageData _data)
    {
        GameObject go = Pop(li_DamageText, "DamageText", _target);
        UILabel label = go.GetComponent<UILabel>();
        if (label == null)
        {
            label = go.AddComponent<UILabel>();
        }
        // A blocked hit (-1) shows its own word; a critical is marked and coloured apart.
        label.text = (_data.Dmg == -1) ? "Block" : (_data.isCritcal ? $"{_data.Dmg}!" : _data.Dmg.ToString());
        label.color = _data.isCritcal ? criticalColor : arr_DamageColor[(int)_data.Type];
    }

    public void ShowHeal(Transform _target)
    {
        Pop(li_Heal, "Effect_Heal", _target);
    }

    public void ShowSTA(Transform _target)
    {
        Pop(li_STA, "Effect_STA", _target);
    }

    /// <summary>Takes a hidden object from the pool, or adds one, and shows it at the target.</summary>
    private GameObject Pop(List<GameObject> _pool, string _name, Transform _target)
    {
        GameObject go = _pool.Find((GameObject r) => !r.activeSelf);
        if (go == null)
        {
            go = new GameObject(_name);
            go.transform.SetParent(transform);
            _pool.Add(go);
        }
        go.transform.position = _target.position;
        go.SetActive(true);
        StartCoroutine(Hide(go));
        return go;
    }

    private IEnumerator Hide(GameObject _go)
    {
        yield return new WaitForSeconds(showTime);
        _go.SetActive(false);
    }
}
