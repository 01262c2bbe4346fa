/*
 * Drives the garage menu. It keeps the first page hidden behind a fake loading screen for
 * loadingDelay seconds, then shows the default car, and the arrows step through carList one car at
 * a time. Each car shown becomes SceneLoader.active_car and has its level bonus displayed. It also
 * gets either the start button or the purchase button, which is handed the car's name and price.
 * The page methods switch between the car, mode and level pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Garage : MonoBehaviour
{
    [Header("Car List")]
    public List<carObjGroup> carList;
    [Header("Default Car")]
    public int defaultCarIndex;

    [Header("Fake Loading")]
    public GameObject fakeLoading;
    public float loadingDelay;

    [Header("GUI")]
    public GameObject GameGuiParent;
    public GameObject Page_01;
    public GameObject Page_02;
    public GameObject Page_03;
    public GameObject ShopPage;
    public UILabel levelBonusLB;

    [Header("Buttons")]
    public GameObject rightButton;
    public GameObject leftButton;

    public GameObject purchaseButton;
    public GameObject startButton;
    public GameObject videoAdBanner;

    [Header("DataBase")]
    public GameObject DATABASE_PREF;
    public GameDB cDB;
    private int carIndex;
    private string unityAdID = string.Empty;

    /// <summary>
    /// One selectable car. OnOff toggles the car and its shadow together and puts the car back at
    /// startY, keeping x and z, so it reappears at its start height.
    /// </summary>
    [System.Serializable]
    public struct carObjGroup
    {
        public GameObject car;
        public GameObject shadow;
        public int price;
        public float startY;

        public void OnOff(bool status) {
            car.SetActive(status);
            shadow.SetActive(status);
            SetStartPos();
        }
        public void SetStartPos() {
            car.transform.position = new Vector3(car.transform.position.x, startY, car.transform.position.z);
        }
    }

    // ******************************* MONO FUNCTIONS ******************************* // 

    void Awake()
    {
        // Page_01 is hidden by alpha rather than deactivated, and it stays invisible until
        // InvokeStart sets alpha back to 1.
        Page_01.GetComponent<UIPanel>().alpha = 0;
    }
 
	// Use this for initialization
	void Start ()
    {
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 1)
        {
            videoAdBanner.SetActive(false);
        }

        // Reuses the scene's DATABASE object if there is one and otherwise creates it from
        // DATABASE_PREF, so cDB is set before InvokeStart runs.
        if (GameObject.Find("DATABASE") == null)
        {
            GameObject DBPref = Instantiate(DATABASE_PREF);
            cDB = DBPref.GetComponent<GameDB>();
        }
        else
        {
            cDB = GameObject.Find("DATABASE").GetComponent<GameDB>();
        }

        carIndex = defaultCarIndex;

        fakeLoading.SetActive(true);
        Invoke("InvokeStart", loadingDelay);

        GameGuiParent.SetActive(true);

        // FIN is set on the first run, so the install event is sent only once for saved
        // preferences.
        if (PlayerPrefs.GetInt("FIN", 0) == 0)
        {
            PlayerPrefs.SetInt("FIN", 1);
            SA.Analytics.Google.GA_Manager.Client.SendEventHit("INSTALL", "FIRST_OPEN");
        }

        unityAdID = "YOUR_UNITY_ADS_GAME_ID";
        UnityEngine.Advertisements.Advertisement.Initialize(unityAdID);
    }

    // ******************************* CUSTOM FUNCTIONS ******************************* // 

    void InvokeStart() {
        fakeLoading.SetActive(false);
        carList[defaultCarIndex].OnOff(true);
        InitPriceButtons(defaultCarIndex);
        SceneLoader.active_car = carList[defaultCarIndex].car.name;
        levelBonusLB.text = "+" + carList[defaultCarIndex].car.GetComponent<CarDamage>().LevelBonus;
        carIndex = defaultCarIndex;
        // The arrows hide at the ends: left when the first car is shown, right when the last one
        // is.
        leftButton.SetActive(!carList[0].car.activeSelf);
        rightButton.SetActive(!carList[carList.Count - 1].car.activeSelf);
        Page_01.GetComponent<UIPanel>().alpha = 1;

    }

    public void clickNext() {
        if (carIndex < carList.Count - 1) {
            carIndex++;
            DrawScane();
        }

        // Arrow state is read from the end cars' activeSelf, so it depends on DrawScane having
        // just switched cars. E.g. with three cars, moving from index 1 to 2 activates car 2 and
        // hides the right arrow.
        rightButton.SetActive(!carList[carList.Count - 1].car.activeSelf);
        leftButton.SetActive(!carList[0].car.activeSelf);
    }

    public void clickBack() {
        if (carIndex > 0) {
            carIndex--;
            DrawScane();
        }
        leftButton.SetActive(!carList[0].car.activeSelf);
        rightButton.SetActive(!carList[carList.Count - 1].car.activeSelf);
    }

    void DrawScane() {
        // Activates only the car at carIndex and deactivates every other one.
        for (int i = 0; i != carList.Count; i++) {
            if (carIndex == i) {
                carList[i].OnOff(true);
                InitPriceButtons(i);
                SceneLoader.active_car = carList[i].car.name;
                levelBonusLB.text = "+" + carList[i].car.GetComponent<CarDamage>().LevelBonus;
            }
            else {
                carList[i].OnOff(false);
            }
        }
    }

    void InitPriceButtons(int car_index) {
        // The car GameObject's name is the purchase key, so renaming a car object changes which
        // purchase it matches.
        if (cDB._isPurchaseCar(carList[car_index].car.name)) {
            purchaseButton.SetActive(false);
            startButton.SetActive(true);
        }
        else {
            purchaseButton.SetActive(true);
            startButton.SetActive(false);
            purchaseButton.GetComponent<GUIPurchaseButton>().SetActiveCar(carList[car_index].car.name, carList[car_index].price);
        }
    }

    public void OnNewCarPurchase() {
        // Called by GUIPurchaseButton after a confirmed purchase; it re-checks the shown car so
        // the start button replaces the purchase button.
        InitPriceButtons(carIndex);
    }

    public void ClickPlayGame() {
        Page_01.GetComponent<UIPanel>().alpha = 0;
        Page_02.SetActive(true);
    }

    public void Back_Page_02() {
        Page_02.SetActive(false);
        Page_01.GetComponent<UIPanel>().alpha = 1;
    }

    public void Back_Page_03() {
        Page_01.GetComponent<UIPanel>().alpha = 0;
        Page_02.SetActive(true);
        Page_03.SetActive(false);
    }

    public void ClickMode_Challange() {
        Page_01.GetComponent<UIPanel>().alpha = 0;
        Page_02.SetActive(false);
        Page_03.SetActive(true);
    }

    public void ClickMode_FreeDrive() {
        // When CHX89-69 is 0, an ad is shown first, but the scene load is requested right after
        // Show returns.
        if (PlayerPrefs.GetInt("CHX89-69", 0) == 0)
        {
            UnityEngine.Advertisements.Advertisement.Show();

            Page_02.SetActive(false);
            SceneLoader.OpenLevelName("FreeDrive_1");
        }
        else
        {
            Page_02.SetActive(false);
            SceneLoader.OpenLevelName("FreeDrive_1");
        }
    }

    public void ClickShop() {
        ShopPage.SetActive(true);
    }

    public void ClickShopClose() {
        ShopPage.SetActive(false);
    }
}
