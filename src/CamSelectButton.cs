/*
 * Raises the static _ChangeCam event whenever this object receives an OnClick message.
 */
using UnityEngine;

public class CamSelectButton : MonoBehaviour
{
    public delegate void ChangeCam();
    public static event ChangeCam _ChangeCam;

    void OnClick()
    {
        // Run the script
        if ( _ChangeCam != null )
            _ChangeCam();
    }

}
