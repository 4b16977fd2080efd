/*
 * Two dialog modes with fixed integer values zero and one.
 */
namespace NativeDialogModes{
	
	public enum eModes{
		
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
	
}
