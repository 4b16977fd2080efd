/*
 * Shows a URL carried in the path inside a local blog page in a web view popup. Construction
 * raises UrlSchemeManager's PendingShowWebBlog flag. Execute lowers it once the popup is shown,
 * and the finalizer also lowers it when the garbage collector reclaims the object. Execute waits
 * for the window stack to empty and adds a half-second pause if it had to wait. It then builds the
 * page URL with an escaped footnote and target, logs an analytics event when a manager exists, and
 * opens the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class OpenUrlAction : UrlSchemeAction
    {
        private const string URL_SCHEME_BASE = "playkids://open_url/";
        private const string URL_LOCAL_BASE = "file:///android_asset/www/blog/index.html";
        private const string OPEN_URL_IN_BROWSER_KEY = "OpenUrlInBrowser";

        public OpenUrlAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
        {
            _type = ActionType.OpenUrl;
            UrlSchemeManager.Instance.PendingShowWebBlog = true;
        }

        ~OpenUrlAction()
        {
            UrlSchemeManager.Instance.PendingShowWebBlog = false;
        }

        private bool HasValidParameters()
        {
			return _parameters.Length > 1;
		}

		public override bool CanExecute()
        {
            return HasValidParameters();
        }

		public override IEnumerator Execute()
        {
			if (CanExecute())
			{
                bool hasOtherWindowOpened = false;
                while (WindowsManager.Instance.GetStackSize() >= 1)
				{
					hasOtherWindowOpened = true;
                    yield return null;
                }
                // The half-second delay applies only when a window was open at the start; with an
                // empty stack the popup opens in the same frame.
                if (hasOtherWindowOpened)
				{
					hasOtherWindowOpened = false;
                    yield return new WaitForSeconds(0.5f);
                }

				// Drops the leading '/': a path of "/a/b" becomes "a/b".
				var rawReceivedUrl = _uri.AbsolutePath.Substring(1);
				
                var receivedUrl = WWW.EscapeURL(rawReceivedUrl);
                var footNote = LocationProvider.Instance.GetString(OPEN_URL_IN_BROWSER_KEY);
                footNote = WWW.EscapeURL(footNote);
				var url = string.Format("{0}?footnote={1}&footurl={2}", URL_LOCAL_BASE, footNote, receivedUrl);

				if(AnalyticsManager.Instance != null) 
				{
					var parameters = new Dictionary<string, string>();
 					parameters.Add("Url", rawReceivedUrl);
 					AnalyticsManager.Instance.LogEvent("Show Web Popup", parameters, 1);
				}

				WebViewPlugin.ShowBlogPopup(url);
                UrlSchemeManager.Instance.PendingShowWebBlog = false;
			}
            yield return null;
        }

        protected override void AppIndexing()
        {
        }
    }
}
