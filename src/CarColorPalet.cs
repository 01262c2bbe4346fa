/*
 * Paints the car body material with a palette color saved per car in PlayerPrefs under the object
 * name plus _Color. Enabling applies the saved or default color. Only in garage mode does it also
 * follow GUICarColorButton color events, saving each pick.
 */
using UnityEngine;
using System.Collections.Generic;
using NWH.WheelController3D;

public class CarColorPalet : MonoBehaviour
{
    public Material carBody;
    public List<Color32> ColorPalet;
    public int defaultColorIndex;

    int saveindex;

    void OnDisable()
    {
        if (GetComponent<CarController>().garageMode == true)
        {
            GUICarColorButton._ChangeCarColor -= GUICarColorButton__ChangeCarColor;
        }
    }
    void OnEnable()
    {
        saveindex = PlayerPrefs.GetInt(this.gameObject.name + "_Color", defaultColorIndex);
        carBody.SetColor("_Color", ColorPalet[saveindex]);

        if (GetComponent<CarController>().garageMode == true)
        {
            GUICarColorButton._ChangeCarColor += GUICarColorButton__ChangeCarColor;
        }
    }

    /// <summary>
    /// The index goes straight into ColorPalet, so it must be below ColorPalet.Count.
    /// </summary>
    private void GUICarColorButton__ChangeCarColor(int index)
    {
        PlayerPrefs.SetInt(this.gameObject.name + "_Color", index);
        carBody.SetColor("_Color", ColorPalet[index]);
    }

    public void ExternalRefreshColor()
    {
        saveindex = PlayerPrefs.GetInt(this.gameObject.name + "_Color", defaultColorIndex);
        carBody.SetColor("_Color", ColorPalet[saveindex]);
    }
}
