// Stand-in for the iTween plug-in: MoveTo, RotateTo, ScaleTo and ValueTo tween over the engine's simulated
// time, with the easings, ping-pong looping, names and callbacks that the game passes. A new move, rotation
// or scale of an object replaces the one it has running.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private string kind;
	private Hashtable args;
	private float startTime;
	private float duration;
	private bool local;
	private bool pingPong;
	private string tweenName;
	private Vector3 from;
	private Vector3 to;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void StopByName(string name)
	{
		foreach(GameObject o in Runtime.objects.ToArray())
			foreach(Component c in o.components.ToArray())
				if(c is iTween && ((iTween)c).tweenName == name) o.RemoveComponent(c);
	}

	/// <summary>
	/// Keys the stub does not read, such as delay, speed or onstart, are ignored, where iTween
	/// honours them.
	/// </summary>
	private static void Launch(GameObject target, string kind, Hashtable args)
	{
		if(kind != "value")
			foreach(Component c in target.components.ToArray())
				if(c is iTween && ((iTween)c).kind == kind) target.RemoveComponent(c);

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.startTime = Runtime.time;
		tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.local = args.Contains("isLocal") && (bool)args["isLocal"];
		tween.pingPong = "pingPong".Equals(args["looptype"]);
		tween.tweenName = args["name"] as string;
		if(kind == "value") {
			tween.from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
			tween.to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
			return;
		}
		tween.from = tween.Current();
		tween.to = new Vector3(Get(args, "x", tween.from.x), Get(args, "y", tween.from.y), Get(args, "z", tween.from.z));
	}

	private static float Get(Hashtable args, string key, float otherwise)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	private Vector3 Current()
	{
		if(kind == "move") return local ? transform.localPosition : transform.position;
		if(kind == "rotate") return local ? transform.localEulerAngles : transform.eulerAngles;
		return transform.localScale;
	}

	private void Apply(Vector3 v)
	{
		if(kind == "move" && local) transform.localPosition = v;
		else if(kind == "move") transform.position = v;
		else if(kind == "rotate" && local) transform.localEulerAngles = v;
		else if(kind == "rotate") transform.eulerAngles = v;
		else if(kind == "scale") transform.localScale = v;
		else Send("onupdate", v.x);
	}

	public void Update()
	{
		if(!gameObject.components.Contains(this)) return;

		float t = duration <= 0 ? 1 : (Runtime.time - startTime) / duration;
		bool finished = false;
		if(pingPong) {
			t %= 2;
			if(t > 1) t = 2 - t;
		}
		else if(t >= 1) {
			t = 1;
			finished = true;
		}
		float e = Ease(args["easetype"] as string, t);
		Apply(new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e));
		if(finished) {
			gameObject.RemoveComponent(this);
			Send("oncomplete", null);
		}
	}

	private static float Ease(string type, float t)
	{
		// Only these four names have their own curve; any other, such as easeOutQuad, takes the
		// fallback below, unlike iTween, which has a curve for each.
		switch(type) {
			case "linear": return t;
			case "easeInSine": return 1 - (float)Math.Cos(t * Math.PI / 2);
			case "easeOutSine": return (float)Math.Sin(t * Math.PI / 2);
			case "easeInOutSine": return (float)(1 - Math.Cos(t * Math.PI)) / 2;
		}
		// Unnamed: ease out exponentially.
		return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
	}

	private void Send(string key, object value)
	{
		string method = args[key] as string;
		if(method == null) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value);
	}
}
