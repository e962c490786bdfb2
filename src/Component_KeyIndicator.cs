/*
 * Shows a key's state on the board: it swaps the sprite between two inspector colors and turns its
 * particle object on or off to show alive or dead. It opens an info popup at the key's world
 * position under the board's in-world UI root. It also shows pending-unlock particles until an
 * animation event hides them again.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_KeyIndicator : MonoBehaviour
{
	public Color aliveColor;
	public Color deadColor;
	public SpriteRenderer spriteRenderer;
	public ParticleSystem particleSystem;
	public GameObject pendingUnlockParticles;
	
	public void MakeDead()
	{
		spriteRenderer.color = deadColor;
		particleSystem.gameObject.SetActive(false);
	}
	
	public void MakeAlive()
	{
		spriteRenderer.color = aliveColor;
		particleSystem.gameObject.SetActive(true);
	}

	public void ShowInfoPopup()
	{
		GameObject prefabObj = NGUITools.AddChild(Board.InWorldUIRoot, PrefabDB.GetPrefab("NGUI_InWorld_KeyObject_Popup"));
		prefabObj.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale;
		prefabObj.transform.position = gameObject.transform.position;
	}

	public void ValidUnlockPending()
	{
		pendingUnlockParticles.SetActive( true );
	}

	public void ValidUnlockPending_Ended()	// event called from animation.
	{
		pendingUnlockParticles.SetActive( false );
	}
}
