/*
 * Connects the game to Facebook and Twitter through the plugin's combo classes and manager events.
 * One shared object, obtained from Instance(), attaches its private handlers to the managers'
 * static events when it is built, and Initialise() must then run before any login or publish call.
 * Facebook sharing opens a share dialog directly, and failures are reported to the user by alert.
 * Twitter posting takes two steps when logged out: the message is held in twitterStatus, the login
 * dialog is shown, and the login-succeeded handler calls TwitterPublish again to post it.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class SocialPublisher
{
    private const string twitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
    private const string twitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

    /// <summary>
    /// Created lazily by Instance(); it is the object whose handlers are attached to the static
    /// manager events.
    /// </summary>
    private static SocialPublisher _instance;

    /// <summary>
    /// Holds only the latest message waiting for a Twitter login; each logged-out call to
    /// TwitterPublish overwrites it.
    /// </summary>
    private string twitterStatus;

    /// <summary>
    /// Attaches every handler to static events and never detaches them, so each construction adds
    /// another full set of handlers.
    /// </summary>
    public SocialPublisher()
    {
        FacebookManager.sessionOpenedEvent += FacebookSessionOpenedEvent;
        FacebookManager.loginFailedEvent += FacebookLoginFailedEvent;
        FacebookManager.graphRequestCompletedEvent += FacebookGraphRequestCompletedEvent;
        FacebookManager.graphRequestFailedEvent += FacebookGraphRequestFailedEvent;
        FacebookManager.dialogCompletedWithUrlEvent += FacebookDialogCompletedWithUrlEvent;
        FacebookManager.dialogFailedEvent += FacebookDialogFailedEvent;
        FacebookManager.shareDialogSucceededEvent += FacebookShareDialogSucceededEvent;
        FacebookManager.shareDialogFailedEvent += FacebookShareDialogFailedEvent;

        TwitterManager.loginSucceededEvent += TwitterLoginSucceededEvent;
        TwitterManager.loginFailedEvent += TwitterLoginFailedEvent;
        TwitterManager.requestDidFinishEvent += TwitterRequestDidFinishEvent;
        TwitterManager.requestDidFailEvent += TwitterRequestDidFailEvent;
    }

    /// <summary>
    /// Returns the same object on every call, building it and its event subscriptions only on the
    /// first call.
    /// </summary>
    public static SocialPublisher Instance()
    {
        if (_instance == null)
        {
            _instance = new SocialPublisher();
        }

        return _instance;
    }

    public void Initialise()
    {
        Debug.Log("#FB: initialising");
        FacebookCombo.init();

        Debug.Log("#TWITTER: initialising");
        // Twitter setup takes the consumer key pair defined above, and posting depends on this
        // call having run.
        TwitterCombo.init(twitterConsumerKey, twitterConsumerSecret);
    }

    public void FacebookLogin()
    {
        // login to Facebook with publish permissions
        string[] permissions = new string[] { "publish_actions" };
        FacebookCombo.loginWithReadPermissions(permissions);
    }

    public void FacebookLogout()
    {
        FacebookCombo.logout();
    }
    
    public void FacebookPublish(string description)
    {
        Debug.Log("#FB: request to publish, is session valid? " + FacebookCombo.isSessionValid());

        var link = "http://www.gallery.example/apps/magic-ball";
        var name = "Magic Welnonix Ball";
        var caption = "MAGIC WELNONIX BALL FOR IOS AND ANDROID";
        var picture = "http://assets.studio.example/magic/assets/magic-ball-icon-300x300.png";

        // The share dialog reads these keys, and only the description changes between calls.
        var options = new Dictionary<string, object>();
        options.Add("link", link);
        options.Add("name", name);
        options.Add("caption", caption);
        options.Add("description", description);
        options.Add("picture", picture);

        FacebookCombo.showFacebookShareDialog(options);
    }

    private void FacebookPublishCallback(string result, object error)
    {
        Debug.Log("#FB: publish callback: " + result);
    }

    private void FacebookSessionOpenedEvent()
    {
        Debug.Log("#FB: session opened, valid? " + FacebookCombo.isSessionValid());
    }

    private void FacebookLoginFailedEvent(P31Error error)
    {
        Debug.Log("#FB: login failed: " + error.code + " '" + error.message + "'");
    }

    private void FacebookGraphRequestCompletedEvent(object obj)
    {
        Debug.Log("#FB: graph request completed");
    }

    private void FacebookGraphRequestFailedEvent(P31Error error)
    {
        Debug.Log("#FB: graph request failed: " + error.code + " '" + error.message + "'");
    }

    private void FacebookDialogCompletedWithUrlEvent(string url)
    {
        Debug.Log("#FB: dialog completed with url: " + url);
    }

    private void FacebookDialogFailedEvent(P31Error error)
    {
        Debug.Log("#FB: dialog failed: " + error.code +" '" + error.message + "'");

        // An error with code 0 is only logged, while any other code also shows an alert asking the
        // user to check their connection.
        if (error.code != 0)
        {
            EtceteraAndroid.showAlert("Sorry", "The application cannot post to Facebook at the moment. Please check your internet connection.", "Dismiss");
        }
    }

    private void FacebookShareDialogSucceededEvent(Dictionary<string, object> responseDic)
    {
        Debug.Log("#FB: share dialog succeeded");
    }

    private void FacebookShareDialogFailedEvent(P31Error error)
    {
        Debug.Log("#FB: share dialog failed: " + error.code + " '" + error.message + "'");

        EtceteraAndroid.showAlert("Sorry", "The application cannot post to Facebook at the moment. Please check your internet connection.", "Dismiss");
    }

    public void TwitterPublish(string message)
    {
        Debug.Log("#TWITTER: publishing message '" + message + "'");
        Debug.Log("#TWITTER: logged in? " + TwitterCombo.isLoggedIn());

        if (TwitterCombo.isLoggedIn())
        {
            Debug.Log("#TWITTER: logged in as '" + TwitterCombo.loggedInUsername() + "'");
        }

        if (TwitterCombo.isLoggedIn())
        {
            TwitterCombo.postStatusUpdate(message);
        }
        else
        {
            // Kept so that TwitterLoginSucceededEvent can post it once the dialog below logs the
            // user in.
            twitterStatus = message;

            TwitterCombo.showLoginDialog();
        }
    }

    private void TwitterLoginSucceededEvent(string username)
    {
        Debug.Log("#TWITTER: login succeeded with username: '" + username + "'");
        // Calls TwitterPublish again with the held message; the user is now logged in, so it takes
        // the postStatusUpdate branch and the message is sent without another call from the
        // caller.
        TwitterPublish(twitterStatus);
    }

    private void TwitterLoginFailedEvent(string error)
    {
        Debug.Log("#TWITTER: login failed with error: '" + error + "'");

        // Both spellings of a cancel are compared, so a user who closes the login dialog sees no
        // error alert; any other error text shows one.
        if (error != "canceled" && error != "cancelled")
        {
            EtceteraAndroid.showAlert("Sorry", "The application cannot send a tweet at the moment. Please check your internet connection and date/time settings.", "Dismiss");
        }
    }

    private void TwitterRequestDidFinishEvent(object result)
    {
        Debug.Log("#TWITTER: request did finish");
        Utils.logObject(result);

        // Fires for any finished request, and the only request sent from here is the status
        // update.
        EtceteraAndroid.showAlert("Success!", "Tweet sent", "Ok");
    }

    private void TwitterRequestDidFailEvent(string error)
    {
        Debug.Log("#TWITTER: request failed with error: '" + error + "'");

        EtceteraAndroid.showAlert("Sorry", "The application cannot send a tweet at the moment. Please check your internet connection and date/time settings.", "Dismiss");
    }
}
