/*
 * Runs the main menu screen. It animates a hand holder with iTween between a raised menu position
 * and zoomed positions, each of which hands control to the feed, artwork or bonus screen, and it
 * runs looping pink-triangle and blue-glow effects. Most transitions are chained through iTween
 * "oncomplete" callbacks named by string: Hand_Btn → PreGoToFeedMode → FadeOutTriangle →
 * FadeOutTriangleComplete → GoToFeedMode → ZoomHandToFeed or ZoomHandToBonus → the next screen's
 * manager. The screenActive flag gates every button callback. Buttons clear it before starting a
 * transition, and RaiseHandComplete, ReturnFromFeedModeComplete or other screens set it again
 * through MakeScreenActive(true).
 */
using UnityEngine;
using System.Collections;

public class MenuScreenManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts can use it from their own Start or later.
	/// </summary>
	public static MenuScreenManager Instance;
	
	/// <summary>
	/// Duration shared by every hand move and scale tween, so position and scale always finish
	/// together.
	/// </summary>
	const float zoomInTime = 1.5f;
	const float zoomBackTime = 1.5f;	
	/// <summary>
	/// Local y of the raised hand on the menu. RaiseHand and ZoomHandBack both end here.
	/// </summary>
	const float handUpY = -240f;
	
	public Transform contentHolder;
	public Transform handHolder;
	public tk2dSprite pinkTriangle;
	public tk2dTextMesh pinkTriangleText;
	public tk2dSprite pinkGlow;
	public tk2dSprite blueGlow;
	public BallShaker ballShaker;
	public GameObject bottomButtonHolder;
	public Transform myArtButton;
	public Transform aboutButton;
	public Transform settingsButton;
	public tk2dUIToggleButton bonusLeverButton;
	public Transform bonusCheatButton;
	public tk2dTextMesh bonusLevelTextMesh;
	public tk2dTiledSprite whiteFlash;
	public tk2dSprite smokeSprite;
	public tk2dSprite bonusStarsSprite;
		
	/// <summary>
	/// Captured in Awake before any tween runs. StartPinkTriangle resets to it on every restart, so
	/// each pulse begins from the same base scale.
	/// </summary>
	Vector3 pinkTriangleStartScale;
	/// <summary>
	/// True only while the menu accepts taps. It is written only through MakeScreenActive.
	/// </summary>
	bool screenActive;
	
	void Awake() {
		//Store a static reference to this MenuScreenManager instance
		Instance = this;
		// Must be read before StartPinkTriangle first scales the triangle.
		pinkTriangleStartScale = pinkTriangle.transform.localScale;
	}
	
	// Use this for initialization
	void Start () {
		// Buttons are placed from screen fractions before anything is shown.
		PositionForDevice();
		
		//Start with menu screen off (until we're ready to display it)
		MakeScreenActive(false);
		
		//Set all elements to off position ready for animations to on
		handHolder.localPosition = new Vector3(handHolder.transform.localPosition.x, -1400, 0);
		// Starts the hand at y -1400, below the raised position, so RaiseHand animates it up into
		// view.
		handHolder.localScale = new Vector3(1,1,1);
		contentHolder.gameObject.SetActive(true);
		bottomButtonHolder.SetActive(false);
		blueGlow.color = new Color(1, 1, 1, 0);
		StartPinkTriangle();
		whiteFlash.gameObject.SetActive(false);
		smokeSprite.gameObject.SetActive(false);
		bonusStarsSprite.gameObject.SetActive(false);
		bonusLeverButton.IsOn = false;
		// IsOn was just set to false, so the label always reads "Auto" at startup.
		bonusLevelTextMesh.text = bonusLeverButton.IsOn ? "Manual" : "Auto";
		bonusLevelTextMesh.Commit();
		// The cheat button is visible only when the debug flag is set.
		bonusCheatButton.gameObject.SetActive(DebugSettings.bonusCheatButton);		
	
		//Create/switch on the FeedInput.Instance()
		FeedInput.Instance();
	}
	
	/// <summary>
	/// Converts fixed screen fractions to world positions for the four bottom buttons and keeps
	/// each button's own z. All sit at 14% of screen height, at 12%, 37.3%, 62.66% and 87% of
	/// width; for example, on a screen 1000 px wide the about button lands at screen x 373.
	/// </summary>
	void PositionForDevice() {
		float yPos = 0.14f;
		Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.12f, Screen.height * yPos, 0));
		myArtButton.position = new Vector3(temp.x, temp.y, myArtButton.position.z);
		
		temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.373f, Screen.height * yPos, 0));
		aboutButton.position = new Vector3(temp.x, temp.y, aboutButton.position.z);
		
		temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.6266f, Screen.height * yPos, 0));
		settingsButton.position = new Vector3(temp.x, temp.y, settingsButton.position.z);
		
		temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.87f, Screen.height * yPos, 0));
		bonusLeverButton.transform.position = new Vector3(temp.x, temp.y, bonusLeverButton.transform.position.z);			

	}
	
	//Called from outside when a new scene is placed on top of the menu scene
	public void PostScreenOff() {
		// Hides the menu content while another screen covers it. PreScreenOn reverses this.
		contentHolder.gameObject.SetActive(false);
	}
	
	//Called from outside when the menu scene is placed on top of another scene
	public void PreScreenOn() {
		contentHolder.gameObject.SetActive(true);
	}

	/// <summary>
	/// Keeps the ball shaker switched on or off in step with the input flag.
	/// </summary>
	public void MakeScreenActive(bool active) {
		Debug.Log("Make menu screen active:" + active);
		screenActive = active;
		if (screenActive) {
			ballShaker.SwitchOn();
		}
		else {
			ballShaker.SwitchOff();
		}
	}
	
	/// <summary>
	/// The ball reset animation runs alongside the 0.5 s triangle fade that leads into
	/// GoToFeedMode.
	/// </summary>
	public void PreGoToFeedMode() {
		FadeOutTriangle(); //this eventualy calls GoToFeedMode()
		
		ballShaker.AnimateReset();
	}
	
	//goToFeedMode is the process of moving the (now moving) ball to the feed screen position and lighting up the new glow blue
	public void GoToFeedMode() {
		AudioController.Play("fly_in_loud");
		bottomButtonHolder.SetActive(false);
		// Stops the named pulse tween before hiding the triangle, so it is not left looping on an
		// inactive object.
		StopPinkTriangle();
		pinkTriangle.gameObject.SetActive(false);
		pinkGlow.gameObject.SetActive(false);
		StartBlueGlowFade();
		if (bonusLeverButton.IsOn) {
			ShowBonusStars();
			ZoomHandToBonus();
		}
		else {
			ZoomHandToFeed();
		}
		DoWhiteFlash();
	}
	
	//returnFromFeedMode is the process of moving the ball back onto the menu screen after we've returned from the feed screen
	public void ReturnFromFeedMode() {
		Debug.Log("Return from feed mode");
		// The zoom back ends in ZoomHandBackComplete → ReturnFromFeedModeComplete, which is where
		// input is re-enabled.
		ZoomHandBack();
		StopBlueGlowFade();
	}

	void ReturnFromFeedModeComplete() {
		Debug.Log("Return from feed mode complete");
		// Input comes back only here, after the hand has finished zooming back to handUpY.
		MakeScreenActive(true);
		bottomButtonHolder.SetActive(true);
		StopBlueGlowFade();
		pinkGlow.gameObject.SetActive(true);
		// FadeOutTriangle left the triangle and its text at alpha 0, so both are restored to full
		// opacity before the pulse restarts.
		pinkTriangle.color = new Color(1,1,1,1);
		pinkTriangleText.color = new Color(pinkTriangleText.color.r,pinkTriangleText.color.g,pinkTriangleText.color.b,1);
		StartPinkTriangle();
	}
	
	/// <summary>
	/// Resets the hand to the same hidden start as Start (y -1400, scale 1). Call it before
	/// ReturnFromArtwork so that RaiseHand animates the hand up from below.
	/// </summary>
	public void PrepareForReturnFromArtwork() {
		Debug.Log("Prepare for return from artwork");
		//To prevent FeedScreenManager.Update() from processing the a new feed
		FeedScreenManager.Instance.screenActive = false;
		
		StopBlueGlowFade();
		pinkGlow.gameObject.SetActive(true);
		pinkTriangle.color = new Color(1,1,1,1);
		pinkTriangleText.color = new Color(pinkTriangleText.color.r, pinkTriangleText.color.g, pinkTriangleText.color.b, 1);
		StartPinkTriangle();
		handHolder.localPosition = new Vector3(handHolder.localPosition.x, -1400, 0);
		handHolder.localScale = new Vector3(1,1,1);
	}
	
	public void ReturnFromArtwork() {
		RaiseHand();
		
		// The rating prompt appears only when DataModule reports a significant event.
		if (DataModule.Instance().RaterSignificantEventOccurred()) {
			EtceteraAndroid.askForReviewSetButtonTitles("Remind me later", "No thanks", "Rate now!");
			EtceteraAndroid.askForReviewNow("Rate this App?", "If you like Magic Welnonix Ball, please rate it in the Google Play Store!", false);
		}
	}

	//called to start main sequence of revealing artworks
	public void RevealArtwork() {
		AudioController.Play("reveal_loud");
		StartSmoke();
		ZoomHandToArtwork();
	}
	
	/// <summary>
	/// Runs on every lever flip, whether the lever goes on or off. A force (cheat) call or an
	/// earlier activation skips the location check. Otherwise a location reading is needed and must
	/// be under 30 m from the fixed coordinates. On failure the lever is forced off, the label is
	/// reset and an alert gives the reason. On success bonus mode is activated.
	/// </summary>
	void TryBonusLever(bool force) {
		bool gotLocation = FeedInput.Instance().ReadLocationFeed();  //required to calculate distance to Welnonix as well as store in the artwork model when artwork is created at the end of the feed

		bool locationGood = false;
		// The message is built up through the branches and shown only when the check fails.
		string attribText = "Take Magic Welnonix Ball to Welnonix Modern and discover the magical world of Art Signs...\n\n";

		if (DataModule.Instance().bonusModeActivated || force) {
			locationGood = true;
		}
		else {
			if (!gotLocation) {
				attribText += "Calculating distance to Welnonix Modern.";
			}
			else {
				LocationInfo location = FeedInput.feedLocation;
				
				double distance = UtilityFunctions.HaversineDistance(location.latitude, location.longitude, 51.507904f, -0.099352f) * 1000; //in km so * 1000 for metres
				
				// Under 30 m counts as close enough.
				if (distance < 30) {
					locationGood = true;
				}
				else {
					// Below 1000 m the raw double distance is shown in metres. Otherwise it is
					// rounded to whole km, so 2400 m gives 2 km and 2600 m gives 3 km.
					if (distance < 1000) {
						attribText += "You are " + distance + " m from Welnonix Modern";
					}
					else {
						int km = Mathf.RoundToInt((float)(distance/1000));
						attribText += "You are " + km + " km from Welnonix Modern";
					}
				}
			}
		}
		
		if (!locationGood) {
			// Undoes the user's flip, so the lever cannot stay on without unlocking.
			bonusLeverButton.IsOn = false;
			bonusLevelTextMesh.text = bonusLeverButton.IsOn ? "Manual" : "Auto";
			bonusLevelTextMesh.Commit();
			
			Debug.Log(attribText);
			EtceteraAndroid.showAlert("Unlock the bonus feature!", attribText, "Close");
		}
		else {
			// The analytics event is logged only on the first activation, not on later flips.
			if (!DataModule.Instance().bonusModeActivated) {
				FlurryCrossPlatform.Instance().LogEvent("BonusActivation");
			}
			
			DataModule.Instance().ActivateBonusMode();
		}
	}
	
	/// <summary>
	/// Moves the hand from wherever it is up to handUpY. RaiseHandComplete then re-enables input
	/// and shows the bottom buttons.
	/// </summary>
	public void RaiseHand() {
		AudioController.Play("opening_screen_loud");
		
		Hashtable args = new Hashtable();
		args.Add("y", handUpY);
		args.Add("time", zoomInTime);			
		args.Add("easetype", "easeOutSine");
		args.Add("isLocal", true);
		args.Add("oncomplete", "RaiseHandComplete");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(handHolder.gameObject, args);
	}
	
	void RaiseHandComplete() {
		MakeScreenActive(true);
		bottomButtonHolder.SetActive(true);
	}

	/// <summary>
	/// Moves the hand to local y -830 and scales it to 2.05 at the same time. Only the scale tween
	/// carries oncomplete, so StartFeed is called once.
	/// </summary>
	public void ZoomHandToFeed() {
		Hashtable levelArgs = new Hashtable();
		levelArgs.Add("y", -830);
		levelArgs.Add("time", zoomInTime);	
		levelArgs.Add("isLocal", true);
		levelArgs.Add("easetype", "easeInOutSine");
		iTween.MoveTo(handHolder.gameObject, levelArgs);
		
		Hashtable zoomArgs = new Hashtable();
		zoomArgs.Add("x", 2.05f);
		zoomArgs.Add("y", 2.05f);
		zoomArgs.Add("time", zoomInTime);
		zoomArgs.Add("easetype", "easeInOutSine");
		zoomArgs.Add("oncomplete", "ZoomHandToFeedComplete");
		zoomArgs.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(handHolder.gameObject, zoomArgs);			
	}
	
	void ZoomHandToFeedComplete() {
		FeedScreenManager.Instance.StartFeed();
	}
	
	/// <summary>
	/// Same pattern as the feed zoom but deeper (y -2490, scale 6). easeInSine accelerates without
	/// slowing at the end.
	/// </summary>
	void ZoomHandToArtwork() {
		Hashtable levelArgs = new Hashtable();
		levelArgs.Add("y", -2490);
		levelArgs.Add("time", zoomInTime);	
		levelArgs.Add("isLocal", true);
		levelArgs.Add("easetype", "easeInSine");
		iTween.MoveTo(handHolder.gameObject, levelArgs);
		
		Hashtable zoomArgs = new Hashtable();
		zoomArgs.Add("x", 6f);
		zoomArgs.Add("y", 6f);
		zoomArgs.Add("time", zoomInTime);
		zoomArgs.Add("easetype", "easeInSine");
		zoomArgs.Add("oncomplete", "ZoomHandToArtworkComplete");
		zoomArgs.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(handHolder.gameObject, zoomArgs);		
	}

	void ZoomHandToArtworkComplete() {
		ArtworkScreenManager.Instance.ShowScreen();		
	}
	
	/// <summary>
	/// The deepest zoom (y -2880, scale 7). Its completion opens the bonus screen instead of the
	/// feed.
	/// </summary>
	public void ZoomHandToBonus() {
		Hashtable levelArgs = new Hashtable();
		levelArgs.Add("y", -2880);
		levelArgs.Add("time", zoomInTime);	
		levelArgs.Add("isLocal", true);
		levelArgs.Add("easetype", "easeInOutSine");
		iTween.MoveTo(handHolder.gameObject, levelArgs);
		
		Hashtable zoomArgs = new Hashtable();
		zoomArgs.Add("x", 7f);
		zoomArgs.Add("y", 7f);
		zoomArgs.Add("time", zoomInTime);
		zoomArgs.Add("easetype", "easeInOutSine");
		zoomArgs.Add("oncomplete", "ZoomHandToBonusComplete");
		zoomArgs.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(handHolder.gameObject, zoomArgs);			
	}
	
	void ZoomHandToBonusComplete() {
		BonusScreenManager.Instance.ShowScreen();
	}

	/// <summary>
	/// Reverses any of the zooms, back to handUpY at scale 1.
	/// </summary>
	public void ZoomHandBack() {
		Hashtable levelArgs = new Hashtable();
		levelArgs.Add("y", handUpY);
		levelArgs.Add("time", zoomInTime);	
		levelArgs.Add("isLocal", true);
		levelArgs.Add("easetype", "easeInOutSine");
		iTween.MoveTo(handHolder.gameObject, levelArgs);
		
		Hashtable zoomArgs = new Hashtable();
		zoomArgs.Add("x", 1f);
		zoomArgs.Add("y", 1f);
		zoomArgs.Add("time", zoomInTime);
		zoomArgs.Add("easetype", "easeInOutSine");
		zoomArgs.Add("oncomplete", "ZoomHandBackComplete");
		zoomArgs.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(handHolder.gameObject, zoomArgs);			
	}
	
	void ZoomHandBackComplete() {
		ReturnFromFeedModeComplete();
	}

	/// <summary>
	/// Ping-pongs the triangle's scale between its start scale and 0.5 on x and y every 2 s. The
	/// tween name lets StopPinkTriangle stop only this tween.
	/// </summary>
	public void StartPinkTriangle() {
		pinkTriangle.gameObject.SetActive(true);
		pinkTriangle.transform.localScale = pinkTriangleStartScale;
		Hashtable args = new Hashtable();
		args.Add("name", "pink_triangle");	
		args.Add("x", 0.5f);
		args.Add("y", 0.5f);
		args.Add("time", 2f);
		args.Add("easetype", "easeInOutSine");
		args.Add("looptype", "pingPong");
		iTween.ScaleTo(pinkTriangle.gameObject, args);			
	}
	
	public void StopPinkTriangle() {
		iTween.StopByName("pink_triangle");
	}
	
	/// <summary>
	/// Loops blue-glow alpha between 0.3 and 1 through FadeBlueGlow. Alpha is zeroed first, so the
	/// glow never shows at an earlier value.
	/// </summary>
	public void StartBlueGlowFade() {
		blueGlow.color = new Color(1,1,1,0);
		Hashtable args = new Hashtable();
		args.Add("name", "blue_glow_fade");	
		args.Add("from", 0.3f);
		args.Add("to", 1f);
		args.Add("time", 2f);
		args.Add("easetype", "easeInOutSine");
		args.Add("looptype", "pingPong");
		args.Add("onupdate", "FadeBlueGlow");
		args.Add("onupdatetarget", gameObject);
		iTween.ValueTo(this.gameObject, args);
	}
	
	void FadeBlueGlow(float value) {
		blueGlow.color = new Color(1,1,1,value);
	}
	
	/// <summary>
	/// Stops the looping fade, then fades from the current alpha to 0 over 0.6 s. Reusing the name
	/// lets a later call stop this fade-out too.
	/// </summary>
	public void StopBlueGlowFade() {
		iTween.StopByName("blue_glow_fade");
		Hashtable args = new Hashtable();
		args.Add("name", "blue_glow_fade");	
		args.Add("from", blueGlow.color.a);
		args.Add("to", 0f);
		args.Add("time", 0.6f);
		args.Add("easetype", "easeInOutSine");
		args.Add("onupdate", "FadeBlueGlow");
		args.Add("onupdatetarget", gameObject);
		iTween.ValueTo(this.gameObject, args);		
	}
	
	void SetPinkGlow(float value) {
		pinkGlow.color = new Color(1,1,1,value);
	}
	
	/// <summary>
	/// Sets the flash to full white, fades it to 0 over 0.3 s, and disables it when done.
	/// </summary>
	public void DoWhiteFlash() {
		whiteFlash.color = new Color(1,1,1,1);
		whiteFlash.gameObject.SetActive(true);
		Hashtable args = new Hashtable();
		args.Add("name", "blue_glow_fade");	
		args.Add("from", 1f);
		args.Add("to", 0f);
		args.Add("time", 0.3f);
		args.Add("easetype", "easeInOutSine");
		args.Add("onupdate", "FadeWhiteFlash");
		args.Add("onupdatetarget", gameObject);
		args.Add("oncomplete", "WhiteFlashComplete");
		args.Add("oncompletetarget", gameObject);		
		iTween.ValueTo(this.gameObject, args);		
	}
	
	void FadeWhiteFlash(float value) {
		whiteFlash.color = new Color(1,1,1,value);
	}
	
	void WhiteFlashComplete() {
		whiteFlash.gameObject.SetActive(false);
	}

	/// <summary>
	/// The smoke grows from scale 1 to 1.1 while its alpha rises from 0 to 0.5 over 1.5 s, the same
	/// length as the artwork zoom. It is then disabled.
	/// </summary>
	void StartSmoke() {
		smokeSprite.color = new Color(1,1,1,0);
		smokeSprite.transform.localScale = new Vector3(1, 1, 1);
		smokeSprite.gameObject.SetActive(true);

		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("x", 1.1f);
		scaleArgs.Add("y", 1.1f);
		scaleArgs.Add("time", 1.5f);
		scaleArgs.Add("easetype", "easeInSine");
		iTween.ScaleTo(smokeSprite.gameObject, scaleArgs);
		
		Hashtable alphaArgs = new Hashtable();
		alphaArgs.Add("from", 0f);
		alphaArgs.Add("to", 0.5f);
		alphaArgs.Add("time", 1.5f);
		alphaArgs.Add("easetype", "easeInSine");
		alphaArgs.Add("onupdate", "FadeSmoke");
		alphaArgs.Add("onupdatetarget", gameObject);
		alphaArgs.Add("oncomplete", "SmokeComplete");
		alphaArgs.Add("oncompletetarget", gameObject);		
		iTween.ValueTo(gameObject, alphaArgs);
	}
	
	void FadeSmoke(float value) {
		smokeSprite.color = new Color(1,1,1,value);
	}
	
	void SmokeComplete() {
		smokeSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Stars grow from 0.5 to 1.4 while fading from 1 to 0, linearly over 1.5 s, and are then
	/// disabled.
	/// </summary>
	void ShowBonusStars() {
		bonusStarsSprite.color = new Color(1,1,1,1);
		bonusStarsSprite.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		bonusStarsSprite.gameObject.SetActive(true);

		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("x", 1.4f);
		scaleArgs.Add("y", 1.4f);
		scaleArgs.Add("time", 1.5f);
		scaleArgs.Add("easetype", "linear");
		iTween.ScaleTo(bonusStarsSprite.gameObject, scaleArgs);
		
		Hashtable alphaArgs = new Hashtable();
		alphaArgs.Add("from", 1f);
		alphaArgs.Add("to", 0f);
		alphaArgs.Add("time", 1.5f);
		alphaArgs.Add("easetype", "linear");
		alphaArgs.Add("onupdate", "FadeBonusStars");
		alphaArgs.Add("onupdatetarget", gameObject);
		alphaArgs.Add("oncomplete", "BonusStarsComplete");
		alphaArgs.Add("oncompletetarget", gameObject);		
		iTween.ValueTo(gameObject, alphaArgs);
	}
	
	void FadeBonusStars(float value) {
		bonusStarsSprite.color = new Color(1,1,1,value);
	}
	
	void BonusStarsComplete() {
		bonusStarsSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Stops the pulse, then fades the triangle and its text together from their current alpha to 0
	/// in 0.5 s. Completion continues into GoToFeedMode.
	/// </summary>
	void FadeOutTriangle() {
		StopPinkTriangle();
		Hashtable args = new Hashtable();
		args.Add("name", "fade_out_triangle");	
		args.Add("from", pinkTriangle.color.a);
		args.Add("to", 0);
		args.Add("time", 0.5f);
		args.Add("easetype", "linear");
		args.Add("onupdate", "SetTriangleGlow");
		args.Add("onupdatetarget", gameObject);
		args.Add("oncomplete", "FadeOutTriangleComplete");
		args.Add("oncompletetarget", gameObject);
		iTween.ValueTo(this.gameObject, args);
	}
	
	/// <summary>
	/// Changes only alpha on the text and keeps its own colour.
	/// </summary>
	void SetTriangleGlow(float value) {
		pinkTriangle.color = new Color(1,1,1,value);
		pinkTriangleText.color = new Color(pinkTriangleText.color.r, pinkTriangleText.color.g, pinkTriangleText.color.b, value);
	}
	
	void FadeOutTriangleComplete() {
		GoToFeedMode();
	}
	
		
	//BUTTON CALLBACKS
	public void Hand_Btn() {
		if (FeedScreenManager.Instance.screenActive) {  //to stop a second tap starting a second feed
			return;
		}
		
		// Clearing input first keeps a repeated tap from starting the chain twice.
		if (screenActive) {
			MakeScreenActive(false);
			PreGoToFeedMode();
		}
	}
	
	void MyArt_Btn() {
		if (screenActive) {
			AudioController.Play("click_loud");
			MakeScreenActive(false);
			
			// With an empty collection the alert is shown and input is restored at once. Otherwise
			// the first artwork (index 0) opens and the menu stays inactive.
			if (DataModule.Instance().GetMyArtSize() == 0) {
				EtceteraAndroid.showAlert("Not Yet!", "You need to shake Magic Welnonix Ball to reveal artworks, then you can look through your unique art collection as it builds over time.", "Ok");
				MakeScreenActive(true);
			}
			else {
				Artwork artwork = DataModule.Instance().GetMyArtAtIndex(0);
				ArtworkScreenManager.Instance.SetupForArtwork(artwork, true, false, false);
			}
		}
	}
	
	void About_Btn() {
		if (screenActive) {
			AudioController.Play("click_loud");
			MakeScreenActive(false);
			AboutScreenManager.Instance.ShowScreen();
		}
	}

	void Settings_Btn() {
		if (screenActive) {
			AudioController.Play("click_loud");
			MakeScreenActive(false);
			SettingsScreenManager.Instance.ShowScreen();
		}
	}
	
	void BonusLever_Btn() {
		if (screenActive) {
			//Note: this button is a toggle so IsOn is correct the way round; doesn't always match up to on/off sprites coz they're set in the editor instead of controlled by toggle			
			if (bonusLeverButton.IsOn) {
				AudioController.Play("joystick_left_loud");
			}
			else {
				AudioController.Play("joystick_right_loud");
			}
	
			TryBonusLever(false);
			
			// The label is set after TryBonusLever because it may force the lever off. For
			// example, flipping it on while far away ends with IsOn false and "Auto".
			bonusLevelTextMesh.text = bonusLeverButton.IsOn ? "Manual" : "Auto";
			bonusLevelTextMesh.Commit();
		}
		else {
			// The toggle has already flipped; while the menu takes no input it is put back.
			bonusLeverButton.IsOn = !bonusLeverButton.IsOn;
		}
	}
	
	/// <summary>
	/// Same as the lever, but force is true, so bonus mode is always activated. The lever state is
	/// only read here, never changed.
	/// </summary>
	void BonusCheat_Btn() {
		if (screenActive) {
			//Note: this button is a toggle so IsOn is correct the way round; doesn't always match up to on/off sprites coz they're set in the editor instead of controlled by toggle			
			if (bonusLeverButton.IsOn) {
				AudioController.Play("joystick_left_loud");
			}
			else {
				AudioController.Play("joystick_right_loud");
			}
	
			TryBonusLever(true);
			
			bonusLevelTextMesh.text = bonusLeverButton.IsOn ? "Manual" : "Auto";
			bonusLevelTextMesh.Commit();
		}
	}	

}
