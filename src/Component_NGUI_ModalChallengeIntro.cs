/// <summary>
/// Fills the challenge intro with the goal texts, the target item's icon with its count written
/// like "x3", and the time limit. StartLevel hides the modal and shows the countdown only when
/// ShowLevelStartTipAndStartMusic returns false.
/// </summary>
public class Component_NGUI_ModalChallengeIntro : UnityEngine.MonoBehaviour
{
	public UILabel Title;
	public UILabel Make;
	public UILabel TimeLimit;
	public Component_NGUI_DrawnObjectIcon ItemTarget;
	public UILabel ItemTargetCount;
	public UnityEngine.GameObject ModalCountdown;

	public void Init (LevelData levelData)
	{
		Title.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Goal;
		Make.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Make;
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (levelData.LevelCompletion_PrefabName), ItemTarget, false, true, RenderQueueModifierID.FRONT);
		ItemTargetCount.text = string.Format ("x{0}", levelData.LevelCompletion_PrefabAmount);
		TimeLimit.text = Component_NGUI_LevelTimer.FormatTimeSpan (levelData.GetChallengeV2Data ().TimeLimit);
	}
	
	public void StartLevel ()
	{
		gameObject.SetActive (false);
		if (!Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic ())
		{
			ModalCountdown.SetActive (true);
		}
	}
}
