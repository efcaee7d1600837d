using System.Collections.Generic;
using UnityEngine;

/// <summary>The bow's pool of arrows: one is nocked on the bow, then shot the way the character faces.</summary>
public class Quiver : MonoBehaviour
{
    public Transform tr_Bow;

    private List<Arrow> li_Arrow = new List<Arrow>();

    private Arrow readyArrow;

    public void ReadyArrow()
    {
        readyArrow = li_Arrow.Find((Arrow r) => !r.gameObject.activeSelf);
        if (readyArrow == null)
        {
            readyArrow = new GameObject("Arrow").AddComponent<Arrow>();
            readyArrow.gameObject.AddComponent<Collider2D>();
            li_Arrow.Add(readyArrow);
        }
        readyArrow.transform.SetParent(tr_Bow);
        readyArrow.transform.localPosition = Vector3.zero;
        readyArrow.gameObject.SetActive(true);
    }

    public void ReleaseArrow()
    {
        if (readyArrow == null)
        {
            return;
        }
        Character character = Singleton<Character>.Get;
        // A y rotation of 180 means the character faces right.
        float direction = (character.RotationPivot.rotation.eulerAngles.y == 180f) ? 1f : -1f;
        readyArrow.Shoot(direction, character.currentState, transform);
        readyArrow = null;
    }
}
