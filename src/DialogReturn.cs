/// <summary>
/// The answer of the purchase dialog, raised by GUIPurchaseDialog and read by GUIPurchaseButton.
/// </summary>
public enum DialogReturn
{
    Confirm,
    Cancel
}
