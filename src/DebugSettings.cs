/// <summary>
/// Global debug switches, all off by default and read as static fields; Tag reads
/// alwaysRelevantLocation, which lets only alwaysRelevant location tags match.
/// </summary>
public class DebugSettings {

	public static bool dynamicScreenSizing 		= false;
	public static bool alwaysRelevantLocation 	= false;
	public static bool noArtworkFound 			= false;
	public static bool quickSelect 				= false;
	public static bool imageLoadError 			= false;
	public static bool quickBonusQuestions 		= false;
	public static bool fakeWeatherLocation 		= false;
	public static bool testOrientation 			= false;
	public static bool offlineMode 				= false;
	public static bool bonusCheatButton 		= false;
	public static bool doArtTests				= false;
	public static bool forcedChoice				= false;
	public static bool feedPopups				= false;
}
