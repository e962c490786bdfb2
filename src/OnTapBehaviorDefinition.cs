/*
 * Holds the on-tap settings of one object type, read from a spreadsheet row, and carries them out
 * when the object is tapped. The constructor fills the loot, effects, auto-tap, recharge and
 * gem-cost fields from named columns. ActivateTapBehavior then either asks for a premium payment
 * or attaches a Component_OnTapBehavior on the first tap. Later taps are forwarded to that
 * component, and the tap count is updated along the way.
 */
using UnityEngine;
using System.Reflection;

public class OnTapBehaviorDefinition
{
    public int OnTapGemCost;
	public LootTable	CreateOnTap;
	/// <summary>
	/// Stays -1 unless the auto-tap column has a value, which also sets Has_AutoTap.
	/// </summary>
	public float		AutoTap_Seconds = -1; // If greater than zero, we auto tap after a number of seconds.
	public RangeI		CreationCount_Range;
	public bool			ShrinkOnTap;
	public bool			DieOnTap;
	public GameObject	OnTapParticles;
	public bool			UseLootOrb;
	public AudioClip	AudioClip;
	public MethodInfo	Event_CustomTapFunction;
	public bool			Has_AutoTap;
	public bool			RechargesTaps;
	public float		RechargeTapEveryNSeconds;

	public LootListDefinition	BonusLootList;
	public LootTable			BonusLoot;
	public RangeI				BonusLootCount_Range;

	public LootTable			BonusLoot_2;
	public RangeI				BonusLoot_2_CountRange;
	/// <summary>
	/// Defaults to 1 here and also when a BL2 row leaves its chance blank.
	/// </summary>
	public float				BonusLoot_2_Chance = 1;

	public OnTapBehaviorDefinition(ExcelRow row)
	{
		if (row["On Tap: Create"].HasValue)
		{
			string onTap_CreateList = row["On Tap: Create"];
			CreateOnTap = Globals.TryGetLoot(onTap_CreateList);
			CreationCount_Range = row["On Tap: Creation Count"];
			UseLootOrb = row["On Tap: Use Loot Orb"];
		}

		if (row["OT: Bonus List"].HasValue)
		{
			string bonusListID = row["OT: Bonus List"];
			if (LootListDefinition.Definitions.ContainsKey(bonusListID))
				BonusLootList = LootListDefinition.Definitions[bonusListID];
			else
				GuiManager.ErrorMessage("Could not find Loot List with ID: " + bonusListID);
		}

		// Columns checked with HasColumn may be absent from the sheet; the other columns are
		// indexed directly.
		if( row.HasColumn( "OT: Bonus Loot" ) && row["OT: Bonus Loot"].HasValue )
		{
			BonusLoot = Globals.TryGetLoot( row["OT: Bonus Loot"] );
			BonusLootCount_Range = row["OT: Bonus Loot Count"];
		}
		if( row.HasColumn( "OT: BL2" ) && row["OT: BL2"].HasValue )
		{
			BonusLoot_2				= Globals.TryGetLoot( row["OT: BL2"] );
			BonusLoot_2_CountRange	= row["OT: BL2 Count"];
			BonusLoot_2_Chance		= row["OT: BL2 Chance"].HasValue ? row["OT: BL2 Chance"] : 1f;
		}

		DieOnTap = row["On Tap: Die"];
		if (row["On Tap: Custom Script"].HasValue)
		{
			string s = row["On Tap: Custom Script"];
			// Looks up a method on Component_OnTapBehavior by name through reflection; an unknown
			// name leaves the field null.
			Event_CustomTapFunction = typeof(Component_OnTapBehavior).GetMethod(s);
		}
		if( row.HasColumn( "On Tap: Shrink" ) )
			ShrinkOnTap = row["On Tap: Shrink"];
		if (row["On Tap: Particles"].HasValue)
			OnTapParticles = PrefabDB.GetPrefab(row["On Tap: Particles"]);
		if (row["On Tap: Audio"].HasValue)
		{
			string s = row["On Tap: Audio"];
			AudioClip = AudioManager.Instance.GetClipByVariableName(s);
		}
		if (row.HasColumn("Auto Tap After Num Seconds") && row["Auto Tap After Num Seconds"].HasValue)
		{
			Has_AutoTap = true;
			AutoTap_Seconds = row["Auto Tap After Num Seconds"];
		}
		if (row["On Tap: Recharge Every N Seconds"].HasValue)
		{
			RechargeTapEveryNSeconds = row["On Tap: Recharge Every N Seconds"];
			RechargesTaps = true;
			// A zero or negative interval is kept in the field but switches RechargesTaps back
			// off.
			if (RechargeTapEveryNSeconds <= 0)
			{
				GuiManager.ErrorMessage("Found an invalid On Tap Recharge Time: " + RechargeTapEveryNSeconds);
				RechargesTaps = false;
			}
		}

		if( row.HasColumn( "On Tap: Gem Cost" ) )
			OnTapGemCost = row["On Tap: Gem Cost"];
	}
	public bool HasOnTapGemCost { get { return OnTapGemCost > 0; } }

