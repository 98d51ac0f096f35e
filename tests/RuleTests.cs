// The rules that the jobs rest on: tag checks, the weather feed, XML paths, saves, the quiz tally, the
// choice of artwork and its failed loads, the collection's gestures, the feed, the lever and the shake.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Feed writes a static property of FeedInput by name through reflection, with null as the
	/// target, so it works only for static properties; a misspelt name makes GetProperty return
	/// null and the call throws.
	/// </summary>
	private static void Feed(string property, object value)
	{
		typeof(FeedInput).GetProperty(property).SetValue(null, value);
	}

	/// <summary>
	/// Valid builds a fresh Tag, sets its parameters, runs CheckAgainstFeedInput against whatever
	/// the static feed holds at that moment and returns isValid; the second parameter pair and
	/// alwaysRelevant default to off.
	/// </summary>
	private static bool Valid(TagType type, float value1, float scope1, float value2 = 0, float scope2 = 0, bool alwaysRelevant = false)
	{
		Tag tag = new Tag("In [LOCATION]", 1);
		tag.tagType = type;
		tag.param1Value = value1;
		tag.param1Scope = scope1;
		tag.param2Value = value2;
		tag.param2Scope = scope2;
		tag.alwaysRelevant = alwaysRelevant;
		tag.CheckAgainstFeedInput();
		return tag.isValid;
	}

	[Fact]
	public void TagsMatchTimeAndDateWindows()
	{
		// Each test starts its session in a using block, so Dispose runs even when an assertion
		// fails.
		using(GameSession game = new GameSession().Start()) {
			// Value 23 with scope 2 wraps past midnight: 21, 23, 0 and 1 lie within two hours of
			// 23, while 20 and 2 are three hours away on either side.
			foreach(int hour in new[] { 21, 23, 0, 1 }) {
				Feed("feedHour", hour);
				Assert.True(Valid(TagType.Hour, 23, 2), "hour " + hour);
			}
			foreach(int hour in new[] { 2, 20 }) {
				Feed("feedHour", hour);
				Assert.False(Valid(TagType.Hour, 23, 2), "hour " + hour);
			}
			// 14 is two hours from 12, beyond scope 1.
			Feed("feedHour", 14);
			Assert.False(Valid(TagType.Hour, 12, 1));

			Feed("feedDayOfYear", 100);
			Feed("feedYear", 2026);
			Assert.True(Valid(TagType.Date, 100, 0));
			Assert.False(Valid(TagType.Date, 101, 0));
			// A non-zero second pair adds a year check on top of the day of year, so a year one
			// higher fails even with the same day.
			Assert.True(Valid(TagType.Date, 100, 0, 2026, 0));
			Assert.False(Valid(TagType.Date, 100, 0, 2027, 0));

			Feed("feedMonth", 12);
			Assert.True(Valid(TagType.Month, 12, 0));
			Assert.False(Valid(TagType.Month, 11, 0));
			// Monday is 1 in DayOfWeek, where Sunday is 0, so a tag value of 1 matches and 2 does
			// not.
			Feed("feedWeekday", DayOfWeek.Monday);
			Assert.True(Valid(TagType.Weekday, 1, 0));
			Assert.False(Valid(TagType.Weekday, 2, 0));
		}
	}

	[Fact]
	public void TagsMatchLocationRadiusWeatherGroupAndAlwaysRelevant()
	{
		using(GameSession game = new GameSession().Start()) {
			Feed("haveLocation", true);
			// Latitude is the first parameter and longitude the second; a longitude gap of 0.01
			// degrees falls inside scope 1, and the gap of 0.02 fed next falls outside it.
			Feed("feedLocation", new LocationInfo { latitude = 51.5079f, longitude = -0.0894f });
			Assert.True(Valid(TagType.Location, 51.5079f, 1, -0.0994f));
			Feed("feedLocation", new LocationInfo { latitude = 51.5079f, longitude = -0.0794f });
			Assert.False(Valid(TagType.Location, 51.5079f, 1, -0.0994f));

			// An alwaysRelevant location tag ignores the coordinates and depends only on the
			// weather area text being non-empty.
			Feed("feedWeatherAreaText", "Lyon");
			Assert.True(Valid(TagType.Location, 0, 0, 0, 0, true));
			Feed("feedWeatherAreaText", string.Empty);
			Assert.False(Valid(TagType.Location, 0, 0, 0, 0, true));

			Feed("haveWeather", true);
			Feed("feedWeatherGroup", WeatherGroup.Rain);
			// The weather group is passed as its enum value cast to float, so tag and feed compare
			// numerically.
			Assert.True(Valid(TagType.WeatherCode, (float)WeatherGroup.Rain, 0));
			Assert.False(Valid(TagType.WeatherCode, (float)WeatherGroup.Sun, 0));
			// 33 lies within 30 plus or minus 5, but outside 20 plus or minus 5.
			Feed("feedWeatherTemp", 33);
			Assert.True(Valid(TagType.WeatherTemp, 30, 5));
			Assert.False(Valid(TagType.WeatherTemp, 20, 5));
		}
	}

	[Fact]
	public void TagsDoNotMatchWhenTheirSettingIsOffOrTheirFeedIsMissing()
	{
		using(GameSession game = new GameSession().Start()) {
			Feed("feedHour", 12);
			// Feeds names the feeds that are switched on, replacing the previous set; leaving out
			// "time" makes a matching hour tag fail.
			game.Feeds("date", "microphone", "location", "weather");
			Assert.False(Valid(TagType.Hour, 12, 1));
			game.Feeds("time");
			Feed("feedMonth", 12);
			Assert.False(Valid(TagType.Month, 12, 0));

			// With the feeds switched on but each have flag false, the tags still fail even though
			// the matching values are present.
			game.Feeds("microphone", "location", "weather");
			Feed("haveMicrophone", false);
			Feed("feedMicLevel", 1);
			Assert.False(Valid(TagType.MicrophoneLevel, 1, 0));
			Feed("haveLocation", false);
			Feed("feedWeatherAreaText", "Lyon");
			Assert.False(Valid(TagType.Location, 0, 0, 0, 0, true));
			Feed("haveWeather", false);
			Feed("feedWeatherGroup", WeatherGroup.Rain);
			Assert.False(Valid(TagType.WeatherCode, (float)WeatherGroup.Rain, 0));
		}
	}

	private static void ParseWeather(string xml)
	{
		// ParseWeatherXML is private and per instance, so it is invoked through reflection on the
		// FeedInput singleton; any exception it throws arrives wrapped in
		// TargetInvocationException.
		typeof(FeedInput).GetMethod("ParseWeatherXML", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(FeedInput.Instance(), new object[] { xml });
	}

	private static string Weather(int code, int wind, int visibility, bool withTemperature = true)
	{
		// Builds a minimal response with an optional temperature, the code, a description, wind in
		// miles per hour, visibility and the region Lyon.
		return "<data><current_condition>" + (withTemperature ? "<temp_C>12</temp_C>" : "") + "<weatherCode>" + code + "</weatherCode>"
			+ "<weatherDesc>Service text</weatherDesc><windspeedMiles>" + wind + "</windspeedMiles><visibility>" + visibility + "</visibility>"
			+ "</current_condition><nearest_area><region>Lyon</region></nearest_area></data>";
	}

	[Fact]
	public void TheWeatherFeedMapsCodesToGroupsAndFallsBackOnWindAndClearNights()
	{
		using(GameSession game = new GameSession().Start()) {
			Feed("feedHour", 12);
			// Code 296 maps to the Rain group, and the code text comes from the mapping rather
			// than the service's own description.
			ParseWeather(Weather(296, 40, 10));
			Assert.True(FeedInput.haveWeather);
			Assert.Equal(WeatherGroup.Rain, FeedInput.feedWeatherGroup);
			Assert.Equal("Rain", FeedInput.feedWeatherCodeText);
			Assert.Equal("Lyon", FeedInput.feedWeatherAreaText);

			// An unmapped code falls back on the wind: at 30 it counts as Wind, while at 5 it
			// becomes ClearNight at hour 21 and gives no weather at all at hour 12.
			ParseWeather(Weather(999, 30, 10));
			Assert.Equal(WeatherGroup.Wind, FeedInput.feedWeatherGroup);
			Assert.Equal("Windy", FeedInput.feedWeatherCodeText);
			Feed("feedHour", 21);
			ParseWeather(Weather(999, 5, 10));
			Assert.Equal(WeatherGroup.ClearNight, FeedInput.feedWeatherGroup);
			Feed("feedHour", 12);
			ParseWeather(Weather(999, 5, 10));
			Assert.False(FeedInput.haveWeather);

			ParseWeather(Weather(113, 5, 10));
			// A response without temp_C clears the good result parsed just before it, leaving
			// haveWeather false and the group Unavailable; text that is not XML clears it too.
			ParseWeather(Weather(113, 5, 10, false));
			Assert.False(FeedInput.haveWeather);
			Assert.Equal(WeatherGroup.Unavailable, FeedInput.feedWeatherGroup);
			ParseWeather(Weather(113, 5, 10));
			ParseWeather("Service unavailable");
			Assert.False(FeedInput.haveWeather);
		}
	}

	[Fact]
	public void TheDateFeedCountsDaysAsInAYearThatIsNotLeap()
	{
		// The expected day is computed in a non-leap year; on 29 February the test returns early,
		// because that date has no counterpart there and the DateTime constructor would throw.
		FeedInput.Instance().ReadDateFeed();
		DateTime now = DateTime.Now;
		if(now.Month == 2 && now.Day == 29) return;
		Assert.Equal(new DateTime(2023, now.Month, now.Day).DayOfYear, FeedInput.feedDayOfYear);
	}

	[Fact]
	public void XmlPathsWalkNamesAndIndexes()
	{
		// Path segments are separated by '>', each name is followed by a child index, '@' selects
		// an attribute and "_text" the text; a name without an index returns the whole list.
		XMLNode root = XMLParser.Parse("<a x=\"1\"><b>first</b><b>second<c/></b></a>");
		Assert.Equal("1", root.GetValue("a>0>@x"));
		Assert.Equal("second", root.GetNode("a>0>b>1").GetValue("_text"));
		Assert.Equal(2, root.GetNodeList("a>0>b").Count);
		Assert.NotNull(root.GetNode("a>0>b>1>c>0"));
		// A missing node or attribute gives null rather than throwing, and unparseable input gives
		// a null root.
		Assert.Null(root.GetNode("a>0>d>0"));
		Assert.Null(root.GetValue("a>0>@y"));
		Assert.Null(XMLParser.Parse("not xml"));
	}

	[Fact]
	public void SavesRoundTripAndFallBackToDefaults()
	{
		using(GameSession game = new GameSession().Start()) {
			// A fresh session has nothing saved, so every loader returns its default.
			Assert.False(SaveModule.LoadBonusMode());
			Assert.Equal(0, SaveModule.LoadFeedPopup());
			Assert.Equal(0, SaveModule.LoadRaterSignificantEvents());
			Assert.Empty(SaveModule.LoadMyArt());

			Artwork found = DataModule.Instance().FindArtworkInLibraryWithId("MB0006", false);
			Feed("feedWeatherAreaText", "Lyon");
			// The tag is reset, given its location text, marked relevant and then chosen, so the
			// saved record carries a found time and a best tag.
			found.ResetForSearch();
			Tag tag = (Tag)found.allTags[0];
			tag.ReplaceLocationText("Lyon");
			found.AddRelevantTag(tag);
			found.Choose();
			SaveModule.SaveMyArt(found);
			// Raw entries are written directly: an id absent from the library is dropped on load,
			// and an entry holding only an id still loads.
			ES2.Save("NOT-IN-LIBRARY", "MyArt/unknown?tag=artIdTag");
			ES2.Save("MB0001", "MyArt/partial?tag=artIdTag");

			Artwork[] loaded = (Artwork[])SaveModule.LoadMyArt().ToArray(typeof(Artwork));
			Assert.Equal(2, loaded.Length);
			Artwork reloaded = Array.Find(loaded, a => a.artID == "MB0006");
			Assert.Equal(found.foundTime, reloaded.foundTime);
			Assert.Equal(TagType.Location, reloaded.foundBestTag.tagType);
			Assert.Equal("You are in Lyon, a place as real as this map.", reloaded.foundBestTag.GetRightDescription());
			Artwork partial = Array.Find(loaded, a => a.artID == "MB0001");
			// The partial entry loads with zero ticks and a Date best tag whose description is
			// empty.
			Assert.Equal(0, partial.foundTime.Ticks);
			Assert.Equal(TagType.Date, partial.foundBestTag.tagType);
			Assert.Equal(string.Empty, partial.foundBestTag.GetRightDescription());
		}
	}

	[Fact]
	public void TheQuizTieGoesToTheFirstPersonaAndBackLeavesTheQuiz()
	{
		using(GameSession game = new GameSession().Start()) {
			// Three different answers make a tie, which goes to the first persona's artwork; the
			// second back, given after the next shake, must leave the quiz and return the camera
			// rig to x 0.
			game.Do("location 51.50790 -0.09935", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn", "shake", "wait 6");
			JobTests.Answer(game, 1, 2, 3);
			game.Do("wait 8");
			Assert.Contains("#TEXT: artTitleTextMesh: Three White Squares", game.Log);
			game.Do("back", "wait 3", "shake", "wait 6", "back", "wait 2");
			Assert.Equal(0f, Camera.main.transform.parent.position.x);
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void FailedLoadsTryOtherArtworksThenShippedImagesThenGiveUp()
	{
		// The image directory handed to Serve is empty, so every downloaded artwork image fails to
		// load.
		string noImages = Path.Combine(Path.GetTempPath(), "magicball-no-images");
		Directory.CreateDirectory(noImages);
		using(GameSession game = new GameSession().Serve("113", "30", "5", "10", "Lyon", noImages).Start()) {
			game.Feeds("microphone", "location", "weather");
			game.Do("mic " + game.Tone(0.05f), "location 51.5079 -0.0994");
			game.Divine();
			string log = game.Log;
			int[] order = {
				log.IndexOf("#DATA: chose Acno:MB0005"), log.IndexOf("Art image load failed: 1"),
				log.IndexOf("#DATA: chose Acno:MB0007"), log.IndexOf("Art image load failed: 2"),
				log.IndexOf("#DATA: chose Acno:MB0009"), log.IndexOf("Art image load failed: 3"),
				log.IndexOf("#DATA: chose Acno:MB0003"), log.IndexOf("#TEXT: artTitleTextMesh: The Quiet Room") };
			// Each log index must exceed the previous one, so each choice is followed by its
			// numbered failure in order; IndexOf returns -1 when a line is missing, which fails
			// the check.
			for(int i = 0; i < order.Length; i++) Assert.True(order[i] > (i == 0 ? 0 : order[i - 1]), "step " + i + "\n" + log);
		}
		using(GameSession game = new GameSession().Serve("113", "30", "5", "10", "Lyon", noImages).Start()) {
			// Forcing the load error also makes the shipped image fail, giving a fourth failure
			// and then Nothing found, with the menu buttons back.
			DebugSettings.imageLoadError = true;
			game.Feeds("microphone", "location", "weather");
			game.Do("mic " + game.Tone(0.05f), "location 51.5079 -0.0994");
			game.Divine();
			Assert.Contains("Art image load failed: 4", game.Log);
			Assert.Contains("#TEXT: findingArtTextMesh: Nothing found", game.Log);
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void NothingRelevantEndsTheFeedWithNothingFound()
	{
		using(GameSession game = new GameSession().Start()) {
			// With only location switched on and no fix supplied, no tag is relevant, so nothing
			// is added to the collection.
			game.Feeds("location");
			game.Divine();
			Assert.Contains("#TEXT: locationStatusTextMesh: Not found", game.Log);
			Assert.Contains("#TEXT: findingArtTextMesh: Nothing found", game.Log);
			Assert.Equal(0, DataModule.Instance().GetMyArtSize());
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void TheMicrophoneLevelComesFromWhatItHears()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Feeds("microphone");
			// A tone at 0.8 is heard as level 3, which selects Street Band.
			game.Do("mic " + game.Tone(0.8f));
			game.Divine();
			Assert.Contains("#TEXT: artTitleTextMesh: Street Band", game.Log);
			Assert.Equal(3, FeedInput.feedMicLevel);
		}
	}

	[Fact]
	public void TheFeedSaysNotFoundWithoutFixOrWeatherAndBackLeavesIt()
	{
		using(GameSession game = new GameSession().Start()) {
			game.Feeds("location", "weather");
			// Neither a fix nor weather is supplied, so both statuses report Not found after the
			// wait.
			game.Do("shake", "wait 12");
			Assert.Contains("#TEXT: locationStatusTextMesh: Not found", game.Log);
			Assert.Contains("#TEXT: weatherStatusTextMesh: Not found", game.Log);
			game.Do("back", "wait 2");
			Assert.False(game.Screen<FeedScreenManager>().feedViewHolder.activeSelf);
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
			game.Do("shake", "wait 3", "back", "wait 2", "shake", "wait 3", "back", "wait 2");
			// Split returns one more piece than there are matches, so 3 means the popup text was
			// logged twice across the later shakes, matching feedPopupCount.
			Assert.Equal(3, game.Log.Split("#TEXT: popupText: Take Welnonix Ball").Length);
			Assert.Equal(2, DataModule.Instance().feedPopupCount);
		}
	}

	[Fact]
	public void CollectionGesturesZoomToggleTheControlsAndTurnTheView()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Feeds("location");
			game.Do("location 51.5079 -0.0994");
			game.Divine();
			game.Do("back", "wait 3", "press MenuScreenManager MyArt_Btn", "wait 1");
			ArtworkScreenManager artwork = game.Screen<ArtworkScreenManager>();
			Transform zoom = artwork.artTransformationHolder;

			// Two small pinches scale the art to between 1.05 and 1.2; a large inward pinch,
			// followed by lifting the finger, returns it to 1.
			game.Do("pinch 10", "pinch 10");
			Assert.InRange(zoom.localScale.x, 1.05f, 1.2f);
			game.Do("pinch -100", "fingerup", "wait 1");
			Assert.Equal(1f, zoom.localScale.x);

			Thread.Sleep(350);
			// A double tap zooms to 2; after a swipe, another double tap does not change the
			// artwork and brings the scale back to 1.
			game.Do("tap 320 480", "tap 320 480");
			Assert.Equal(2f, zoom.localScale.x);
			game.Do("swipe left", "wait 1", "tap 320 480", "tap 320 480");
			Assert.DoesNotContain("Changing my art", game.Log);
			Assert.Equal(1f, zoom.localScale.x);

			// After a single tap, Back leaves the screen at x 0; a further tap follows.
			game.Do("tap 320 480", "wait 1", "press ArtworkScreenManager Back_Btn", "wait 1");
			Assert.Equal(0f, artwork.transform.localPosition.x);
			Thread.Sleep(350);
			game.Do("tap 320 480", "wait 1");

			game.Do("orient LandscapeLeft", "wait 1");
			// LandscapeLeft turns the camera 90 degrees about z, and Portrait turns it back.
			Assert.Equal(90f, Camera.main.transform.localEulerAngles.z, 3);
			game.Do("orient Portrait", "wait 1");
			Assert.Equal(0f, Camera.main.transform.localEulerAngles.z, 3);
			game.Do("press ArtworkScreenManager Back_Btn", "wait 1");
			// Back now moves the screen out to 1.5 times 640.
			Assert.Equal(1.5f * 640, artwork.transform.localPosition.x, 3);
		}
	}

	[Fact]
	public void AnUnavailableImageOffersItsLinkAndAFailedLoadShowsTheErrorPanel()
	{
		using(GameSession game = new GameSession().Serve().Start()) {
			game.Feeds("location");
			game.Do("location 48.85 2.35");
			game.Divine();
			game.Do("back", "wait 3", "location 51.5079 -0.0994");
			game.Divine();
			game.Do("back", "wait 3");
			// Deleting MB0005's stored image and redirecting web requests to an unreachable
			// address makes every download of it fail.
			File.Delete(Path.Combine(game.dataPath, "MyArtImages", "MB0005.bytes"));
			Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:1");

			game.Do("press MenuScreenManager MyArt_Btn", "wait 1");
			ArtworkScreenManager artwork = game.Screen<ArtworkScreenManager>();
			// The artwork first shown has its unavailable panel up; tapping it asks to open its
			// link, and Yes opens that image's address.
			Assert.True(artwork.dacsUnavailableHolder.gameObject.activeSelf);
			game.Do("tap 320 480");
			Assert.Contains("#ALERT: Open Link?", game.Log);
			game.Do("alert Yes");
			Assert.Contains("#APPLICATION: OpenURL http://images.gallery.example/art/MB0006.png", game.Log);

			game.Do("press ArtworkScreenManager NextArt_Btn", "wait 1");
			// The next artwork has neither a file nor a download, so the error panel replaces the
			// canvas.
			Assert.True(artwork.imageErrorHolder.gameObject.activeSelf);
			Assert.False(artwork.artworkCanvas.activeSelf);
			game.Do("press ArtworkScreenManager Back_Btn", "wait 1");
			Assert.True(game.Screen<MenuScreenManager>().bottomButtonHolder.activeSelf);
		}
	}

	[Fact]
	public void TheLeverGivesMetresNearByAndTheCheatButtonSkipsTheDistance()
	{
		using(GameSession game = new GameSession().Start()) {
			// The cheat button stays hidden unless the debug setting is on before Start.
			Assert.False(game.Screen<MenuScreenManager>().bonusCheatButton.gameObject.activeSelf);
			game.Do("location 51.5079 -0.0944", "toggle MenuScreenManager bonusLeverButton BonusLever_Btn");
			// A point a few hundred metres away gets a distance message, and bonus mode stays off.
			Assert.Matches(@"You are 3\d\d(\.\d+)? m from Welnonix Modern", game.Log);
			Assert.False(DataModule.Instance().bonusModeActivated);
		}
		using(GameSession game = new GameSession()) {
			DebugSettings.bonusCheatButton = true;
			game.Start();
			Assert.True(game.Screen<MenuScreenManager>().bonusCheatButton.gameObject.activeSelf);
			game.Do("press MenuScreenManager BonusCheat_Btn");
			Assert.True(DataModule.Instance().bonusModeActivated);
		}
	}

	[Fact]
	public void FifteenSwingsAreNotAShakeAndATapOnTheHandStartsOneFeedOnly()
	{
		using(GameSession game = new GameSession().Start()) {
			// Fifteen swings fall short of a shake, so no feed starts.
			game.Do("shake 15", "wait 2.5");
			Assert.False(game.Screen<FeedScreenManager>().screenActive);
			// The second press on the hand comes after the first feed has started and does not
			// start another, so fly_in_loud is logged only once.
			game.Do("press MenuScreenManager Hand_Btn", "wait 2.1", "press MenuScreenManager Hand_Btn", "wait 2.1");
			Assert.True(game.Screen<FeedScreenManager>().screenActive);
			Assert.Equal(2, game.Log.Split("#AUDIO: play fly_in_loud").Length);
		}
	}

	[Fact]
	public void TheBackKeyCountsOnlyOnAndroid()
	{
		using(GameSession game = new GameSession().Start()) {
			// On a platform other than Android, back is ignored, and the About screen stays at x
			// 0.
			Application.platform = RuntimePlatform.LinuxPlayer;
			game.Do("press MenuScreenManager About_Btn", "wait 1", "back", "wait 1");
			Assert.Equal(0f, game.Screen<AboutScreenManager>().transform.localPosition.x);
		}
	}
}
