/*
 * Drives the bottom info bar for the selected board object: its name, rarity colours, description,
 * action, sell/trash, dragon power and chain info buttons. ShowFor fills the bar from a
 * DrawnObject and stores it in m_activeInfoObject. The button handlers act on that stored object,
 * and ObjectDeselected clears it. Whether the bar is open comes from
 * Game.Instance.ShowingObjectInfoBar, which ShowHideButtonPressed toggles and
 * UpdateVisibilityOfInfoBarBasedOnCurrentState applies through the panel's transition component.
 * ShowForDefinition shows a definition without selecting an object.
 */
using UnityEngine;
using System;


using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_ObjectInfoBar : MonoBehaviour {

	public UIWidget ObjectInfoPanel;
	public UILabel ObjectName;
	public UILabel ObjectDesc;

	public UIButton Button_Action;
	public UIButton Button_Info;
	public UIButton Button_AddToInventory;
	public UIButton Button_Sell;
	public UI2DSprite SellIcon;
	public UI2DSprite TrashIcon;
	public UILabel Button_Action_Text;

	public UILabel Button_Sell_Amount;
	public UILabel Label_SellText;

	public GameObject DragonPowerContainer;
	public UILabel Label_DragonPower;

	public GameObject ShowHideButton_LeftArrow;
	public GameObject ShowHideButton_RightArrow;

	public GameObject ChainInfoButton_ForDragons;
	public GameObject ChainInfoButton_ForNonDragons;

	/// <summary>
	/// White at 40% alpha, used for the name label when nothing is selected.
	/// </summary>
	public static Color Color_NothingSelected = new Color(1f, 1f, 1f, 0.4f);

	/// <summary>
	/// Null after deselection. The null checks in the handlers below make them do nothing in that
	/// case.
	/// </summary>
	private DrawnObject m_activeInfoObject;
	private Component_NGUI_UITransition m_UITransition;


	// Use this for initialization
	void Start () {
		// The transition must sit on ObjectInfoPanel itself. The visibility method uses this
		// reference.
		m_UITransition = ObjectInfoPanel.GetComponent<Component_NGUI_UITransition>();
		if(m_UITransition == null) GuiManager.ErrorMessage("Component_ObjectInfoBar expected to find a Component_NGUI_UITransition, but could not.");
	}


	public void ShowHideButtonPressed(){
		// The open/closed state lives on Game.Instance, not on this component. Toggling it here
		// and then applying it keeps both in step.
		Game.Instance.ShowingObjectInfoBar = !Game.Instance.ShowingObjectInfoBar; // toggle flag
		UpdateVisibilityOfInfoBarBasedOnCurrentState(true);
		
		// The info bar tip is shown only when the bar has just been closed.
		if(Game.Instance.ShowingObjectInfoBar == false){
			TomeTip.ShowGameTip(GameTipTypeID.Tip_InfoBar);
		}
	}

	public void UpdateVisibilityOfInfoBarBasedOnCurrentState(bool playOpenCloseSound){
		if(Game.Instance.ShowingObjectInfoBar == true){
			m_UITransition.Show(playOpenCloseSound);
		}else{
			m_UITransition.HideWithParams(playOpenCloseSound);
		}

		// The arrows mirror the flag: the left arrow shows while the bar is open, the right one
		// while it is closed.
		ShowHideButton_LeftArrow.SetActive(Game.Instance.ShowingObjectInfoBar);
		ShowHideButton_RightArrow.SetActive(!Game.Instance.ShowingObjectInfoBar);
	}

	public void TryTriggerObjectAction(){
		// if it isn't the object selected then don't send the event
		if(m_activeInfoObject != null && (m_activeInfoObject.gameObject != null) && m_activeInfoObject.IsInASelectableState() )
			m_activeInfoObject.TriggerTapBehavior();
	}

	public void DragonPowerClicked(){
		if(m_activeInfoObject == null) return;
		if(m_activeInfoObject.IsAMonster == false) return;

		// The dialog title is the localized label, a colon and space, then this value.
		string body = m_activeInfoObject.AsMonster.MonsterDef.DragonPower.ToString();
		GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.DragonPower+": "+body, I2.Loc.ScriptLocalization.Script.Dialog_DragonPowerInfo_Body, I2.Loc.ScriptLocalization.Script.Button_GotIt, false);
	}

	public void TrashSellButtonClicked(){
		if(m_activeInfoObject == null) return;
		// Does nothing unless the object reports it can be sold right now.
		if(m_activeInfoObject.IsInASellableState(false) == false) return;
		m_activeInfoObject.TrySell(false, false);
	}

	public void ObjectChainInfoButtonClicked(){
		if(m_activeInfoObject.Definition.HasChain == false){ GuiManager.ErrorMessage("Object Chain Info button was pressed for an active object that has no chain: "+m_activeInfoObject); return; }

		Singleton<InLevel_UIEventHandler>.Instance.DiscoveryMenu.ShowFor(m_activeInfoObject.Definition, DiscoveryMenuTypeID.ChainInfo);
	}

	public void UpdateActionButtonState(){
		if(m_activeInfoObject == null) return;

		// An empty action text hides the button. Otherwise two spaces are appended to the text.
		// The button is enabled only while the object has taps left.
		if(m_activeInfoObject.Definition.ActionText == string.Empty){
			Button_Action.gameObject.SetActive(false);
		}else{
			Button_Action_Text.text = m_activeInfoObject.Definition.ActionText+"  ";
			Button_Action.gameObject.SetActive(true);
			Button_Action.isEnabled = m_activeInfoObject.HasTapsAvailable;
		}
	}

	public void ShowFor(DrawnObject selectedObject){
		// Re-selecting the object already shown returns here without refreshing anything.
		// UpdateActionButtonState can refresh the action button alone.
		if(selectedObject == m_activeInfoObject) return;
		
		m_activeInfoObject = selectedObject;
		ObjectName.text = selectedObject.Definition.InfoPanelHeadlineText;
		ObjectName.color = selectedObject.Definition.Rarity.TextColor;
		ObjectName.effectColor = selectedObject.Definition.Rarity.TextShadowColor;
		ObjectDesc.text = selectedObject.GetDescriptionForInfoBar();

		UpdateActionButtonState();

		if(selectedObject.Definition.Sellable){
			int sellValue 						= selectedObject.SellValue;
			Button_Sell_Amount.text				= sellValue.ToString();

			// A positive value shows the coin icon, the label and the amount. A value of 0 or less
			// shows only the trash icon, so the button reads as discard.
			if(sellValue > 0){
				SellIcon.gameObject.SetActive(true);
				Label_SellText.gameObject.SetActive(true);
				Button_Sell_Amount.gameObject.SetActive(true);
				TrashIcon.gameObject.SetActive(false);
			}else{
				TrashIcon.gameObject.SetActive(true);
				SellIcon.gameObject.SetActive(false);
				Label_SellText.gameObject.SetActive(false);
				Button_Sell_Amount.gameObject.SetActive(false);
			}
			Button_Sell.gameObject.SetActive(true);
		}else{
			// For unsellable objects the whole button is hidden, and the icons go back to their
			// sell-icon default.
			TrashIcon.gameObject.SetActive(false);
			SellIcon.gameObject.SetActive(true);
			Button_Sell.gameObject.SetActive(false);
		}

		if(selectedObject.IsAMonster){
			Label_DragonPower.text = selectedObject.AsMonster.MonsterDef.DragonPower.ToString();
			DragonPowerContainer.SetActive(true);
		}else{
			DragonPowerContainer.SetActive(false);
		}

		SetChainInfoButtonState();
	}
	/// <summary>
	/// m_activeInfoObject is left as it was. The action button state therefore comes from the last
	/// selected object, or is left untouched when none is selected.
	/// </summary>
	public void ShowForDefinition(MatchObjectDefinition definition){
		ObjectName.text = definition.InfoPanelHeadlineText;
		ObjectName.color = definition.Rarity.TextColor;
		ObjectName.effectColor = definition.Rarity.TextShadowColor;
		ObjectDesc.text = definition.DescriptionShort_Base;

		UpdateActionButtonState();

		TrashIcon.gameObject.SetActive(false);
		SellIcon.gameObject.SetActive(true);
		Button_Sell.gameObject.SetActive(false);

		DragonPowerContainer.SetActive(false);
		ChainInfoButton_ForDragons.SetActive(false);
		ChainInfoButton_ForNonDragons.SetActive(false);
	}

	private void SetChainInfoButtonState(){
		// Objects without a chain get neither button. Monsters get the dragon variant, and
		// everything else gets the non-dragon one.
		if(m_activeInfoObject.Definition.HasChain == false){
			ChainInfoButton_ForDragons.SetActive(false);
			ChainInfoButton_ForNonDragons.SetActive(false);

		}else if(m_activeInfoObject.IsAMonster){
			ChainInfoButton_ForDragons.SetActive(true);
			ChainInfoButton_ForNonDragons.SetActive(false);

		}else{
			ChainInfoButton_ForDragons.SetActive(false);
			ChainInfoButton_ForNonDragons.SetActive(true);
		}
	}

	/// <summary>
	/// ObjectDeselected never reads its argument, so passing null gives the same reset.
	/// </summary>
	public void ClearInfo() {ObjectDeselected(null);}

	public void ObjectDeselected(DrawnObject deselectedObject){
		// Clearing this first makes the sell, action and dragon power handlers return early until
		// the next ShowFor.
		m_activeInfoObject = null;

		ObjectName.text 	= I2.Loc.ScriptLocalization.Script.Selection_Nothing;
		ObjectName.color 	= Color_NothingSelected;
		ObjectName.effectColor = Rarity.Color_RareBlackBG;
		ObjectDesc.text 	= string.Empty;

		Button_Action.gameObject.SetActive(false);
		Button_Sell.gameObject.SetActive(false);
		DragonPowerContainer.SetActive(false);
		ChainInfoButton_ForDragons.SetActive(false);
		ChainInfoButton_ForNonDragons.SetActive(false);
	}
}
