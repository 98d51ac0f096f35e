// Stand-in for the Unity engine (UnityEngine): the objects, components and transforms that the game's
// scripts call. Positions add up through parents without rotation or scale; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// As in the engine, a destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		public string name;
		private bool destroyed;

		/// <summary>
		/// Marks the object at once and leaves a component in its object's list, where Unity
		/// destroys at the end of the frame and removes a destroyed component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if((object)obj != null) obj.destroyed = true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aGone = (object)a == null || a.destroyed;
			bool bGone = (object)b == null || b.destroyed;
			return aGone || bGone ? aGone && bGone : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Runtime.invocations.Add(new Runtime.Invocation { target = this, method = methodName, due = Runtime.time + time, order = Runtime.invocationCount++ });
		}

		public void CancelInvoke()
		{
			Runtime.invocations.RemoveAll(i => i.target == this);
		}

		public void CancelInvoke(string methodName)
		{
			Runtime.invocations.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			coroutine.Step();
			if(!coroutine.done) Runtime.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	/// <summary>
	/// A running routine: it goes on a frame after each yield, or once the coroutine it yields has ended.
	/// </summary>
	public sealed class Coroutine
	{
		private readonly System.Collections.IEnumerator routine;
		internal bool done;

		internal Coroutine(System.Collections.IEnumerator routine)
		{
			this.routine = routine;
		}

		internal void Step()
		{
			// Any yielded value other than an unfinished Coroutine resumes after one frame here,
			// so a WaitForSeconds does not wait as it does in Unity.
			Coroutine nested = routine.Current as Coroutine;
			if(nested != null && !nested.done) return;
			done = !routine.MoveNext();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Runtime.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Sets the flag only; Unity also calls OnEnable or OnDisable on the object's behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			// Awake runs only once Runtime.running is set; Unity calls it at once on an active
			// object.
			if(Runtime.running) Runtime.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components) if(c is T) return (T)c;
			return null;
		}

		internal void RemoveComponent(Component component)
		{
			components.Remove(component);
		}

		/// <summary>
		/// Calls the named method, private too, on every behaviour of this object: with the value where the
		/// method takes one argument.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach(Component c in components.ToArray()) {
				MethodInfo method = Runtime.FindMethod(c.GetType(), methodName);
				if(method == null) continue;
				Runtime.Call(method, c, method.GetParameters().Length == 1 ? new object[] { value } : null);
				received = true;
			}
			if(!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();
		private Vector3 localAngles;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Setting the parent keeps the world position, as the engine does.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localEulerAngles {
			get { return localAngles; }
			set { localAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		public Vector3 eulerAngles {
			get { return parentTransform == null ? localAngles : parentTransform.eulerAngles + localAngles; }
			set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		private static float Wrap(float angle)
		{
			return ((angle % 360f) + 360f) % 360f;
		}

		/// <summary>
		/// This object's and its active children's components of the type, as the engine gives them by default.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found) where T : Component
		{
			if(!gameObject.activeSelf) return;
			foreach(Component c in gameObject.components) if(c is T) found.Add((T)c);
			foreach(Transform child in children) child.Collect(found);
		}
	}

	public class Camera : Component
	{
		/// <summary>
		/// The host sets the scene's main camera.
		/// </summary>
		public static Camera main { get; set; }

		/// <summary>
		/// Unity's default is 5, not 480.
		/// </summary>
		public float orthographicSize = 480;
		public TransparencySortMode transparencySortMode;

		private Vector2 WorldSize()
		{
			float height = orthographicSize * 2;
			return new Vector2(height * Screen.width / Screen.height, height);
		}

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector2 size = WorldSize();
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x / Screen.width - 0.5f) * size.x, centre.y + (point.y / Screen.height - 0.5f) * size.y, point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector2 size = WorldSize();
			Vector3 centre = transform.position;
			return new Vector3(((point.x - centre.x) / size.x + 0.5f) * Screen.width, ((point.y - centre.y) / size.y + 0.5f) * Screen.height, point.z - centre.z);
		}
	}

	public enum TransparencySortMode
	{
		Default,
		Orthographic
	}

	public class Renderer : Component
	{
		/// <summary>
		/// A plain field shared by reference; Unity's renderer.material makes an instance copy on
		/// first access.
		/// </summary>
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
		public Vector2 mainTextureScale;
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
	}
}
