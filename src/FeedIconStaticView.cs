/*
 * Shows the info panel that matches a tag group, and fills the date or time panel from the found
 * time.
 */
using UnityEngine;

public class FeedIconStaticView : MonoBehaviour {

	public GameObject dateFeedInfoHolder;
	public GameObject timeFeedInfoHolder;
	public GameObject microphoneFeedInfoHolder;
	public GameObject locationFeedInfoHolder;
	public GameObject weatherFeedInfoHolder;
	
	public tk2dTextMesh dayOfWeekTextMesh;
	public tk2dTextMesh monthTextMesh;
	public tk2dTextMesh dateTextMesh;
	
	public tk2dTextMesh hourTextMesh;
	public tk2dTextMesh minuteTextMesh;
	
	
	// - - - - - - - - - - - - - - - - - - - -
	public void Setup(TagGroup tagGroup, System.DateTime foundTime) {
		// All five holders are hidden first, so at most one ends up visible, and a group not
		// handled below leaves none shown.
		dateFeedInfoHolder.gameObject.SetActive(false);
		timeFeedInfoHolder.gameObject.SetActive(false);
		microphoneFeedInfoHolder.gameObject.SetActive(false);
		locationFeedInfoHolder.gameObject.SetActive(false);
		weatherFeedInfoHolder.gameObject.SetActive(false);
		
		if(tagGroup == TagGroup.Date) {
			dayOfWeekTextMesh.text = foundTime.DayOfWeek.ToString();
			// tk2d text meshes only rebuild their geometry on Commit, so each text change is
			// followed by one.
			dayOfWeekTextMesh.Commit();
			
			monthTextMesh.text = UtilityFunctions.GetStringForMonth(foundTime.Month, true);
			monthTextMesh.Commit();
			
			// Day, hour and minute are padded to two digits, so day 7 shows as "07".
			dateTextMesh.text = foundTime.Day.ToString().PadLeft(2,'0');
			dateTextMesh.Commit();
			
			dateFeedInfoHolder.gameObject.SetActive(true);
		} else if (tagGroup == TagGroup.TimeOfDay) {
			
			hourTextMesh.text = foundTime.Hour.ToString().PadLeft(2,'0');
			hourTextMesh.Commit();
			
			minuteTextMesh.text = foundTime.Minute.ToString().PadLeft(2,'0');
			minuteTextMesh.Commit();
			
			timeFeedInfoHolder.gameObject.SetActive(true);
				
		// microphone location weather
		} else if (tagGroup == TagGroup.MicrophoneInput){
			// These three groups show a fixed holder with no text filled in.
			microphoneFeedInfoHolder.gameObject.SetActive(true);
		} else if (tagGroup == TagGroup.Location){
			locationFeedInfoHolder.gameObject.SetActive(true);
		} else if (tagGroup == TagGroup.Weather){
			weatherFeedInfoHolder.gameObject.SetActive(true);
		}
		
				
	}
}
