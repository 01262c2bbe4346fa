/*
 * Shows a confirm window with a price and reports the choice through the static _OnReturnDialog
 * event before hiding the window. The price is only displayed, so listeners must remember what it
 * was for.
 */
using UnityEngine;

public class GUIPurchaseDialog : MonoBehaviour
{
    public delegate void OnReturnDialog(DialogReturn returned);
    public static event OnReturnDialog _OnReturnDialog;

    [Header("Parent")]
    public GameObject dialogWindow;
    public UILabel priceLB;

    public void ClickConfirm() {
        if (_OnReturnDialog != null)
            _OnReturnDialog(DialogReturn.Confirm);

        dialogWindow.SetActive(false);
    }

    public void ClickCancel() {
        if (_OnReturnDialog != null)
            _OnReturnDialog(DialogReturn.Cancel);

        dialogWindow.SetActive(false);
    }

    public void ShowWindow(int price) {
        dialogWindow.SetActive(true);

        priceLB.text = price.ToString("##,#");
    }
}
