/*
 * Fades the alpha of every tk2d text mesh and sprite under this object, itself included, between 0
 * and 1 over fadeDuration seconds.
 */
using UnityEngine;
using System.Collections;

public class IterativeFade : MonoBehaviour {

	// - - - - - - - - - - - - - - - - - - - -
	public float fadeDuration = 1;
	
	
	// - - - - - - - - - - - - - - - - - - - -
	public void FadeOut() {
		FadeTo(1,0, "FadeOutFinished");
	}
	
	public void FadeIn() {
		FadeTo(0,1, "FadeInFinished");
	}
	
	public void ForceToOut() {
		// Sets alpha to 0 at once, with no tween and no completion callback.
		UpdateValue(0);
	}
	
	
	private void FadeTo(float from, float to, string afters) {
		
		Hashtable hash = new Hashtable();
		
		hash.Add("name", "iterativefade");
		hash.Add("from", from);
		hash.Add("to", to);
		hash.Add("time", fadeDuration);
		hash.Add("easetype", "linear");
		hash.Add("onupdate", "UpdateValue");
		hash.Add("onupdatetarget", this.gameObject);	
		hash.Add("oncomplete",afters);
		hash.Add("oncompletetarget", this.gameObject);
		
		iTween.ValueTo(this.gameObject, hash);
	}
	
	private void UpdateValue(float value) {
		
		// Components are looked up on every update step, so children added during a fade are faded
		// too; red, green and blue are kept.
		tk2dTextMesh[] textMeshes = this.transform.GetComponentsInChildren<tk2dTextMesh>();
		foreach(tk2dTextMesh t in textMeshes) {
			t.color = new Color(t.color.r, t.color.g, t.color.b, value);
		}
		
		tk2dBaseSprite[] sprites = this.transform.GetComponentsInChildren<tk2dBaseSprite>();
		foreach(tk2dBaseSprite t in sprites) {
			t.color = new Color(t.color.r, t.color.g, t.color.b, value);
		}
		
	}
	
	private void FadeOutFinished() {
	}
	
	private void FadeInFinished() {
	}
}
