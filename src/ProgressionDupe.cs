/*
 * Holds inspector references to the glass sprite, the cracks sprite and an explosion parent
 * object.
 */
using UnityEngine;

public class ProgressionDupe : MonoBehaviour
{
	public SpriteRenderer glass;
	public SpriteRenderer cracks;
	public GameObject explosionParent;
}
