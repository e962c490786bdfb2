// Stand-in for NGUI's NGUITools helpers that the game calls: adding a prefab copy under a parent,
// and destroying an object (taken off its parent at once, so a grid repositioned in the same frame
// no longer counts it).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, at its origin with unit scale, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
