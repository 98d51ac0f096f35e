/*
 * Turns sideways tilts of the device into a leaning pivot, a glow that brightens with each shake,
 * and alternating shake sounds, but only while switched on. Each significant movement re-arms a
 * one-second Reset, so holding still for a second zeroes the count and fades the glow. Enough
 * swings switch it off and call the menu's Hand_Btn.
 */
using UnityEngine;
using System.Collections;

public class BallShaker : MonoBehaviour {

	// - - - - - - - - - - - - - - - - - - - -
	private const float kCalmingFactor = 20;
	private const float kRotateFlickerBoundary = 0.2f;
	private const float kRotateMax = 0.04f;
	private const float kShakeMax = 15;
	
	
	public Transform rotatePivotTrans;
	public tk2dSprite glowSprite;
	public tk2dSprite pinkTriangle;
	
	// =================
	private bool isOn;
	
	private int shakeCounter;
	/// <summary>
	/// 0 means the last counted swing was to the left and 1 to the right; because it starts at 0,
	/// the first swing counted must go past +0.4.
	/// </summary>
	private int lastShakeSide;
	private float lastAccelerate;
	
	// - - - - - - - - - - - - - - - - - - - -
	#region Start or Update
	private void Start() {
		SwitchOff();
		rotatePivotTrans.eulerAngles = Vector3.zero;
		glowSprite.color = new Color(1,1,1,0);
	}
	
	private void Update() {
		
		if(!isOn) return;
		
		float accelerate = Input.acceleration.x;
	
		// Changes in x acceleration smaller than 0.2 either way are ignored; comparing squares
		// avoids taking an absolute value.
		if(Mathf.Pow(lastAccelerate - accelerate, 2) < Mathf.Pow(kRotateFlickerBoundary, 2)) return;
		lastAccelerate = accelerate;
		
		// The value is inverted, scaled and clamped to ±0.04 of a turn, so the pivot leans at most
		// 14.4 degrees; for example x = 0.5 gives -0.025, which AnimatePivot turns into -9
		// degrees.
		float percent = accelerate / kCalmingFactor * -1;
		percent = Mathf.Min(percent, kRotateMax);
		percent = Mathf.Max(percent, -kRotateMax);
		AnimatePivot(percent);
		
		// && binds tighter than ||, so a swing counts only when x passes -0.4 after a right swing
		// or +0.4 after a left one.
		if(lastShakeSide != 0 && accelerate < -0.4f || lastShakeSide != 1 && accelerate > 0.4f) {
			shakeCounter++;
			UseShakeCounter();
			lastShakeSide = accelerate < 0.4f ? 0 : 1;
			if(shakeCounter % 2 == 0) AudioController.Play("shake_left_01_loud");
			else AudioController.Play("shake_right_01_loud");
		}
		
		CancelInvoke("Reset");
		Invoke("Reset", 1);
		
	}
	
	private void UseShakeCounter() {
		
		if(shakeCounter > kShakeMax) {
			ShakeFinished();
		} else if(shakeCounter > 0 && shakeCounter <= kShakeMax) {
			// kShakeMax is a float, so this divides as floats: 3 swings give alpha 0.2, and the
			// 16th swing finishes instead.
			SetFadeGlow(shakeCounter / kShakeMax);
		}
		
	}
	
	private void ShakeFinished() {
		SwitchOff();
	    MenuScreenManager.Instance.Hand_Btn();
	}
	#endregion
	
	// - - - - - - - - - - - - - -
	#region Control on/off
	public void SwitchOn() {
		shakeCounter = 0;
		isOn = true;
	}
	
	public void SwitchOff() {
		Debug.Log("#SHAKE: switch off");
		isOn = false;
		iTween.StopByName("rotate_pivot");	
		iTween.StopByName("fade_out_glow");	
		
	}
	
	public void AnimateReset() {
		
		AnimatePivot(0);
		
		Hashtable hash = new Hashtable();
		
		hash.Add("name", "fade_out_glow_reset");
		hash.Add("from", glowSprite.color.a);
		hash.Add("to", 0);
		hash.Add("time", 0.5f);
		hash.Add("easetype", "linear");
		hash.Add("onupdate", "SetFadeGlow");
		hash.Add("onupdatetarget", this.gameObject);	
		hash.Add("oncomplete", "AnimateResetComplete");
		hash.Add("oncompletetarget", this.gameObject);
		
		iTween.ValueTo(this.gameObject, hash);
	}
	
	private void AnimateResetComplete() {
	}

	
	private void AnimatePivot(float value) {
			
		Hashtable hash = new Hashtable();
			hash.Add("name", "rotate_pivot");
			hash.Add("z", value * 360);
			hash.Add("time", kRotateFlickerBoundary);
			hash.Add("easetype", "linear");
			hash.Add("isLocal", true);
		iTween.RotateTo(rotatePivotTrans.gameObject, hash);
		
	}
	
	private void Reset() {
		shakeCounter = 0;
		
		Hashtable hash = new Hashtable();
		hash.Add("name", "fade_out_glow");
		hash.Add("from", glowSprite.color.a);
		hash.Add("to", 0);
		hash.Add("time", 1f);
		hash.Add("easetype", "linear");
		hash.Add("onupdate", "SetFadeGlow");
		hash.Add("onupdatetarget", this.gameObject);
	
		iTween.ValueTo(this.gameObject, hash);
	}
	
	private void SetFadeGlow(float value) {
		glowSprite.color = new Color(1,1,1, value);
	}
	
	private void SetTriangleGlow(float value) {
		pinkTriangle.color = new Color(1,1,1, value);
	}

	#endregion
}
