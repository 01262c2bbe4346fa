/*
 * Cycles through a list of camera objects, one active at a time, and shows the active one's name
 * in the cam_name label. Each _ChangeCam event calls NextCam, and the chosen index persists in
 * PlayerPrefs under CAM.
 */
using UnityEngine;
using System.Collections.Generic;
using NWH.WheelController3D;

public class CamSelecter : MonoBehaviour
{
    public List<GameObject> camList;

    public UILabel camName;

    private int camIndex;

    private void Awake()
    {
        // Start uses this index unchecked, so it must stay below camList.Count.
        camIndex = PlayerPrefs.GetInt("CAM", 0);
        CamSelectButton._ChangeCam += CamSelectButton__ChangeCam;
    }

    private void OnDestroy()
    {
        CamSelectButton._ChangeCam -= CamSelectButton__ChangeCam;
    }

    private void CamSelectButton__ChangeCam()
    {
        NextCam();
    }

    private void Start()
    {
        camName = GameObject.Find("cam_name").GetComponent<UILabel>();
        camList[camIndex].SetActive(true);
        camName.text = camList[camIndex].name;
    }


    public void NextCam()
    {
        // Wraps around: with three cameras, index 2 goes back to 0.
        if (camIndex == camList.Count - 1)
        {
            camIndex = 0;
        }
        else
        {
            camIndex++;
        }

        for(int i = 0; i != camList.Count; i++)
        {
            camList[i].SetActive(false);
        }

        camList[camIndex].SetActive(true);
        camName.text = camList[camIndex].name;
        PlayerPrefs.SetInt("CAM", camIndex);
    }

}
