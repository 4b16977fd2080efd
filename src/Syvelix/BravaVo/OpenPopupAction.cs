/*
 * Opens one of three named popups chosen by the first path segment of the URL. The constructor
 * stores that segment and CanExecute accepts only the three known names. Execute checks it again,
 * closes any popups already on the window stack and then shows the requested one.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class OpenPopupAction : UrlSchemeAction
	{
		private const string _pkWorld = "pk_world";
        private const string _createAccount = "create_account";
        private const string _feedback = "feedback";

		private string _popup;

		public OpenPopupAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
		{
			_type = ActionType.OpenPopup;
			// A path of "/feedback" splits into "" and "feedback"; a bare "/" leaves _popup empty,
			// which CanExecute rejects.
			_popup = uriAddress.AbsolutePath.Split('/')[1];
		}

		public override bool CanExecute()
		{
			if (String.IsNullOrEmpty(_popup))
			{
				UnityEngine.Debug.LogError("PopupAction - Empty popup, please specify a popup to open.");
				return false;
			}
			if (!_popup.Equals(_pkWorld) && !_popup.Equals(_createAccount) && !_popup.Equals(_feedback))
			{
				UnityEngine.Debug.LogError("PopupAction - Invalid popup: " + _popup);
				return false;
			}
			return true;
		}

		public override IEnumerator Execute()
		{
			if (CanExecute())
			{
				// Clearing the stack first means the requested popup is shown with no other popup
				// left open.
				if (WindowsManager.Instance.GetStackSize() > 0)
				{
					WindowsManager.Instance.CloseAllPopups();
				}

				switch (_popup)
                {
                    case _pkWorld:
                        WindowsManager.Instance.ShowTalviRixPopup();
                        break;
                    case _createAccount:
                        WindowsManager.Instance.ShowPlaykidsAccountPopup();
                        break;
                    case _feedback:
                        WindowsManager.Instance.ShowFeedBackHelpSupportSelectionScreen();
                        break;
                    default:
                        break;
                }
                yield return null;
			}
		}

        protected override void AppIndexing()
        {
        }
	}
}
