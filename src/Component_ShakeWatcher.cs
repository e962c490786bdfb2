/*
 * Measures how far the object's local position moved in x and y since the previous frame and
 * exposes it as ShakeAmountThisFrame; Start records the first position so the first Update gives a
 * real delta.
 */
using UnityEngine;

public class Component_ShakeWatcher : MonoBehaviour {
	private Vector2 m_lastFramePosition;
	
	public Vector2 ShakeAmountThisFrame = Vector2.zero;
	
	


	// Use this for initialization
	void Start () {
		RecordPosition();
	}
	
	// Update is called once per frame
	void Update () {
		ShakeAmountThisFrame = new Vector2(
			gameObject.transform.localPosition.x - m_lastFramePosition.x,
			gameObject.transform.localPosition.y - m_lastFramePosition.y);
		RecordPosition();
	}
	
	private void RecordPosition() {
		m_lastFramePosition = new Vector2(
			gameObject.transform.localPosition.x,
			gameObject.transform.localPosition.y);
	}
}
