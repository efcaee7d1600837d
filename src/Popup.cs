using UnityEngine;

/// <summary>
/// A window that stays on Popup_Manager's open list from Open until Close, the member its close
/// button calls. While any is open the character takes no input.
/// </summary>
public class Popup : MonoBehaviour
{
    protected void Open()
    {
        gameObject.SetActive(true);
        if (!Singleton<Popup_Manager>.Get.li_Open.Contains(this))
        {
            Singleton<Popup_Manager>.Get.li_Open.Add(this);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Singleton<Popup_Manager>.Get.li_Open.Remove(this);
    }
}
