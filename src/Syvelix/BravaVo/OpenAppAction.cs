/*
 * Handles a URL that asks to open one of two companion apps, either described fully by query
 * parameters or named by the first path segment. The constructor picks the mode: a non-empty query
 * dictionary is kept in _app and _appId stays null, otherwise _appId is read from the path.
 * CanExecute validates whichever mode is set and also requires an empty window stack. Execute
 * hands off to the matching iterator, which checks CanExecute again and then either shows an
 * install popup or logs analytics, launches the app and zooms the world camera out.
 */
using System.Collections;
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class OpenAppAction : UrlSchemeAction
    {
        /// <summary>
        /// Query-parameter names that must all be present, with non-empty values, when the app is
        /// described by the URL's query string.
        /// </summary>
        private const string _bundleIdKey = "bundle_id";
        private const string _applicationId = "app_id";
        private const string _applicationUrl = "app_url";
        private const string _storeId = "store_id";

        /// <summary>
        /// App ids accepted in path mode and matched in the switches; they are also the keys of
        /// _defaultApps.
        /// </summary>
        private const string _appParty = "playkids-party";
        private const string _appStories = "playkids-stories";

        /// <summary>
        /// Built-in launch data for each app id, used when the URL only names the app; each entry
        /// carries a bundle id, URL and store id, and the app id itself is the dictionary key.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _defaultApps;
        /// <summary>
        /// Query parameters of the URI; when non-empty they drive ExecuteAppWithParameters.
        /// </summary>
        private Dictionary<string, string> _app;
        /// <summary>
        /// Set only when the query is empty; CanExecute and Execute choose the mode by testing
        /// whether it is null or empty.
        /// </summary>
        private string _appId;

		public OpenAppAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
		{
            _defaultApps = new Dictionary<string, Dictionary<string, string>> {
                    { _appParty, new Dictionary<string, string> {
                            { _bundleIdKey, "com.syvelix.playkids.party" },
                            { _applicationUrl, "playkids-party://game" },
                            { _storeId, "com.syvelix.playkids.party" }
                        }
                    },
                    { _appStories, new Dictionary<string, string> {
                            { _bundleIdKey, "com.syvelix.playkids.stories" },
                            { _applicationUrl, "playkids-stories://game" },
                            { _storeId, "com.syvelix.playkids.stories" }
                        }
                    }
            };
			_type = ActionType.OpenApp;
			_app = uriAddress.GetQueryParameters();
            if (_app.IsNullOrEmpty())
            {
                // AbsolutePath starts with '/', so element 0 of the split is empty and element 1
                // is the first segment: a path of "/playkids-stories" gives "playkids-stories",
                // while a path of "/" gives an empty id, which sends CanExecute down the
                // query-parameter branch, where it fails.
                _appId = uriAddress.AbsolutePath.Split('/')[1];
            }
		}

		public override bool CanExecute()
		{
            if (string.IsNullOrEmpty(_appId))
            {
                // Key presence is checked first because the value check indexes _app directly and
                // would throw KeyNotFoundException on a missing key; the short-circuit || skips
                // the value check when a key is absent.
                if (!IsValidParameter() || !IsValidParametersValues())
                {
                    return false;
                }
            }
            else 
            {
                // Ordinal comparison, so an id that differs only in case is rejected.
                if (!_appId.Equals(_appParty) && !_appId.Equals(_appStories))
                {
                    UnityEngine.Debug.LogError("URLScheme OpenAppAction - Invalid App ID: " + _appId);
                    return false;
                }
            }

            // Even a valid request is refused while any window is on the stack.
            return WindowsManager.Instance.GetStackSize() == 0;
		}

		public override IEnumerator Execute()
		{
            // Execute itself does not yield, so it returns the chosen iterator directly; neither
            // iterator body runs until the caller starts enumerating it, and CanExecute is
            // evaluated again at that point.
            if (string.IsNullOrEmpty(_appId))
            {
                return ExecuteAppWithParameters();
            }
            else
            {
                return ExecuteAppWithDefaultParameters();
            }
		}

        protected override void AppIndexing()
        {
        }

        private IEnumerator ExecuteAppWithParameters()
        {
            // If the check fails, the iterator ends without yielding anything.
            if (CanExecute())
            {
                bool appInstalled = TalviRix.TalviRixMenu.IsAppInstalled(_app[_bundleIdKey]);

                if (!appInstalled)
                {
                    // In query mode app_id is not checked against the known ids, so any other
                    // value shows no popup and does nothing else.
                    switch (_app[_applicationId])
                    {
                        case _appParty:
                            WindowsManager.Instance.ShowTalviRixPartyPopup(_app[_bundleIdKey], _app[_applicationId], _app[_applicationUrl], _app[_storeId]);
                            break;
                        case _appStories:
                            WindowsManager.Instance.ShowTalviRixStoriesPopup(_app[_bundleIdKey], _app[_applicationId], _app[_applicationUrl], _app[_storeId]);
                            break;
                        default:
                            break;
                    }
                } else {
                    TalviRixAnalytics pkWorldAnalytics = new TalviRixAnalytics();
            
                    pkWorldAnalytics.LogPKWorldOpenApp(_app[_applicationId], false);
                    TalviRix.TalviRixMenu.LaunchFromWagon(_app[_bundleIdKey], _app[_applicationId], _app[_applicationUrl], _app[_storeId]);
                    WorldCameraController.Instance.PlayCameraZoomOut();
                }
                yield return null;
            }
        }

        private IEnumerator ExecuteAppWithDefaultParameters()
        {
            if (CanExecute())
            {
                // Indexing _defaultApps by _appId cannot miss here because CanExecute has just
                // confirmed that the id is one of its two keys.
                bool appInstalled = TalviRix.TalviRixMenu.IsAppInstalled(_defaultApps[_appId][_bundleIdKey]);

                if (!appInstalled)
                {
                    switch (_appId)
                    {
                        case _appParty:
                            WindowsManager.Instance.ShowTalviRixPartyPopup(_defaultApps[_appId][_bundleIdKey], _appId, _defaultApps[_appId][_applicationUrl], _defaultApps[_appId][_storeId]);
                            break;
                        case _appStories:
                            WindowsManager.Instance.ShowTalviRixStoriesPopup(_defaultApps[_appId][_bundleIdKey], _appId, _defaultApps[_appId][_applicationUrl], _defaultApps[_appId][_storeId]);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    TalviRixAnalytics pkWorldAnalytics = new TalviRixAnalytics();

                    pkWorldAnalytics.LogPKWorldOpenApp(_appId, false);
                    TalviRix.TalviRixMenu.LaunchFromWagon(_defaultApps[_appId][_bundleIdKey], _appId, _defaultApps[_appId][_applicationUrl], _defaultApps[_appId][_storeId]);
                    WorldCameraController.Instance.PlayCameraZoomOut();
                }
                yield return null;
            }            
        }

        private bool IsValidParameter()
        {
            // Only checks that the keys are present; empty values are caught by
            // IsValidParametersValues.
            if (_app.ContainsKey(_bundleIdKey)
                && _app.ContainsKey(_applicationId)
                && _app.ContainsKey(_applicationUrl)
                && _app.ContainsKey(_storeId))
            {
                return true;
            }
            return false;
        }

        private bool IsValidParametersValues()
        {
            // Checks stop at the first empty value, so only one error is logged per call.
            if (string.IsNullOrEmpty(_app[_bundleIdKey]))
            {
                UnityEngine.Debug.LogError("URLScheme OpenAppAction - Empty value for: " + _bundleIdKey);
                return false;
            }

            if (string.IsNullOrEmpty(_app[_applicationId]))
            {
                UnityEngine.Debug.LogError("URLScheme OpenAppAction - Empty value for: " + _applicationId);
                return false;
            }

            if (string.IsNullOrEmpty(_app[_applicationUrl]))
            {
                UnityEngine.Debug.LogError("URLScheme OpenAppAction - Empty value for: " + _applicationUrl);
                return false;
            }

            if (string.IsNullOrEmpty(_app[_storeId]))
            {
                UnityEngine.Debug.LogError("URLScheme OpenAppAction - Empty value for: " + _storeId);
                return false;
            }

            return true;
        }
    }
}
