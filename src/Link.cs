/*
 * OnClick opens the stored _url; the Url property just wraps it.
 */
using UnityEngine;

public class Link : MonoBehaviour {

	public string _url;

	public string Url
	{
		set
		{
			_url = value;
		}
		get
		{
			return _url;
		}
	}

	private void OnClick() {
		Application.OpenURL(_url);
	}
}
