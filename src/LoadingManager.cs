/*
 * Shows a background while DataModule sets up the data; on FinishedLoad it fades that background
 * from 1 to 0 over 1.5 seconds and then asks the menu to raise its hand.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour {

	public static LoadingManager Instance;
	
	public tk2dSprite bkrdSprite;
	
	// - - - - - - - - - - - - - - - - - - - -
	public LoadingManager() {
	}
	
	private void Awake() {
		// Set in Awake so other objects can reach Instance from their Start methods.
		Instance = this;
	}
	
	private void Start() {
		bkrdSprite.gameObject.SetActive(true);
		DataModule.Instance().SetupData();
	}
	
	// - - - - - - - - - - - - - - - -
	public void FinishedLoad() {
		Debug.Log("FinishedLoad");
		
		// So the flash doesnt appear
		Hashtable hash = new Hashtable();
		hash.Add("from", 1f);
		hash.Add("to", 0f);
		hash.Add("time", 1.5f);
		hash.Add("onupdate", "FadeBkrd");
		hash.Add("onupdatetarget", this.gameObject);	
		hash.Add("oncomplete", "FadeBkrdComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, hash);
		
	}
	
	private void FadeBkrd(float value) {
		bkrdSprite.color = new Color(1,1,1,value);
	}
	
	private void FadeBkrdComplete() {
		Debug.Log("Fade complete");
		MenuScreenManager.Instance.RaiseHand();
	}
}
