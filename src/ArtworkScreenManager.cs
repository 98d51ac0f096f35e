/*
 * Drives the full-screen artwork viewer. It loads an artwork image from the documents folder, a
 * bundled resource or a URL, fits it onto a canvas sized to the camera view, and then shows it in
 * one of three ways chosen by the flags passed to SetupForArtwork. A newly found artwork gets a
 * smoke-and-fade reveal, a bonus artwork gets curtains opened over it, and saved my-art items
 * slide the whole screen in and can be swiped through by index. During a my-art swipe,
 * LoadComplete parks the loaded texture until the outgoing slide sets readyToShowCanvasReady, and
 * Update then finishes the load. The gesture handlers share screenActive, canSwipe, fingerCount
 * and the zoom scale of artTransformationHolder to decide whether drags, swipes, pinches and taps
 * act, and orientation changes rotate the camera and resize the canvas and scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArtworkScreenManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so the last instance to awaken is the one other screens reach through this
	/// field.
	/// </summary>
	public static	ArtworkScreenManager Instance;
	/// <summary>
	/// Total time of a my-art swap. The slide out and the slide in each take half, so 0.75 gives
	/// 0.375 seconds apiece.
	/// </summary>
	public float myArtTransitionDuration = 0.75f;
	
	/// <summary>
	/// Shared by the grow tween, the canvas fade and both smoke tweens, so the whole reveal
	/// finishes at once.
	/// </summary>
	private const	float bigRevealTime = 3.0f;
	/// <summary>
	/// Thickness used for the foreground and background sprites of both scroll bars.
	/// </summary>
	private const	int scrollBarThickness = 6;
	/// <summary>
	/// Seconds after the reveal or curtain opening before the chosen box slides in and the GUI
	/// fades in.
	/// </summary>
	private const	float guiDelay = 2.0f;
	
	public GameObject		artworkCanvas;
	/// <summary>
	/// Carries the zoom (localScale x, clamped to 1..2 by pinching) and the swipe offset
	/// (localPosition x). A scale of exactly 1 means unzoomed, and that test gates swiping,
	/// dragging and scrolling.
	/// </summary>
	public Transform		artTransformationHolder;
	/// <summary>
	/// Scaled from 0.5 up to 1 during StartReveal.
	/// </summary>
	public Transform		revealArtworkGrower;
	public tk2dTiledSprite	blackBackground;
	public Transform		backButton;
	public Transform		whyButton;
	public FlipTransition	artFlipTransition;
	public Transform		feedIconHolder;
	public FeedIconStaticView	feedIconStaticView;
	
	public	Transform imageErrorHolder;
	public	Transform dacsUnavailableHolder;
	public	Transform dacsUnavailableButton;
	public	Transform myArtControlsHolder;
	public	Transform myArtNavButtonsHolder;
	public	tk2dTextMesh	myArtTopTextMesh;
	public	tk2dTextMesh	myArtDateTextMesh;
	
	public Transform	chosenBoxHolder;
	public tk2dTextMesh	artistTextMesh;
	public tk2dTextMesh	artTitleTextMesh;
	public tk2dSlicedSprite	chosenTextBoxSlicedSprite;
	public Transform	chosenWhyButton;
	
	public tk2dSprite smokeSprite;

	public tk2dSprite leftCurtain;
	public tk2dSprite rightCurtain;
	public tk2dSprite topCurtain;
	
	public IterativeFade guiFader;
	
	//------------
	
	private	bool		myArtMode;
	/// <summary>
	/// True while moving between my-art items. LoadComplete then defers the image and slides the
	/// canvas in instead of sliding the whole screen.
	/// </summary>
	private	bool		myArtTransitionMode;
	private	bool		bonusMode;
	/// <summary>
	/// X position one and a half camera widths to the right, where the screen rests while hidden.
	/// </summary>
	private float 		offScreenPos;
	/// <summary>
	/// Failures since the last successful load, reset on success and in HideScreen. Outside my-art
	/// mode the count picks how LoadComplete escalates.
	/// </summary>
	private int			failedLoads;

	private Artwork		myArtwork;

	/// <summary>
	/// Index into DataModule's my-art list. PrevArt and NextArt wrap it at both ends.
	/// </summary>
	private int			currentMyArtIndex;
	
	/// <summary>
	/// Cleared by a pinch and set again 0.5 s after a finger lifts. A successful load also sets it.
	/// </summary>
	private bool		canSwipe;
	/// <summary>
	/// Target y for the chosen box's slide-in, computed in SetupForArtwork from the text heights.
	/// </summary>
	private float		textBoxOnScreenY;
	
	/// <summary>
	/// Time of the last single tap, used to detect a second tap within 0.3 s.
	/// </summary>
	private System.DateTime tapTime;
	/// <summary>
	/// Whether the GUI fader is shown. The buttons ignore presses while this is false.
	/// </summary>
	private bool		guiToggleOn;

	/// <summary>
	/// Blocks taps and further alerts until the Android alert reports a button press.
	/// </summary>
	private	bool		showingAlert;
	
	/// <summary>
	/// Gates most input. It is false while the screen slides, during orientation turns and while a
	/// my-art swap loads.
	/// </summary>
	private	bool		screenActive;
	/// <summary>
	/// Set to 2 when a pinch changes scale and lowered on each finger up. While it is above zero,
	/// Update keeps the scroll view out of Unrestricted movement.
	/// </summary>
	private int			fingerCount;
	
	//-----
	
	public	UIPanel nguiScrollViewPanel;
	public	UIScrollView nguiScrollView;
	public	UISprite nguiContentSizeSprite;
	public	UIScrollBar nguiHorizontalScrollBar;
	public	UIScrollBar nguiVerticalScrollBar;
	
	public	UISprite nguiHorizontalScrollBarForeground;
	public	UISprite nguiHorizontalScrollBarBackground;
	public	UISprite nguiVerticalScrollBarForeground;
	public	UISprite nguiVerticalScrollBarBackground;

	public	BoxCollider scrollItemBoxCollider;
	
	//-----
	private	 DeviceOrientation currentOrientation;
	
	//------
	
	private bool		readyToShowCanvasReady;
	/// <summary>
	/// A non-null value means a load is parked. Once readyToShowCanvasReady is also set, Update
	/// calls LoadComplete again with the parked texture.
	/// </summary>
	private byte[]		readyToShowBytes;
	private Texture2D	readyToShowTexture;
	
	//------------------------------------------------------------------------------------------
	
	void	Awake() {
		Instance = this;
	}
	
	/// <summary>
	/// Starts in portrait and lays out the buttons, then parks the screen to the right until
	/// ShowScreen moves it to x = 0.
	/// </summary>
	void	Start() {
		currentOrientation = DeviceOrientation.Portrait;
		PositionForDevice();
		offScreenPos = UtilityFunctions.GetCamWorldWidth() * 1.5f;
		transform.localPosition = new Vector3(offScreenPos, 0.0f, transform.localPosition.z);
		failedLoads = 0;
		
		tapTime = System.DateTime.Now;
		guiToggleOn = true;
		
		smokeSprite.gameObject.SetActive(false);
		
		HideCurtains();
		
		// Android alert results arrive through this handler, which clears showingAlert.
		EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClickedEvent;
		
		ResetScrollView();
	}
	
	void Update() {
		if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Back_Btn();
            }
		}
		
		// The scale test uses exact equality. It holds because every reset writes exactly 1 and
		// the pinch clamp floors the scale at 1.0.
		if ( artTransformationHolder.localScale.x == 1.0f
			|| screenActive == false
			|| canSwipe == false
			|| fingerCount > 0)
		{
			nguiScrollView.movement = UIScrollView.Movement.Custom;
		} else {
			nguiScrollView.movement = UIScrollView.Movement.Unrestricted;
		}
		
		// Orientation is polled every frame, and TurnToOrientation returns at once when nothing
		// changed. Other readings, such as upside down or face up, leave the current orientation
		// as it is.
		if (screenActive) {
			if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
				TurnToOrientation(DeviceOrientation.LandscapeLeft);
			}
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
				TurnToOrientation(DeviceOrientation.LandscapeRight);
			}
			if (Input.deviceOrientation == DeviceOrientation.Portrait) {
				TurnToOrientation(DeviceOrientation.Portrait);
			}
		}
		
		// Finishes a parked my-art load once the outgoing slide is done. LoadComplete clears
		// readyToShowBytes, so this fires once per parked load.
		if (readyToShowBytes != null && readyToShowCanvasReady) {
			LoadComplete(readyToShowTexture, readyToShowBytes);
		}
	}
	
	/// <summary>
	/// Puts the back and why buttons at a fixed fraction of the screen height and insets them from
	/// the camera's edges, aligns the feed icon to the same height, and stretches the background
	/// over the camera view.
	/// </summary>
	private void PositionForDevice() {
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * UtilityFunctions.backHeightFactor, 0));
		
		backButton.position = new Vector3(pos.x, pos.y, backButton.position.z);
		// Position is set first to pick up the world y, then localPosition replaces x with an
		// offset from centre. For a width factor f, back sits at width*(f-0.5) and why mirrors it
		// at width*(0.5-f).
		backButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * (-0.5f + UtilityFunctions.backWidthFactor), backButton.localPosition.y, backButton.localPosition.z);
		
		Vector3 pos2 = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * UtilityFunctions.backHeightFactor, 0));
		
		whyButton.position = new Vector3(pos2.x, pos2.y, whyButton.position.z);
		whyButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * (0.5f - UtilityFunctions.backWidthFactor), whyButton.localPosition.y, whyButton.localPosition.z);
	
		Vector3 pos3 = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * UtilityFunctions.backHeightFactor, 0));
		feedIconHolder.transform.position = new Vector3(feedIconHolder.transform.position.x, pos3.y, feedIconHolder.transform.position.z);
		
		blackBackground.transform.localScale = new Vector3(UtilityFunctions.GetCamWorldWidth(), UtilityFunctions.GetCamWorldHeight(), 1.0f);
		
		SetScrollViewForOrientation();
	}
	
	/// <summary>
	/// Resets the view for an artwork and starts its image load. myArt selects the saved-art
	/// controls, myArtTransition marks a swap between saved items, and bonus hides the feed icon
	/// and later opens the curtains.
	/// </summary>
	public void SetupForArtwork(Artwork artwork, bool myArt, bool myArtTransition, bool bonus)
	{
		myArtMode = myArt;
		myArtTransitionMode = myArtTransition;
		bonusMode = bonus;
		
		myArtwork = artwork;
		
		// Outside a swap, the index restarts at 0 and the canvas hides until the image arrives.
		// During a swap the old canvas stays visible while it slides out.
		if (myArtTransition == false) {
			currentMyArtIndex = 0;
			artworkCanvas.gameObject.SetActive(false);
		}

		dacsUnavailableHolder.gameObject.SetActive(false);
		imageErrorHolder.gameObject.SetActive(false);
		
		artTransformationHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		ResetScrollView();
		
		if (bonusMode) {
			feedIconHolder.gameObject.SetActive(false);
		} else {
			feedIconHolder.gameObject.SetActive(true);
			TagGroup group = Tag.GetGroupForTagType(artwork.foundBestTag.tagType);
			
			feedIconStaticView.Setup(group, artwork.foundTime);
		}
		
		if (myArtMode) {
			chosenBoxHolder.gameObject.SetActive(false);
			myArtControlsHolder.gameObject.SetActive(true);
			
			// The index is shown 1-based, so index 0 in a list of 5 reads "Artwork 1/5".
			myArtTopTextMesh.text = "Artwork " + (currentMyArtIndex+1) + "/" + DataModule.Instance().GetMyArtSize() + " divined at:";
			myArtTopTextMesh.Commit();
			myArtDateTextMesh.text = artwork.MyArtDateTimeString();
			myArtDateTextMesh.Commit();
			
			// The prev/next buttons appear only when more than one artwork is saved.
			myArtNavButtonsHolder.gameObject.SetActive(DataModule.Instance().GetMyArtSize() > 1);
		} else {
			artistTextMesh.text = artwork.artist;
			artistTextMesh.Commit();

			// Stacks the title under the artist and the why button under the title, using
			// estimated text heights with gaps of 10 and 50.
			Vector3 artistSize = artistTextMesh.GetEstimatedMeshBoundsForString(artistTextMesh.text).size;
			float artistY = artistTextMesh.transform.localPosition.y - artistSize.y - 10.0f;
			artTitleTextMesh.transform.localPosition = new Vector3(0.0f, artistY, artTitleTextMesh.transform.localPosition.z);
		
			artTitleTextMesh.text = artwork.title;
			artTitleTextMesh.Commit();
			
			Vector3 titleSize = artTitleTextMesh.GetEstimatedMeshBoundsForString(artTitleTextMesh.text).size;
			float titleY = artTitleTextMesh.transform.localPosition.y - titleSize.y - 50.0f;
			chosenWhyButton.transform.localPosition = new Vector3(0.0f, titleY, chosenWhyButton.transform.localPosition.z);
			
			// The box grows with both text heights over a base of 143. An artist height of 40 and
			// a title height of 60 give 243.
			float boxHeight = 143.0f + artistSize.y + titleSize.y;
			chosenTextBoxSlicedSprite.dimensions = new Vector2(chosenTextBoxSlicedSprite.dimensions.x, boxHeight);
			
			// With text heights of 40 and 60 and a holder scale of 0.5, full = 447 * 0.5 = 223.5,
			// so the box settles 253.5 units above the bottom edge.
			float full = 347.0f + artistSize.y + titleSize.y;
			full *= chosenBoxHolder.transform.localScale.x;
			
			textBoxOnScreenY = UtilityFunctions.GetCamWorldHeight() * -0.5f + full + 30.0f;
			
			// The box starts 50 units below the bottom edge and stays there until
			// SlideInChosenBox.
			float boxStartY = UtilityFunctions.GetCamWorldHeight() * -0.5f - 50.0f;
			chosenBoxHolder.transform.localPosition = new Vector3(0.0f, boxStartY, chosenBoxHolder.transform.localPosition.z);

			chosenBoxHolder.gameObject.SetActive(true);
			myArtControlsHolder.gameObject.SetActive(false);
			// The GUI is forced out and guiToggleOn is cleared, so ShowGUI fades it in after the
			// reveal.
			guiFader.ForceToOut();
			guiFader.gameObject.SetActive(false);
			
			guiToggleOn = false;
		}

		// A saved artwork flagged dacsUnavailable loads no image and shows the placeholder
		// instead. During a swap screenActive is set here, because no slide-in callback will
		// follow.
		if (myArtMode && artwork.dacsUnavailable) {
			artworkCanvas.gameObject.SetActive(false);
			dacsUnavailableHolder.gameObject.SetActive(true);
			if (myArtTransitionMode == false) {
				ShowScreen();
			} else {
				screenActive = true;
			}
		} else {
			LoadImageForArtwork(artwork);
		}
	}
	
	/// <summary>
	/// Receives every load result, a texture or null, and routes it by mode. A deferred my-art load
	/// passes through twice: first to park, then from Update.
	/// </summary>
	private void LoadComplete(Texture2D tex, byte[] bytes) {
		// A debug setting forces failure at indexes 0, 5, 10 and so on.
		if (DebugSettings.imageLoadError && (currentMyArtIndex % 5) == 0) {
			tex = null;
		}
		
		// During a swap the new image must wait until SlideArtCanvasOutComplete has moved the
		// holder to the far side; showing it earlier would put it on the canvas mid-slide.
		if (myArtTransitionMode && readyToShowCanvasReady == false) {
			Debug.Log("Not ready - going to poll mode");
			readyToShowTexture = tex;
			// A failed load parks no bytes; an empty array still marks it parked for Update.
			readyToShowBytes = bytes ?? new byte[0];
			return;
		}
		
		// Clears the parked load so Update does not call back in.
		readyToShowBytes = null;
	    readyToShowTexture = null;
		
		if (tex != null) {
			Debug.Log("#LOADIMAGE: Art image load complete: (" + tex.width + "," + tex.height + ")");
			PutImageOnCanvas(tex);
			
			artworkCanvas.gameObject.SetActive(true);
			imageErrorHolder.gameObject.SetActive(false);
			
			failedLoads = 0;
			
			canSwipe = true;
			
			// A swap slides only the canvas in, my-art and bonus modes show the screen, and a
			// newly found artwork goes to the feed flow.
			if (myArtTransitionMode) {
				SlideArtCanvasIn();
			} else if (myArtMode) {
				ShowScreen();
			} else if (bonusMode) {
				ResetCurtains();
				ShowScreen();
			} else {
				// A newly found artwork starts fully transparent; StartReveal later fades it in
				// through FadeCanvas. The texture and bytes go to DataModule, and
				// FeedScreenManager is told an artwork was found.
				artworkCanvas.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				
				DataModule.Instance().ConfirmedChoice(myArtwork, tex, bytes);
				FeedScreenManager.Instance.ArtworkFound(false);
			}
		} else {
			// Outside my-art mode, failures escalate. The first and second ask DataModule for
			// another pick with false, the third with true, and from the fourth on the feed is
			// told no artwork was found.
			failedLoads++;
			Debug.Log("#LOADIMAGE: Art image load failed: " + failedLoads);
			if (myArtMode) {
				artworkCanvas.gameObject.SetActive(false);
				imageErrorHolder.gameObject.SetActive(true);
				ShowScreen();
			} else if (failedLoads > 3) {
				FeedScreenManager.Instance.NoArtworkFound(true);
			} else if (failedLoads == 3) {
				DataModule.Instance().SelectRelevantArt(true);
			} else {
				DataModule.Instance().SelectRelevantArt(false);
			}
		}
	}
	
	/// <summary>
	/// Puts the new texture on the canvas at full texture scale and resizes the canvas to fit it.
	/// </summary>
	private void PutImageOnCanvas(Texture2D tex) {
		// Every image's texture is made for the canvas at its load, so the one it replaces is freed.
		Destroy(artworkCanvas.renderer.material.mainTexture);
		artworkCanvas.renderer.material.mainTexture = tex;
		artworkCanvas.renderer.material.mainTextureScale = new Vector2(1.0f, 1.0f);
	    
		SetCanvasSize();
	}
	
	/// <summary>
	/// Fits the texture inside the camera view while keeping its aspect ratio. In landscape the
	/// ratio is inverted and the result is swapped, because the camera is turned 90 degrees while
	/// the canvas is not.
	/// </summary>
	private void SetCanvasSize() {
		float screenRatio = UtilityFunctions.GetScreenRatio();
		float canvasRatio = (float)artworkCanvas.renderer.material.mainTexture.width / (float)artworkCanvas.renderer.material.mainTexture.height;
		
		if (currentOrientation == DeviceOrientation.LandscapeLeft || currentOrientation == DeviceOrientation.LandscapeRight) {
			canvasRatio = (float)artworkCanvas.renderer.material.mainTexture.height / (float)artworkCanvas.renderer.material.mainTexture.width;
		}
		
		int width;
		int height;
		
		// If the screen ratio is larger, height fills and width follows. With a screen ratio of
		// 0.75, a camera height of 1024 and a 600x1200 image (ratio 0.5), height is 1024 and width
		// 512. Otherwise width fills.
		if (screenRatio > canvasRatio) {
			height = Mathf.RoundToInt(UtilityFunctions.GetCamWorldHeight());
			width = Mathf.RoundToInt(height * canvasRatio);
		} else {
			width = Mathf.RoundToInt(UtilityFunctions.GetCamWorldWidth());
			height = Mathf.RoundToInt(width / canvasRatio);
		}
		
		if (currentOrientation == DeviceOrientation.LandscapeLeft || currentOrientation == DeviceOrientation.LandscapeRight) {
			int oldHeight = height;
			height = width;
			width = oldHeight;
		}
		
		Vector3 scaleForCanvas = artworkCanvas.transform.localScale;
		// The scale is a tenth of the size on x and z; SlideArtCanvasOut multiplies scale x by 10
		// to get the canvas width back.
		scaleForCanvas.x = width / 10.0f;
		scaleForCanvas.z = height / 10.0f;
		artworkCanvas.transform.localScale = scaleForCanvas;
		
		// The NGUI content sprite takes the canvas size, so scroll limits follow the fitted image.
		nguiContentSizeSprite.SetDimensions(width, height);
		
	}
	
	/// <summary>
	/// Cancels a pending chosen-box slide so it cannot play while the screen flips to the
	/// interpretation.
	/// </summary>
	private void GoToInterpretation() {
		CancelInvoke("SlideInChosenBox");
		
		chosenBoxHolder.gameObject.SetActive(false);
		InterpretationScreenManager.Instance.SetupForArtwork(myArtwork, bonusMode);
		artFlipTransition.StartTransitionToBack();
	}
		
	//-----------------
	
	private void ResetScrollView() {
		// Records whether scrolling was on, then centres the content and clears momentum under
		// Custom movement. Unrestricted movement comes back after 0.1 s only if it had been on.
		bool storeAllowScroll = (nguiScrollView.movement == UIScrollView.Movement.Unrestricted);

		nguiScrollView.movement = UIScrollView.Movement.Custom;
		nguiScrollView.currentMomentum = Vector3.zero;
		nguiScrollView.ResetPosition();
		// A drag amount of 0.5 on both axes centres the content.
		nguiScrollView.SetDragAmount(0.5f, 0.5f, true);
		nguiScrollViewPanel.clipOffset = Vector2.zero;
		nguiScrollViewPanel.transform.localPosition = Vector3.zero;
		
		if (storeAllowScroll) {
			Invoke("AllowScroll", 0.1f);
		}
	}
	
	private void AllowScroll() {
		nguiScrollView.movement = UIScrollView.Movement.Unrestricted;
	}
	
	//-------
	
	private void PrevArt() {
		// Wraps from 0 to the last index. The canvas slides out to the right while the previous
		// item loads.
		currentMyArtIndex--;
		if (currentMyArtIndex < 0) {
			currentMyArtIndex = DataModule.Instance().GetMyArtSize() - 1;
		}
		
		SlideArtCanvasOut(true);
		ChangeMyArt();
	}
	
	private void NextArt() {
		// Wraps past the last index to 0. The canvas slides out to the left.
		currentMyArtIndex++;
		if (currentMyArtIndex >= DataModule.Instance().GetMyArtSize()) {
			currentMyArtIndex = 0;
		}
		
		SlideArtCanvasOut(false);
		ChangeMyArt();
	}
	
	/// <summary>
	/// Disables input and resets zoom and scroll, then loads the chosen item through
	/// SetupForArtwork in swap mode.
	/// </summary>
	private void ChangeMyArt() {
		UtilityFunctions.ClearLog();
		Debug.Log("Changing my art");
		screenActive = false;
		
		ResetScrollView();
		
		artTransformationHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		// Must be cleared before SetupForArtwork, because a resource load calls LoadComplete
		// before returning and has to see the canvas as not ready so it parks.
		readyToShowCanvasReady = false;
		
		Artwork artworkForMyArt = DataModule.Instance().GetMyArtAtIndex(currentMyArtIndex);
		SetupForArtwork(artworkForMyArt, true, true, false);
	}
	
	private void SlideArtCanvasOut(bool right) {
		Hashtable args = new Hashtable();
		// Targets one canvas width (scale x times 10) to the right or left of centre, over half
		// the transition time.
		args.Add("x", artworkCanvas.transform.localScale.x * 10.0f * (right ? 1 : -1));
		args.Add("time", myArtTransitionDuration * 0.5f);
		args.Add("isLocal", true);
		args.Add("easetype", "easeInSine");
		args.Add("oncomplete", "SlideArtCanvasOutComplete");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(artTransformationHolder.gameObject, args);
	}
	
	/// <summary>
	/// Jumps the holder one camera width to the opposite side, so an item leaving to the right is
	/// followed by one entering from the left.
	/// </summary>
	private void SlideArtCanvasOutComplete() {		
		Vector3 newPos = artTransformationHolder.transform.localPosition;
		if (newPos.x > 0) {
			newPos.x = -UtilityFunctions.GetCamWorldWidth();
		} else {
			newPos.x = UtilityFunctions.GetCamWorldWidth();
		}
		artTransformationHolder.transform.localPosition = newPos;
		
		// Lets Update finish any parked load, which then slides in from this side.
		readyToShowCanvasReady = true;
	}
	
	//--------------------
	
	private void SlideArtCanvasIn() {
		Hashtable args = new Hashtable();
		// Slides the holder back to x 0. Its completion reactivates the screen.
		args.Add("x", 0);
		args.Add("time", myArtTransitionDuration * 0.5f);
		args.Add("isLocal", true);
		args.Add("easetype", "easeOutSine");
		args.Add("oncomplete", "SlideArtCanvasInComplete");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(artTransformationHolder.gameObject, args);
	}
	
	private void SlideArtCanvasInComplete() {
		screenActive = true;
	}
	
	//------
	
	private void SlideInChosenBox() {
		// Activates the chosen box and slides it up to textBoxOnScreenY.
		chosenBoxHolder.gameObject.SetActive(true);
		
		Hashtable args = new Hashtable();
		args.Add("y", textBoxOnScreenY);
		args.Add("time", 0.5f);
		args.Add("isLocal", true);
		args.Add("easetype", "easeInOutSine");
		args.Add("oncomplete", "SlideInChosenBoxComplete");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(chosenBoxHolder.gameObject, args);
	}
	
	private void SlideInChosenBoxComplete() {
		
	}
	
	//------------------------
	
	public void ShowScreen() {
		// While shown, the scroll collider is 2000 by 2000; HideScreen narrows it to 500 wide.
		scrollItemBoxCollider.size = new Vector2(2000, 2000);
		
		// My-art slides the whole screen in and activates on completion. Bonus snaps into place
		// and opens the curtains. A newly found artwork snaps into place and starts the reveal.
		if (myArtMode) {
			Hashtable args = new Hashtable();
			args.Add("x", 0);
			args.Add("time", UtilityFunctions.screenSlideOnTime);
			args.Add("isLocal", true);
			args.Add("easetype", "easeInOutSine");
			args.Add("oncomplete", "ShowScreenComplete");
			args.Add("oncompletetarget", this.gameObject);
			iTween.MoveTo(this.gameObject, args);
		} else if (bonusMode) {
			transform.localPosition = new Vector3(0.0f, transform.localPosition.y, transform.localPosition.z);
			Transform centrePoint = Camera.main.transform.parent;
			centrePoint.position = new Vector3(0.0f, centrePoint.localPosition.y, centrePoint.localPosition.z);
			
			MenuScreenManager.Instance.PostScreenOff();
			
			OpenCurtains();
		} else {
			transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z);
			
			MenuScreenManager.Instance.PrepareForReturnFromArtwork();
			MenuScreenManager.Instance.PostScreenOff();
			
			StartReveal();
		}
	}
	
	/// <summary>
	/// Activates input only after the slide-in, once the menu has been told the screen is on.
	/// </summary>
	private void ShowScreenComplete() {
		MenuScreenManager.Instance.PostScreenOff();
		
		screenActive = true;
	}
	
	/// <summary>
	/// Disables input, resets zoom and scroll, tells the menu it is coming back, clears the failure
	/// count and slides the screen off to offScreenPos.
	/// </summary>
	private void HideScreen() {
		scrollItemBoxCollider.size = new Vector2(500, 2000);
		screenActive = false;
		
		artTransformationHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ResetScrollView();
		
		MenuScreenManager.Instance.PreScreenOn();
		
		failedLoads = 0;
		
		Hashtable args = new Hashtable();
		args.Add("x", offScreenPos);
		args.Add("time", UtilityFunctions.screenSlideOnTime);
		args.Add("isLocal", true);
		args.Add("easetype", "easeInOutSine");
		args.Add("oncomplete", "HideScreenComplete");
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, args);
		
		if (myArtMode == false) {
			MenuScreenManager.Instance.ReturnFromArtwork();
		}
	}
	
	/// <summary>
	/// Once off screen, recentres the holder that a drag or swap may have left offset, then hands
	/// control back to the menu.
	/// </summary>
	private void HideScreenComplete() {
		artTransformationHolder.transform.localPosition = new Vector3(0.0f, artTransformationHolder.transform.localPosition.y, artTransformationHolder.transform.localPosition.z);

		MenuScreenManager.Instance.MakeScreenActive(true);
	}
	
	/// <summary>
	/// Grows the reveal object from half size while the canvas alpha rises from 0 to 1 through
	/// FadeCanvas and the smoke plays, all over bigRevealTime. RevealComplete then schedules the
	/// chosen box and the GUI.
	/// </summary>
	private void StartReveal() {
		revealArtworkGrower.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		StartSmoke();
		
		Hashtable args = new Hashtable();
		args.Add("x", 1.0f);
		args.Add("y", 1.0f);
		args.Add("time", bigRevealTime);
		args.Add("easetype", "easeOutSine");
		iTween.ScaleTo(revealArtworkGrower.gameObject, args);
		
		Hashtable args2 = new Hashtable();
		args2.Add("from", 0.0f);
		args2.Add("to", 1.0f);
		args2.Add("time", bigRevealTime);
		args2.Add("easetype", "easeInSine");
		args2.Add("onupdate", "FadeCanvas");
		args2.Add("onupdatetarget", this.gameObject);
		args2.Add("oncomplete", "RevealComplete");
		args2.Add("oncompletetarget", this.gameObject);
		
		// iTween calls FadeCanvas each frame with the eased value between 0 and 1.
		iTween.ValueTo(this.gameObject, args2);
	}
	
	private void FadeCanvas(float value) {
		artworkCanvas.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, value);
	}
	
	/// <summary>
	/// The chosen box and the GUI both appear guiDelay seconds after the reveal, while input is
	/// active at once.
	/// </summary>
	private void RevealComplete() {
		Invoke("SlideInChosenBox", guiDelay);
		Invoke("ShowGUI", guiDelay);
		
		screenActive = true;
	}
	
	/// <summary>
	/// The smoke starts at half alpha and scale 6.6, expands to 10 as it fades to 0, and is then
	/// disabled by SmokeComplete.
	/// </summary>
	private void StartSmoke() {
		smokeSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		smokeSprite.transform.localScale = new Vector3(6.6f, 6.6f, 1.0f);
		smokeSprite.gameObject.SetActive(true);
		
		Hashtable args = new Hashtable();
		args.Add("x", 10.0f);
		args.Add("y", 10.0f);
		args.Add("time", bigRevealTime);
		args.Add("easetype", "easeOutSine");
		iTween.ScaleTo(smokeSprite.gameObject, args);
		
		Hashtable args2 = new Hashtable();
		args2.Add("from", 0.5f);
		args2.Add("to", 0.0f);
		args2.Add("time", bigRevealTime);
		args2.Add("easetype", "easeOutSine");
		args2.Add("onupdate", "FadeSmoke");
		args2.Add("onupdatetarget", this.gameObject);
		args2.Add("oncomplete", "SmokeComplete");
		args2.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, args2);
	}
	
	private void FadeSmoke(float value) {
		smokeSprite.color = new Color(1.0f, 1.0f, 1.0f, value);
	}
	
	private void SmokeComplete() {
		smokeSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Moves the left and right curtains to -350 and 350 and the top curtain up to 500 over 1.1 s.
	/// Only the top tween reports completion, which works because all three share the same time.
	/// </summary>
	private void OpenCurtains() {
		AudioController.Play("reveal_loud");
		
		const float curtainTime = 1.1f;
		
		Hashtable args = new Hashtable();
		args.Add("x", -350);
		args.Add("time", curtainTime);
		args.Add("isLocal", true);
		args.Add("easetype", "easeInOutSine");
		iTween.MoveTo(leftCurtain.gameObject, args);
		
		Hashtable args2 = new Hashtable();
		args2.Add("x", 350);
		args2.Add("time", curtainTime);
		args2.Add("isLocal", true);
		args2.Add("easetype", "easeInOutSine");
		iTween.MoveTo(rightCurtain.gameObject, args2);
		
		Hashtable args3 = new Hashtable();
		args3.Add("y", 500);
		args3.Add("time", curtainTime);
		args3.Add("isLocal", true);
		args3.Add("easetype", "easeInOutSine");
		args3.Add("oncomplete", "CurtainsOpenComplete");
		args3.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(topCurtain.gameObject, args3);
	}
	
	/// <summary>
	/// Deactivates the opened curtains, schedules the chosen box and GUI, and activates input.
	/// </summary>
	private void CurtainsOpenComplete() {
		HideCurtains();
		Invoke("SlideInChosenBox", guiDelay);
		Invoke("ShowGUI", guiDelay);
		
		screenActive = true;
	}
	
	/// <summary>
	/// Puts the curtains back in their closed spots before each bonus reveal, since opening leaves
	/// them moved and hiding only deactivates them.
	/// </summary>
	private void ResetCurtains() {
		leftCurtain.transform.localPosition = new Vector3(70.0f, leftCurtain.transform.localPosition.y, leftCurtain.transform.localPosition.z);
		rightCurtain.transform.localPosition = new Vector3(-50.0f, rightCurtain.transform.localPosition.y, rightCurtain.transform.localPosition.z);
		topCurtain.transform.localPosition = new Vector3(topCurtain.transform.localPosition.x, 275.0f, topCurtain.transform.localPosition.z);
	
		leftCurtain.gameObject.SetActive(true);
		rightCurtain.gameObject.SetActive(true);
		topCurtain.gameObject.SetActive(true);
	}
	
	private void HideCurtains() {
		leftCurtain.gameObject.SetActive(false);
		rightCurtain.gameObject.SetActive(false);
		topCurtain.gameObject.SetActive(false);
	}
	
	//---------
	
	private void LoadImageForArtwork(Artwork artwork) {
		// Uses a copy in the documents folder first, then a bundled resource for offline artworks,
		// then the remote URL. The file and URL paths finish later in a coroutine; the resource
		// path calls LoadComplete before returning.
		Debug.Log("Load image for artwork " + artwork.GetMainInfoString());
		if (UtilityFunctions.CheckDocsFileExists(artwork.DocsImagePath())) {
			string url = "file://" + UtilityFunctions.GetDocsPathForFileName(artwork.DocsImagePath());
			LoadWWWTexture(url);
		} else if (artwork.offline) {
			string url = artwork.ResourceImagePath();
			Debug.Log("#LoadImage: from resource '" + url + "'");
			
			TextAsset textAsset = Resources.Load(url, typeof(TextAsset)) as TextAsset; 
			// The texture is created at the artwork's stated size, and LoadImage resizes it to the
			// decoded image.
			Texture2D tex = new Texture2D(artwork.imageWidth, artwork.imageHeight, TextureFormat.RGB24, false);
			tex.LoadImage(textAsset.bytes);
			LoadComplete(tex, textAsset.bytes);
			// The asset is unloaded only after LoadComplete has run with its bytes.
			Resources.UnloadAsset(textAsset);
		} else {
			LoadWWWTexture(artwork.imageURL);
		}
	}
	
	private void LoadWWWTexture(string url) {
		Debug.Log("#LoadImage: WWW Image load url: '" + url + "'");
		WWW www = new WWW(url);
		StartCoroutine(LoadWWWTexture(www));	
	}
	
	/// <summary>
	/// Waits for the request to finish, then reports an empty body or any error as a null texture
	/// with null bytes, or else the decoded texture with its raw bytes. The request is disposed
	/// after LoadComplete returns.
	/// </summary>
	public IEnumerator LoadWWWTexture(WWW www) {
        // Wait for download to complete
        yield return StartCoroutine(WaitForWWWTexture(www));
	
		string errorToLog = www.error;
		byte[] bytes = www.bytes;
		int numBytes = bytes.Length;
		
		Debug.Log("#LoadImage: Loaded texture. Error is '" + errorToLog + "' num bytes: " + numBytes + " url:" + www.url);
		
		if (numBytes == 0) {
			LoadComplete(null, null);
		} else if (errorToLog != null && errorToLog.Length > 0) {
			LoadComplete(null, null);
		} else {
			Texture2D imageTexture = www.texture;
			LoadComplete(imageTexture, bytes);
		}
		
		www.Dispose();
        www = null;
    }
	
	public IEnumerator WaitForWWWTexture(WWW www)
	{
		yield return www;
	}
	
	//-------
	
	void	OnDrag(DragGesture gesture) 
	{
		// Drags move the canvas only for saved artworks at scale 1 in portrait, when the saved
		// list size is not 1. Touches in the top tenth of the screen are ignored.
		if (gesture.Position.y > Screen.height * 0.9f) {
			return;
		}
		
		if (screenActive == false) {
			return;
		}
		
		if (canSwipe == false) {
			return;
		}
		
		if (myArtMode == false) {
			return;
		}
		
		if (artTransformationHolder.transform.localScale.x != 1.0f) {
			return;
		}
		
		if (DataModule.Instance().GetMyArtSize() == 1) {
			return;
		}
		
		if (currentOrientation != DeviceOrientation.Portrait) {
			return;
		}
		
		Debug.Log("Gesture drag :" + gesture.DeltaMove);
			
		// Offsets add up over the drag; OnFingerUp tweens the holder back to x 0.
		Vector3 artPos = artTransformationHolder.localPosition;
		artPos.x += gesture.DeltaMove.x;
		artTransformationHolder.localPosition = artPos;
	}
	
	void	OnSwipe(SwipeGesture gesture) 
	{
		// Uses the same gates as OnDrag.
		if (gesture.Position.y > Screen.height * 0.9f) {
			return;
		}
		
		if (screenActive == false) {
			return;
		}
		
		if (canSwipe == false) {
			return;
		}
		
		if (myArtMode == false) {
			return;
		}
		
		if (artTransformationHolder.transform.localScale.x != 1.0f) {
			return;
		}
		
		if (DataModule.Instance().GetMyArtSize() == 1) {
			return;
		}
		
		if (currentOrientation != DeviceOrientation.Portrait) {
			return;
		}
		
		Debug.Log("Gesture move :" + gesture.Move.x);
		
		// Swipes under 90 units horizontally do nothing. A left swipe goes to the next item and a
		// right swipe to the previous one.
		if (Mathf.Abs(gesture.Move.x) < 90.0f) {
			return;
		}
		
		AudioController.Play("swipe_loud");
		
		if (gesture.Direction == FingerGestures.SwipeDirection.Left) {
			NextArt();
		} else if (gesture.Direction == FingerGestures.SwipeDirection.Right) {
			PrevArt();
		}
	}
	
	void	OnPinch(PinchGesture gesture) 
	{
		if (screenActive == false) {
			return;
		}
		
		// A pinch disables swiping until AllowSwipe runs after a finger lifts.
		canSwipe = false;
		
		if (gesture.Delta != 0.0f) {
			fingerCount = 2;
		}
		
		const float zoomMaxSpeed = 0.05f;
		
		float currentScale = artTransformationHolder.transform.localScale.x;
		// The scale eases toward its target. At current 1.0 with delta 4, desired is 1.2, the
		// eased value is 0.1*1.2 + 0.9*1.0 = 1.02, and the result is clamped to 1..2.
		float desiredScale = currentScale + gesture.Delta * zoomMaxSpeed;
		
		const float acceleration = 0.1f;
		float accelScale = desiredScale * acceleration + currentScale * (1.0f - acceleration);
		
		const float maxScale = 2.0f;
		const float minScale = 1.0f;
		
		accelScale = Mathf.Clamp(accelScale, minScale, maxScale);
		
		artTransformationHolder.transform.localScale = new Vector3(accelScale, accelScale, 1.0f);	
		
		// Zooming out into the range just above 1 (up to 1.2) recentres the scroll view.
		if (gesture.Delta < 0.0f && accelScale <= 1.2f && accelScale > 1.0f) {
			ResetScrollView();
		}
	}
	
	void	OnTap(TapGesture gesture)
	{
		// Taps in the top tenth or the bottom 15% of the screen are ignored.
		if (gesture.Position.y > Screen.height * 0.9f) {
			return;
		}
		
		if (gesture.Position.y < Screen.height * 0.15f) {
			return;
		}
		
		if (screenActive == false) {
			return;
		}
		
		if (showingAlert) {
			return;
		}
		
		// For an unavailable artwork, only a tap within 100 pixels of the link button acts, and
		// double-tap zoom is skipped.
		if (myArtwork.dacsUnavailable) {
			Vector2 dacsButtonScreenPos = Camera.main.WorldToScreenPoint(dacsUnavailableButton.transform.position);
			float dist = Vector2.Distance(gesture.Position, dacsButtonScreenPos);
			if (dist < 100.0f) {
				ArtLink_Btn();
			}
			
			return;
		}
		
		float tapThreshold = 0.30f;
		
		// A tap within 300 ms of the previous one is a double tap. It cancels the pending
		// ToggleGUI and switches zoom between 1 and 2. Setting tapTime far into the past makes a
		// third tap start fresh.
		double offset = (System.DateTime.Now.Subtract(tapTime)).TotalMilliseconds;
		tapTime = System.DateTime.Now;
		
		if (offset < tapThreshold * 1000.0f) {
			CancelInvoke("ToggleGUI");
			tapTime = new System.DateTime(100);
			
			if (DebugSettings.testOrientation) {
				TestRotate();
			} else {
				ResetScrollView();
				
				if (artTransformationHolder.transform.localScale.x > 1.0f) {
					artTransformationHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				} else {
					artTransformationHolder.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
				}
			}
		} else {
			if (currentOrientation == DeviceOrientation.Portrait) {
				// A single tap toggles the GUI only after 0.3 s, so a second tap can cancel it.
				// This happens only in portrait.
				Invoke("ToggleGUI", tapThreshold);
			}
		}
	}
	
	/// <summary>
	/// Tweens any drag offset back to x 0 in 0.1 s, lowers fingerCount and lets swipes resume after
	/// 0.5 s.
	/// </summary>
	void OnFingerUp(FingerUpEvent e) 
	{
		if (screenActive == false) {
			return;
		}
		
		Hashtable args = new Hashtable();
		args.Add("x", 0);
		args.Add("time", 0.1f);
		args.Add("isLocal", true);
		iTween.MoveTo(artTransformationHolder.gameObject, args);
			
		fingerCount--;
		Invoke("AllowSwipe", 0.5f);
	}
	
	//------
	
	private void AllowSwipe() {
		canSwipe = true;
	}
	
	/// <summary>
	/// Fades in only when the GUI is hidden, so a scheduled call does not restart a visible fade.
	/// </summary>
	private void ShowGUI() {
		if (guiToggleOn == false) {
			guiToggleOn = true;
			guiFader.gameObject.SetActive(true);
			guiFader.FadeIn();
		}
	}
	
	private void ToggleGUI() {
		AudioController.Play("click_loud");
		
		if (guiToggleOn) {
			guiToggleOn = false;
			guiFader.FadeOut();
		} else {
			guiToggleOn = true;
			guiFader.gameObject.SetActive(true);
			guiFader.FadeIn();
		}
	}

	/// <summary>
	/// Buttons do nothing while input is inactive or the GUI is hidden. The Android back key also
	/// routes here from Update.
	/// </summary>
	private void Back_Btn() {
		if (screenActive == false) {
			return;
		}
		
		if (guiToggleOn == false) {
			return;
		}
		
		AudioController.Play("click_loud");
		HideScreen();
	}
	
	private void Why_Btn() {
		if (screenActive == false) {
			return;
		}
		
		if (guiToggleOn == false) {
			return;
		}
		
		AudioController.Play("rotate_loud");
		GoToInterpretation();
	}
	
	private void PrevArt_Btn() {
		if (screenActive == false) {
			return;
		}
		
		if (guiToggleOn == false) {
			return;
		}
		
		AudioController.Play("click_loud");
		PrevArt();
	}
	
	private void NextArt_Btn() {
		if (screenActive == false) {
			return;
		}
		
		if (guiToggleOn == false) {
			return;
		}

		AudioController.Play("click_loud");
		NextArt();
	}
	
	/// <summary>
	/// Shows a native two-button alert. Its answer comes back through AlertButtonClickedEvent.
	/// </summary>
	private void ArtLink_Btn() {
		if (showingAlert) {
			return;
		}
		
		AudioController.Play("click_loud");
		showingAlert = true;
		EtceteraAndroid.showAlert("Open Link?", "Exit the app and view this Artwork on Welnonix website?", "Yes", "No");
	}
	
	/// <summary>
	/// Any button clears showingAlert, but only the exact text "Yes" opens the artwork's URL.
	/// </summary>
	private void AlertButtonClickedEvent(string buttonText) {
		showingAlert = false;
		
		if (buttonText == "Yes") {
			ShowExternalArtwork();
		}
	}
	
	private void ShowExternalArtwork() {
		Application.OpenURL(myArtwork.imageURL);
	}
	
	//-----
	
	private void TestRotate()
	{		
		// A debug cycle run by a double tap: portrait, then landscape left, upside down, landscape
		// right and back to portrait.
		Debug.Log("TestRotate from " + currentOrientation);
		
		if (currentOrientation == DeviceOrientation.Portrait) {
			TurnToOrientation(DeviceOrientation.LandscapeLeft);
		} else if (currentOrientation == DeviceOrientation.LandscapeLeft) {
			TurnToOrientation(DeviceOrientation.PortraitUpsideDown);
		} else if (currentOrientation == DeviceOrientation.PortraitUpsideDown) {
			TurnToOrientation(DeviceOrientation.LandscapeRight);
		} else if (currentOrientation == DeviceOrientation.LandscapeRight) {
			TurnToOrientation(DeviceOrientation.Portrait);
		} 
	}
	
	/// <summary>
	/// Repeated orientations are ignored. Otherwise it disables input, resets scroll, hides the GUI
	/// and rotates the camera; CameraRotateComplete turns input back on.
	/// </summary>
	void TurnToOrientation(DeviceOrientation orientation){
		if (currentOrientation == orientation) {
			return;
		}
		
		Debug.Log("TurnToOrientation " + orientation);
		Debug.Log("portrait: " + (int)DeviceOrientation.Portrait + " updown: " + (int)DeviceOrientation.PortraitUpsideDown);
		Debug.Log("left: " + (int)DeviceOrientation.LandscapeLeft + " right: " + (int)DeviceOrientation.LandscapeRight);
		
		screenActive = false;

		ResetScrollView();
		
		// Must be stored before SetScrollViewForOrientation and SetCanvasSize, which both read it.
		currentOrientation = orientation;
		
		SetScrollViewForOrientation();
		SetCanvasSize();
		
		// A 2000 by 2000 background covers the view at any rotation. CameraRotateComplete restores
		// the camera size only on return to portrait.
		blackBackground.transform.localScale = new Vector3(2000.0f, 2000.0f, 1.0f);
		
		if (guiToggleOn) {
			guiToggleOn = false;
			guiFader.FadeOut();
		}
		
		// Portrait is 0 degrees, upside down 180, landscape left 90 and landscape right 270 around
		// the camera's local z.
		if (orientation == DeviceOrientation.Portrait) {
			RotateCameraTo(0.0f);
		} else if (orientation == DeviceOrientation.PortraitUpsideDown) {
			RotateCameraTo(180.0f);
		} else if (orientation == DeviceOrientation.LandscapeLeft) {
			RotateCameraTo(90.0f);
		} else if (orientation == DeviceOrientation.LandscapeRight) {
			RotateCameraTo(270.0f);
		} 
	}
	
	private void RotateCameraTo(float to) {
		Debug.Log("Rotating camera to " + to);
		
		Hashtable args = new Hashtable();
		args.Add("z", to);
		args.Add("time", 0.5f);
		args.Add("easetype", "easeInOutSine");
		args.Add("isLocal", true);
		args.Add("oncomplete", "CameraRotateComplete");
		args.Add("oncompletetarget", this.gameObject);
		iTween.RotateTo(Camera.main.gameObject, args);
	}
	
	/// <summary>
	/// The GUI comes back only in portrait. In landscape it stays hidden, and taps cannot toggle it
	/// there because OnTap schedules ToggleGUI only in portrait.
	/// </summary>
	private void CameraRotateComplete() {
		Debug.Log("Camera rotate complete to " + currentOrientation);
		
		screenActive = true;
		
		if (currentOrientation == DeviceOrientation.Portrait) {
			blackBackground.transform.localScale = new Vector3(UtilityFunctions.GetCamWorldWidth(), UtilityFunctions.GetCamWorldHeight(), 1.0f);
			
			guiToggleOn = true;
			guiFader.FadeIn();
		}
	}
	
	/// <summary>
	/// Sizes the clip region and scroll bars to the camera view, swapping width and height in
	/// landscape because the camera is turned. Upside down uses the portrait sizes.
	/// </summary>
	private void SetScrollViewForOrientation() {
		if (currentOrientation == DeviceOrientation.Portrait || currentOrientation == DeviceOrientation.PortraitUpsideDown) {
			Vector4 clipRegion = nguiScrollViewPanel.baseClipRegion;
			clipRegion.z = UtilityFunctions.GetCamWorldWidth();
			clipRegion.w = UtilityFunctions.GetCamWorldHeight();
			nguiScrollViewPanel.baseClipRegion = clipRegion;
			
			// Scroll bars
			
			int horScrollWidth = Mathf.RoundToInt(UtilityFunctions.GetCamWorldWidth() * 0.965f);
			nguiHorizontalScrollBarForeground.SetDimensions(horScrollWidth, scrollBarThickness);
			nguiHorizontalScrollBarBackground.SetDimensions(horScrollWidth, scrollBarThickness);
			
			Vector3 horPos = nguiHorizontalScrollBar.transform.localPosition;
			horPos.x = horScrollWidth * -0.5f;
			// The horizontal bar sits 49.2% of the height below centre, and the vertical bar 48.8%
			// of the width to the right.
			horPos.y = UtilityFunctions.GetCamWorldHeight() * -0.492f;
			nguiHorizontalScrollBar.transform.localPosition = horPos;
			
			int vertScrollHeight = Mathf.RoundToInt(UtilityFunctions.GetCamWorldHeight() * 0.965f);
			nguiVerticalScrollBarForeground.SetDimensions(scrollBarThickness, vertScrollHeight);
			nguiVerticalScrollBarBackground.SetDimensions(scrollBarThickness, vertScrollHeight);
			
			Vector3 vertPos = nguiVerticalScrollBar.transform.localPosition;
			vertPos.x = UtilityFunctions.GetCamWorldWidth() * 0.488f;
			vertPos.y = 0.0f;
			nguiVerticalScrollBar.transform.localPosition = vertPos;	
		}
		
		if (currentOrientation == DeviceOrientation.LandscapeLeft || currentOrientation == DeviceOrientation.LandscapeRight) {
			Vector4 clipRegion = nguiScrollViewPanel.baseClipRegion;
			clipRegion.z = UtilityFunctions.GetCamWorldHeight();
			clipRegion.w = UtilityFunctions.GetCamWorldWidth();
			nguiScrollViewPanel.baseClipRegion = clipRegion;
			
			// Scroll bars
			
			int horScrollWidth = Mathf.RoundToInt(UtilityFunctions.GetCamWorldHeight() * 0.965f);
			nguiHorizontalScrollBarForeground.SetDimensions(horScrollWidth, scrollBarThickness);
			nguiHorizontalScrollBarBackground.SetDimensions(horScrollWidth, scrollBarThickness);
			
			Vector3 horPos = nguiHorizontalScrollBar.transform.localPosition;
			horPos.x = horScrollWidth * -0.5f;
			horPos.y = UtilityFunctions.GetCamWorldWidth() * -0.492f;
			nguiHorizontalScrollBar.transform.localPosition = horPos;
			
			int vertScrollHeight = Mathf.RoundToInt(UtilityFunctions.GetCamWorldWidth() * 0.965f);
			nguiVerticalScrollBarForeground.SetDimensions(scrollBarThickness, vertScrollHeight);
			nguiVerticalScrollBarBackground.SetDimensions(scrollBarThickness, vertScrollHeight);
			
			Vector3 vertPos = nguiVerticalScrollBar.transform.localPosition;
			vertPos.x = UtilityFunctions.GetCamWorldHeight() * 0.488f;
			vertPos.y = 0.0f;
			nguiVerticalScrollBar.transform.localPosition = vertPos;	
			
		}
	}
}
