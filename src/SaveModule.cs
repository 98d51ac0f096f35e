/*
 * Persists found artworks and a few general settings with ES2, storing several values in one file
 * by appending a "?tag=" name to its path. Each artwork gets its own file under "MyArt/", holding
 * its id, its found-time ticks and its best tag's type and description. LoadMyArt rebuilds
 * artworks by matching the saved id against the DataModule library. General values share one
 * "General/general" file, and each loader returns false or 0 when its value was never saved.
 */
using UnityEngine;
using System.Collections;

public class SaveModule {
	
	/// <summary>
	/// These strings are the tags written to disk, so changing one stops older saves from being
	/// read.
	/// </summary>
	private const string artIdTag = "artIdTag";
	private const string foundTimeTag = "foundTimeTag";
	private const string bestTagTypeTag = "bestTagGroupTag";
	private const string bestTagDescriptionTag = "bestTagDescriptionTag";
	
	private const string bonusModeTag = "bonusModeTag";
	private const string feedPopupTag = "feedPopupTag";
	private const string raterSignificantEventsTag = "raterSignificantEventsTag";
	
	
	// - - - - - - - - - - - - - - - - - - - -
	public SaveModule () {
		
	}
	
	private static string GetMyArtFolder() { return "MyArt/"; }
	private static string GetMyArtFile(string filename) { return GetMyArtFolder() + SystemInfoModule.myDataFileFolder + filename + SystemInfoModule.myDataFileExtension; }
	private static string GetMyArtTagPath(string filename, string tag) { return GetMyArtFile(filename) + "?tag=" + tag; }
	
	private static string GetGeneralTagPath(string tag) { return "General/general?tag=" + tag; }
	
	public static void SaveMyArt(Artwork artwork) {
		string filename = artwork.SaveFilename();

		
		// An existing file is left untouched, so the first save of a filename wins.
		if(ES2.Exists(GetMyArtFile(filename))) {Debug.LogWarning("#SaveModule: Save MyArt file exists " + filename); return;}
		
		// ============
		ES2.Save(artwork.artID, GetMyArtTagPath(filename, artIdTag));
		ES2.Save(artwork.foundTime.Ticks, GetMyArtTagPath(filename, foundTimeTag));
		Tag bestTag = artwork.FindBestRelevantTag();
		// The tag type is stored as an int and cast back to TagType on load.
		ES2.Save((int)bestTag.tagType, GetMyArtTagPath(filename, bestTagTypeTag));
		ES2.Save(bestTag.GetRightDescription(), GetMyArtTagPath(filename, bestTagDescriptionTag));
		
	}
	
	
	public static ArrayList LoadMyArt() {
		
		ArrayList artworks = new ArrayList();
		
		if(!ES2.Exists(GetMyArtFolder())) return artworks;
		
		foreach(string file in ES2.GetFiles(GetMyArtFolder())) {
			
			string artID = string.Empty;
			// A missing id stays empty and the library lookup is still made with it; a file with
			// no matching artwork is skipped with a warning.
			if(ES2.Exists(GetMyArtTagPath(file, artIdTag))) artID = ES2.Load<string>(GetMyArtTagPath(file, artIdTag));
			Artwork libraryArtwork = DataModule.Instance().FindArtworkInLibraryWithId(artID, false);
			if(libraryArtwork == null) {
				Debug.LogWarning("#SaveModule: Could not find art in library to match saved artID:" + artID);
				continue;
			}
			
			
			// Values missing from a file fall back to 0 ticks, an empty description and
			// TagType.Date.
			long foundTimeTicks = 0;
			if(ES2.Exists(GetMyArtTagPath(file, foundTimeTag))) foundTimeTicks = ES2.Load<long>(GetMyArtTagPath(file, foundTimeTag));
			
			string bestTagDescription = string.Empty;
			if(ES2.Exists(GetMyArtTagPath(file, bestTagDescriptionTag))) bestTagDescription = ES2.Load<string>(GetMyArtTagPath(file, bestTagDescriptionTag));
			
			TagType bestTagType = TagType.Date;
			if(ES2.Exists(GetMyArtTagPath(file, bestTagTypeTag))) bestTagType = (TagType)ES2.Load<int>(GetMyArtTagPath(file, bestTagTypeTag));
			
			// -----
			Artwork artwork = new Artwork(libraryArtwork, foundTimeTicks, bestTagDescription, bestTagType);
			artworks.Add(artwork);
		}
		
		return artworks;
	}
	
	
	
	// - - - - - - - - - - - - - - - - - - - - General Tag Saves
	
	public static void SaveBonusMode(bool on) {
		ES2.Save(on, GetGeneralTagPath(bonusModeTag));
	}
	
	public static bool LoadBonusMode() {
		if(!ES2.Exists(GetGeneralTagPath(bonusModeTag))) return false;
		return ES2.Load<bool>(GetGeneralTagPath(bonusModeTag));
	}


public static void SaveFeedPopup(int num) {
		ES2.Save(num, GetGeneralTagPath(feedPopupTag));
	}
	
	public static int LoadFeedPopup() {
		if(!ES2.Exists(GetGeneralTagPath(feedPopupTag))) return 0;
		return ES2.Load<int>(GetGeneralTagPath(feedPopupTag));
	}	




public static void SaveRaterSignificantEvents(int num) {
		ES2.Save(num, GetGeneralTagPath(raterSignificantEventsTag));
	}
	
	public static int LoadRaterSignificantEvents() {
		if(!ES2.Exists(GetGeneralTagPath(raterSignificantEventsTag))) return 0;
		return ES2.Load<int>(GetGeneralTagPath(raterSignificantEventsTag));
	}	


	
}
