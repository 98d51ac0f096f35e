using UnityEngine;

// Interface for Singleton MonoBehaviour Objects.
internal interface ISingletonMonoBehaviour  {
	/// <summary>
	/// Reports whether this instance is the singleton object.
	/// </summary>
	bool isSingletonObject {get;}
}
