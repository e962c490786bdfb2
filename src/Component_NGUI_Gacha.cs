/*
 * Fills a three-tier gacha popup (small, medium, large) from a live event definition: currency
 * icons, cost labels, tier item icons, reward-count ranges and two possible-reward icons per tier.
 * Each tier button asks GGGachaManager to buy that level, and the popup hides only when the
 * callback reports success. While enabled, Update keeps the small cost label in step with whether
 * the small gacha is currently free.
 */
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using I2.Loc;
using UnityEngine;
using Script = I2.Loc.ScriptLocalization.Script;

public class Component_NGUI_Gacha : MonoBehaviour
{
	private Component_NGUI_UITransition transition;

	public UILabel resourceRewardCountLabel_Small;
	public UILabel resourceRewardCountLabel_Medium;
	public UILabel resourceRewardCountLabel_Large;
	public UILabel costLabel_Small;
	public UILabel costLabel_Medium;
	public UILabel costLabel_Large;
	public UILabel TitlePopup;

	public UISprite[] resourceIcons;

	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Small;
	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Medium;
	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Large;

	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Small;
	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Medium;
	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Large;

	/// <summary>
	/// Copy of the small tier's cost from Init, so that Update can restore the label after a free
	/// period ends.
	/// </summary>
	int smallGachaCost;

	void Awake()
	{
		transition = GetComponent<Component_NGUI_UITransition>();
	}


	void Update()
	{
		if ( GGGachaManager.IsGachaFree() )
			costLabel_Small.text = "0";
		else
			costLabel_Small.text = smallGachaCost.ToString();
		
	}


	public void Init(string resourceId, LiveEventGachaRO gachaDefinition)
	{
		foreach( var icon in resourceIcons )
			icon.spriteName = resourceId;

		// The tier map must hold the keys "small", "medium" and "large". Each tier's PrefabName
		// and the RewardId of its first two Items must be keys of
		// MatchObjectDefinition.Definitions.
		var small = gachaDefinition.GachaTierMap[ "small" ];
		var medium = gachaDefinition.GachaTierMap[ "medium" ];
		var large = gachaDefinition.GachaTierMap[ "large" ];

		costLabel_Small.text = small.Cost.ToString();
		costLabel_Medium.text = medium.Cost.ToString();
		costLabel_Large.text = large.Cost.ToString();
		smallGachaCost = small.Cost;


		DrawnObject.CreateIcon_ForNGUI( MatchObjectDefinition.Definitions[small.PrefabName].Prefab, gachaItemIcon_Small );
		DrawnObject.CreateIcon_ForNGUI( MatchObjectDefinition.Definitions[medium.PrefabName].Prefab, gachaItemIcon_Medium );
		DrawnObject.CreateIcon_ForNGUI( MatchObjectDefinition.Definitions[large.PrefabName].Prefab, gachaItemIcon_Large );
		
		// Small and medium show only a minimum, such as "5+", while large shows the full range,
		// such as "5-10".
		resourceRewardCountLabel_Small.text = string.Format("{0}+", small.MinResource);
		resourceRewardCountLabel_Medium.text = string.Format("{0}+", medium.MinResource);
		resourceRewardCountLabel_Large.text = string.Format("{0}-{1}", large.MinResource, large.MaxResource);

		// Exactly the first two items of each tier are drawn, so each Items list and each icon
		// array needs at least two entries.
		for( int i = 0; i < 2; i++ )
		{
			var def = MatchObjectDefinition.Definitions[small.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI( def.Prefab, possibleRewardIcons_Small[i] );
		}
		for( int i = 0; i < 2; i++ )
		{
			var def = MatchObjectDefinition.Definitions[medium.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI( def.Prefab, possibleRewardIcons_Medium[i] );
		}
		for( int i = 0; i < 2; i++ )
		{
			var def = MatchObjectDefinition.Definitions[large.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI( def.Prefab, possibleRewardIcons_Large[i] );
		}

		TitlePopup.text = string.Format(Script.Thanksgiving_Event_Gacha_Title, GGEventDefinition.EventName);



	}

	public void OnSmallGachaClicked()
	{
		GGGachaManager.TryPurchaseGacha( GGGachaManager.GachaLevel.Small, OnPurchase );
	}

	public void OnMediumGachaClicked()
	{
		GGGachaManager.TryPurchaseGacha( GGGachaManager.GachaLevel.Medium, OnPurchase );
	}

	public void OnLargeGachaClicked()
	{
		GGGachaManager.TryPurchaseGacha( GGGachaManager.GachaLevel.Large, OnPurchase );
	}

	void OnPurchase(bool success)
	{
		// A failed purchase leaves the popup open.
		if( success )
			Hide();
	}

	public void Show()
	{
		// Show can be reached before Awake has run, so the transition is fetched here if it is
		// still unset.
		if( transition == null )
			transition = GetComponent<Component_NGUI_UITransition>();

		transition.Show();
	}

	public void Hide()
	{
		transition.Hide();
	}

}
