/*
 * Fills one reward row of a competition screen: an icon drawn from the reward's prefab, the name
 * from its MatchObjectDefinition, and an "X{count}" label. InitForEventOver also styles a tier
 * header. It clamps the level into 0–4 so the same index picks both the sprite names and the
 * localized text, running from Diamond at 0 to Bronze at 4.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_CompetitionWelcomeRewardItem : MonoBehaviour {

	public Component_NGUI_DrawnObjectIcon rewardIcon;

	public UILabel rewardDescription;

	public UILabel itemCountText;

	public UILabel HeaderLabel;
	public UISprite HeaderSprite;
	public UISprite HeaderArrow;

	/// <summary>
	/// Ordered best tier first. The index has to agree with the switch in InitForEventOver, and it
	/// uses the same 0–4 tier order as the reward views in GGLeaderboardView.
	/// </summary>
	private string[] headerSpriteIds = new string[]{"Diamond", "Platinum", "Gold", "Silver", "Bronze"};


	public Component_NGUI_CompetitionWelcomeRewardItem () {

	}

	public void InitForEventOver (string rewardId, int itemCount, int position, int level) {
        // Clamping keeps the array lookups in range: level 7 becomes 4 (Bronze) and -2 becomes 0
        // (Diamond). As a result, the switch default below cannot be reached.
        level = Mathf.Clamp(level, 0, headerSpriteIds.Length - 1);
		HeaderSprite.spriteName = "LeaderboardTierLabel" + headerSpriteIds [level];
		HeaderArrow.spriteName = "LeaderboardTierLabel" + headerSpriteIds [level] + "Point";

		string headerText = string.Empty;
		switch (level) {
		case 4:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Bronze;
			break;
		case 3:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Silver;
			break;
		case 2:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Gold;
			break;
		case 1:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Platinum;
			break;
		case 0:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Diamond;
			break;
		default:
			headerText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Bronze;
			break;
		}
		HeaderLabel.text = headerText;
		// Draws the icon and enables it only after the header is set, so the header shows even if
		// a later step fails for an unknown reward id.
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (rewardId), rewardIcon, false, true);
		rewardIcon.enabled = true;
		MatchObjectDefinition reward = MatchObjectDefinition.Definitions [rewardId];
		rewardDescription.text = reward.Name;
		itemCountText.text = string.Format ("X{0}", itemCount);
	}

	public void Init (string rewardId, int itemCount, bool isHighlighted) {
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (rewardId), rewardIcon, false, true);
		rewardIcon.enabled = true;
		MatchObjectDefinition reward = MatchObjectDefinition.Definitions [rewardId];
		rewardDescription.text = reward.Name;
		itemCountText.text = string.Format ("X{0}", itemCount);
	}
}
