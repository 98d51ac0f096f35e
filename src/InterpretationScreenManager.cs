/*
 * Fills and lays out a scrolling detail screen for one found artwork, then handles back and share
 * input while it is showing. SetupForArtwork stores the artwork, picks bonus or tag content, and
 * stacks the text blocks vertically by measuring each committed text mesh, then sizes the scroll
 * range from the summed heights. The screenActive flag gates every button handler. Start and
 * HideScreen clear it, and only TransitionComplete sets it, so input is ignored until that method
 * is called. The share handlers read myArtwork, so SetupForArtwork must run before either share
 * button is pressed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InterpretationScreenManager : MonoBehaviour
{
	public static InterpretationScreenManager Instance;
	
	public Transform backButton;
	
	public Transform facebookButton;
	public Transform twitterButton;
	public FlipTransition artFlipTransition;

	public Transform chosenTopImage;
	public tk2dTiledSprite chosenMiddleImage;
	public Transform chosenBottomImage;

	public FeedIconStaticView feedIconStaticView;
	public tk2dTextMesh tagTypeTextMesh;
	public tk2dTextMesh tagDescriptionTextMesh;

	public tk2dSprite bonusIconSprite;

	public tk2dSlicedSprite artDetailsBox;
	public tk2dTextMesh artTitleTextMesh;
	public tk2dTextMesh artistTextMesh;
	public tk2dTextMesh artDateTextMesh;

	public Transform paperRipImage;
	public tk2dTiledSprite paperBkrdImage;
	public tk2dTextMesh welnonixDescriptionTextMesh;
	public tk2dTextMesh copyrightTextMesh;

	public tk2dUIScrollableArea scrollableArea;
	public Transform scrollBarThumbPos;

	private Artwork myArtwork;
	/// <summary>
	/// True only from TransitionComplete until the next HideScreen; the back, Facebook and Twitter
	/// handlers return early while it is false.
	/// </summary>
	private bool screenActive;
	
	
	
    private void Awake()
    {
		Instance = this;
    }
	
	private void Start()
	{
		PositionForDevice();		
		screenActive = false;
	}
	
	private void Update()
	{
		// On Android the hardware back key arrives as KeyCode.Escape, so it is routed to the same
		// handler as the on-screen back button.
		if (Application.platform == RuntimePlatform.Android) 
		{
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Back_Btn();
            }
		}
	}
	
	/// <summary>
	/// Anchors widgets to the current screen size. The back button and top image take their height
	/// by converting a screen-space fraction into world space, and their x is then reset in local
	/// space to a fraction of the camera's world width, so layout follows the aspect ratio.
	/// </summary>
	private void PositionForDevice()
	{
		Vector3 newBackButtonPos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height*UtilityFunctions.backHeightFactor, 0));
		backButton.position = new Vector3(newBackButtonPos.x, newBackButtonPos.y, backButton.position.z);
		backButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth()*(-0.5f + UtilityFunctions.backWidthFactor), backButton.localPosition.y, backButton.localPosition.z);
		
		Vector3 newChosenTopImagePos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height*0.95f, 0));
		// Uses the back button's z rather than the image's own, putting both on the same depth
		// plane.
		chosenTopImage.position = new Vector3(newChosenTopImagePos.x, newChosenTopImagePos.y, backButton.position.z);
		chosenTopImage.localPosition = new Vector3(0, chosenTopImage.localPosition.y, chosenTopImage.localPosition.z);
		
		facebookButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth()*-0.21f, facebookButton.localPosition.y, facebookButton.localPosition.z);
		twitterButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth()*0.21f, twitterButton.localPosition.y, twitterButton.localPosition.z);
		
		// Keeps the scroll bar thumb 3 units inside the right edge of the camera's view.
		scrollBarThumbPos.transform.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth()*0.5f - 3, scrollBarThumbPos.transform.localPosition.y, scrollBarThumbPos.transform.localPosition.z);
	}
	
	public void SetupForArtwork(Artwork artwork, bool bonusMode)
	{
		myArtwork = artwork;
		
		// Base scroll length for the fixed content; measured text heights are added to it further
		// down.
		float totalYScroll = 650;
        // Reset on every call because the Conceptualist branch shrinks it to 32, which would
        // otherwise carry over to later artworks.
        tagTypeTextMesh.scale = new Vector3(36, 36, 36);
		
		// Bonus mode swaps the feed icon for a bonus icon and shows the artwork's description
		// under a "YOU'RE A ..." heading. If foundBonusResult matches none of the four cases, the
		// sprite keeps whatever it last showed.
		if (bonusMode)
		{
			feedIconStaticView.gameObject.SetActive(false);
			bonusIconSprite.gameObject.SetActive(true);
			
            if (artwork.foundBonusResult == BonusResult.Conceptualist)
            {
                bonusIconSprite.SetSprite("C_icon");
                tagTypeTextMesh.scale = new Vector3(32, 32, 32);
            }
			else if (artwork.foundBonusResult == BonusResult.Futurist)
				bonusIconSprite.SetSprite("F_icon");
            else if (artwork.foundBonusResult == BonusResult.Minimalist)
                bonusIconSprite.SetSprite("M_icon");
			else if (artwork.foundBonusResult == BonusResult.Surrealist)
				bonusIconSprite.SetSprite("S_icon");
			
			tagTypeTextMesh.text = "YOU'RE A " + artwork.BonusResultTitle().ToUpper();
		    tagTypeTextMesh.Commit();
            
			tagDescriptionTextMesh.text = artwork.description;
            tagDescriptionTextMesh.Commit();
		}
		else
		{
			// This branch needs artwork.foundBestTag to be non-null.
			TagGroup tagGroup = Tag.GetGroupForTagType(artwork.foundBestTag.tagType);
			
			feedIconStaticView.gameObject.SetActive(true);
			feedIconStaticView.Setup(tagGroup, artwork.foundTime);
			bonusIconSprite.gameObject.SetActive(false);
			
			// A group outside these five leaves the previous heading text in place.
			if (tagGroup == TagGroup.Date)
				tagTypeTextMesh.text = "Day, month and date";
			else if (tagGroup == TagGroup.Location)
				tagTypeTextMesh.text = "Your GPS location";
			else if (tagGroup == TagGroup.MicrophoneInput)
				tagTypeTextMesh.text = "Ambient noise";
			else if (tagGroup == TagGroup.TimeOfDay)
				tagTypeTextMesh.text = "Time of day";
			else if (tagGroup == TagGroup.Weather)
				tagTypeTextMesh.text = "Weather and temperature";
			
            tagTypeTextMesh.Commit();
			
            tagDescriptionTextMesh.text = artwork.foundBestTag.GetRightDescription();
            tagDescriptionTextMesh.Commit();               
        }
		
		// The middle strip stretches to the measured description and the bottom cap sits just
		// below it; a 120-unit-tall description gives a 120-unit strip with the cap at y = -120.
		float tagHeight = tagDescriptionTextMesh.GetEstimatedMeshBoundsForString(tagDescriptionTextMesh.text).size.y;
		chosenMiddleImage.dimensions = new Vector2(chosenMiddleImage.dimensions.x, tagHeight);
		chosenBottomImage.transform.localPosition = new Vector3(chosenBottomImage.transform.localPosition.x, -tagHeight, chosenBottomImage.transform.localPosition.z);
		
		
		artistTextMesh.text = artwork.artist;
        artistTextMesh.Commit();                
		float artistTextHeight = artistTextMesh.GetEstimatedMeshBoundsForString(artistTextMesh.text).size.y;
		
		// Each detail line sits 10 units below the measured bottom of the one above; an artist
		// line at y = 0 with height 40 puts the title at y = -50.
		float titleTextPositionY = artistTextMesh.transform.localPosition.y - artistTextHeight - 10;
		artTitleTextMesh.transform.localPosition = new Vector3(artTitleTextMesh.transform.localPosition.x, titleTextPositionY, artTitleTextMesh.transform.localPosition.z);
		
		artTitleTextMesh.text = artwork.title;
        artTitleTextMesh.Commit();              
		float artTitleTextHeight = artTitleTextMesh.GetEstimatedMeshBoundsForString(artTitleTextMesh.text).size.y;
		
		float dateTextPositionY = artTitleTextMesh.transform.localPosition.y - artTitleTextHeight - 10;
		artDateTextMesh.transform.localPosition = new Vector3(artDateTextMesh.transform.localPosition.x, dateTextPositionY, artDateTextMesh.transform.localPosition.z);
		
		artDateTextMesh.text = artwork.dateRange;
        artDateTextMesh.Commit();                
		float artDateTextHeight = artDateTextMesh.GetEstimatedMeshBoundsForString(artDateTextMesh.text).size.y;
		
		// 65 units of padding plus the three measured heights. The share buttons are then placed
		// 75 units below the box's bottom, in world space.
		float artDetailBoxHeight = 65 + artistTextHeight + artTitleTextHeight + artDateTextHeight;
		artDetailsBox.dimensions = new Vector2(artDetailsBox.dimensions.x, artDetailBoxHeight);
		
		facebookButton.transform.position = new Vector3(facebookButton.transform.position.x, artDetailsBox.transform.position.y - artDetailBoxHeight - 75, facebookButton.transform.position.z);	
		twitterButton.transform.position = new Vector3(twitterButton.transform.position.x, facebookButton.transform.position.y, twitterButton.transform.position.z);	
		
		// The paper section appears only for non-bonus artwork with a description; in bonus mode
		// the description is already shown as the tag text.
		if (!bonusMode && artwork.description != null && artwork.description.Length != 0)
		{
			paperRipImage.gameObject.SetActive(true);
			paperRipImage.position = new Vector3(paperRipImage.transform.position.x, facebookButton.position.y-100, paperRipImage.transform.position.z);
			
			float welnonixDescriptionTextHeight = 0;
			if (artwork.description != null && artwork.description.Length > 0)
			{
				welnonixDescriptionTextMesh.gameObject.SetActive(true);
				welnonixDescriptionTextMesh.text = artwork.description;
		        welnonixDescriptionTextMesh.Commit();                
				welnonixDescriptionTextHeight = welnonixDescriptionTextMesh.GetEstimatedMeshBoundsForString(welnonixDescriptionTextMesh.text).size.y;
			}
			else
				welnonixDescriptionTextMesh.gameObject.SetActive(false);
			
			float copyrightTextPositionY = welnonixDescriptionTextMesh.transform.localPosition.y - welnonixDescriptionTextHeight - 20;
			copyrightTextMesh.transform.localPosition = new Vector3(copyrightTextMesh.transform.localPosition.x, copyrightTextPositionY, copyrightTextMesh.transform.localPosition.z);
			
			float copyrightTextHeight = 0;
			if (artwork.copyright != null && artwork.copyright.Length > 0)
			{
				copyrightTextMesh.gameObject.SetActive(true);
				copyrightTextMesh.text = artwork.copyright;
		        copyrightTextMesh.Commit();                
				copyrightTextHeight = copyrightTextMesh.GetEstimatedMeshBoundsForString(copyrightTextMesh.text).size.y;
			}
			else
				copyrightTextMesh.gameObject.SetActive(false);
			
			// Background height is the two text heights plus 1000; heights of 300 and 40 give
			// 1340.
			paperBkrdImage.dimensions = new Vector2(paperBkrdImage.dimensions.x, welnonixDescriptionTextHeight + copyrightTextHeight + 1000);
			
			// Adds 200 for the paper section's spacing plus both text heights.
			totalYScroll += 200 + welnonixDescriptionTextHeight + copyrightTextHeight;
		}
		else
			paperRipImage.gameObject.SetActive(false);        
			
		
		// tagdesctext.height + arttitletext.height + artistargetext.height + datetext.height
		totalYScroll += tagHeight + artTitleTextHeight + artistTextHeight + artDateTextHeight;
		
		// Scrolling runs from -220 up to the content length minus 850. With no paper section and
		// text heights totalling 300, the length is 950 and the maximum is 100.
		scrollableArea.ContentLength = totalYScroll;
		scrollableArea.minScrollVal = -220;
		scrollableArea.maxScrollVal = totalYScroll - 850;
	}
	
	/// <summary>
	/// Blocks input at once, pushes the share buttons to z = -1, and starts the flip back to the
	/// front.
	/// </summary>
	private void HideScreen()
	{
		screenActive = false;
		TransitionStarts();
		artFlipTransition.StartTransitionToFront();
	}
	
	private void TransitionStarts()
	{
		facebookButton.transform.localPosition = new Vector3(facebookButton.transform.localPosition.x, facebookButton.transform.localPosition.y, -1);
		twitterButton.transform.localPosition = new Vector3(twitterButton.transform.localPosition.x, twitterButton.transform.localPosition.y, -1);
	}
	
	/// <summary>
	/// Re-enables input and moves the share buttons back to z = 20.
	/// </summary>
	public void TransitionComplete()
	{
		screenActive = true;
		facebookButton.transform.localPosition = new Vector3(facebookButton.transform.localPosition.x, facebookButton.transform.localPosition.y, 20);
		twitterButton.transform.localPosition = new Vector3(twitterButton.transform.localPosition.x, twitterButton.transform.localPosition.y, 20);
	}
	
	private void Back_Btn()
	{
		if (!screenActive)
			return;
		
		AudioController.Play("rotate_loud");
		HideScreen();		
	}
	
	private void Facebook_Btn()
	{
		if (!screenActive)
			return;
		
		Debug.Log("Facebook button pressed");
		AudioController.Play("click_loud");
		
		Dictionary<string, string> args = new Dictionary<string, string>();
		// The analytics event records the best tag type for normal finds, or "BonusMode"
		// otherwise, plus the artwork ID under "AccNo".
		if (myArtwork.foundBonusResult == BonusResult.None) 
		    args.Add("BestTagType", string.Empty + myArtwork.foundBestTag.tagType);
		else
		    args.Add("BestTagType", "BonusMode");
		args.Add("AccNo", string.Empty + myArtwork.artID);
		FlurryCrossPlatform.Instance().LogEvent("Facebook_Share", false, args);

	    SocialPublisher.Instance().FacebookPublish(GetFacebookShareStringForArtwork(myArtwork));
	}
	
	private void Twitter_Btn()
	{
		if (!screenActive)
			return;
		
		Debug.Log("Twitter button pressed");
		AudioController.Play("click_loud");

		Dictionary<string, string> args = new Dictionary<string, string>();
		if (myArtwork.foundBonusResult == BonusResult.None) 
		    args.Add("BestTagType", string.Empty + myArtwork.foundBestTag.tagType);
		else
		    args.Add("BestTagType", "BonusMode");
		args.Add("AccNo", string.Empty + myArtwork.artID);
		FlurryCrossPlatform.Instance().LogEvent("Twitter_Share", false, args);

	    SocialPublisher.Instance().TwitterPublish(GetTwitterShareStringForArtwork(myArtwork));
	}
	
	/// <summary>
	/// For a bonus result the message names the bonus title instead of explaining the live data. It
	/// is static, so it can be called without this screen instance.
	/// </summary>
	public static string GetFacebookShareStringForArtwork(Artwork artwork)
	{
		string shakeMsg;
		
		if (artwork.foundBonusResult == BonusResult.None) 
		{
			shakeMsg = "I just shook Magic Welnonix Ball and it found me '" + artwork.title + "' by " + artwork.artist + ". It's a mobile app from Welnonix that uses live data like my location, the weather around me and how noisy it is to choose a piece of artwork.";
		}
		else
			shakeMsg = "I visited the Welnonix and had my Art Sign read by Magic Welnonix Ball. It thinks I am a " + artwork.BonusResultTitle() + " and presented me with '" + artwork.title + "' by " + artwork.artist + ". Download Magic Welnonix Ball on iPhone and Android!";
		
		return shakeMsg;
	}
	
	/// <summary>
	/// The bonus version leaves out the title and artist.
	/// </summary>
	public static string GetTwitterShareStringForArtwork(Artwork artwork)
	{
		string shakeMsg;
		
		if (artwork.foundBonusResult == BonusResult.None) 
		{
			shakeMsg = "I shook #MagicWelnonixBall & it found me '" + artwork.title + "' by " + artwork.artist + ".";
		}
		else
			shakeMsg = "I visited the Welnonix and shook #MagicWelnonixBall. I'm a " + artwork.BonusResultTitle() + ".";
		
		return shakeMsg;
	}
}
