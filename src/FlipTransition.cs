/*
 * Plays a card flip between two views by rotating a pivot that holds a front and a back side,
 * filmed by its own camera while the other camera is turned off. StartTransitionToBack reparents
 * the sides onto the pivot and rotates it about y from 0 to 90 to 180 degrees, swapping the
 * visible side at the halfway callback. StartTransitionToFront continues from 180 to 270 to 360
 * and then puts the front side back. Each half takes half of transitionDuration and is chained
 * through iTween oncomplete callbacks. StartTransitionToFront reuses the camera position saved by
 * StartTransitionToBack, so the back transition must run first.
 */
using UnityEngine;
using System.Collections;

public class FlipTransition : MonoBehaviour {

	public Transform pivot;
	public Camera myCamera;
	public Camera otherCamera;
	public Transform otherCameraOldParent;
	public Transform frontSide;
	public Transform frontSideOldParent;
	public Transform backSide;
	
	public float transitionDuration = 3;
	
	private Vector3 otherCameraOldLocalPos;
	private Vector3 frontSideOldLocalPos;
	
	// - - - - - - - - - - - - - - - - - - - -
	private void Start() {
		myCamera.gameObject.SetActive(false);
		otherCamera.transparencySortMode = TransparencySortMode.Orthographic;
	}
	
	public void StartTransitionToBack() {
		otherCameraOldLocalPos = otherCamera.transform.localPosition;
		otherCamera.transform.parent = this.transform;
		// Assigning parent keeps the world position, so the saved local offset is reapplied to
		// keep the same offset under the new parent.
		otherCamera.transform.localPosition = otherCameraOldLocalPos;
		otherCamera.gameObject.SetActive(false);
		myCamera.gameObject.SetActive(true);
		
		frontSideOldLocalPos = frontSide.transform.localPosition;
		frontSide.transform.parent = pivot;
		frontSide.transform.localPosition = Vector3.zero;
		frontSide.gameObject.SetActive(true);
		
		backSide.transform.parent = pivot;
		backSide.transform.localPosition = Vector3.zero;
		// The back side waits hidden at the pivot origin until the pivot reaches 90 degrees.
		backSide.gameObject.SetActive(false);
		
		FlipToBack();
	}
	
	public void StartTransitionToFront() {
		otherCamera.gameObject.SetActive(false);
		myCamera.gameObject.SetActive(true);
		
		otherCamera.transform.parent = otherCameraOldParent;
		otherCamera.transform.localPosition = otherCameraOldLocalPos;
		
		FlipToFront();
	}
	
	// - - - - - - - - - - - - - - - - - - - -
	#region Animate
	private void FlipToBack() {
		
		Hashtable hash = new Hashtable();
		hash.Add("y", 90.0f);
		hash.Add("time", transitionDuration * 0.5f);
		hash.Add("easetype", "easeInSine");
		hash.Add("isLocal", true);
		hash.Add("oncomplete", "FlipToBackHalfComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.RotateTo(pivot.gameObject, hash);
	}
	
	private void FlipToBackHalfComplete() {
		frontSide.gameObject.SetActive(false);
		backSide.gameObject.SetActive(true);
		// The pivot is at 180 degrees when this half ends, which would show the back side
		// mirrored; flipping its x scale cancels that.
		backSide.transform.localScale = new Vector3(-1, 1, 1);
		
		Hashtable hash = new Hashtable();
		hash.Add("y", 180.0f);
		hash.Add("time", transitionDuration * 0.5f);
		hash.Add("easetype", "easeOutSine");
		hash.Add("isLocal", true);
		hash.Add("oncomplete", "FlipToBackComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.RotateTo(pivot.gameObject, hash);
	}
	
	private void FlipToBackComplete() {
		myCamera.gameObject.SetActive(false);
		otherCamera.gameObject.SetActive(true);
		InterpretationScreenManager.Instance.TransitionComplete();
	}
	
	private void FlipToFront() {
		
		Hashtable hash = new Hashtable();
		hash.Add("y", 270.0f);
		hash.Add("time", transitionDuration * 0.5f);
		hash.Add("easetype", "easeInSine");
		hash.Add("isLocal", true);
		hash.Add("oncomplete", "FlipToFrontHalfComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.RotateTo(pivot.gameObject, hash);
	}
	
	private void FlipToFrontHalfComplete() {
		backSide.gameObject.SetActive(false);
		frontSide.gameObject.SetActive(true);
		
		
		Hashtable hash = new Hashtable();
		hash.Add("y", 360.0f);
		hash.Add("time", transitionDuration * 0.5f);
		hash.Add("easetype", "easeOutSine");
		hash.Add("isLocal", true);
		hash.Add("oncomplete", "FlipToFrontComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.RotateTo(pivot.gameObject, hash);
	}
	
	private void FlipToFrontComplete() {
		frontSide.transform.parent = frontSideOldParent;
		frontSide.transform.localPosition = frontSideOldLocalPos;
		// The pivot ends at 360 degrees, and the rotation is zeroed so the front side returns
		// upright.
		frontSide.transform.eulerAngles = Vector3.zero;
		
		myCamera.gameObject.SetActive(false);
		otherCamera.gameObject.SetActive(true);
	}
	
	#endregion Animate
	

}
