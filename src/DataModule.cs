using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the artwork library, the bonus quiz and the player's collection, and picks the artwork that the
/// feed matches. The library is the XML file Resources/ArtLibrary.
/// </summary>
public class DataModule {
	
	private const string libraryResource = "ArtLibrary";
	/// <summary>
	/// The number of finds after which the player is asked, once, to rate the app.
	/// </summary>
	private const int raterSignificantEventsThreshold = 3;
	
	private static DataModule _instance;
	
	private ArrayList library = new ArrayList();
	private List<BonusQuestion> bonusQuestions = new List<BonusQuestion>();
	/// <summary>
	/// In the order of BonusResult: slot 0 Futurist, 1 Minimalist, 2 Surrealist, 3 Conceptualist.
	/// </summary>
	private List<Artwork> bonusArtworks = new List<Artwork>();
	/// <summary>
	/// The collection, oldest find first, for found and reloaded artworks alike.
	/// </summary>
	private List<Artwork> myArt = new List<Artwork>();
	private int raterSignificantEvents;
	
	public int feedPopupCount { get; private set; }
	public bool bonusModeActivated { get; private set; }
	
	
	// - - - - - - - - - - - - - - - - - - - -
	public static DataModule Instance() {
		if(_instance == null) _instance = new DataModule();
		
		return _instance;
	}
	
	/// <summary>
	/// Loads the library and the quiz, then the saved state (the collection needs the library), starts the
	/// social plug-ins and tells the loading screen that all is loaded.
	/// </summary>
	public void SetupData() {
		library = new ArrayList();
		bonusQuestions = new List<BonusQuestion>();
		bonusArtworks = new List<Artwork>();
		
		TextAsset libraryAsset = Resources.Load(libraryResource, typeof(TextAsset)) as TextAsset;
		XMLNode libraryNode = XMLParser.Parse(libraryAsset.text).GetNode("library>0");
		
		foreach(XMLNode artworkNode in libraryNode.GetNodeList("artwork")) {
			Artwork artwork = new Artwork(artworkNode.GetValue("@acno"));
			artwork.SetFlags(artworkNode.GetValue("@offline") == "true", artworkNode.GetValue("@dacs-unavailable") == "true");
			artwork.CompleteFromXMLNode(artworkNode);
			foreach(XMLNode tagNode in artworkNode.GetNodeList("tag")) {
				artwork.allTags.Add(ReadTag(tagNode));
			}
			library.Add(artwork);
		}
		
		foreach(XMLNode questionNode in libraryNode.GetNodeList("bonus-question")) {
			XMLNodeList answers = questionNode.GetNodeList("answer");
			bonusQuestions.Add(new BonusQuestion(questionNode.GetValue("@text"), AnswerText(answers, 0), AnswerText(answers, 1), AnswerText(answers, 2), AnswerText(answers, 3)));
		}
		
		foreach(XMLNode bonusNode in libraryNode.GetNodeList("bonus-artwork")) {
			BonusResult result = (BonusResult)Enum.Parse(typeof(BonusResult), bonusNode.GetValue("@result"));
			bonusArtworks.Add(new Artwork(bonusNode.GetValue("@id"), result, bonusNode.GetValue("@artist"), bonusNode.GetValue("@title"), bonusNode.GetValue("_text"), bonusNode.GetValue("@year")));
		}
		Debug.Log("#DATA: library loaded, " + library.Count + " artworks, " + bonusQuestions.Count + " bonus questions");
		
		myArt = new List<Artwork>();
		foreach(Artwork artwork in SaveModule.LoadMyArt()) {
			myArt.Add(artwork);
		}
		myArt.Sort((a, b) => a.foundTime.CompareTo(b.foundTime));
		bonusModeActivated = SaveModule.LoadBonusMode();
		feedPopupCount = SaveModule.LoadFeedPopup();
		raterSignificantEvents = SaveModule.LoadRaterSignificantEvents();
		Debug.Log("#DATA: collection " + myArt.Count + ", bonus mode " + bonusModeActivated);
		
		SocialPublisher.Instance().Initialise();
		
		LoadingScreenManager.Instance.FinishedLoad();
	}
	
	private static Tag ReadTag(XMLNode tagNode) {
		Tag tag = new Tag(tagNode.GetValue("_text"), int.Parse(tagNode.GetValue("@relevance")));
		tag.tagType = (TagType)Enum.Parse(typeof(TagType), tagNode.GetValue("@type"));
		tag.param1Value = ReadFloat(tagNode, "@param1-value");
		tag.param1Scope = ReadFloat(tagNode, "@param1-scope");
		tag.param2Value = ReadFloat(tagNode, "@param2-value");
		tag.param2Scope = ReadFloat(tagNode, "@param2-scope");
		tag.alwaysRelevant = tagNode.GetValue("@always-relevant") == "true";
		tag.paramsSet = tagNode.GetValue("@param1-value") != null;
		return tag;
	}
	
