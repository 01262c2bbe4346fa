/*
 * Shows one level-select button. Level 1 is always playable, any other level is playable only if
 * the database reports it unlocked, and a click opens the level only when it is playable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUILevelButton : MonoBehaviour
{
    public int levelNo;
    public UILabel lvNumber;
    public GameObject lockObj;
    public GameObject playObj;

	[Header("DATABASE")]
    public GameDB DB;
    
    private bool clickEn;

    void Awake()
    {
        // Two-digit label, e.g. 5 shows as 05 and 12 as 12.
        lvNumber.text = levelNo.ToString("00");
    }

	// Use this for initialization
	void Start ()
    {
        DB = GameObject.Find("DATABASE").GetComponent<GameDB>();

        if (levelNo == 1)
        {
            lockObj.SetActive(false);
            playObj.SetActive(true);
            clickEn = true;
        }
        else
        {

            if( DB._GetLevel(levelNo) )
            {
                lockObj.SetActive(false);
                playObj.SetActive(true);
                clickEn = true;
            }
            else
            {
                lockObj.SetActive(true);
                playObj.SetActive(false);
                clickEn = false;
            }

        }
	}
	

    void OnClick()
    {
        // clickEn starts false and is set in Start, so a click before Start does nothing.
        if (clickEn)
            SceneLoader.OpenLavel(levelNo);
    }

}
