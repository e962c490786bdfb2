/*
 * At start, shows how many more won levels are needed to unlock the camp. It hides itself once the
 * unlocking level has ever been completed, or while two or fewer levels have been won.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ToUnlockCamp : MonoBehaviour
{
	// === Constants ==============================================================
	public const string k_levelIDThatUnlocksCamp = "Level_Grasslands_2";
	public const int k_numLevelsToUnlockCamp = 6;
	public const int k_numLevelsBeforeWhichDoNotShow = 2;
	
	// === Setup ==================================================================
	public GameObject m_container;
	public UILabel m_label;
	
	// === Monobehaviour Functions ================================================
	// Use this for initialization
	void Start ()
	{
		// If the unlocking level is missing from the level data, only this component is destroyed,
		// and the GameObject stays as it is.
		if(!LevelDataManager.LevelData.ContainsKey(k_levelIDThatUnlocksCamp))
		{
			GuiManager.ErrorMessage("Component_NGUI_ToUnlockCamp cannot find level that unlocks camp in level data: " +
									k_levelIDThatUnlocksCamp);
			Destroy(this);
			return;
		}
		
		int numLevelsWon = LevelDataManager.GetNumLevelsWon();
		if(LevelDataManager.LevelData[k_levelIDThatUnlocksCamp].EverCompleted || numLevelsWon <= k_numLevelsBeforeWhichDoNotShow)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// For example, 4 levels won gives 6 - 4 = 2 levels left.
		int numLevelsLeftToUnlock = k_numLevelsToUnlockCamp - numLevelsWon;
		string labelText = ScriptLocalization.Script.ToUnlockCamp;
		labelText = labelText.Replace("{0}", numLevelsLeftToUnlock.ToString());
		// With one level left, the plural word in the text is swapped for the singular word.
		if(numLevelsLeftToUnlock == 1)
			labelText = labelText.Replace(ScriptLocalization.Script.GameLevel_Plural, ScriptLocalization.Script.GameLevel_Singular);
		
		m_label.text = labelText;
		m_container.SetActive(true);
	}
}
