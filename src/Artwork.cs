/*
 * Models one artwork that is matched against live feed tags and, once chosen, kept as a found
 * item. It is built empty from an ID, as a copy of a found artwork, or as an offline bonus
 * artwork, and CompleteFromXMLNode or AddDetails can fill in its details. Each search calls
 * ResetForSearch, then AddRelevantTag for each matching tag, and then Choose, which stamps the
 * time and keeps the most relevant tag. The path and string helpers derive resource paths, file
 * names and display text from artID and foundTime.
 */
using System;
using System.Collections;
using UnityEngine;

public class Artwork
{
	public Artwork (string idString)
	{
		artID = idString;
		allTags = new ArrayList ();
		relevantTags = new ArrayList ();
		offline = false;
		dacsUnavailable = false;
		xmlLabelled = false;
	}
	
	/// <summary>
	/// Rebuilds a found artwork from stored values, with foundTime built from a tick count and
	/// foundBestTag made from a stored description and type.
	/// </summary>
	public Artwork (Artwork copyFromArtwork, long foundTicks, string tagDesc, TagType tagType)
	{
		artID = 			copyFromArtwork.artID;
		title = 			copyFromArtwork.title;
		artist = 			copyFromArtwork.artist;
		description = 		copyFromArtwork.description;
		dateRange = 		copyFromArtwork.dateRange;
		copyright = 		copyFromArtwork.copyright;
		imageURL = 			copyFromArtwork.imageURL;
		dacsUnavailable = 	copyFromArtwork.dacsUnavailable;
		foundTime = 		new DateTime (foundTicks);
		foundBestTag = 		new Tag (tagDesc, tagType);
	}

	public Artwork (string idString, BonusResult bonusResult, string anArtist, string aTitle, string aDesc, string aYear){
		artID 				= idString;
		artist 				= anArtist;
		title 				= aTitle;
		description 		= aDesc;
		dateRange 			= aYear;
		offline 			= true;
		dacsUnavailable 	= false;
		copyright 			= string.Empty;
		foundBonusResult 	= bonusResult;
	}

	public string artID 		{get; private set;}
	public string title 		{get; private set;}
	public string artist 		{get; private set;}
	public string description 	{get; private set;}
	public string dateRange 	{get; private set;}
	public string copyright 	{get; private set;}
	public string imageURL 		{get; private set;}
	public int imageWidth 		{get; private set;}
	public int imageHeight 		{get; private set;}
	public bool offline 		{get; private set;}
	public bool dacsUnavailable {get; private set;}

	public bool chosen 			{get; private set;}
	public bool viewed 			{get; private set;}
	public ArrayList allTags 	{get; private set;}
	public ArrayList relevantTags;
	public int totalRelevance;

	// Once selected:
	public DateTime foundTime 		{get; private set;}
	public Tag foundBestTag 		{get; private set;}
	public BonusResult foundBonusResult {get; private set;}

	// Misc
	public bool xmlLabelled;

	public void AddDetails(string aTitle, string anArtist, string aYear){
		title = aTitle;
		artist = anArtist;
		dateRange = aYear;
	}

	/// <summary>
	/// Flags can only be raised: passing false leaves an earlier true in place.
	/// </summary>
	public void SetFlags (bool isOffline, bool isUnavailable){
		if (isOffline){
			offline = isOffline;
		}
		if (isUnavailable){
			dacsUnavailable = isUnavailable;
		}
	}

	/// <summary>
	/// Each field is replaced only when its node exists, so missing nodes keep earlier values.
	/// Width and height go through int.Parse, which throws on non-numeric text, and they stay
	/// unchanged when empty.
	/// </summary>
	public void CompleteFromXMLNode (XMLNode artworkNode){
		XMLNode titleNode = artworkNode.GetNode ("title>0");
		if (titleNode != null){
			title = titleNode.GetValue ("_text");
		}
		
		
		XMLNode descNode = artworkNode.GetNode ("display-caption>0");
		if (descNode != null){
			description = descNode.GetValue ("_text");
		}
		
		XMLNode dateNode = artworkNode.GetNode ("date-range>0");
		if (dateNode != null){
			dateRange = dateNode.GetValue ("_text");
		}
		
		XMLNode artistNode = artworkNode.GetNode ("artist>0");
		if (artistNode != null){
			artist = artistNode.GetValue ("@name");
		}
		
		XMLNode imageNode = artworkNode.GetNode ("image>0");
		if (imageNode != null){
			copyright = imageNode.GetValue ("@copyright-line");
			imageURL = imageNode.GetValue ("@url");
			string width = imageNode.GetValue ("@width");
			if (width != null && width.Length > 0){
				imageWidth = int.Parse (width);
			}
			string height = imageNode.GetValue ("@height");
			if (height != null && height.Length > 0){
				imageHeight = int.Parse (height);
			}
		}
	}

