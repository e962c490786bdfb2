/*
 * Copies the gacha countdown text from GGGachaManager into the label every frame.
 */
using UnityEngine;

public class Component_NGUI_GachaCountdown : MonoBehaviour 
{
	public UILabel CountdownText;

	void Update()
	{
		CountdownText.text = BrataRen.MergeDragons.GGGachaManager.GetGachaCountdownText();
	}
}
