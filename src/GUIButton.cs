/*
 * Runs every EventDelegate in onClick when the object receives an OnClick message.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}
