/*
 * Settings panel that reads control style, music and sound effects from the database in Start,
 * highlights the matching border objects and writes each change back. The toggles flip cached
 * flags, so the values loaded in Start must stay in step with the database.
 */
using UnityEngine;

public class GUISetting : MonoBehaviour
{
    [Header("SettingDB")]
    public GameDB DB;

    [Header("Window")]
    public GameObject SettingWindow;

    [Header("Controls")]
    public GameObject border_style01;
    public GameObject border_style02;
    public GameObject border_style03;

    [Header("Sound/Music")]
    public GameObject sfx_border;
    public GameObject music_border;

    private bool music;
    private bool sfx;

	// Use this for initialization
	void Start ()
    {
        DB = GameObject.Find("DATABASE").GetComponent<GameDB>();
        LoadSettingData();
        LoadSoundData();
    }
	
    void LoadSettingData() {

        // Only types 0, 1 and 2 are handled; any other value leaves the borders as the scene set
        // them.
        switch (DB._GetControlType() )
        {
            case 0: 
                border_style01.SetActive(true);
                border_style02.SetActive(false);
                border_style03.SetActive(false);
                break;
            case 1: 
                border_style01.SetActive(false);
                border_style02.SetActive(true);
                border_style03.SetActive(false);
                break;
            case 2:
                border_style01.SetActive(false);
                border_style02.SetActive(false);
                border_style03.SetActive(true);
                break;
        }
    }

    void LoadSoundData()
    {
        music = DB._GetMusic();
        sfx = DB._GetSFX();

        sfx_border.SetActive(sfx);
        music_border.SetActive(music);
    }

    public void ClickStyle_01() {
        border_style01.SetActive(true);
        border_style02.SetActive(false);
        border_style03.SetActive(false);

        DB._SetControlType(0);
        // CONTROL is written with its own numbering alongside the database type: style 0 stores 2,
        // style 1 stores 0 and style 2 stores 1.
        PlayerPrefs.SetInt("CONTROL", 2);
        Debug.Log("Control Buttons");
    }

    public void ClickStyle_02()
    {
        border_style01.SetActive(false);
        border_style02.SetActive(true);
        border_style03.SetActive(false);

        DB._SetControlType(1);
        PlayerPrefs.SetInt("CONTROL", 0);
        Debug.Log("Control Direksiyon");
    }

    public void ClickStyle_03()
    {
        border_style01.SetActive(false);
        border_style02.SetActive(false);
        border_style03.SetActive(true);

        DB._SetControlType(2);
        PlayerPrefs.SetInt("CONTROL", 1);
        Debug.Log("Control Gyro");
    }

    public void ClickSFX()
    {
        // Flips the flag cached in LoadSoundData, then shows it and saves it. The music toggle
        // works the same way.
        sfx = !sfx;
        sfx_border.SetActive(sfx);
        DB._SetSFX(sfx);
    }

    public void ClickMusic()
    {
        music = !music;
        music_border.SetActive(music);
        DB._SetMusic(music);
    }


    /// <summary>
    /// Only the window's active state changes here; each setting is already saved at the moment it
    /// is clicked.
    /// </summary>
    public void OpenSetting() {
        SettingWindow.SetActive(true);
    }

    public void CloseSetting() {
        SettingWindow.SetActive(false);
    }

}
