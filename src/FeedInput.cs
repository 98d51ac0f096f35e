/*
 * Collects ambient inputs and publishes them through static properties: the current date and time,
 * a microphone loudness band, the device location, and the current weather fetched over HTTP. A
 * lazily created instance holds the microphone state, and constructing it also starts the location
 * service. Microphone use needs this order: StartMicrophoneFeed, then repeated ReadMicrophoneFeed
 * calls that add up peak levels, then StopMicrophoneFeed, which turns their average into a band.
 * Weather needs a location from ReadLocationFeed (or the debug override), a time from
 * ReadTimeFeed, and a MonoBehaviour to run coroutines; the XML reply is parsed, mapped to a
 * WeatherGroup, and haveWeather is set when the request finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class FeedInput {
	private static FeedInput _instance;

	#region variables

	/// <summary>
	/// Looping one-second clip from the default microphone; it is null whenever no recording is
	/// running, and ReadMicrophoneFeed refuses to read in that case.
	/// </summary>
	private AudioClip clipRecord;
	/// <summary>
	/// Running sum and count of the peak levels seen since the last StartMicrophoneFeed;
	/// StopMicrophoneFeed and DebugPrintFeed divide them to get the average.
	/// </summary>
	private float micTotalReadings;
	private float micNumReadings;

	#endregion
	#region instance

	public static int feedYear { get; private set; }
	public static int feedMonth { get; private set; }
	public static int feedDay { get; private set; }
	public static int feedDayOfYear { get; private set; }
	public static System.DayOfWeek feedWeekday { get; private set; }
	public static int feedHour { get; private set; }
	public static int feedMinute { get; private set; }
	/// <summary>
	/// Loudness band set by StopMicrophoneFeed: 1 quiet, 2 medium, 3 loud.
	/// </summary>
	public static int feedMicLevel { get; private set; }
	public static LocationInfo feedLocation { get; private set; }
	public static int feedWeatherCode { get; private set; }
	public static int feedWeatherTemp { get; private set; }
	public static int feedWeatherWind { get; private set; }
	public static int feedWeatherVis { get; private set; }
	public static string feedWeatherCodeText { get; private set; }
	public static string feedWeatherAreaText { get; private set; }
	public static WeatherGroup feedWeatherGroup { get; private set; }

	/// <summary>
	/// Set to true by the first non-zero microphone reading; only ResetFeed and the constructor
	/// clear it.
	/// </summary>
	public static bool haveMicrophone { get; private set; }
	public static bool haveLocation { get; private set; }
	public static bool haveWeather { get; private set; }

	#endregion
	#region constructor/instance methods

	/// <summary>
	/// Creates the instance on the first call and returns the same one afterwards.
	/// </summary>
	public static FeedInput Instance() {
		if(_instance == null) _instance = new FeedInput();

		return _instance;
	}

	/// <summary>
	/// The flags are static, so any new instance clears them for the whole program.
	/// </summary>
	public FeedInput() {
		haveMicrophone = false;
		haveLocation = false;
		haveWeather = false;

		feedWeatherAreaText = string.Empty;

		Input.location.Start();
	}

	/// <summary>
	/// Clears only the microphone flag; location and weather results stay available.
	/// </summary>
	public void ResetFeed() {
		haveMicrophone = false;
	}

	public void ReadDateFeed() {
		feedYear = System.DateTime.Now.Year;
		feedMonth = System.DateTime.Now.Month;
		feedDay = System.DateTime.Now.Day;
		feedDayOfYear = System.DateTime.Now.DayOfYear;
		feedWeekday = System.DateTime.Now.DayOfWeek;

		// In years divisible by 4, days from March onward are reduced by one so they match the
		// numbering of other years; for example, the first day of March is day 61 in such a year
		// and becomes 60.
		if(feedYear % 4 == 0 && feedMonth >= 3) {
			feedDayOfYear--;
		}
	}

	public void ReadTimeFeed() {
		feedHour = System.DateTime.Now.Hour;
		feedMinute = System.DateTime.Now.Minute;
	}

	/// <summary>
	/// Clears the accumulators and records from the default device into a 44100-sample buffer (one
	/// second at 44100 Hz) that wraps around.
	/// </summary>
	public void StartMicrophoneFeed() {
		micTotalReadings = 0;
		micNumReadings = 0;

		//true for looping
		clipRecord = Microphone.Start(null, true, 1, 44100);
	}
	public void StopMicrophoneFeed() {
		Microphone.End(null);
		clipRecord = null;

		// Averages the per-call peaks and sorts them into bands; for example, readings of 0.05 and
		// 0.25 average 0.15, which falls in band 2.
		float averageLevel = micTotalReadings / micNumReadings;
		if(averageLevel < 0.1f) {
			feedMicLevel = 1;
		}
		else if(averageLevel < 0.3f) {
			feedMicLevel = 2;
		}
		else {
			feedMicLevel = 3;
		}
	}

	/// <summary>
	/// Reads the 128 samples just behind the microphone's write position and returns their largest
	/// absolute amplitude. Each counted reading also feeds the average used by StopMicrophoneFeed.
	/// </summary>
	public float ReadMicrophoneFeed() {

		int sampleCount = 128;
		float[] waveData = new float[sampleCount];

		// Keeps the window behind the write position; right after the buffer wraps, the position
		// is below 129, so the method returns 0 without counting a reading.
		int maxMicPos = Microphone.GetPosition(null) - (sampleCount+1);

		if(clipRecord == null) {
			Debug.LogWarning("#FEED: Trying to get mic level when clip is null");
			return 0f;
		}
		if(Microphone.IsRecording(null) == false) {
			Debug.LogWarning("#FEED: Trying to get mic level when mic isn't recording");
			return 0f;
		}
		if(maxMicPos < 0) return 0f;

		clipRecord.GetData(waveData, maxMicPos);

		float levelMax = 0f;

		for(int i = 0; i < sampleCount; ++i) {
			// Squaring and then taking the root at the end gives the largest absolute value; for
			// example, samples of -0.4 and 0.3 square to 0.16 and 0.09, and the root of 0.16 is
			// 0.4.
			float wavePeak = waveData[i] * waveData[i];
			if(levelMax < wavePeak) {
				levelMax = wavePeak;
			}
		}

		float micLevel = Mathf.Sqrt(levelMax);

		// Only readings that reach this point count toward the average; the early returns above
		// are not counted.
		micNumReadings++;
		micTotalReadings += micLevel;
		if(micLevel > 0) {
			haveMicrophone = true;
		}

		return micLevel;
	}

	/// <summary>
	/// Returns whether a location has ever been accepted, so a fix that is rejected keeps the
	/// earlier stored location.
	/// </summary>
	public bool ReadLocationFeed() {
		Debug.Log("#FEED: read location, location serivce status is '" + Input.location.status + "'");
		if(Input.location.status == LocationServiceStatus.Running) {
			// Data that is all zeros is treated as "no fix yet" and is ignored.
			if(Input.location.lastData.latitude == 0 &&
			   Input.location.lastData.longitude == 0 &&
			   Input.location.lastData.horizontalAccuracy == 0) {
				return haveLocation;
			}

			// Accepts a fix only when its horizontal accuracy is under 500 metres.
			if(Input.location.lastData.horizontalAccuracy < 500) {
				feedLocation = Input.location.lastData;
				haveLocation = true;
				Debug.Log("#FEED: Location: (" + feedLocation.latitude + ", " + feedLocation.longitude + ") acc:" + feedLocation.horizontalAccuracy + " time:" + feedLocation.timestamp);
			}

		}
		return haveLocation;
	}

	/// <summary>
	/// Picks coordinates in this order: the debug override, then the stored location. With neither,
	/// it reports failure at once through LoadWeatherComplete.
	/// </summary>
	public void ReadWeatherFeed(MonoBehaviour myMonoBehaviour) {
		Debug.Log("#FEED: Beginning read weather feed");

		float latitude, longitude;
		if(DebugSettings.fakeWeatherLocation) {
			latitude = 51f;
			longitude = -2f;
		}
		else if(haveLocation) {
			latitude = feedLocation.latitude;
			longitude = feedLocation.longitude;
		}
		else {
			Debug.Log("#FEED: no location for weather");
			LoadWeatherComplete(false);
			return;
		}

		string baseURL = "https://api.worldweatheronline.com/free/v1/weather.ashx";
		// The invariant culture makes sure coordinates are written with a decimal point even in
		// locales that use a comma.
		baseURL += "?q=" + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
		baseURL += "&format=xml";
		baseURL += "&num_of_days=1";
		baseURL += "&date=today";
		baseURL += "&key=YOUR_WEATHER_API_KEY";
		baseURL += "&includelocation=yes";

		// The request starts as soon as the WWW object is created; the coroutine only waits for
		// it.
		WWW www = new WWW(baseURL);

		//start loading, waiting until it's finished
		myMonoBehaviour.StartCoroutine(LoadWWWWeather(www, myMonoBehaviour));
	}

	/// <summary>
	/// Waits for the download, then treats an empty body or a non-empty error as a failure;
	/// otherwise it parses the text. The request is disposed in every case.
	/// </summary>
	public IEnumerator LoadWWWWeather(WWW www, MonoBehaviour myMonoBehaviour) {
		yield return myMonoBehaviour.StartCoroutine(WaitForWWWWeather(www));

		string error = www.error;
		int numBytes = www.bytes.Length;

		Debug.Log("#FEED: Loaded weather. Error is '" + error + "' num bytes: " + numBytes);

		if(numBytes == 0) {
			LoadWeatherComplete(false);
		}
		else if(error != null && error.Length > 0) {
			LoadWeatherComplete(false);
		}
		else {
			ParseWeatherXML(www.text);
		}

		www.Dispose();
		www = null;
	}

	/// <summary>
	/// Yielding a WWW suspends the coroutine until the download has finished.
	/// </summary>
	public IEnumerator WaitForWWWWeather(WWW www) {
		yield return www;
	}

	/// <summary>
	/// Temperature, condition code and description are required, and a missing one ends parsing as
	/// a failure. Wind, visibility and region are optional and keep their earlier values when
	/// absent.
	/// </summary>
	private void ParseWeatherXML(string xml) {
		XMLNode root = XMLParser.Parse(xml);
		if(root == null) {
			Debug.LogError("XML root is null");
			LoadWeatherComplete(false);
			return;
		}

		XMLNode node;

		node = root.GetNode("data>0>current_condition>0>temp_C>0");
		if(node != null) {
			feedWeatherTemp = Int32.Parse(node.GetValue("_text"));
		}
		else {
			// C is always present
			LoadWeatherComplete(false);
			return;
		}

		node = root.GetNode("data>0>current_condition>0>weatherCode>0");
		if(node != null) {
			feedWeatherCode = Int32.Parse(node.GetValue("_text"));
		}
		else {
			// code is always present
			LoadWeatherComplete(false);
			return;
		}

		node = root.GetNode("data>0>current_condition>0>weatherDesc>0");
		if(node != null) {
			feedWeatherCodeText = node.GetValue("_text");
		}
		else {
			// desc is always present
			LoadWeatherComplete(false);
			return;
		}

		node = root.GetNode("data>0>current_condition>0>windspeedMiles>0");
		if(node != null) {
			feedWeatherWind = Int32.Parse(node.GetValue("_text"));
		}

		node = root.GetNode("data>0>current_condition>0>visibility>0");
		if(node != null) {
			feedWeatherVis = Int32.Parse(node.GetValue("_text"));
		}

		node = root.GetNode("data>0>nearest_area>0>region>0");
		if(node != null) {
			feedWeatherAreaText = node.GetValue("_text");
		}

		LoadWeatherComplete(true);
	}

	/// <summary>
	/// The group is reset to Unavailable on every call, so a failure also clears the result of an
	/// earlier success. On success, the API's description text is replaced by the short label for
	/// the group.
	/// </summary>
	private void LoadWeatherComplete(bool success) {
		feedWeatherGroup = WeatherGroup.Unavailable;

		if(success) {
			feedWeatherGroup = GetWeatherGroup();
		}

		if(feedWeatherGroup == WeatherGroup.Unavailable) {
			Debug.Log("#FEED: LoadWeatherComplete: weather group unavailable");
			haveWeather = false;
		}
		else {
			feedWeatherCodeText = GetShortWeatherText();

			Debug.Log("#FEED:LoadWeatherComplete: weather group: " + feedWeatherGroup + ", " + feedWeatherCodeText);
			haveWeather = true;
		}
	}

	public void DebugPrintFeed() {
		Debug.Log("#FEED: Y:" + feedYear + " M:" + feedMonth + " DATE:" + feedDay + " DOY:" + feedDayOfYear + " WD:" + feedWeekday);
		Debug.Log("#FEED: H:" + feedHour + " M:" + feedMinute);
		Debug.Log("#FEED: mic averageLevel:" + micTotalReadings / micNumReadings + " = " + feedMicLevel + " (" + micTotalReadings + " / " + micNumReadings + ")");
		Debug.Log("#FEED: Location: (" + feedLocation.latitude + ", " + feedLocation.longitude + ") acc:" + feedLocation.horizontalAccuracy + " time:" + feedLocation.timestamp);
		Debug.Log("#FEED: Weather area: " + feedWeatherAreaText + ", code:" + feedWeatherCode + ", codeText: " + feedWeatherCodeText + ", temp:" + feedWeatherTemp + ", vis:" + feedWeatherVis + ", wind:" + feedWeatherWind);
	}

	#endregion
	#region helpers

	/// <summary>
	/// Each group except Unavailable has a label; Unavailable falls through to an empty string and
	/// a warning.
	/// </summary>
	private string GetShortWeatherText() {
		switch(feedWeatherGroup) {
			case WeatherGroup.ClearNight:	return "Clear night";
			case WeatherGroup.Cloud:		return "Cloudy";
			case WeatherGroup.Cold:			return "Cold";
			case WeatherGroup.ColdRain:		return "Cold rain";
			case WeatherGroup.FogHaze:		return "Fog / haze";
			case WeatherGroup.Hot:			return "Hot";
			case WeatherGroup.Rain:			return "Rain";
			case WeatherGroup.Snow:			return "Snow";
			case WeatherGroup.Storm:		return "Stormy";
			case WeatherGroup.Sun:			return "Sunny";
			case WeatherGroup.Wind:			return "Windy";
		}
		Debug.LogWarning("Could not find text for feed weather group " + feedWeatherGroup);
		return string.Empty;
	}

	/// <summary>
	/// Listed codes win first, so code 113 gives Sun even late in the day. An unlisted code falls
	/// back on wind and then on hour and visibility; for example, an unlisted code with wind 12,
	/// hour 21 and visibility 10 gives ClearNight. Because feedHour is read here, ReadTimeFeed must
	/// run before the weather completes.
	/// </summary>
	private static WeatherGroup GetWeatherGroup() {

	//for reference see http://www.worldweatheronline.com/feed/wwoConditionCodes.txt

		switch(feedWeatherCode) {
			case 395: return WeatherGroup.Storm; //Moderate or heavy snow in area with thunder	Snow
			case 392: return WeatherGroup.Storm; //Patchy light snow in area with thunder	Snow
			case 389: return WeatherGroup.Storm; //Moderate or heavy rain in area with thunder	Rain
			case 386: return WeatherGroup.Storm; //Patchy light rain in area with thunder	Rain
			case 200: return WeatherGroup.Storm; //Thundery outbreaks in nearby	Cloudy
			case 371: return WeatherGroup.Snow; // Moderate or heavy snow showers	Snow
			case 368: return WeatherGroup.Snow; // Light snow showers	Snow
			case 365: return WeatherGroup.Snow; // Moderate or heavy sleet showers	Cold
			case 362: return WeatherGroup.Snow; // Light sleet showers	Cold
			case 338: return WeatherGroup.Snow; // Heavy snow	Snow
			case 335: return WeatherGroup.Snow; // Patchy heavy snow	Snow
			case 332: return WeatherGroup.Snow; // Moderate snow	Snow
			case 329: return WeatherGroup.Snow; // Patchy moderate snow	Snow
			case 326: return WeatherGroup.Snow; // Light snow	Snow
			case 323: return WeatherGroup.Snow; // Patchy light snow	Snow
			case 320: return WeatherGroup.Snow; // Moderate or heavy sleet	Cold
			case 317: return WeatherGroup.Snow; // Light sleet	Cold
			case 230: return WeatherGroup.Snow; // Blizzard	Cold
			case 227: return WeatherGroup.Snow; // Blowing snow	Snow
			case 182: return WeatherGroup.Snow; // Patchy sleet nearby	Cold
			case 179: return WeatherGroup.Snow; // Patchy snow nearby	Snow
			case 293: return WeatherGroup.Rain; // Patchy light rain	Rain
			case 359: return WeatherGroup.Rain; // Torrential rain shower	Rain
			case 356: return WeatherGroup.Rain; // Moderate or heavy rain shower	Rain
			case 353: return WeatherGroup.Rain; // Light rain shower	Rain
			case 308: return WeatherGroup.Rain; // Heavy rain	Rain
			case 305: return WeatherGroup.Rain; // Heavy rain at times	Rain
			case 302: return WeatherGroup.Rain; // Moderate rain	Rain
			case 299: return WeatherGroup.Rain; // Moderate rain at times	Rain
			case 296: return WeatherGroup.Rain; // Light rain	Rain
			case 263: return WeatherGroup.Rain; // Patchy light drizzle	Rain
			case 176: return WeatherGroup.Rain; // Patchy rain nearby	Rain
			case 122: return WeatherGroup.Cloud; // Overcast	Cloudy
			case 119: return WeatherGroup.Cloud; // Cloudy	Cloudy
			case 116: return WeatherGroup.Cloud; // Partly Cloudy	Cloudy
			case 377: return WeatherGroup.ColdRain; // Moderate or heavy showers of ice pellets	Cold
			case 374: return WeatherGroup.ColdRain; // Light showers of ice pellets	Cold
			case 350: return WeatherGroup.ColdRain; // Ice pellets	Cold
			case 314: return WeatherGroup.ColdRain; // Moderate or Heavy freezing rain	Cold
			case 311: return WeatherGroup.ColdRain; // Light freezing rain	Cold
			case 284: return WeatherGroup.ColdRain; // Heavy freezing drizzle	Cold
			case 281: return WeatherGroup.ColdRain; // Freezing drizzle	Cold
			case 185: return WeatherGroup.ColdRain; // Patchy freezing drizzle nearby	Cold
			case 260: return WeatherGroup.FogHaze; // Freezing fog	Cold
			case 248: return WeatherGroup.FogHaze; // Fog	Cold
			case 143: return WeatherGroup.FogHaze; // Mist	Cold
			case 113: return WeatherGroup.Sun; // Sunny	Clear_Day
		}

		if(feedWeatherWind >= 30) return WeatherGroup.Wind;
		if(feedHour >= 20 && feedWeatherVis >= 7) return WeatherGroup.ClearNight;

		Debug.LogWarning("Could not find group for feed weather code " + feedWeatherCode + ", " + feedWeatherCodeText);

		return WeatherGroup.Unavailable;
	}

	#endregion
}
