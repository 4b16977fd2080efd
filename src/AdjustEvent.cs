/// <summary>
/// Events reported to the Adjust attribution service; the native side sends each by its name.
/// </summary>
public enum AdjustEvent
{
	CLICK_SHOPCART_BUTTON,
	CLICK_LOCKED_CONTENT,
	CLICK_SUBSCRIBE_BUTTON_IN_POPUP,
	CLICK_CLOSE_BUTTON_IN_POPUP
}