	private static float ReadFloat(XMLNode node, string attribute) {
		string value = node.GetValue(attribute);
		return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
	}
	
	private static string AnswerText(XMLNodeList answers, int index) {
		return ((XMLNode)answers[index]).GetValue("_text");
	}
	
	/// <summary>
	/// The bonus artworks are searched too when includeBonus is set.
	/// </summary>
	public Artwork FindArtworkInLibraryWithId(string artID, bool includeBonus) {
		foreach(Artwork artwork in library) {
			if(artwork.artID == artID) return artwork;
		}
		if(includeBonus) {
			foreach(Artwork artwork in bonusArtworks) {
				if(artwork.artID == artID) return artwork;
			}
		}
		return null;
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Search
	/// <summary>
	/// Checks every tag of every artwork against the feed just read; the valid ones become the artwork's
	/// relevant tags, with the area name in place of [LOCATION].
	/// </summary>
	public void FindRelevantArtworks() {
		foreach(Artwork artwork in library) {
			artwork.ResetForSearch();
			foreach(Tag tag in artwork.allTags) {
				tag.CheckAgainstFeedInput();
				if(!tag.isValid) continue;
				
				tag.ReplaceLocationText(FeedInput.feedWeatherAreaText);
				artwork.AddRelevantTag(tag);
			}
		}
		
		if(DebugSettings.forcedChoice) ((Artwork)library[0]).ForceSelection();
	}
	
	/// <summary>
	/// Picks among the relevant artworks not yet chosen in this search (only those shipped with the game when
	/// offlineOnly is set), preferring those not viewed yet, then the highest total relevance, and loads it.
	/// </summary>
	public void SelectRelevantArt(bool offlineOnly) {
		Artwork best = null;
		foreach(Artwork artwork in library) {
			if(artwork.chosen || artwork.relevantTags.Count == 0) continue;
			if((offlineOnly || DebugSettings.offlineMode) && !artwork.offline) continue;
			
			if(best == null
			   || (best.viewed && !artwork.viewed)
			   || (best.viewed == artwork.viewed && artwork.totalRelevance > best.totalRelevance)) {
				best = artwork;
			}
		}
		
		if(best == null || DebugSettings.noArtworkFound) {
			Debug.Log("#DATA: no relevant artwork, offline only:" + offlineOnly);
			FeedScreenManager.Instance.NoArtworkFound(false);
			return;
		}
		
		Debug.Log("#DATA: chose " + best.GetMainInfoString() + " relevance:" + best.totalRelevance);
		best.Choose();
		ArtworkScreenManager.Instance.SetupForArtwork(best, false, false, false);
	}
	
	/// <summary>
	/// The chosen artwork's image has loaded: it is kept, with its image, in the collection.
	/// </summary>
	public void ConfirmedChoice(Artwork artwork, Texture2D texture, byte[] bytes) {
		artwork.View();
		
		string imagePath = UtilityFunctions.GetDocsPathForFileName(artwork.DocsImagePath());
		Directory.CreateDirectory(Path.GetDirectoryName(imagePath));
		File.WriteAllBytes(imagePath, bytes);
		
		SaveModule.SaveMyArt(artwork);
		Tag bestTag = artwork.foundBestTag;
		myArt.Add(new Artwork(artwork, artwork.foundTime.Ticks, bestTag.GetRightDescription(), bestTag.tagType));
		
		raterSignificantEvents++;
		SaveModule.SaveRaterSignificantEvents(raterSignificantEvents);
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Accessors
	public int GetMyArtSize() {
		return myArt.Count;
	}
	
	public Artwork GetMyArtAtIndex(int index) {
		return myArt[index];
	}
	
	public BonusQuestion GetBonusQuestion(int index) {
		return bonusQuestions[index];
	}
	
	public Artwork GetBonusArtwork(int index) {
		return bonusArtworks[index];
	}
	
	
	// - - - - - - - - - - - - - - - - - - - - Saved state
	public void SeenFeedPopup() {
		feedPopupCount++;
		SaveModule.SaveFeedPopup(feedPopupCount);
	}
	
	public void ActivateBonusMode() {
		bonusModeActivated = true;
		SaveModule.SaveBonusMode(true);
	}
	
	/// <summary>
	/// True once, when the finds reach the threshold.
	/// </summary>
	public bool RaterSignificantEventOccurred() {
		if(raterSignificantEvents != raterSignificantEventsThreshold) return false;
		
		raterSignificantEvents++;
		SaveModule.SaveRaterSignificantEvents(raterSignificantEvents);
		return true;
	}
}
