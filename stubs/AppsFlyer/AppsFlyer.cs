// Stands in for the AppsFlyer SDK for Unity (AppsFlyer): init starts tracking once a launch; the service answers an install with no campaign as organic.
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	const string ORGANIC_INSTALL = "{\"af_status\":\"Organic\",\"af_message\":\"organic install\"}";

	string m_callbackObject;

	public static void init(string devKey, string callbackObject)
	{
		Debug.Log("AppsFlyer init " + devKey + ", callbacks to " + callbackObject);
		if (FindObjectOfType<AppsFlyer>() == null)
		{
			GameObject tracker = new GameObject("AppsFlyer");
			DontDestroyOnLoad(tracker);
			tracker.AddComponent<AppsFlyer>().m_callbackObject = callbackObject;
		}
	}

	// The service's answer arrives on a later frame, sent by name as the native side does.
	void Start()
	{
		Debug.Log("AppsFlyer conversion data " + ORGANIC_INSTALL);
		GameObject callbacks = GameObject.Find(m_callbackObject);
		if (callbacks == null)
		{
			Debug.LogWarning("AppsFlyer: no callbacks object " + m_callbackObject);
			return;
		}
		callbacks.SendMessage("didReceiveConversionData", ORGANIC_INSTALL, SendMessageOptions.RequireReceiver);
	}
}
