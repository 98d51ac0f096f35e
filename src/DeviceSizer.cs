using UnityEngine;

public class DeviceSizer : MonoBehaviour {

	// - - - - - - - - - - - - - - - - - - - -
	// Designed for art assets
	
	public float maxScale;
	
	
	// - - - - - - - - - - - - - - - - - - - -
	void Awake () {
		ScaleForDevice();
	}
	
	void Update() {
		if(DebugSettings.dynamicScreenSizing) ScaleForDevice();
	}
	

	void ScaleForDevice() {
		
		// Scale to be about same height and width as 1 unit = 1 pixel camera
		float camWorldWidth = UtilityFunctions.GetCamWorldWidth();
		// For example, a camera twice defaultWidth wide gives scale 2. A maxScale of 0 or less
		// means no cap; z stays 1.
		float ratio = camWorldWidth / UtilityFunctions.defaultWidth;
		if(maxScale > 0) ratio = Mathf.Min(ratio, maxScale);
		
		Vector3 v = new Vector3(ratio, ratio, 1);
		transform.localScale = v;
		
	}
}
