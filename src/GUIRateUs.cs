/*
 * On click, opens the store details page for packetName.
 */
using UnityEngine;

public class GUIRateUs : MonoBehaviour {

    public string packetName;

    void OnClick()
    {
        Application.OpenURL("market://details?id="+packetName);
    }
}
