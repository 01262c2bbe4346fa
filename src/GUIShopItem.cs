/*
 * Holds a shop entry's coin and price labels and its ID.
 */
using UnityEngine;

public class GUIShopItem : MonoBehaviour
{
    public UILabel addcoin;
    public UILabel storePrice;

    public string ID;
}
