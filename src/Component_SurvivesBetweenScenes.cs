/*
 * Keeps its GameObject alive across scene loads from Start on. It forwards each successful
 * purchase's product ID to Billing.Instance.postProcessPurchase.
 */
using UnityEngine;

using BrataRen.MergeDragons;

public class Component_SurvivesBetweenScenes : MonoBehaviour
{
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void PurchaseSuccess(string productId)
	{
		Billing.Instance.postProcessPurchase(productId);
	}
}
