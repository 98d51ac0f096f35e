/*
 * Plays a timed sequence of sensor readouts, covering date, time, microphone level, location and
 * weather, before an artwork is chosen and revealed. StartFeed resets the feed and schedules
 * NextFeed, which advances currentStage past any stage switched off in settings. ShowNextFeed then
 * fills that stage's panel, fades its cover away and schedules the fade back. Each completed
 * fade-out calls NextFeed again until the Finding stage, which asks DataModule to select art and
 * then waits for ArtworkFound or NoArtworkFound. Those set Reveal or NothingFound, which the next
 * fade-out completion turns into the artwork reveal or a closing message, while HideScreen cancels
 * pending timers and stops the feed at any point.
 */
using UnityEngine;
using System.Collections;

public class FeedScreenManager : MonoBehaviour
{
	/// <summary>
	/// Seconds each stage stays shown before it fades out; the microphone stage gets the longer
	/// time.
	/// </summary>
	private const float feedShowDuration = 2.0f;
	private const float feedShowDurationMic = 5.0f;
	
	public static FeedScreenManager Instance;
	
	public GameObject backButton;
	
	public tk2dTiledSprite feedViewHider;
	public GameObject feedViewHolder;
	
	public GameObject dateFeedInfoHolder;
	public GameObject timeFeedInfoHolder;
	public GameObject microphoneFeedInfoHolder;
	public GameObject locationFeedInfoHolder;
	public GameObject weatherFeedInfoHolder;
	public GameObject findingArtHolder;
	
	public tk2dTextMesh dayOfWeekTextMesh;
	public tk2dTextMesh monthTextMesh;
	public tk2dTextMesh dateTextMesh;
	public tk2dTextMesh hourTextMesh;
	public tk2dTextMesh minuteTextMesh;
	
	public tk2dSprite micLevelBkrdSprite;
	public tk2dSprite micLevelLine1Sprite;
	public tk2dSprite micLevelLine2Sprite;
	public tk2dSprite micLevelLine3Sprite;
	public tk2dSprite micLevelLine4Sprite;
	
	public tk2dTextMesh locationStatusTextMesh;
	
	public tk2dTextMesh weatherStatusTextMesh;
	public tk2dTextMesh weatherTemperatureTextMesh;
	
	public tk2dTextMesh findingArtTextMesh;
	
	public Transform popupHolder;
	public tk2dTextMesh popupText;
	/// <summary>
	/// True only from StartFeed until the first lowering, so the second message is shown only once.
	/// </summary>
	private bool firstPopup;
	
	private FeedStage currentStage;
	/// <summary>
	/// Public, and Back_Btn is ignored while it is false.
	/// </summary>
	public bool screenActive;
	
	/// <summary>
	/// Order matters: NextFeed advances with ++, so stages run in declaration order. Reveal and
	/// NothingFound are set directly by the result handlers.
	/// </summary>
	private enum FeedStage
	{
		None,
		Date,
		TimeOfDay,
		MicrophoneInput,
		Location,
		Weather,
		Finding,
		Reveal,
		NothingFound
	}
	
	void Awake ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		PositionForDevice();
		
		// Until StartFeed runs, the back button, feed panels and popup stay hidden and the hider
		// stays active.
		backButton.gameObject.SetActive(false);
		feedViewHolder.gameObject.SetActive(false);
		feedViewHider.gameObject.SetActive(true);
		popupHolder.gameObject.SetActive(false);
		
