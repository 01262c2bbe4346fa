/*
 * Shows a Google interstitial ad on every second call to showAdmob. Start initializes the SDK and
 * creates the ad, and loadAdmob requests an ad only before the calls that will show one. Every
 * method returns at once when the PlayerPrefs int at key CHX89-69 is 1. Otherwise the static
 * methods need Start to have created the ad first.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    static InterstitialAd interstitial;

    private string interstitialId = string.Empty;
    private string appId = string.Empty;

    static bool showTogle = false;

    private void Start()
    {

        interstitialId = "ca-app-pub-0000000000000000/0000000000";
        appId = "ca-app-pub-0000000000000000~0000000000";
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 1)
        {
            return;
        }
        Debug.Log("LOADED ADMOB " + interstitialId);
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        // Create an interstitial.
        interstitial = new InterstitialAd(interstitialId);
    }
    void OnDestroy()
    {
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 1)
        {
            return;
        }
        interstitial.Destroy();
    }

    public static void loadAdmob()
    {
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 1)
        {
            return;
        }
        if (showTogle)
        {
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }
    }
    public static void showAdmob()
    {
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 1)
        {
            return;
        }
        // Show the interstitial ad when its loaded.
        if (showTogle && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        // The flag flips on each call. It starts false, so the first call shows nothing and sets
        // it true; a loadAdmob then fetches an ad and the second call shows it.
        showTogle = !showTogle;
    }
}
