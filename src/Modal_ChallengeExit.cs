/*
 * Holds three callbacks from Init for the shop, buy-time and exit buttons. Each button runs its
 * callback only when set, while Cancel just deactivates the modal without calling any.
 */
using UnityEngine;

public class Modal_ChallengeExit : MonoBehaviour
{
	private System.Action onShopClicked;
	private System.Action onTimeClicked;
	private System.Action onExitClicked;

	public void Init(System.Action onShopClicked, System.Action onTimeClicked, System.Action onExitClicked)
	{
		this.onShopClicked = onShopClicked;
		this.onTimeClicked = onTimeClicked;
		this.onExitClicked = onExitClicked;
	}

	public void OnShopClicked()
	{
		if( onShopClicked != null )
			onShopClicked();
	}

	public void OnBuyTimeClicked()
	{
		if( onTimeClicked != null )
			onTimeClicked();
	}

	public void OnExitAnywayClicked()
	{
		if( onExitClicked != null )
			onExitClicked();
	}

	public void OnCancelClicked()
	{
		gameObject.SetActive( false );
	}
}
