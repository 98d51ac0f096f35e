/*
 * Shows a full-screen loading background while the data module loads, then fades it out and hands
 * off to the menu screen. Awake aligns the main camera's parent on x with this object, and Start
 * starts the load. FinishedLoad, once called, runs a 1.5-second tween from 1 to 0; each update
 * sets the alpha of the three sprites, and completion raises the menu's hand.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenManager : MonoBehaviour 
{
	public static LoadingScreenManager Instance;
	
	public tk2dSprite bkrdSprite;
	public tk2dSprite logoSprite;
	public tk2dSprite bloombergSprite;
	
	private void Awake()
	{
		Instance = this;
		
		Transform loadCamParent = Camera.main.transform.parent;
		Vector3 newParentPosition = loadCamParent.transform.position;
		newParentPosition.x = transform.position.x;
		loadCamParent.position = newParentPosition;
	}
	
	private void Start()
	{
		bkrdSprite.gameObject.SetActive(true);
		DataModule.Instance().SetupData();
	}

	public void FinishedLoad()
	{
	    Hashtable args = new Hashtable();
	  	args.Add("from", 1.0f);
	   	args.Add("to", 0.0f);
	   	args.Add("time", 1.5f);
	   	args.Add("onupdate", "FadeBkrd");
		args.Add("onupdatetarget", gameObject);
	    args.Add("oncomplete", "FadeBkrdComplete");
		args.Add("oncompletetarget", gameObject);		
	    iTween.ValueTo(gameObject, args);

	}

	private void FadeBkrd(float value)
	{
		// Only alpha changes; the tint stays white.
		bkrdSprite.color = new Color(1, 1, 1, value);
		logoSprite.color = new Color(1, 1, 1, value);
		bloombergSprite.color = new Color(1, 1, 1, value);
	}
	
	private void FadeBkrdComplete()
	{
		MenuScreenManager.Instance.RaiseHand();  
	}
}
