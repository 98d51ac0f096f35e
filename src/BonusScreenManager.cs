/*
 * Runs a nine-question quiz behind animated curtains and turns the answers into one of four bonus
 * artworks (a debug setting can end it after any answer). ShowScreen moves the main camera's
 * parent over this screen, loads the first question and opens the curtains, and buttons only
 * respond once the top curtain has finished opening. Each answer press adds to a tally, fades the
 * text out, loads the next question and fades it back in, with canAnswer blocking presses during
 * those fades. After the last question the curtains close, and their completion handler picks the
 * artwork with the highest tally and hands it to the artwork screen.
 */
using UnityEngine;
using System.Collections;

public class BonusScreenManager : MonoBehaviour
{
	/// <summary>
	/// Curtain tween duration in seconds. The closed values are local positions (x for left and
	/// right, y for top), used both to snap the curtains shut and as tween targets when closing.
	/// </summary>
	public const float curtainTime = 1.1f;
	public const float leftCurtainClosed = 70f;
	public const float rightCurtainClosed = -50f;
	public const float topCurtainClosed = 275f;
	
	/// <summary>
	/// Points at the instance that last ran Awake, so other screens can reach it.
	/// </summary>
	public static BonusScreenManager Instance;
	
	public Transform backButton;
	public tk2dSprite leftCurtain;
	public tk2dSprite rightCurtain;
	public tk2dSprite topCurtain;
	
	public tk2dSlicedSprite questionTopBox;
	public tk2dSprite questionBottomBox;
	public tk2dTextMesh questionTextMesh;
	public tk2dTextMesh questionNumberTextMesh;
	public tk2dTextMesh[] answerTextMeshes;
		
	/// <summary>
	/// Camera parent position saved by ShowScreen and restored by HideScreen.
	/// </summary>
	private Vector3 oldMainCamPos;
	
	private int currentQuestion;
	/// <summary>
	/// Permutation of 0..3 for the current question: display slot i shows answer
	/// answerPositions[i], so a press can be credited to the answer's original index.
	/// </summary>
	private int[] answerPositions;
	/// <summary>
	/// Press count per original answer index; index i becomes bonus artwork i in CalculateResult.
	/// </summary>
	private int[] answerTally;
	
	/// <summary>
	/// canAnswer gates presses between questions and is false while the text fades. screenActive
	/// gates every button and is true only while the curtains are fully open.
	/// </summary>
	private bool canAnswer;
	private bool screenActive;
	
	void Awake ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		PositionForDevice();
		
