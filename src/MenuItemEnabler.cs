/*
 * Serializable pair; Set turns menuItem on or off according to enable.
 */
using UnityEngine;

[System.Serializable]
public class MenuItemEnabler
{
    [SerializeField]
    public GameObject menuItem;

    [SerializeField]
    public bool enable;

    public void Set()
    {
        menuItem.SetActive(enable);
    }
}
