using UnityEngine;

/// <summary>
/// Simply holds class references to gameObjects, so they can be dragged and dropped
/// onto other scripts that wouldn't be able to see these gameObjects otherwise.
/// </summary>
 
public class GameObjectContainer : MonoBehaviour {
	/// <summary>
	/// Fields are only references for the Inspector; nothing here reads them.
	/// </summary>
	public GameObject GameObject1;
	public GameObject GameObject2;
	public GameObject GameObject3;
}
