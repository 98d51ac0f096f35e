/*
 * Represents a condition an artwork can match, with a type, relevance and up to two value and
 * scope parameters. CheckAgainstFeedInput clears the previous result, then, if the type's setting
 * is on and FeedInput has the data, compares the current feed value with the parameter ranges and
 * sets isValid. Tags marked alwaysRelevant pass any check that is reached. ReplaceLocationText
 * fills [LOCATION] into an altered description, which GetRightDescription prefers over the
 * original.
 */
using System;
using UnityEngine;

public class Tag
{
	private string description;
	public TagType tagType;
	public float param1Value;
	public float param1Scope;
	public float param2Value;
	public float param2Scope;
	public int relevance;
	public bool paramsSet;
	public bool alwaysRelevant;

	private string alteredDescription;

	public bool isValid	{get; private set;}

	public Tag(string desc, int rel){
		param1Value 	= 0;
		param1Scope 	= 0;
		param2Value 	= 0;
		param2Scope 	= 0;
		paramsSet 		= false;
		alwaysRelevant 	= false;
		
		description = desc;
		relevance = rel;
	}

	/// <summary>
	/// Tags made this way keep relevance 0 and default parameters.
	/// </summary>
	public Tag(string desc, TagType type){
		description = desc;
		tagType = type;
	}

	/// <summary>
	/// Clearing alteredDescription makes GetRightDescription fall back to the original text.
	/// </summary>
	public void ResetForSearch(){
		alteredDescription = string.Empty;
		isValid = false;
	}

	public void ReplaceLocationText(string newText){
		alteredDescription = description.Replace("[LOCATION]", newText);
	}

	public string GetRightDescription(){
		if (alteredDescription != null && alteredDescription.Length > 0){
			return alteredDescription;
		}
		return description;
	}

	public void CheckAgainstFeedInput(){
		ResetForSearch();
	
		switch (tagType) {
		case TagType.Hour:
			if (!SettingsScreenManager.Instance.timeSettingOn){
				break;
			}
			else {
				CheckAgainstHourValue(FeedInput.feedHour);
			}
			break;
		case TagType.Location:
			if (!SettingsScreenManager.Instance.locationSettingOn){
				break;
			}
			else if (!(FeedInput.haveLocation)){
				break;
			}
			else {
				// With the debug flag on, only alwaysRelevant tags are checked; the rest stay
				// invalid. Otherwise an alwaysRelevant tag needs non-empty area text.
				if (DebugSettings.alwaysRelevantLocation){
					if (!alwaysRelevant){
						break;
					}				
				}
				else if (alwaysRelevant && FeedInput.feedWeatherAreaText.Length == 0){
					Debug.Log ("Ignoring always relevant tag '" + description + "' because no area text");
					break;
				}
				CheckAgainstLocation(FeedInput.feedLocation);
			}
			break;
		case TagType.Date:
			if (!SettingsScreenManager.Instance.dateSettingOn){
				break;
			}
			else {
				// A positive param2Value means day of year and year must both match.
				if (param2Value > 0){
					// 2 params => date of year, year
					CheckAgainstFeedValues(FeedInput.feedDayOfYear, FeedInput.feedYear);
				}
				else {
					CheckAgainstFeedValue(FeedInput.feedDayOfYear);
				}
			}
			break;
		case TagType.Month:
			if (!SettingsScreenManager.Instance.dateSettingOn){
				break;
			}
			else {
				CheckAgainstFeedValue(FeedInput.feedMonth);
			}
			break;
		case TagType.Weekday:
			if (!SettingsScreenManager.Instance.dateSettingOn){
				break;
			}
			else {
				CheckAgainstFeedValue((int) FeedInput.feedWeekday);
			}
			break;
		case TagType.MicrophoneLevel:
			if (!SettingsScreenManager.Instance.microphoneSettingOn){
				break;
			}
			else if (!FeedInput.haveMicrophone){
				break;
			}
			else {
				CheckAgainstFeedValue(FeedInput.feedMicLevel);
			}
			break;
		case TagType.WeatherCode:
			if (!SettingsScreenManager.Instance.weatherSettingOn){
				break;
			}
			else if (!FeedInput.haveWeather){
				break;
			}
			else {
				CheckAgainstWeatherData(FeedInput.feedWeatherGroup);
			}
			break;
		case TagType.WeatherTemp:
			if (!SettingsScreenManager.Instance.weatherSettingOn){
				break;
			}
			else if (!FeedInput.haveWeather){
				break;
			}
			else {
				CheckAgainstFeedValue(FeedInput.feedWeatherTemp);
			}
			break;
		}
	}

