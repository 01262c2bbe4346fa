/*
 * Runs the in-level flow: it sums damage from CarDamage events, and when FinishDedect reports the
 * finish line it unlocks the next level, shows the success panel and pays out coins. The pause and
 * continue buttons swap the control, button and pause panels and raise the static _OnPause and
 * _OnContunie events for other scripts. Subscriptions are made in Start and dropped in OnDisable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUILevelManager : MonoBehaviour
{
    public delegate void GamePlayEvent();
    public static event GamePlayEvent _OnPause;
    public static event GamePlayEvent _OnContunie;

    [Header("GUI")]
    public GameObject panelSuccess;
    public GameObject panelPause;
    public GameObject panelControls;
    public GameObject panelButtons;

    [Header("Success Views")]
    public UILabel damageLB;
    public UILabel totalPoint;

    private GameDB DB;
    public int level_damage;

    // Use this for initialization
    void Start ()
    {
        level_damage = 0;
        DB = GameObject.Find("DATABASE").GetComponent<GameDB>();
        StartDedect._OnStartLine += StartDedect__OnStartLine;
        FinishDedect._OnFinishLine += FinishDedect__OnFinishLine;
        CarDamage._OnDamage += CarDamage__OnDamage;
        AdmobManager.loadAdmob();
    }

    void OnDisable()
    {
        StartDedect._OnStartLine -= StartDedect__OnStartLine;
        FinishDedect._OnFinishLine -= FinishDedect__OnFinishLine;
        CarDamage._OnDamage -= CarDamage__OnDamage;
    }

    void CarDamage__OnDamage(float damage)
    {
        // Each hit is rounded before summing, so 0.4 adds nothing and 2.6 adds 3. The sum is later
        // shown and charged at ten points per unit.
        level_damage += Mathf.RoundToInt(damage);
    }

    void StartDedect__OnStartLine()
    {
    }

    void FinishDedect__OnFinishLine()
    {
        int _levelBonus = GetComponent<LevelCarLoader>().currentCarLevelBonus;

        // On level 50 there is no unlock, no success panel and no payout.
        if (SceneLoader._levelNo != 50)
        {
            DB._SetLevel(SceneLoader._levelNo + 1);

            panelControls.SetActive(false);
            panelSuccess.SetActive(true);

            damageLB.text = Localization.Get("DAMAGE") + ": -" +( level_damage * 10);

            // The payout is the car's level bonus minus ten per damage unit, e.g. a bonus of 500
            // with 12 damage gives 380. It is not clamped, so heavy damage passes a negative
            // amount to _AddCoin.
            int _new_point = _levelBonus - (level_damage * 10); 
            totalPoint.text = _new_point.ToString();

            DB._AddCoin(_new_point);

            GameObject.Find("succesPoint").GetComponent<UILabel>().text = "+" + _levelBonus;

        }

    }

    public void Click_Next()
    {
        panelSuccess.SetActive(false);
        panelSuccess.SetActive(false);
        OnShowAdd();
        SceneLoader.NextLevel();
    }

    public void Click_Main()
    {
        panelSuccess.SetActive(false);
        panelSuccess.SetActive(false);
        SceneLoader.GoMain();
    }

    public void Click_Restart()
    {
        panelSuccess.SetActive(false);
        panelSuccess.SetActive(false);
        SceneLoader.RestartLevel();
    }

    public void Click_Pause()
    {
        if (_OnPause != null)
            _OnPause();

        panelControls.SetActive(false);
        panelButtons.SetActive(false);
        panelPause.SetActive(true);
    }

    public void Click_Contunie()
    {
        if (_OnContunie != null)
            _OnContunie();

        panelControls.SetActive(true);
        panelButtons.SetActive(true);
        panelPause.SetActive(false);
    }

    void OnShowAdd() {
        AdmobManager.showAdmob();
    }
}
