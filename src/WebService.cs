using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches addresses for the account service and hands the finished WWW to the caller.
/// </summary>
public class WebService : MonoBehaviour
{
	private static WebService instance;
	public static WebService Instance
	{
		get
		{
			if (!instance)
			{
				instance = (WebService)FindObjectOfType(typeof(WebService));
			}
			return instance;
		}
	}

	public void RequestData(string url, System.Action<WWW> callback)
	{
		StartCoroutine(Request(url, callback));
	}

	private IEnumerator Request(string url, System.Action<WWW> callback)
	{
		WWW www = new WWW(url);
		yield return www;

		if (callback != null)
			callback(www);
	}
}
