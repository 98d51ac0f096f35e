// The example host: plays Unity's part for the game's scripts. It builds the scene from the game's real
// classes, runs the stand-in engine's frames, and turns typed commands into touches, shakes and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the screen managers by class name; Build makes the scene, Start runs the first frame, and
/// each Command call then moves the simulated time on.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Seconds of simulated time in one frame: every command other than quit and wait ends with one
	/// frame of this length, and wait and shake step by it too.
	/// </summary>
	public const float frameTime = 0.05f;

	/// <summary>
	/// Keyed by the manager's class name, which is the name commands use, as in "press
	/// MenuScreenManager About_Btn".
	/// </summary>
	private readonly Dictionary<string, MonoBehaviour> screens = new Dictionary<string, MonoBehaviour>();

	public T Screen<T>() where T : MonoBehaviour
	{
		return (T)screens[typeof(T).Name];
	}

	/// <summary>
	/// A main camera under a parent, one object a screen with its manager, and every object that their public
	/// fields name; the screens' shared parts are joined by hand.
	/// </summary>
	public static GameHost Build()
	{
		// Reset comes before any object is made, since each new GameObject adds itself to
		// Runtime.objects.
		Runtime.Reset();
		Application.platform = RuntimePlatform.Android;
		GameHost host = new GameHost();

		GameObject cameraHolder = new GameObject("CameraHolder");
		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.transform.parent = cameraHolder.transform;
		// The stub's Camera.main is a plain settable property, so the main camera is whatever is
		// assigned here.
		Camera.main = cameraObject.AddComponent<Camera>();
		// Half the screen height makes one world unit one pixel: at 640 by 960 the size is 480, so
		// the camera sees 960 high and 960 × 640 / 960 = 640 wide.
		Camera.main.orthographicSize = UnityEngine.Screen.height / 2f;

		LoadingScreenManager loading = host.AddScreen<LoadingScreenManager>(0);
		MenuScreenManager menu = host.AddScreen<MenuScreenManager>(0);
		FeedScreenManager feed = host.AddScreen<FeedScreenManager>(0);
		ArtworkScreenManager artwork = host.AddScreen<ArtworkScreenManager>(0);
		InterpretationScreenManager interpretation = host.AddScreen<InterpretationScreenManager>(0);
		BonusScreenManager bonus = host.AddScreen<BonusScreenManager>(3000);
		SettingsScreenManager settings = host.AddScreen<SettingsScreenManager>(0);
		AboutScreenManager about = host.AddScreen<AboutScreenManager>(0);

		// The flip's cameras and sides are set by hand before Fill, which leaves set fields alone
		// and makes children only for those still null.
		FlipTransition flip = new GameObject("ArtFlip").AddComponent<FlipTransition>();
		flip.otherCamera = Camera.main;
		flip.otherCameraOldParent = cameraHolder.transform;
		flip.frontSide = Child(artwork.transform, "FrontSide").transform;
		flip.frontSideOldParent = artwork.transform;
		flip.backSide = interpretation.transform;
		artwork.artFlipTransition = flip;
		interpretation.artFlipTransition = flip;
		Fill(flip);

		// Fill skips array fields, so the four answer meshes are made here as children answer1 to
		// answer4.
		bonus.answerTextMeshes = new tk2dTextMesh[4];
		for(int i = 0; i < 4; i++) bonus.answerTextMeshes[i] = Child(bonus.transform, "answer" + (i + 1)).AddComponent<tk2dTextMesh>();

		// Runs after the hand wiring so those fields stay as set; every null field of a screen,
		// and of each component Fill creates, gets a child.
		foreach(MonoBehaviour screen in host.screens.Values) Fill(screen);
		// Fill gave the shaker its own pinkTriangle child; this points it at the menu's, so both
		// share one object.
		menu.ballShaker.pinkTriangle = menu.pinkTriangle;
		// renderer finds its Renderer with GetComponent, so without this the canvas would have
		// none.
		artwork.artworkCanvas.AddComponent<Renderer>();
		menu.contentHolder.gameObject.AddComponent<DeviceSizer>().maxScale = 2;
		return host;
	}

	private T AddScreen<T>(float x) where T : MonoBehaviour
	{
		GameObject screen = new GameObject(typeof(T).Name);
		screen.transform.position = new Vector3(x, 0, 0);
		T manager = screen.AddComponent<T>();
		screens[typeof(T).Name] = manager;
		return manager;
	}

	private static GameObject Child(Transform parent, string name)
	{
		// The child is made at the origin and the parent setter keeps world position, so under the
		// bonus screen at x 3000 its localPosition.x becomes -3000.
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}

	/// <summary>
	/// Gives each empty public field a new child object of the field's type, named after the field.
	/// </summary>
	private static void Fill(Component owner)
	{
		foreach(FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = field.FieldType;
			// Fields already set, and fields of other types such as arrays, strings and numbers,
			// are skipped.
			if(field.GetValue(owner) != null || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) continue;
			GameObject child = Child(owner.transform, field.Name);
			// A Transform field takes the child's own transform rather than a second Transform
			// component.
			if(type == typeof(GameObject)) field.SetValue(owner, child);
			else if(type == typeof(Transform)) field.SetValue(owner, child.transform);
			else {
				// Any other component type is added and filled in turn, so nested component fields
				// get their own children.
				Component component = child.AddComponent(type);
				field.SetValue(owner, component);
				Fill(component);
			}
		}
	}

	public void Start()
	{
		Runtime.Start();
		Runtime.Frame(frameTime);
	}

	/// <summary>
	/// Runs one typed command and at least one frame; false for quit.
	/// </summary>
	public bool Command(string line)
	{
		// Blank and space-only lines give no words and return before logging or running a frame.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return true;
		Debug.Log("#HOST: > " + line);
		GameObject artworkScreen = screens["ArtworkScreenManager"].gameObject;
		Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		switch(words[0]) {
			case "quit":
				return false;
			case "wait":
				// wait returns here, so it runs no extra frame after its own.
				Runtime.Run(Number(words[1]), frameTime);
				return true;
			case "shake":
				// Each swing is one frame with x acceleration alternating +0.8 and -0.8; the
				// default 16 swings take 16 × 0.05 = 0.8 seconds, then acceleration goes back to
				// zero.
				int swings = words.Length > 1 ? int.Parse(words[1]) : 16;
				for(int i = 0; i < swings; i++) {
					Input.acceleration = new Vector3(i % 2 == 0 ? 0.8f : -0.8f, 0, 0);
					Runtime.Frame(frameTime);
				}
				Input.acceleration = Vector3.zero;
				break;
			case "press":
				screens[words[1]].gameObject.SendMessage(words[2]);
				break;
			case "toggle":
				MonoBehaviour screen = screens[words[1]];
				// The field is read by reflection and flipped before the message, so the handler
				// sees the new state; a field holding no tk2dUIToggleButton makes the cast throw.
				tk2dUIToggleButton toggle = (tk2dUIToggleButton)screen.GetType().GetField(words[2]).GetValue(screen);
				toggle.IsOn = !toggle.IsOn;
				screen.gameObject.SendMessage(words[3]);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				break;
			case "swipe":
				// Any word other than left swipes right, 200 pixels from the screen centre, (320,
				// 480) at 640 by 960.
				bool left = words[1] == "left";
				artworkScreen.SendMessage("OnSwipe", new SwipeGesture { Position = centre, Move = new Vector2(left ? -200 : 200, 0), Direction = left ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right });
				break;
			case "tap":
				artworkScreen.SendMessage("OnTap", new TapGesture { Position = new Vector2(Number(words[1]), Number(words[2])) });
				break;
			case "pinch":
				artworkScreen.SendMessage("OnPinch", new PinchGesture { Delta = Number(words[1]) });
				break;
			case "drag":
				artworkScreen.SendMessage("OnDrag", new DragGesture { Position = centre, DeltaMove = new Vector2(Number(words[1]), 0) });
				break;
			case "fingerup":
				artworkScreen.SendMessage("OnFingerUp", new FingerUpEvent());
				break;
			case "orient":
				Input.deviceOrientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), words[1]);
				break;
			case "alert":
				// The title is the raw line after the first "alert", trimmed, so "alert Not Now"
				// answers "Not Now" with its inner space kept.
				EtceteraAndroidManager.alertButtonClicked(line.Substring(line.IndexOf("alert") + "alert".Length).Trim());
				break;
			case "location":
				// Latitude, longitude and an optional third number that defaults to 10.
				Input.location.SetFix(Number(words[1]), Number(words[2]), words.Length > 3 ? Number(words[3]) : 10);
				break;
			case "mic":
				Microphone.wavFile = words[1];
				break;
			default:
				Debug.Log("#HOST: unknown command '" + words[0] + "'");
				break;
		}
		Runtime.Frame(frameTime);
		return true;
	}

	private static float Number(string word)
	{
		// InvariantCulture makes "51.5079" parse as a decimal even when a test sets CurrentCulture
		// to de-DE.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
