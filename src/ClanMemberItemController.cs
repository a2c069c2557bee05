// One row of the clan member list: name, rank and picture; a click runs onClick.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClanMemberItemController : MonoBehaviour
{
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI rank;
    public Image profileIcon;
    public Button button;

    [HideInInspector]
    public Action onClick;

    void Awake()
    {
        if (null != button)
            button.onClick.AddListener(OnClick);
    }

    void OnDestroy()
    {
        onClick = null;
        if (null != button)
            button.onClick.RemoveListener(OnClick);
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick();
        }
    }
}
