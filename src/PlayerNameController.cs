// Name tag above a race car; shows a no-connection icon while the car's player is offline.
using UnityEngine;

public class PlayerNameController : MonoBehaviour
{
    public GameObject noConnectIcon;

    public void onShowNoConnectIcon()
    {
        noConnectIcon.SetActive(true);
    }

    public void onHideNoConnectIcon()
    {
        noConnectIcon.SetActive(false);
    }
}