	// For hour, params are inverted if interval crosses midnight
	private void CheckAgainstHourValue(float fv){
		if (alwaysRelevant){
			isValid = true;
			return;
		}
		isValid = false;
		
		float hour 	= fv;
		// The window wraps around midnight: value 23 with scope 2 gives min 21 and max 1, so min >
		// max and hours 21 to 24 or 0 to 1 match, while 12 does not.
		float min 	= param1Value - param1Scope; 
		if (min < 0){
			min += 24f;
		}
		float max 	= param1Value + param1Scope;
		if (max > 24f){
			max -= 24f;
		}
		
		if (min <= max){
			if (hour >= min && hour <= max){
				isValid = true;
			}
		}
		else {
			if (hour >= min || hour <= max){
				isValid = true;
			}
		}
	}
		
	// Make sure to call this after params are set
	private void CheckAgainstFeedValue(float fv){
		if (alwaysRelevant){
			isValid = true;
			return;
		}
		
		isValid = false;		
		// Bounds are inclusive: value 100 with scope 3 matches feed values 97 through 103.
		if (fv >= param1Value - param1Scope && fv <= param1Value + param1Scope){
			isValid = true;
		}	
	}

	private void CheckAgainstFeedValues(float fv1, float fv2){
		if (alwaysRelevant){
			isValid = true;
			return;
		}
		isValid = false;		
		if (fv1 >= param1Value - param1Scope && fv1 <= param1Value + param1Scope
		 && fv2 >= param2Value - param2Scope && fv2 <= param2Value + param2Scope){
			isValid = true;
		}	
	}
	
	// params = viewpoint in degrees
	private void CheckAgainstLocation(LocationInfo info){
		if (alwaysRelevant){
			isValid = true;
			return;
		}
	
		isValid = false;

		// param1Value and param2Value act as latitude and longitude and param1Scope as the radius,
		// in the units HaversineDistance returns.
		double distance = UtilityFunctions.HaversineDistance (FeedInput.feedLocation.latitude, FeedInput.feedLocation.longitude, param1Value, param2Value, true);
		
		if (distance <= param1Scope){
			isValid = true;
		}
	}

	private void CheckAgainstWeatherData(WeatherGroup feedWeatherGroup){
		if (alwaysRelevant){
			isValid = true;
			return;
		}
		
		isValid = false;
		
		// The float is truncated to an int before becoming a WeatherGroup, so 2.7 compares as 2.
		WeatherGroup testWeather = (WeatherGroup) (int) param1Value;
		if (testWeather == feedWeatherGroup){
			isValid = true;
		}
	}

	public static TagGroup GetGroupForTagType(TagType tagType){
		if (tagType ==TagType.Date 
		 || tagType == TagType.Month 
		 || tagType == TagType.Weekday){
			return TagGroup.Date;
		}
		
		if (tagType == TagType.Hour){
			return TagGroup.TimeOfDay;
		}
		
		if (tagType == TagType.MicrophoneLevel){
			return TagGroup.MicrophoneInput;
		}
		
		if (tagType == TagType.Location){
			return TagGroup.Location;
		}
		
		if (tagType == TagType.WeatherCode || tagType == TagType.WeatherTemp){
			return TagGroup.Weather;
		}
		
		// Types not listed above log a warning and return None.
		Debug.LogWarning ("Unknown group for tag type " + tagType);
		return TagGroup.None;
	}

	public string GetNumbersString(){
		return "Tag of type " + tagType + " has relevance:" + relevance + " p1:[" + param1Value + "±" + param1Scope + "] p2:[" + param2Value + "±" + param2Scope + "]";
	}
}
