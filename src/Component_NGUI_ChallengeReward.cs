using UnityEngine;

/// <summary>
/// One reward tier of a challenge in the level info panel: the reward's icon and name, the time
/// limit the tier must be beaten in, and a check once the tier has been won.
/// </summary>
public class Component_NGUI_ChallengeReward : MonoBehaviour
{
	public Component_NGUI_DrawnObjectIcon RewardIcon;
	public UILabel RewardName;
	public UILabel TimeLimit;
	public GameObject WonCheckmark;

	public void Init( MatchObjectDefinition reward, bool alreadyWon, int timeLimit )
	{
		if( reward != null )
		{
			DrawnObject.CreateIcon_ForNGUI( reward.Prefab, RewardIcon, false, false, RenderQueueModifierID.FRONT );
			RewardName.text = reward.Name;
		}
		else
			RewardName.text = string.Empty;

		TimeLimit.text = Component_NGUI_LevelTimer.FormatTimeSpan( timeLimit );
		WonCheckmark.SetActive( alreadyWon );
	}
}