	public OnTapBehaviorDefinition NullIfNoBehaviors()
	{
		// Only these five settings count, so a row with just bonus loot, shrink, auto-tap or a gem
		// cost yields null.
		if (CreateOnTap != null || DieOnTap || OnTapParticles != null || Event_CustomTapFunction != null || AudioClip != null)
			return this;
		return null;
	}

	public void ActivateTapBehavior(DrawnObject objectTapped)
	{
		// Payment comes first, and this path returns without spending a tap or refreshing the info
		// bar.
		if( objectTapped.OnTapRequiresPayment )
		{
			TryCollectTapPayment(objectTapped);
			return;
		}

		Component_OnTapBehavior onTapBehavior = objectTapped.gameObject.GetComponent<Component_OnTapBehavior>();
		if (onTapBehavior == null)
		{
			// Must have at least 1 tap left.
			if (objectTapped.m_tapsLeft <= 0 && ! objectTapped.Definition.InfiniteTaps)
				return;

			// Object has had never been tapped up till now.
			onTapBehavior = objectTapped.gameObject.AddComponent<Component_OnTapBehavior>();

			if (! objectTapped.Definition.InfiniteTaps)
			{
				objectTapped.m_tapsLeft--;
				objectTapped.RefreshShrinkScaleFromTapOrHarvest();

				// Example: with one tap left and DieOnTap set, the decrement reaches 0, so Init
				// receives true.
				bool executeDeath = objectTapped.m_tapsLeft <= 0 && ! objectTapped.Definition.InfiniteTaps && objectTapped.Definition.TapBehavior.DieOnTap;
				onTapBehavior.Init(executeDeath);
			}
			else {
				onTapBehavior.Init(false);
			}
				
		}
		else {
			// An existing component receives the tap through Retapped after the count drops by
			// one.
			objectTapped.m_tapsLeft--;
			onTapBehavior.Retapped();
		}
		InLevel_UIEventHandler.Instance.ObjectInfoBar.UpdateActionButtonState();
	}

	void TryCollectTapPayment(DrawnObject objectTapped)
	{
		string message = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmUnlock_Body;
		// The {0} placeholder in the localized body is replaced with the object's display name
		// before the confirmation dialog opens with the gem cost.
		message = message.Replace("{0}", objectTapped.Definition.Name);
		GuiManager.ShowModal_PurchaseConfirmation(I2.Loc.ScriptLocalization.Script.UnlockAsk, message,
			CurrencyID.Premium, objectTapped.Definition.TapBehavior.OnTapGemCost, true,
			new System.Action(objectTapped.TapPaymentConfirmed), null, objectTapped.Definition.PrefabName, true);
	}
}
