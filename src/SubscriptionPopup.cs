/// <summary>
/// NGUI subscription popup that the orange, purple and white layouts derive from.
/// </summary>
public class SubscriptionPopup : SubscriptionPopupNGUI
{ 
}
