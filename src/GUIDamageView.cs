/*
 * Flashes a localized damage readout each time CarDamage reports a hit, replaying the tAlpha fade
 * from full opacity. It listens only while enabled.
 */
using UnityEngine;

public class GUIDamageView : MonoBehaviour {

    public TweenAlpha tAlpha;

    private string crashKey = string.Empty;

    // Use this for initialization
    void Start ()
    {
        crashKey = Localization.Get("DAMAGE");
	}


    void OnDisable()
    {
        CarDamage._OnDamage -= CarDamage__OnDamage;
    }

    void OnEnable()
    {
        CarDamage._OnDamage += CarDamage__OnDamage;
    }

    void CarDamage__OnDamage(float damage)
    {
        // The shown value is the rounded damage times ten, e.g. 2.6 becomes 3 and reads 30.
        GetComponent<UILabel>().text = crashKey + " " + Mathf.RoundToInt(damage) * 10;
        tAlpha.from = 1f;
        tAlpha.ResetToBeginning();
        tAlpha.Play(true);
    }

    public void finishTween() {

    }
}
