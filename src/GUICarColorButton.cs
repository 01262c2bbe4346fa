/*
 * On click, sends this button's colorIndex through the static _ChangeCarColor event to every
 * subscriber, if there are any.
 */
using UnityEngine;

public class GUICarColorButton : MonoBehaviour
{
    public delegate void ChangeCarColor(int index);
    public static event ChangeCarColor _ChangeCarColor;
    public int colorIndex;

    void OnClick() {

        if (_ChangeCarColor != null)
            _ChangeCarColor(colorIndex); 
    }

}
