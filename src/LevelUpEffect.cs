/*
 * Shows the effect and hides it showTime seconds later.
 */
using UnityEngine;

public class LevelUpEffect : MonoBehaviour
{
    public float showTime = 1.5f;

    public void Show()
    {
        gameObject.SetActive(true);
        // Invoke finds Hide by its name as a string.
        Invoke("Hide", showTime);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
