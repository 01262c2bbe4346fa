using UnityEngine;

public class GUICoinLabel : MonoBehaviour
{
    void Start()
    {
        int new_coin = GameObject.Find("DATABASE").GetComponent<GameDB>()._GetCoin();
        // "#,0" adds group separators, e.g. 12500 becomes "12,500", and shows 0 as "0".
        gameObject.GetComponent<UILabel>().text = new_coin.ToString("#,0");
    }

    void OnEnable() {
        // Subscribed once however often the label is enabled (the pause panel hides it), and
        // removed on destroy, so no handler outlives the label.
        GameDB._OnRefreshCoin -= GameDB__OnRefreshCoin;
        GameDB._OnRefreshCoin += GameDB__OnRefreshCoin;
    }
    void OnDestroy()
    {
        GameDB._OnRefreshCoin -= GameDB__OnRefreshCoin;
    }
    void GameDB__OnRefreshCoin(int Coin)
    {
        gameObject.GetComponent<UILabel>().text = Coin.ToString("#,0");
    }
}
