/*
 * Gets signed versions of URLs from an Android Java class. GetSignedUrl is a coroutine that asks
 * the Java side to sign a URL, then waits frame by frame, up to _timeOut seconds, for OnUrlSigned
 * to store the result in the shared SignedUrls map. It then hands the result to the callback and
 * removes the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MiniJSON;

namespace Syvelix.BravaVo {
	public class SVMClient : MonoBehaviour {
		public static readonly float _timeOut = 30f;
		private static AndroidJavaClass _svmClass;

		public static Dictionary<string, string> SignedUrls { get; private set; }

		public void Awake() {
			DontDestroyOnLoad(this);
		}

		public static IEnumerator GetSignedUrl(string url, Action<string> onSignedUrl) {
			Debug.Log("[SVMClient] GetSignedUrl: " + url);
			if (!Application.isEditor && _svmClass == null) {
				_svmClass = new AndroidJavaClass("com.syvelix.playkids.svm.SVMClient");
			}
			if (SignedUrls == null) {
				SignedUrls = new Dictionary<string, string>();
			}
			// Removes any stale entry first, so an old result is not taken as the answer.
			if (SignedUrls.ContainsKey(url)) {
				SignedUrls.Remove(url);
			}
			// In the editor nothing is requested and the callback is never invoked.
			if (!Application.isEditor) {
				_svmClass.CallStatic("signUrl", url);
				float elapsedTime = 0f;
				while (!SignedUrls.ContainsKey(url) && elapsedTime <= _timeOut) {
					yield return null;
					elapsedTime += Time.deltaTime;
				}
				if (SignedUrls.ContainsKey(url) && !String.IsNullOrEmpty(SignedUrls [url]) && elapsedTime <= _timeOut) {
					onSignedUrl.Invoke(SignedUrls [url]);
					SignedUrls.Remove(url);
				} else {
					Debug.LogWarning("[SVMClient] Get signed url failed!");
					onSignedUrl.Invoke(string.Empty);
				}
			}
		}

		public void OnUrlSigned(string jsonResponse) {
			Dictionary<string, object> dicResponse = Json.Deserialize(jsonResponse) as Dictionary<string , object>;
			// Dictionary.Add throws if the URL key is already present.
			SignedUrls.Add(DictionaryUtils.GetString(dicResponse, "url"), DictionaryUtils.GetString(dicResponse, "signedUrl"));
		}
	}
}
