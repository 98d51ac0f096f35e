// Stand-ins for the Prime31 plug-ins: the device's dialogs (Etcetera), analytics (Flurry) and the Facebook
// and Twitter sign-in services. Each logs the call and its arguments; nobody is signed in. The host answers
// an open alert with EtceteraAndroidManager.alertButtonClicked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public int code;
		public string message;
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log("#PRIME31: " + obj);
		}
	}
}

public static class EtceteraAndroid
{
	/// <summary>
	/// Only logs: no dialog opens, unlike the plug-in, and alertButtonClickedEvent fires only when
	/// the host calls alertButtonClicked.
	/// </summary>
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("#ALERT: " + title + " | " + message + " | " + positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Debug.Log("#ALERT: " + title + " | " + message + " | " + positiveButton + " / " + negativeButton);
	}

	public static void askForReviewSetButtonTitles(string remindMeLaterTitle, string dontAskAgainTitle, string rateItTitle)
	{
		Debug.Log("#REVIEW: buttons " + remindMeLaterTitle + " / " + dontAskAgainTitle + " / " + rateItTitle);
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Debug.Log("#REVIEW: " + title + " | " + message);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	public static void alertButtonClicked(string positiveButton)
	{
		Debug.Log("#ALERT: pressed " + positiveButton);
		if(alertButtonClickedEvent != null) alertButtonClickedEvent(positiveButton);
	}
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeInAppBilling, bool enableTestAds)
	{
		Debug.Log("#FLURRY: session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("#FLURRY: event " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		foreach(KeyValuePair<string, string> kvp in parameters) pairs.Add(kvp.Key + "=" + kvp.Value);
		Debug.Log("#FLURRY: event " + eventName + " " + string.Join(", ", pairs));
	}

	public static void endTimedEvent(string eventName)
	{
		Debug.Log("#FLURRY: end " + eventName);
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<Prime31.P31Error> graphRequestFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<Prime31.P31Error> dialogFailedEvent;
	public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static event Action<Prime31.P31Error> shareDialogFailedEvent;
}

public static class FacebookCombo
{
	public static void init()
	{
		Debug.Log("#FACEBOOK: init");
	}

	/// <summary>
	/// Always false here, while the plug-in reports whether a Facebook session is open.
	/// </summary>
	public static bool isSessionValid()
	{
		return false;
	}

	/// <summary>
	/// Only logs; no sign-in starts, so sessionOpenedEvent and loginFailedEvent are never raised,
	/// unlike the plug-in.
	/// </summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("#FACEBOOK: login " + string.Join(",", permissions));
	}

	public static void logout()
	{
		Debug.Log("#FACEBOOK: logout");
	}

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		List<string> pairs = new List<string>();
		foreach(KeyValuePair<string, object> kvp in parameters) pairs.Add(kvp.Key + "=" + kvp.Value);
		Debug.Log("#FACEBOOK: share dialog " + string.Join(" | ", pairs));
	}
}

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;
}

public static class TwitterCombo
{
	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("#TWITTER: init");
	}

	/// <summary>
	/// Always false here, and loggedInUsername always empty, whatever the plug-in would report.
	/// </summary>
	public static bool isLoggedIn()
	{
		return false;
	}

	public static string loggedInUsername()
	{
		return string.Empty;
	}

	public static void postStatusUpdate(string status)
	{
		Debug.Log("#TWITTER: post " + status);
	}

	public static void showLoginDialog()
	{
		Debug.Log("#TWITTER: login dialog");
	}
}
