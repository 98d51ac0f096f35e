/*
 * Runs a settings screen that slides in from below the camera view, lets the user toggle five feed
 * inputs and slides out on back. The public SettingOn flags hold the chosen state and mirror the
 * toggles. The screen works with MenuScreenManager: after sliding on it hides the menu content,
 * before sliding off it shows the content again, and after sliding off it re-enables menu input.
 * screenActive blocks every button handler while the screen is moving or hidden.
 */
using UnityEngine;
using System.Collections;

public class SettingsScreenManager : MonoBehaviour {
	public static SettingsScreenManager Instance;

	public Transform backButton;
	public tk2dUIToggleButton timeToggle;
	public tk2dUIToggleButton dateToggle;
	public tk2dUIToggleButton microphoneToggle;
	public tk2dUIToggleButton locationToggle;
	public tk2dUIToggleButton weatherToggle;
	public FeedIconStaticView feedIconStaticViewDate;
	public FeedIconStaticView feedIconStaticViewTime;
	public FeedIconStaticView feedIconStaticViewMicrophone;
	public FeedIconStaticView feedIconStaticViewLocation;
	public FeedIconStaticView feedIconStaticViewWeather;
	
	public bool timeSettingOn;
	public bool dateSettingOn;
	public bool microphoneSettingOn;
	public bool locationSettingOn;
	public bool weatherSettingOn;
	
	/// <summary>
	/// Set to 1.2 camera heights below the origin, so the screen is fully out of view; a world
	/// height of 10 gives -12.
	/// </summary>
	float offScreenPos;
	bool screenActive;
	
	void Awake() {
		//Store a static reference to this SettingsScreenManager instance
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		PositionForDevice();
		
		//Start with screen off (until we're ready to display it)
		offScreenPos = UtilityFunctions.GetCamWorldHeight() * -1.2f;
		this.transform.localPosition = new Vector3(0, offScreenPos, 0);
		
		screenActive = false;
				
		//Set default values
		timeSettingOn = true;
		dateSettingOn = true;
		microphoneSettingOn = true;
		locationSettingOn = true;
		weatherSettingOn = true;
		
		if (DebugSettings.quickSelect) {
			timeSettingOn = false;
			dateSettingOn = true;
			microphoneSettingOn = false;
			locationSettingOn = false;
			weatherSettingOn = false;
		}
		
		// Pushes the flags into the toggles so their visuals match from the start.
		timeToggle.IsOn = timeSettingOn;
		dateToggle.IsOn = dateSettingOn;
		microphoneToggle.IsOn = microphoneSettingOn;
		locationToggle.IsOn = locationSettingOn;
		weatherToggle.IsOn = weatherSettingOn;
	}
	
	// Update is called once per frame
	void Update() {
		//Handle Android BACK button
		if (Application.platform == RuntimePlatform.Android) {
			// Escape is Android's back key. It goes through Back_Btn, so the same guards apply.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Back_Btn();
			}
		}		
	}

	void PositionForDevice() {
		Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * UtilityFunctions.backWidthFactor, Screen.height * UtilityFunctions.backHeightFactor, 0));
		backButton.position = new Vector3(temp.x, temp.y, backButton.position.z);
		// Overrides local x to the back-button factor of camera width, measured from the left edge
		// of a centred view; a factor of 0.1 and a width of 10 give -4.
		backButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * (-0.5f + UtilityFunctions.backWidthFactor), backButton.localPosition.y, backButton.localPosition.z); 
	}
	
	/// <summary>
	/// Refreshes all five icons with the current time before the slide to y 0.
	/// </summary>
	public void ShowScreen() {
		feedIconStaticViewDate.Setup(TagGroup.Date, System.DateTime.Now);
		feedIconStaticViewTime.Setup(TagGroup.TimeOfDay, System.DateTime.Now);
		feedIconStaticViewMicrophone.Setup(TagGroup.MicrophoneInput, System.DateTime.Now);
		feedIconStaticViewLocation.Setup(TagGroup.Location, System.DateTime.Now);
		feedIconStaticViewWeather.Setup(TagGroup.Weather, System.DateTime.Now);
		
		Hashtable args = new Hashtable();
		args.Add("y", 0);
		args.Add("time", UtilityFunctions.screenSlideOnTime);	
		args.Add("isLocal", true);
		args.Add("easetype", "easeInOutSine");
		args.Add("oncomplete", "ShowScreenComplete");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(this.gameObject, args);
	}
	
	void ShowScreenComplete() {
		screenActive = true;
		MenuScreenManager.Instance.PostScreenOff();
	}
	
	void HideScreen() {
		// Input is disabled and the menu content shown before the slide, so the menu is visible
		// underneath while this screen moves away.
		screenActive = false;
		MenuScreenManager.Instance.PreScreenOn();

		Hashtable args = new Hashtable();
		args.Add("y", offScreenPos);
		args.Add("time", UtilityFunctions.screenSlideOffTime);	
		args.Add("isLocal", true);
		args.Add("easetype", "easeInOutSine");
		args.Add("oncomplete", "HideScreenComplete");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(this.gameObject, args);
	}
	
	void HideScreenComplete() {
		MenuScreenManager.Instance.MakeScreenActive(true);
	}
	
	//BUTTON CALLBACKS
	void Back_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		
		//Check that we have at least one setting on
		if (!dateSettingOn && !timeSettingOn && !microphoneSettingOn && !locationSettingOn && !weatherSettingOn) {
			EtceteraAndroid.showAlert("That's just cheating!", "Welnonix Ball needs something to go on. Please enable at least one feed.", "Ok");
			return;
		}
		
		HideScreen();
	}

	void TimeToggle_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		// Reads IsOn after the toggle has flipped itself. The flag changes only while the screen
		// is active.
		timeSettingOn = timeToggle.IsOn;
	}
	
	void DateToggle_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		dateSettingOn = dateToggle.IsOn;		
	}

	void LocationToggle_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		locationSettingOn = locationToggle.IsOn;	
	}
	
	void WeatherToggle_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		weatherSettingOn = weatherToggle.IsOn;
	}
	
	void MicrophoneToggle_Btn() {
		if (!screenActive) {
			return;
		}
		
		AudioController.Play("click_loud");
		microphoneSettingOn = microphoneToggle.IsOn;
	}
}
