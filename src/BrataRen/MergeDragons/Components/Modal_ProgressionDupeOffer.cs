/*
 * Shows a timed gem offer to duplicate the item held in a glass case, and carries out the
 * purchase. Show stores the case, its timer id and the item's definition, then fills the icon,
 * name, price and description. Update polls that timer every frame to refresh the countdown and
 * bar, and hides the modal once the timer expires. OnPurchase relies on the state Show stored, so
 * Show must run first.
 */
using System;
using UnityEngine;
using BrataRen.MergeDragons.BrataRen.Game;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons.Components
{
	public class Modal_ProgressionDupeOffer : MonoBehaviour {
		public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
		public UILabel itemName;
		public UILabel description;
		public UILabel timer;
		public Component_NGUI_UITransition transitioner;
		public UILabel purchaseButtonLabel;
		public UISlider slider;
		
		private string timerId;
		private MatchObjectDefinition matchObjectDefinition;
		private DrawnObject glassCase;
	
		public void Hide ()
		{
			transitioner.Hide ();
		}
		
		public void Show (DrawnObject glassCase, GameObject itemInCase)
		{
			this.glassCase = glassCase;
			timerId = Singleton<GGProgressionDupeController>.Instance.GetTimerId(glassCase);
			DrawnObject.CreateIcon_ForNGUI (itemInCase, drawnObjectIcon, false, true, RenderQueueModifierID.FRONT);
			// The definition is looked up by the GameObject's name, so that name must match a
			// definition key.
			matchObjectDefinition = MatchObjectDefinition.Definitions[itemInCase.name];
			purchaseButtonLabel.text = string.Empty + matchObjectDefinition.DupeCostGems;
			itemName.text = matchObjectDefinition.Name;
			if (matchObjectDefinition.HasVisibleLevel) {
				itemName.text += " " + matchObjectDefinition.GetVisibleLevelTextShortParenthetical();
			}
			// The localized template gets the item name, with its level suffix, as its first
			// argument and a blank-line break as its second.
			description.text = string.Format(I2.Loc.ScriptLocalization.Script.ProgressionDupe_TimerLabel, itemName.text, "\n\n");
			transitioner.Show();
		}
		
		public void OnPurchase()
		{
			// The modal closes before the affordability check, so a player who cannot pay sees the
			// shortfall prompt with the offer already dismissed.
			Hide();
			int cost = matchObjectDefinition.DupeCostGems;
			if(!Currencies.CanAfford(CurrencyID.Premium, cost))
			{
				Currencies.ShowNotEnoughPremiumCurrency(false);
			}
			else
			{
				TimerData timerData = GGServices.GetTimerManager().GetTimer(timerId);
				Currencies.Charge(CurrencyID.Premium, cost);
				GGAnalyticsHelper.SendProgressionDupeEvent("purchase", matchObjectDefinition, 0, (timerData == null? -1 : timerData.RemainingTime),cost);
				GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.DUPLICATE, Game.Instance.CurrentLevel.ID, matchObjectDefinition, -1, cost);
				ShopSaveManager.PurchasedProgressionDupe(timerId); //Store this dupes ID so we can persist offer accross sessions.
				
				glassCase.Deselect();
				
				// The case is replaced by a prefab chosen from the item's width and height. The
				// original item's prefab is then added to that replacement's loot bundle, and the
				// offer's timer is stopped and removed only after the swap.
				string replacementDupeName = Singleton<GGProgressionDupeController>.Instance.GetPrefabForWidthAndHeight(matchObjectDefinition, true);
				DrawnObject replacementObject = glassCase.DestroyAndReplaceWith(MatchObjectDefinition.Definitions[replacementDupeName], false);
				replacementObject.UpdateZ(true);
				replacementObject.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(matchObjectDefinition.PrefabName));
				GGServices.GetTimerManager().StopTimer(timerId);
				GGServices.GetTimerManager().RemoveTimer(timerId);
			}
		}
		
		void Update(){
			TimerData timerData = GGServices.GetTimerManager().GetTimer(timerId);
			if(timerData != null)
			{
				if(timerData.Status == EnumTimerStatus.EXPIRED){
					Hide();
				}
				else
				{
					timer.text = FormatTimeSpanWithUnits(TimeSpan.FromSeconds(timerData.RemainingTime));
					// The bar is set to one minus the timer's remaining share, so it moves in the
					// opposite direction to the remaining time.
					slider.value = 1 - (float)timerData.GetRemainingTimePercentage();
				}
			}
		}
		
		/// <summary>
		/// Formats the time span with units.
		/// </summary>
		/// <returns>The time span with units.</returns>
		/// <param name="timeSpan">Time span.</param>
		private string FormatTimeSpanWithUnits(TimeSpan timeSpan)
		{
			// The branches pick the largest unit present. Any positive span under an hour takes
			// the minutes branch, so the final seconds-only return is reached only for exactly
			// zero.
			if(timeSpan.Ticks < 0)
			{
				// If the time is less than 0, we should default to 0 seconds since we are rounding down.
				return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, 0);
			}
			else if(timeSpan.TotalHours >= 1){
				// Days are folded into hours: 90000 seconds is 1 day 1 hour, which is shown as 25
				// hours, 0 minutes, 0 seconds.
				return String.Format("{0} {1} {2}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + (timeSpan.Days * 24)),
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
			}
			else if(timeSpan.TotalMinutes > 0){
				return String.Format("{0} {1}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
			}
			return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
		}
	}
}