	/// <summary>
	/// Must run before a search's AddRelevantTag calls, or relevance and tags from the last search
	/// would add up.
	/// </summary>
	public void ResetForSearch(){
		totalRelevance = 0;
		relevantTags.Clear ();
		chosen = false;
	}

	/// <summary>
	/// totalRelevance stays the sum of the relevance of every tag in relevantTags.
	/// </summary>
	public void AddRelevantTag(Tag tag){
		totalRelevance += tag.relevance;
		relevantTags.Add (tag);
	}

	/// <summary>
	/// Call after the search's relevant tags are added; with none, foundBestTag becomes null.
	/// </summary>
	public void Choose(){
		chosen 			= true;
		foundTime 		= DateTime.Now;
		foundBestTag 	= FindBestRelevantTag ();
	}

	public void View(){
		viewed = true;
	}

	/// <summary>
	/// Returns the first tag with the highest relevance, since only a strictly greater value
	/// replaces it: relevances 3, 5, 5 give the first 5. An empty list logs a warning and returns
	/// null.
	/// </summary>
	public Tag FindBestRelevantTag(){
		if (relevantTags.Count == 0){
			Debug.LogWarning ("No relevant tags when trying to find best!");
			return null;
		}

		Tag bestSoFar = (Tag) relevantTags[0];

		foreach (Tag tag in relevantTags) {
			if (tag.relevance > bestSoFar.relevance){
				bestSoFar = tag;
			}
		}

		return bestSoFar;
	}

	public string ResourceImagePath(){
		return "OfflineArtworkBytes/" + artID;
	}

	public string DocsImagePath(){
		return "MyArtImages/" + artID + ".bytes";
	}

	/// <summary>
	/// Ticks make names differ for saves at different moments of the same artwork.
	/// </summary>
	public string SaveFilename(){
		return artID + "_" + DateTime.Now.Ticks;
	}

	/// <summary>
	/// Hour and minute are padded to two digits, so 9:05 becomes "09:05", followed by weekday,
	/// month, day and year text.
	/// </summary>
	public string MyArtDateTimeString(){
		string timeString = foundTime.Hour.ToString().PadLeft(2, '0') + ":" +  foundTime.Minute.ToString().PadLeft(2, '0');

		string dateString = UtilityFunctions.GetStringForWeekday(foundTime.DayOfWeek, true) + " " + UtilityFunctions.GetStringForMonth(foundTime.Month, false) + " " + foundTime.Day + " " + foundTime.Year;

		return timeString + ", " + dateString;
	}

	public string BonusResultTitle(){
		if (foundBonusResult == BonusResult.Conceptualist){
			return "Conceptual Artist";
		}
		else if (foundBonusResult == BonusResult.Futurist){
			return "Futurist";
		}
		else if (foundBonusResult == BonusResult.Minimalist){
			return "Minimalist";
		}
		else if (foundBonusResult == BonusResult.Surrealist){
			return "Surrealist";
		}
		else {
			// Any bonus value not listed above logs a warning and gives an empty title.
			Debug.LogWarning ("No text to match bonus " + foundBonusResult);
			return string.Empty;
		}
	}

	public string GetMainInfoString(){
		return "Acno:" + artID + ": '" + title + "' (" + artist + "), offline:" + offline;
	}

	public string GetOtherInfoString(){
		return "imageURL: '" + imageURL + "', copyright '" + copyright + "' dateRange: '" + dateRange + "'";
	}

	// For debug
	public void ForceSelection(){
		// Adds the first of allTags without raising totalRelevance, and throws if allTags is
		// empty.
		relevantTags.Add (allTags[0]);
	}
}