		answerTally = new int[4];
		canAnswer = false; // set true after new question and faded in
		screenActive = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Support Android Back button
		if(Application.platform == RuntimePlatform.Android)
		{
			// Unity reports the Android back key as Escape, so this reuses the on-screen back
			// handler.
			if(Input.GetKeyDown(KeyCode.Escape))
				Back_Btn();
		}
	}
	
	// Called on start and orientation change, to reposition elements for device
	void PositionForDevice()
	{
		Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * UtilityFunctions.backWidthFactor, Screen.height * UtilityFunctions.backHeightFactor, 0f));
		// The x set here is then overridden in local space as camera world width times
		// (backWidthFactor - 0.5), which measures it from the camera centre. The y and z from the
		// world conversion stay.
		backButton.position = new Vector3(screenPos.x, screenPos.y, backButton.position.z);
		
		// Position back button layer relative to camera center
		backButton.localPosition = new Vector3(UtilityFunctions.GetCamWorldWidth() * (-0.5f + UtilityFunctions.backWidthFactor), // Cam width gets coerced to screen, so use this
			backButton.localPosition.y,
			backButton.localPosition.z);
		
		// Curtains start shut so the screen stays covered until ShowScreen opens them.
		ResetCurtains();
	}
	
	/// <summary>
	/// Entry point from other screens. The curtains are snapped shut before the camera arrives so
	/// the quiz is never seen half open, and the quiz is reset before the open tween so the first
	/// question is in place when revealed.
	/// </summary>
	public void ShowScreen()
	{
		ResetCurtains();
		
		Transform mainCamPar = Camera.main.transform.parent;
		Vector3 mainCamParPos = mainCamPar.position;
		// Saved before moving so HideScreen can put the camera back. Only x changes, so y and z
		// are kept.
		oldMainCamPos = mainCamParPos;
		mainCamParPos.x = transform.position.x;
		mainCamPar.position = mainCamParPos;
		
		ResetQuiz();
		OpenCurtains();
	}
	
	/// <summary>
	/// Returns the camera to where ShowScreen found it and hands control back to the menu.
	/// screenActive goes false first so the buttons stop responding.
	/// </summary>
	void HideScreen()
	{
		screenActive = false;
		
		// Hide by moving layers out of way instead of setting as inactive (i.e. backing into memory), due to creating asset duplicates
		Transform mainCamPar = Camera.main.transform.parent;
		mainCamPar.position = oldMainCamPos;
		
		MenuScreenManager.Instance.ZoomHandBack();
	}
	
	/// <summary>
	/// Tweens each curtain to its open local position over curtainTime. Only the top curtain
	/// carries the completion callback, which is enough because all three use the same time and
	/// easing.
	/// </summary>
	void OpenCurtains()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("x", -255);
		ht1.Add("time", curtainTime);
		ht1.Add("isLocal", true);
		ht1.Add("easetype", "easeInOutSine");
		iTween.MoveTo(leftCurtain.gameObject, ht1);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("x", 255);
		ht2.Add("time", curtainTime);
		ht2.Add("isLocal", true);
		ht2.Add("easetype", "easeInOutSine");
		iTween.MoveTo(rightCurtain.gameObject, ht2);
		
		Hashtable ht3 = new Hashtable();
		ht3.Add("y", 405);
		ht3.Add("time", curtainTime);
		ht3.Add("isLocal", true);
		ht3.Add("easetype", "easeInOutSine");
		ht3.Add("oncomplete", "CurtainsOpenComplete");
		ht3.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(topCurtain.gameObject, ht3);
	}
	
	void CurtainsOpenComplete()
	{
		// Buttons start working only here, after the opening animation, so presses made during the
		// tween are ignored.
		screenActive = true;
		
		EtceteraAndroid.showAlert("You have unlocked the bonus feature!", "Magic Welnonix Ball has some questions for you. Discover your true artistic persona with the Art Sign Quiz!", "Ok");
	}
	
	/// <summary>
	/// Mirror of OpenCurtains back to the closed constants; the top curtain's completion triggers
	/// scoring.
	/// </summary>
	void CloseCurtains()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("x", leftCurtainClosed);
		ht1.Add("time", curtainTime);
		ht1.Add("isLocal", true);
		ht1.Add("easetype", "easeInOutSine");
		iTween.MoveTo(leftCurtain.gameObject, ht1);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("x", rightCurtainClosed);
		ht2.Add("time", curtainTime);
		ht2.Add("isLocal", true);
		ht2.Add("easetype", "easeInOutSine");
		iTween.MoveTo(rightCurtain.gameObject, ht2);
		
		Hashtable ht3 = new Hashtable();
		ht3.Add("y", topCurtainClosed);
		ht3.Add("time", curtainTime);
		ht3.Add("isLocal", true);
		ht3.Add("easetype", "easeInOutSine");
		ht3.Add("oncomplete", "CurtainsCloseComplete");
		ht3.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(topCurtain.gameObject, ht3);
	}
	
	void CurtainsCloseComplete()
	{
		CalculateResult();
	}
	
	/// <summary>
	/// Snaps each curtain shut with no tween and keeps its other axes.
	/// </summary>
	void ResetCurtains()
	{
		leftCurtain.transform.localPosition = new Vector3(leftCurtainClosed,
			leftCurtain.transform.localPosition.y,
			leftCurtain.transform.localPosition.z);
		
		rightCurtain.transform.localPosition = new Vector3(rightCurtainClosed,
			rightCurtain.transform.localPosition.y,
			rightCurtain.transform.localPosition.z);
		
		topCurtain.transform.localPosition = new Vector3(topCurtain.transform.localPosition.x,
			topCurtainClosed,
			topCurtain.transform.localPosition.z);
	}
	
	/// <summary>
	/// Fades the alpha of all quiz text from 1 to 0 in half a second through FadeText. The next
	/// question is then loaded while the text is invisible.
	/// </summary>
	void FadeOutText()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("from", 1f);
		ht1.Add("to", 0f);
		ht1.Add("time", 0.5f);
		ht1.Add("easetype", "linear");
		ht1.Add("onupdate", "FadeText");
		ht1.Add("onupdatetarget", this.gameObject);
		ht1.Add("oncomplete", "FadeOutTextComplete");
		ht1.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, ht1);
	}
	
	/// <summary>
	/// Fades the text back in; only its completion turns answering back on.
	/// </summary>
	void FadeInText()
	{
		Hashtable ht1 = new Hashtable();
		ht1.Add("from", 0f);
		ht1.Add("to", 1f);
		ht1.Add("time", 0.5f);
		ht1.Add("easetype", "linear");
		ht1.Add("onupdate", "FadeText");
		ht1.Add("onupdatetarget", this.gameObject);
		ht1.Add("oncomplete", "FadeInTextComplete");
		ht1.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, ht1);
	}
	
	/// <summary>
	/// Called on each tween step. It replaces only alpha and keeps each mesh's own colour.
	/// </summary>
	void FadeText(float value)
	{
		questionTextMesh.color = new Color(questionTextMesh.color.r, questionTextMesh.color.g, questionTextMesh.color.b, value);
		questionNumberTextMesh.color = new Color(questionNumberTextMesh.color.r, questionNumberTextMesh.color.g, questionNumberTextMesh.color.b, value);
		foreach(tk2dTextMesh tm in answerTextMeshes)
			tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, value);
	}
	
	void FadeOutTextComplete()
	{
		NextQuestion();
	}
	
	void FadeInTextComplete()
	{
		// Part of FadeIn for when going from one question to another,  ignored on the very first question
		canAnswer = true;
	}
	
	/// <summary>
	/// Clears the tally so each visit scores from zero, then shows the first question.
	/// </summary>
	void ResetQuiz()
	{
		for(int i = 0; i < answerTally.Length; i++)
			answerTally[i] = 0;
		
		currentQuestion = 0;
		SetupQuestion();
	}
	
	void NextQuestion()
	{
		currentQuestion++;
		SetupQuestion();
	}
	
	/// <summary>
	/// Fills the question, the number label and the shuffled answers for currentQuestion from
	/// DataModule.
	/// </summary>
	void SetupQuestion()
	{
		BonusQuestion question = DataModule.Instance().GetBonusQuestion(currentQuestion);
		
		// Set text then commit to get height of textbox vertically
		questionTextMesh.text = question.question;
		questionTextMesh.Commit();
		// Commit must come first so that the mesh bounds reflect the new text.
		float qHeight = questionTextMesh.GetEstimatedMeshBoundsForString(questionTextMesh.text).size.y;
		Debug.Log("Question height:" + qHeight);
		
		// Adjust sprite
		questionTopBox.dimensions = new Vector2(questionTopBox.dimensions.x, 53f + qHeight);
		// The top box is resized to 53 plus the text height; for example, 40 units of text gives
		// 93. The bottom box then sits at -(93 - 1) = -92, overlapping the top box by one unit.
		questionBottomBox.transform.localPosition = new Vector3(questionBottomBox.transform.localPosition.x,
			-(questionTopBox.dimensions.y - 1f), // reduce by 1 because nudging for sprite errors
			questionBottomBox.transform.localPosition.z);
		
		// Numbering starts at one, so currentQuestion 0 reads QUESTION 1 OF 9.
		questionNumberTextMesh.text = "QUESTION " + (currentQuestion + 1) + " OF " + 9;
		questionNumberTextMesh.Commit();
		
		// A fresh shuffle for each question: {2,0,3,1} puts answer 2 in the first slot and answer
		// 0 in the second.
		answerPositions = UtilityFunctions.GetShuffledIntArrayOfSize(4);
		for(int i = 0; i < 4; i++)
		{
			answerTextMeshes[i].text = question.answers[answerPositions[i]];
			answerTextMeshes[i].Commit();
		}
		
		// If first question, fade in does not run first, so manual set inputs to enabled
		if(currentQuestion == 0)
			canAnswer = true;
		else
			FadeInText();
	}
	
	/// <summary>
	/// answerIndex is the display slot, from 0 to 3. canAnswer is cleared before any fade starts,
	/// so a double tap counts only once.
	/// </summary>
	void AnswerPressed(int answerIndex)
	{		
		if(!canAnswer)
			return;
		
		AudioController.Play("click_loud");
		canAnswer = false;
		
		// Credits the answer's original index, not the slot: with positions {2,0,3,1}, pressing
		// slot 0 increments answerTally[2].
		answerTally[answerPositions[answerIndex]]++;
		
		// If last question, close curtains
		if(DebugSettings.quickBonusQuestions || currentQuestion == 8)
		{
			// currentQuestion 8 is the ninth question. Clearing screenActive stops the back and
			// answer buttons while the curtains close.
			screenActive = false;
			CloseCurtains();
		}
		else
		{
			// On any question before the last, the fade-out completion moves on to the next one.
			FadeOutText();
		}
	}
	
	/// <summary>
	/// Strict greater-than keeps the lowest index on ties, so tallies {2,3,3,1} give index 1. All
	/// zeros give index 0.
	/// </summary>
	void CalculateResult()
	{
		// Quick tally of ints to see what val is highest index (is index of which art to reveal)
		int highestIndex = 0;
		for(int i = 0; i < answerTally.Length; i++)
		{
			Debug.Log("Answer tally " + i + ":" + answerTally[i]);
			
			if(answerTally[i] > answerTally[highestIndex])
				highestIndex = i;
		}
				
		// highestIndex runs from 0 to 3, one bonus artwork per answer index.
		Artwork art = DataModule.Instance().GetBonusArtwork(highestIndex);
		Debug.Log("Highest index is " + highestIndex);
		Debug.Log("Chosen art is " + art.GetMainInfoString());
		
		// Reveal artwork in screen
		ArtworkScreenManager.Instance.SetupForArtwork(art, false, false, true); // random artwork, so skip returnToBonus
		// Both calls hand over to other screens; screenActive is already false from the last
		// answer.
		MenuScreenManager.Instance.PrepareForReturnFromArtwork();
	}
	
	#region Button_Functions
	
	/// <summary>
	/// Back is ignored until the curtains have opened, and again after the last answer.
	/// </summary>
	void Back_Btn ()
	{
		if(!screenActive)
			return;
		
		AudioController.Play("click_loud");
		
		HideScreen();
	}
	
	/// <summary>
	/// Each answer button passes its display slot, and all four share the same screenActive gate.
	/// </summary>
	void Answer1_Btn ()
	{
		if(!screenActive)
			return;
		
		AnswerPressed(0);
	}
	
	void Answer2_Btn ()
	{
		if(!screenActive)
			return;
		
		AnswerPressed(1);
	}
	
	void Answer3_Btn ()
	{
		if(!screenActive)
			return;
		
		AnswerPressed(2);
	}
	
	void Answer4_Btn ()
	{
		if(!screenActive)
			return;
		
		AnswerPressed(3);
	}
	
	#endregion
	
}
