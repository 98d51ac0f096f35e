// One test a job of ../shared/JOBS.md, driven from the start through the example host's scene and commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens a GameSession in a using block, drives it through Do with commands in GameHost's
/// syntax, and checks log lines tagged #TEXT, #DATA, #ALERT and the like, or the state of scene
/// objects.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartUpLoadsTheLibraryFadesTheSplashAndRaisesTheHand()
	{
		using(GameSession game = new GameSession().Start()) {
			Assert.Contains("#DATA: library loaded, 10 artworks, 9 bonus questions", game.Log);
			Assert.Contains("#DATA: collection 0, bonus mode False", game.Log);
			// An alpha of 0 is the splash fully faded.
			Assert.Equal(0f, game.Screen<LoadingScreenManager>().bkrdSprite.color.a);
			MenuScreenManager menu = game.Screen<MenuScreenManager>();
			Assert.Equal(-240f, menu.handHolder.localPosition.y);
			Assert.True(menu.bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void ShakingTheBallFadesTheTriangleZoomsTheHandAndStartsTheFeed()
	{
		using(GameSession game = new GameSession().Start()) {
			game.Do("shake", "wait 2.1");
			MenuScreenManager menu = game.Screen<MenuScreenManager>();
			Assert.False(menu.pinkTriangle.gameObject.activeSelf);
			// Compared to three decimal places.
			Assert.Equal(2.05f, menu.handHolder.localScale.x, 3);
			Assert.True(game.Screen<FeedScreenManager>().screenActive);
		}
	}

	[Fact]
	public void TheFeedReadsEachStageInTurnWithLocationAndWeather()
	{
		using(GameSession game = new GameSession().Serve("113", "21", "5", "10", "London").Start()) {
			// A device that writes numbers with a decimal comma still asks for the weather at its position.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			game.Do("location 51.5079 -0.0994", "shake", "wait 24");
			string log = game.Log;
			// Each stage's first line must come after the one before; a missing line gives -1,
			// which fails 0 < date or breaks the chain, and the whole log is the failure message.
			int date = log.IndexOf("#TEXT: dayOfWeekTextMesh: " + DateTime.Now.DayOfWeek);
			int time = log.IndexOf("#TEXT: hourTextMesh: ");
			int location = log.IndexOf("#TEXT: locationStatusTextMesh: Locating");
			int weather = log.IndexOf("#TEXT: weatherStatusTextMesh: Sunny");
			Assert.True(0 < date && date < time && time < location && location < weather, log);
			Assert.Contains("#TEXT: weatherTemperatureTextMesh: 21°C", log);
			Assert.DoesNotContain("Not found", log);
			Assert.Contains("#TEXT: popupText: Take Welnonix Ball to Welnonix Modern", log);
			Assert.Contains("#TEXT: popupText: Find other artworks", log);
		}
	}

	[Fact]
	public void TheMatchingArtworkIsFoundRevealedAndKept()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Feeds("location", "weather");
			game.Do("location 51.5079 -0.0994");
			game.Divine();
			Assert.Contains("#TEXT: artistTextMesh: Clara Finch", game.Log);
			Assert.Contains("#TEXT: artTitleTextMesh: Bridge at Noon", game.Log);
			ArtworkScreenManager artwork = game.Screen<ArtworkScreenManager>();
			// x 0 is the artwork screen in view.
			Assert.Equal(0f, artwork.transform.localPosition.x);
			Assert.Equal(1f, artwork.artworkCanvas.renderer.material.color.a);
			Assert.Equal(1, DataModule.Instance().GetMyArtSize());
			// The find is kept: its image is saved under MyArtImages by artwork ID, and MyArt
			// holds exactly one entry file.
			Assert.True(File.Exists(Path.Combine(game.dataPath, "MyArtImages", "MB0005.bytes")));
			Assert.Single(Directory.GetFiles(Path.Combine(game.dataPath, "MyArt")));
		}
	}

	[Fact]
	public void WhyFlipsToTheReasonWithTheLocationFilledInAndBackFlipsToTheFront()
	{
		using(GameSession game = new GameSession().Serve("113", "21", "5", "10", "Lyon").Start()) {
			game.Feeds("location");
			game.Do("location 48.85 2.35");
			game.Divine();
			game.Do("press ArtworkScreenManager Why_Btn", "wait 4");
			Assert.Contains("#TEXT: tagTypeTextMesh: Your GPS location", game.Log);
			Assert.Contains("#TEXT: tagDescriptionTextMesh: You are in Lyon, a place as real as this map.", game.Log);
			Assert.Contains("#TEXT: artDateTextMesh: 1972", game.Log);
			Assert.Contains("#TEXT: welnonixDescriptionTextMesh: A hand-drawn map", game.Log);
			Assert.Contains("#TEXT: copyrightTextMesh: © Viktor Saar", game.Log);
			FlipTransition flip = game.Screen<ArtworkScreenManager>().artFlipTransition;
			// The pivot turns to 180 degrees on Why and back to 0 on Back, each compared to three
			// decimals.
			Assert.Equal(180f, flip.pivot.localEulerAngles.y, 3);
			game.Do("press InterpretationScreenManager Back_Btn", "wait 4");
			Assert.Equal(0f, flip.pivot.localEulerAngles.y, 3);
			Assert.True(Camera.main.gameObject.activeSelf);
			Assert.False(flip.myCamera.gameObject.activeSelf);
		}
	}

	[Fact]
	public void SharingHandsTheArtworkTextToFacebookAndTwitterAndLogsTheEvents()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Feeds("location");
			game.Do("location 48.85 2.35");
			game.Divine();
			game.Do("press ArtworkScreenManager Why_Btn", "wait 4", "press InterpretationScreenManager Facebook_Btn", "press InterpretationScreenManager Twitter_Btn");
			Assert.Contains("#FLURRY: event Facebook_Share BestTagType=Location, AccNo=MB0006", game.Log);
			Assert.Contains("description=I just shook Magic Welnonix Ball and it found me 'Map of Somewhere' by Viktor Saar.", game.Log);
			Assert.Contains("#FLURRY: event Twitter_Share BestTagType=Location, AccNo=MB0006", game.Log);
			Assert.Contains("#TWITTER: publishing message 'I shook #MagicWelnonixBall & it found me 'Map of Somewhere' by Viktor Saar.'", game.Log);
		}
	}

	[Fact]
	public void MyArtShowsTheCollectionAndWrapsRound()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Do("press MenuScreenManager MyArt_Btn");
			// Before any find, My Art is refused with the Not Yet alert.
			Assert.Contains("#ALERT: Not Yet!", game.Log);
			game.Feeds("location", "weather");
			game.Do("location 51.5079 -0.0994");
			game.Divine();
			// Two finds, each followed by Back, give a collection of two.
			game.Do("back", "wait 3");
			game.Divine();
			game.Do("back", "wait 3", "press MenuScreenManager MyArt_Btn", "wait 1");
			Assert.Contains("#TEXT: myArtTopTextMesh: Artwork 1/2 divined at:", game.Log);
			// The date line must match the first entry's own formatted date.
			Assert.Contains("#TEXT: myArtDateTextMesh: " + DataModule.Instance().GetMyArtAtIndex(0).MyArtDateTimeString(), game.Log);
			Material canvas = game.Screen<ArtworkScreenManager>().artworkCanvas.renderer.material;
			Texture first = canvas.mainTexture;
			game.Do("press ArtworkScreenManager NextArt_Btn", "wait 1");
			Assert.EndsWith("Artwork 2/2 divined at:", LastText(game, "myArtTopTextMesh"));
			// The image paged away from is freed; the one shown is not.
			Assert.True(first == null && canvas.mainTexture != null);
			game.Do("press ArtworkScreenManager NextArt_Btn", "wait 1");
			Assert.EndsWith("Artwork 1/2 divined at:", LastText(game, "myArtTopTextMesh"));
			game.Do("swipe right", "wait 1");
			Assert.EndsWith("Artwork 2/2 divined at:", LastText(game, "myArtTopTextMesh"));
			game.Do("back", "wait 1");
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
			// 1.5 × 640 = 960, the artwork screen's x after Back at the default 640-pixel width.
			Assert.Equal(1.5f * 640, game.Screen<ArtworkScreenManager>().transform.localPosition.x, 3);
		}
	}

	/// <summary>
	/// Returns the last line that starts with the tag, up to the next line end and trimmed of a
	/// trailing carriage return; the tag must be present and its line must end with a newline, or
	/// the lookup throws.
	/// </summary>
	internal static string LastText(GameSession game, string textMesh)
	{
		string log = game.Log;
		int at = log.LastIndexOf("#TEXT: " + textMesh + ": ");
		return log.Substring(at, log.IndexOf('\n', at) - at).TrimEnd();
	}

	[Fact]
	public void SettingsChangeWhatTheFeedReadsAndAllOffIsRefused()
	{
		using(GameSession game = new GameSession().Start()) {
			// All five feed toggles are flipped in turn, then Back is pressed.
			game.Do("press MenuScreenManager Settings_Btn", "wait 1",
				"toggle SettingsScreenManager timeToggle TimeToggle_Btn",
				"toggle SettingsScreenManager dateToggle DateToggle_Btn",
				"toggle SettingsScreenManager microphoneToggle MicrophoneToggle_Btn",
				"toggle SettingsScreenManager locationToggle LocationToggle_Btn",
				"toggle SettingsScreenManager weatherToggle WeatherToggle_Btn",
				"press SettingsScreenManager Back_Btn", "wait 1");
			Assert.Contains("#ALERT: That's just cheating!", game.Log);
			// The refused Back leaves the settings screen in place at y 0.
			Assert.Equal(0f, game.Screen<SettingsScreenManager>().transform.localPosition.y);
			// Turning the date back on leaves one stage on, so Back is accepted and the feed shows
			// only the date.
			game.Do("toggle SettingsScreenManager dateToggle DateToggle_Btn", "press SettingsScreenManager Back_Btn", "wait 1", "shake", "wait 8");
			// Only the log from the shake on is checked, so lines from before it don't count.
			string feed = game.Log.Substring(game.Log.IndexOf("#HOST: > shake"));
			Assert.Contains("#TEXT: dayOfWeekTextMesh: ", feed);
			Assert.DoesNotContain("#TEXT: hourTextMesh: ", feed);
			Assert.DoesNotContain("Locating", feed);
			Assert.DoesNotContain("Sensing", feed);
		}
	}

	[Fact]
	public void AboutSlidesInAndBackSlidesItOut()
	{
		using(GameSession game = new GameSession().Start()) {
			AboutScreenManager about = game.Screen<AboutScreenManager>();
			game.Do("press MenuScreenManager About_Btn", "wait 1");
			Assert.Equal(0f, about.transform.localPosition.x);
			Assert.False(game.Screen<MenuScreenManager>().contentHolder.gameObject.activeSelf);
			game.Do("press AboutScreenManager Back_Btn", "wait 1");
			// 1.7 × 640 = 1088, the about screen's x once slid out.
			Assert.Equal(1.7f * 640, about.transform.localPosition.x, 3);
			game.Do("press MenuScreenManager Settings_Btn", "wait 1");
			Assert.Equal(0f, game.Screen<SettingsScreenManager>().transform.localPosition.y);
		}
	}

	[Fact]
	public void TheBonusLeverNeedsTheGalleryThenStaysUnlocked()
	{
		using(GameSession game = new GameSession().Start()) {
			MenuScreenManager menu = game.Screen<MenuScreenManager>();
			game.Do("toggle MenuScreenManager bonusLeverButton BonusLever_Btn");
			// First pull, with no location fix yet.
			Assert.Contains("Calculating distance to Welnonix Modern.", game.Log);
			Assert.False(menu.bonusLeverButton.IsOn);
			// 51.6 lies about 0.092 degrees of latitude, some 10 km, north of the point used next,
			// at nearly the same longitude.
			game.Do("location 51.6 -0.0994", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn");
			Assert.Contains("You are 10 km from Welnonix Modern | Close", game.Log);
			Assert.Equal("#TEXT: bonusLevelTextMesh: Auto", JobTests.LastText(game, "bonusLevelTextMesh"));
			// From that point the lever stays on and the bonus mode is saved.
			game.Do("location 51.50790 -0.09935", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn");
			Assert.True(menu.bonusLeverButton.IsOn);
			Assert.Equal("#TEXT: bonusLevelTextMesh: Manual", JobTests.LastText(game, "bonusLevelTextMesh"));
			Assert.Contains("#FLURRY: event BonusActivation", game.Log);
			Assert.True(SaveModule.LoadBonusMode());
		}
	}

	[Fact]
	public void TheBonusQuizRevealsThePersonaPickedMost()
	{
		using(GameSession game = new GameSession().Start()) {
			game.Do("location 51.50790 -0.09935", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn", "shake", "wait 6");
			Assert.Contains("#ALERT: You have unlocked the bonus feature!", game.Log);
			// Slot 0 for every question.
			Answer(game, 0);
			game.Do("wait 8", "press ArtworkScreenManager Why_Btn", "wait 4");
			Assert.Contains("#TEXT: artTitleTextMesh: Speed of a Tram", game.Log);
			Assert.Contains("#TEXT: tagTypeTextMesh: YOU'RE A FUTURIST", game.Log);
		}
	}

	/// <summary>
	/// Answers each of the nine questions with the answer that stands for the persona in that slot.
	/// </summary>
	internal static void Answer(GameSession game, params int[] slots)
	{
		// Slots repeat in turn: with slots 0 and 1, the questions get 0, 1, 0, 1 and so on; the
		// button is found by its text, since a slot names an answer, not a button, and an answer
		// on no button gives index -1 and so "Answer0_Btn".
		BonusScreenManager bonus = game.Screen<BonusScreenManager>();
		for(int q = 0; q < 9; q++) {
			string answer = DataModule.Instance().GetBonusQuestion(q).answers[slots[q % slots.Length]];
			int button = Array.FindIndex(bonus.answerTextMeshes, t => t.text == answer);
			// 1.2 seconds between answers.
			game.Do("press BonusScreenManager Answer" + (button + 1) + "_Btn", "wait 1.2");
		}
	}

	[Fact]
	public void TheCollectionAndCountsSurviveARestart()
	{
		string dataPath;
		using(GameSession game = new GameSession().Serve().Start()) {
			dataPath = game.dataPath;
			game.Feeds("location");
			game.Do("location 51.50790 -0.09935", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn");
			game.Divine();
			game.Do("back", "wait 3");
			// The second session uses the same data path, so it reads what the first one saved.
			GameSession restarted = new GameSession(dataPath).Start();
			Assert.Contains("#DATA: collection 1, bonus mode True", restarted.Log);
			Assert.Equal("MB0005", DataModule.Instance().GetMyArtAtIndex(0).artID);
			Assert.Equal(1, DataModule.Instance().feedPopupCount);
			Assert.Equal(1, SaveModule.LoadRaterSignificantEvents());
			restarted.Do("press MenuScreenManager MyArt_Btn", "wait 1");
			Assert.Contains("#TEXT: myArtTopTextMesh: Artwork 1/1 divined at:", restarted.Log);
		}
	}

	[Fact]
	public void EnoughFindsRaiseTheRatePromptOnce()
	{
		// Serve without Start, so the rater count can be saved at 2 before the game first reads
		// it.
		using(GameSession game = new GameSession().Serve()) {
			Directory.CreateDirectory(game.dataPath);
			SaveModule.SaveRaterSignificantEvents(2);
			game.Start();
			game.Feeds("location");
			game.Do("location 51.50790 -0.09935");
			game.Divine();
			game.Do("back", "wait 3");
			// One more find raises the prompt.
			Assert.Contains("#REVIEW: Rate this App?", game.Log);
			game.Divine();
			game.Do("back", "wait 3");
			// Split gives two parts when the text appears exactly once, so the second find raises
			// no new prompt.
			Assert.Equal(2, game.Log.Split("#REVIEW: Rate this App?").Length);
		}
	}

	[Fact]
	public void TheAndroidBackKeyActsAsEachScreensBack()
	{
		using(GameSession game = new GameSession().Start()) {
			game.Do("press MenuScreenManager About_Btn", "wait 1", "back", "wait 1");
			// The back key moves the about screen out to the same 1088 as its Back button does.
			Assert.Equal(1.7f * 640, game.Screen<AboutScreenManager>().transform.localPosition.x, 3);
			game.Do("shake", "wait 4", "back", "wait 2");
			Assert.False(game.Screen<FeedScreenManager>().screenActive);
			Assert.Contains("Return from feed mode complete", game.Log);
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
			// Back while the date stage fades out: the hidden feed goes no further.
			game.Do("shake", "wait 5", "back", "wait 40");
			Assert.DoesNotContain("#DATA: chose", game.Log);
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void TheArtIsScaledToTheCameraWidth()
	{
		// finally puts back 640 by 960, the size the other tests expect.
		try {
			Screen.width = 960;
			Screen.height = 1440;
			using(GameSession game = new GameSession().Start()) {
				// 960 / 640 = 1.5; at 1920 the ratio would be 3, and the expected 2 is the
				// maxScale that GameHost.Build gives the DeviceSizer.
				Assert.Equal(1.5f, game.Screen<MenuScreenManager>().contentHolder.localScale.x, 3);
			}
			Screen.width = 1920;
			Screen.height = 2880;
			using(GameSession game = new GameSession().Start()) {
				Assert.Equal(2f, game.Screen<MenuScreenManager>().contentHolder.localScale.x, 3);
			}
		}
		finally {
			Screen.width = 640;
			Screen.height = 960;
		}
	}
}
