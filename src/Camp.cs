using System.Collections.Generic;
using UnityEngine;

public class Camp : MonoBehaviour
{
    /// <summary>The camp's objects by the camp level that brings each out.</summary>
    public List<GameObject> li_CampObject = new List<GameObject>();

    public void SetCampObject()
    {
        for (int i = 0; i < li_CampObject.Count; i++)
        {
            li_CampObject[i].SetActive(i <= Singleton<Character>.Get.CampLevel);
        }
    }
}
