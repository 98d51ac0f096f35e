/*
 * Slides the about screen in and out of the camera view with iTween and hands control back to the
 * main menu. Start parks the screen to the right at 1.7 camera widths. ShowScreen tweens it to
 * local x 0, and only when that tween ends is it marked active and MenuScreenManager.PostScreenOff
 * called. On Android the back key calls Back_Btn, which ignores presses until the screen is
 * active, then slides it out and reactivates the menu once the slide ends.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>Controls screen transitions for the about menu screen.</summary>
public class AboutScreenManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake so other scripts can call ShowScreen; a later instance overwrites it.
	/// </summary>
	public static AboutScreenManager Instance;

    public Transform backButton;
    public Transform scrollBarThumbPos;

    private float   offScreenPos;
    /// <summary>
    /// True only between the end of the slide-in and the start of the slide-out, so back presses
    /// during either tween are ignored.
    /// </summary>
    private Boolean screenActive;

    private void Awake() 
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start () 
    {
        PositionForDevice();

        // With a camera 10 units wide the screen waits at local x 17, past the right edge.
        offScreenPos = UtilityFunctions.GetCamWorldWidth() * 1.7f;
        transform.localPosition = new Vector3(offScreenPos, 0, 0f);
        screenActive = false;
    }
	
	// Update is called once per frame
	private void Update () 
    { 
        if ( Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) )
        {
            Back_Btn();
        }
    }

    private void PositionForDevice()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * UtilityFunctions.backWidthFactor, Screen.height * UtilityFunctions.backHeightFactor, 0));
        backButton.position = new Vector3(pos.x, pos.y, backButton.position.z);
        // Replaces the x just set: a 10-unit width and a factor of 0.1 give local x -4.
        backButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * (-0.5f + UtilityFunctions.backWidthFactor), backButton.localPosition.y, backButton.localPosition.z);

        // Keeps the thumb 3 units in from the right edge: a 10-unit width gives x 2.
        scrollBarThumbPos.transform.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * 0.5f - 3, scrollBarThumbPos.transform.localPosition.y, scrollBarThumbPos.transform.localPosition.z);
    }
	
	public void ShowScreen() 
    {
        Hashtable ht = new Hashtable();
        ht.Add("x", 0);
        ht.Add("time", UtilityFunctions.screenSlideOnTime);
        ht.Add("isLocal", true);
        ht.Add("easetype", "easeOutSine");
        ht.Add("oncomplete", "ShowScreenComplete");
        ht.Add("oncompletetarget", this.gameObject);	// IMPORTANT to add this.gameObject as the oncomplete target !!!

		iTween.MoveTo(this.gameObject, ht);	

	}

	void ShowScreenComplete() 
    {
        screenActive = true;
        MenuScreenManager.Instance.PostScreenOff();
	}
	
	void HideScreen() 
    {
        // Cleared before the tween starts, so a second back press mid-slide returns early.
        screenActive = false;
        MenuScreenManager.Instance.PreScreenOn();

		Hashtable ht = new Hashtable();
        ht.Add("x", offScreenPos);
        ht.Add("time", UtilityFunctions.screenSlideOffTime);
		ht.Add("isLocal", true);
        ht.Add("easetype", "easeInOutSine");
        ht.Add("oncomplete", "HideScreenComplete"); 
        ht.Add("oncompletetarget", this.gameObject);	// IMPORTANT to add this.gameObject as the oncomplete target !!!
		
		iTween.MoveTo(this.gameObject, ht);
	}
	
	void HideScreenComplete() 
    {
        MenuScreenManager.Instance.MakeScreenActive(true);
	}
	
	void Back_Btn() 
    {
        if ( !screenActive )
            return;

        AudioController.Play("click_loud");
        HideScreen();
	}
	
}
