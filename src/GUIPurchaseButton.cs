/*
 * Buys the car that Garage last handed over through SetActiveCar. A click opens the purchase
 * dialog if the coins cover the price, and otherwise blinks the shop button for two seconds. A
 * confirmed dialog records the car, deducts the price and asks Garage to refresh its buttons.
 */
using UnityEngine;

public class GUIPurchaseButton : MonoBehaviour {

    public UILabel priceLB;
    public GUIPurchaseDialog PDialog;
    public GameDB cDB;

    [Header("Garage")]
    public Garage garage;

    [Header("Shop Button Tween")]
    public TweenAlpha shopBlink;
    public UISprite shopButton;

    private int price;
    private string carName;

	// Use this for initialization
	void Start () {
        cDB = GameObject.Find("DATABASE").GetComponent<GameDB>();
        GUIPurchaseDialog._OnReturnDialog += GUIPurchaseDialog__OnReturnDialog;
    }

    void OnDestroy() {
        GUIPurchaseDialog._OnReturnDialog -= GUIPurchaseDialog__OnReturnDialog;
        Debug.Log("destroy");
    }


    void GUIPurchaseDialog__OnReturnDialog(DialogReturn returned)
    {
        if (returned == DialogReturn.Confirm) {
            cDB._PurchaseCar(carName);
            cDB._PurchaseCoin(price);
            garage.OnNewCarPurchase(); 
        }
    }

    public void OnClick() {
        int cCoin = cDB._GetCoin();
        if (cCoin >= price)
            PDialog.ShowWindow(price);
        else {
            shopBlink.ResetToBeginning();
            shopBlink.enabled = true;
            shopBlink.PlayForward();
            // The method is invoked by name, so renaming ShopBlinkClose breaks the reset.
            Invoke("ShopBlinkClose", 2f);
        }
    }

    void ShopBlinkClose() {
        shopBlink.ResetToBeginning();
        shopBlink.enabled = false;
        shopButton.alpha = 1;
    }

    public void SetActiveCar(string _carName ,int _price) {
        carName = _carName;
        price = _price;
        // With "##,#", 12500 shows as 12,500, but a price of 0 shows as an empty label.
        priceLB.text = _price.ToString("##,#");
    }

}