		currentStage = FeedStage.None;
		screenActive = false; // used when in feed mode on the art reveal screen
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Support Android Back button
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
				Back_Btn();
		}
		
		// The microphone meter is polled every frame, but only during its stage.
		if(currentStage == FeedStage.MicrophoneInput)
		{
			CheckMicrophoneLevel();
		}
	}
		
	// Called on start and orientation change, to reposition elements for device
	void PositionForDevice()
	{
		Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * UtilityFunctions.backWidthFactor, Screen.height * UtilityFunctions.backHeightFactor, 0f));
		backButton.transform.position = new Vector3(screenPos.x, screenPos.y, backButton.transform.position.z);
	}
	
	#region Feed_Sequence
	
	/// <summary>
	/// Called when feed mode begins. Location and weather reads start here rather than in their own
	/// stages, which gives them time to arrive before CheckLocation and CheckWeather read the
	/// flags.
	/// </summary>
	public void StartFeed()
	{
		AudioController.Play("drone_loop_loud");
		screenActive = true;
		
		FeedInput.Instance().ResetFeed();
		
		dateFeedInfoHolder.gameObject.SetActive(false);
		timeFeedInfoHolder.gameObject.SetActive(false);
		microphoneFeedInfoHolder.gameObject.SetActive(false);
		locationFeedInfoHolder.gameObject.SetActive(false);
		weatherFeedInfoHolder.gameObject.SetActive(false);
		findingArtHolder.gameObject.SetActive(false);
		
		backButton.gameObject.SetActive(true);
		// The hider is made fully opaque so the first stage fades in from covered.
		feedViewHider.color = new Color(1f, 1f, 1f, 1f);
		feedViewHolder.gameObject.SetActive(true);
		
		currentStage = FeedStage.None;
		// The first NextFeed moves None to Date, or to the first stage that is enabled.
		Invoke("NextFeed", 1.0f);
		
		FeedInput.Instance().ReadLocationFeed();
		FeedInput.Instance().ReadWeatherFeed(this);
		
		// Show bonus popup early on, and then not again
		// Use this count so that on first load will not dispay
		if(DataModule.Instance().feedPopupCount < 2 || DebugSettings.feedPopups)
		{
			// SeenFeedPopup is called each time the popup shows, so it appears while that count is
			// below 2 or when the debug flag forces it.
			firstPopup = true;
			popupText.text = "Take Welnonix Ball to Welnonix Modern and unlock the bonus feature!";
			popupText.Commit();
			
			// Starts at local y -650, and RaisePopup moves it to -414 after one second.
			popupHolder.localPosition = new Vector3(popupHolder.localPosition.x, -650f, popupHolder.localPosition.z);
			popupHolder.gameObject.SetActive(true);
			Invoke("RaisePopup", 1f);
			
			DataModule.Instance().SeenFeedPopup();
		}
	}
	
	/// <summary>
	/// Can run in the middle of the sequence from back, or after Nothing found. CancelInvoke drops
	/// every pending timer on this component, and stopping the named fade-out keeps its completion
	/// from advancing a stage after the screen has gone.
	/// </summary>
	void HideScreen()
	{
		screenActive = false;
		backButton.gameObject.SetActive(false);
		feedViewHolder.gameObject.SetActive(false);
		popupHolder.gameObject.SetActive(false);
		CancelInvoke();
		iTween.StopByName("feed_view_fade_out");
		
		MenuScreenManager.Instance.ReturnFromFeedMode();
		
		// Ensure is stopped in case user presses back during a feed
		StopFeed();
		AudioController.Stop("drone_loop_loud");
		AudioController.Stop("date_loud");
		AudioController.Stop("time_loud");
		AudioController.Stop("microphone_input_loud");
		AudioController.Stop("geolocation_loud");
		AudioController.Stop("weather_loud");
	}
	
	private void StopFeed()
	{
		// Resetting to None also stops Update from polling the microphone.
		FeedInput.Instance().StopMicrophoneFeed();
		
		currentStage = FeedStage.None;
	}
	
	/// <summary>
	/// Hides every panel, then steps to the next stage. The skip checks run in enum order, so a run
	/// of disabled stages is passed one after another; with all five off, None goes straight to
	/// Finding.
	/// </summary>
	private void NextFeed()
	{
		// Hide last stage
		dateFeedInfoHolder.gameObject.SetActive(false);
		timeFeedInfoHolder.gameObject.SetActive(false);
		microphoneFeedInfoHolder.gameObject.SetActive(false);
		locationFeedInfoHolder.gameObject.SetActive(false);
		weatherFeedInfoHolder.gameObject.SetActive(false);
		findingArtHolder.gameObject.SetActive(false);
		
		// Leaving the microphone stage closes the microphone before the next stage is shown.
		if(currentStage == FeedStage.MicrophoneInput)
			FeedInput.Instance().StopMicrophoneFeed();
		
		// Go to next stage
		currentStage++;
		
		// Ignore if these settings are off
		if(currentStage == FeedStage.Date && !SettingsScreenManager.Instance.dateSettingOn)
			currentStage++;
		
		if(currentStage == FeedStage.TimeOfDay && !SettingsScreenManager.Instance.timeSettingOn)
			currentStage++;
		
		if(currentStage == FeedStage.MicrophoneInput && !SettingsScreenManager.Instance.microphoneSettingOn)
			currentStage++;

		if(currentStage == FeedStage.Location && !SettingsScreenManager.Instance.locationSettingOn)
			currentStage++;
		
		if(currentStage == FeedStage.Weather && !SettingsScreenManager.Instance.weatherSettingOn)
			currentStage++;
				
		ShowNextFeed();
	}
	
	/// <summary>
	/// Each stage plays its sound, fills its panel and shows it. Location and weather show a
	/// placeholder first and check their results two seconds later.
	/// </summary>
	private void ShowNextFeed()
	{
		// Fill next stage
		if(currentStage == FeedStage.Date)
		{
			AudioController.Play("date_loud");
			
			FeedInput.Instance().ReadDateFeed();
					
			dayOfWeekTextMesh.text = "" + FeedInput.feedWeekday;
			dayOfWeekTextMesh.Commit();
			monthTextMesh.text = UtilityFunctions.GetStringForMonth(FeedInput.feedMonth);
			monthTextMesh.Commit();
			// PadLeft keeps two digits, so day 7 shows as 07.
			dateTextMesh.text = FeedInput.feedDay.ToString().PadLeft(2,'0');
			dateTextMesh.Commit();
			
			dateFeedInfoHolder.gameObject.SetActive(true);
		}
		else if(currentStage == FeedStage.TimeOfDay)
		{
			AudioController.Play("time_loud");
			
			FeedInput.Instance().ReadTimeFeed();
			
			hourTextMesh.text = FeedInput.feedHour.ToString().PadLeft(2,'0');
			hourTextMesh.Commit();
			minuteTextMesh.text = FeedInput.feedMinute.ToString().PadLeft(2,'0');
			minuteTextMesh.Commit();
			
			timeFeedInfoHolder.gameObject.SetActive(true);
		}
		else if(currentStage == FeedStage.MicrophoneInput)
		{
			AudioController.Play("microphone_input_loud");
			
			FeedInput.Instance().StartMicrophoneFeed();
						
			microphoneFeedInfoHolder.gameObject.SetActive(true);
		}
		else if(currentStage == FeedStage.Location)
		{
			AudioController.Play("geolocation_loud");
			
			locationStatusTextMesh.text = "Locating";
			locationStatusTextMesh.Commit();
			
			Invoke("CheckLocation", 2f);
			
			locationFeedInfoHolder.gameObject.SetActive(true);
		}
		else if(currentStage == FeedStage.Weather)
		{
			AudioController.Play("weather_loud");
			
			weatherStatusTextMesh.text = "Sensing";
			weatherStatusTextMesh.Commit();
			
			weatherTemperatureTextMesh.text = "";
			weatherTemperatureTextMesh.Commit();
			
			Invoke("CheckWeather", 2f);
			
			weatherFeedInfoHolder.gameObject.SetActive(true);
		}
		else // finding
		{
			// Any stage past Weather lands here. Art selection starts, and the sequence then waits
			// for ArtworkFound or NoArtworkFound.
			findingArtTextMesh.text = "Selecting your artwork";
			findingArtTextMesh.Commit();
			findingArtHolder.gameObject.SetActive(true);
			
			DataModule.Instance().FindRelevantArtworks();
			DataModule.Instance().SelectRelevantArt(false);
		}
		
		FadeInFeedView();
		// Finding gets no timed fade-out, which halts the NextFeed loop. On the microphone stage
		// the fade-out starts 5 s after the fade-in begins; on other stages it starts after 2 s.
		if(currentStage != FeedStage.Finding)
			Invoke("FadeOutFeedView", (currentStage == FeedStage.MicrophoneInput ? feedShowDurationMic : feedShowDuration));
	}
	
	/// <summary>
	/// quick shows the result at once. Otherwise it waits feedShowDuration so the Finding panel
	/// stays on screen.
	/// </summary>
	public void ArtworkFound(bool quick)
	{
		if(quick)
			ShowArtworkFound();
		else
			Invoke("ShowArtworkFound", feedShowDuration);
	}
	
	void ShowArtworkFound()
	{
		AudioController.Stop("drone_loop_loud");
		
		backButton.gameObject.SetActive(false);
		feedViewHolder.gameObject.SetActive(false);
		feedViewHider.color = new Color(1f, 1f, 1f, 0f);
		
		// Reveal makes the fade-out completion reveal the artwork instead of advancing.
		currentStage = FeedStage.Reveal;
		FadeOutFeedView();
	}
	
	public void NoArtworkFound(bool quick)
	{
		if(quick)
			ShowNoArtworkFound();
		else
			Invoke("ShowNoArtworkFound", feedShowDuration);
	}
	
	void ShowNoArtworkFound()
	{
		AudioController.Stop("drone_loop_loud");
		
		// NothingFound makes the fade-out completion show the message and close the screen.
		currentStage = FeedStage.NothingFound;
		FadeOutFeedView();
	}
	
	void CheckMicrophoneLevel()
	{
		float newMicLevel = FeedInput.Instance().ReadMicrophoneFeed();
		
		micLevelBkrdSprite.color = new Color(1f, 1f, 1f, newMicLevel / 0.35f);
		micLevelLine1Sprite.color = new Color(1f, 1f, 1f, newMicLevel / 0.35f);
		micLevelLine2Sprite.color = new Color(1f, 1f, 1f, newMicLevel / 0.50f);
		micLevelLine3Sprite.color = new Color(1f, 1f, 1f, newMicLevel / 0.60f);
		micLevelLine4Sprite.color = new Color(1f, 1f, 1f, newMicLevel / 0.80f);
	}
	
	void CheckLocation()
	{
		// Only a failed lookup changes the text here.
		if(!FeedInput.haveLocation)
		{
			locationStatusTextMesh.text = "Not found";
			locationStatusTextMesh.Commit();
		}
	}
	
	void CheckWeather()
	{
		// Shows the weather text and the temperature in Celsius once the request started in
		// StartFeed has set haveWeather.
		if(!FeedInput.haveWeather)
		{
			weatherStatusTextMesh.text = "Not found";
			weatherStatusTextMesh.Commit();
		}
		else
		{
			weatherStatusTextMesh.text = FeedInput.feedWeatherCodeText;
			weatherStatusTextMesh.Commit();
			
			weatherTemperatureTextMesh.text = FeedInput.feedWeatherTemp + "°C";
			weatherTemperatureTextMesh.Commit();
		}
	}
	
	#endregion
	
	#region Feed_Animation
	
	/// <summary>
	/// Named tween that fades the hider from opaque to clear over one second, revealing the panel
	/// under it. It has no completion handler.
	/// </summary>
	void FadeInFeedView()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("name", "feed_view_fade_in");
		ht1.Add("from", 1f);
		ht1.Add("to", 0f);
		ht1.Add("time", 1f);
		ht1.Add("easetype", "easeInOutSine");
		ht1.Add("onupdate", "FadeFeedView");
		ht1.Add("onupdatetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, ht1);
		
	}
	
	void FadeFeedView(float value)
	{
		feedViewHider.color = new Color(1f, 1f, 1f, value);
	}
	
	/// <summary>
	/// Fades the hider back to opaque. Its completion drives the next step, so the sequence only
	/// advances when this tween finishes.
	/// </summary>
	void FadeOutFeedView()
	{		
		Hashtable ht1 = new Hashtable();
		ht1.Add("name", "feed_view_fade_out");
		ht1.Add("from", 0f);
		ht1.Add("to", 1f);
		ht1.Add("time", 1f);
		ht1.Add("easetype", "easeInOutSine");
		ht1.Add("onupdate", "FadeFeedView");
		ht1.Add("onupdatetarget", this.gameObject);
		ht1.Add("oncomplete", "FadeOutFeedViewComplete");
		ht1.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, ht1);
		
	}
	
	void FadeOutFeedViewComplete()
	{
		// NothingFound fades the panel back in with the message and closes the screen after two
		// seconds. Reveal hands over to the menu, and any other stage moves on.
		if(currentStage == FeedStage.NothingFound)
		{
			findingArtTextMesh.text = "Nothing found";
			findingArtTextMesh.Commit();
			FadeInFeedView();
			Invoke("HideScreen", feedShowDuration);
		}
		else if(currentStage == FeedStage.Reveal)
			MenuScreenManager.Instance.RevealArtwork();
		else
			NextFeed();
	}
	
	void RaisePopup()
	{
		// Raises the popup to local y -414 in 0.4 s. It stays there four seconds before LowerPopup
		// runs.
		Debug.Log("Raise popup " + firstPopup);
		
		Hashtable ht1 = new Hashtable();
		ht1.Add("y", -414);
		ht1.Add("time", 0.4f);
		ht1.Add("easetype", "easeInOutSine");
		ht1.Add("isLocal", true);
		ht1.Add("oncomplete", "RaisePopupComplete");
		ht1.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(popupHolder.gameObject, ht1);
	}
	
	void RaisePopupComplete()
	{
		Invoke("LowerPopup", 4f);
	}
	
	void LowerPopup()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("y", -650);
		ht1.Add("time", 0.4f);
		ht1.Add("easetype", "easeInOutSine");
		ht1.Add("isLocal", true);
		ht1.Add("oncomplete", "LowerPopupComplete");
		ht1.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(popupHolder.gameObject, ht1);
	}
	
	void LowerPopupComplete()
	{
		// The first lowering swaps in the second message and raises the popup again. The second
		// lowering hides the holder, and firstPopup is cleared either way.
		if(firstPopup)
		{
			// Show a second time
			popupText.text = "Find other artworks by shaking at different times or in new places...";
			popupText.Commit();
			
			Invoke("RaisePopup", 1f);
		}
		else
			popupHolder.gameObject.SetActive(false);
		
		firstPopup = false;
	}
	
	#endregion
	
	#region Button_Functions
	
	void Back_Btn ()
	{
		// Ignored while no feed is running.
		if(!screenActive)
			return;
		
		AudioController.Play("click_loud");
		
		HideScreen();
	}
	
	#endregion
}
