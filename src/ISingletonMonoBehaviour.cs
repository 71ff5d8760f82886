using UnityEngine;

// Any Singleton object should implement this interface for making sure it's only replicated if momentarily needed for a scene and not permanently
interface ISingletonMonoBehaviour {

	/// <summary>
	/// True when the object is a singleton copy.
	/// </summary>
	bool isSingletonObject {get;}

}
