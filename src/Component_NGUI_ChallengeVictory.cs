/// <summary>
/// Fills the victory screen after a challenge level with the reward's icon and name, its dragon
/// power when the reward is a monster, and the elapsed time. It then handles the two exits. OK
/// saves one copy of the reward and returns to the map after half a second. The double button
/// charges the gem price, saves two copies, plays a slide, sound, shake and particle effect, and
/// returns after 2.5 seconds. A lock flag makes the first button that succeeds the only one that
/// grants anything.
/// </summary>
public class Component_NGUI_ChallengeVictory : UnityEngine.MonoBehaviour
{
	public Component_NGUI_DrawnObjectIcon DrawnObjectIcon;
	public Component_NGUI_DrawnObjectIcon DoubledDrawnObjectIcon;
	public UILabel RewardDescription;
	public UILabel RewardSubdescription;
	public UILabel TimeElapsedLabel;
	public UILabel GemCost;
	public UIWidget DoubleParticleLocator;
	
	/// <summary>
	/// Set once a reward has been saved. Both button handlers return early while it is set, so
	/// repeat clicks during the delay cannot add more copies.
	/// </summary>
	private bool uiLocked;
	
	public void Init (MatchObjectDefinition objectDefinition)
	{
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (objectDefinition.PrefabName), DrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
		DrawnObject.CreateIcon_ForNGUI (PrefabDB.GetPrefab (objectDefinition.PrefabName), DoubledDrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
		// The second icon is built now but stays hidden until the double effect reveals it.
		DoubledDrawnObjectIcon.gameObject.SetActive (false);
		GemCost.text = Game.Instance.CurrentLevel.Data.GetChallengeV2Data ().RewardDupeCostGems.ToString ();
		RewardDescription.text = objectDefinition.Name;
		
		if (objectDefinition.IsAMonsterDef)
		{
			RewardSubdescription.text = objectDefinition.AsMonsterDef.DragonPower.ToString() + " 巨龙之力";
			RewardSubdescription.gameObject.SetActive(true);
		}
		else
		{
			RewardSubdescription.gameObject.SetActive(false);
		}
		// A negative total time is clamped to zero before formatting.
		TimeElapsedLabel.text = Component_NGUI_LevelTimer.FormatTimeSpan (
			System.TimeSpan.FromSeconds (
				UnityEngine.Mathf.Max(
					Singleton<GGChallengeLevelController>.Instance.TotalTimeTaken,
					0.0f
			)));
	}

	public void OnOKClicked ()
	{
		if (uiLocked)
		{
			return;
		}
		SaveLoad.AddItemToSavedBringHomeRewards (Game.Instance.CurrentLevel.Data.GetChallengeV2Data ().Reward.PrefabName);
		uiLocked = true;
		StartCoroutine (ReturnToMapAfterDelay (0.5f));
	}
	
	private System.Collections.IEnumerator ReturnToMapAfterDelay (float delayInSeconds)
	{
		yield return new UnityEngine.WaitForSeconds(delayInSeconds);
		Game.Instance.CurrentLevel.BringHomeMenuDone ();
	}
	
	private void ShowDoubleDragonEffect ()
	{
		DoubledDrawnObjectIcon.gameObject.SetActive (true);
		// The two icons move 170 units in opposite directions over 0.2 seconds, ending 340 units
		// apart.
		float distToMove = 170.0f;
		LeanTween.moveLocal (DoubledDrawnObjectIcon.gameObject,
			DoubledDrawnObjectIcon.transform.localPosition + distToMove * UnityEngine.Vector3.right, 0.2f).setEase (
			LeanTweenType.easeInQuad);
		LeanTween.moveLocal (DrawnObjectIcon.gameObject,
			DrawnObjectIcon.transform.localPosition - distToMove * UnityEngine.Vector3.right, 0.2f).setEase (
			LeanTweenType.easeInQuad);
		StartCoroutine (ReturnToMapAfterDelay (2.5f));
	}

	public void OnDoubleRewardsClicked ()
	{
		if (uiLocked)
		{
			return;
		}
		int cost = Game.Instance.CurrentLevel.Data.GetChallengeV2Data ().RewardDupeCostGems;
		if (!Currencies.CanAfford(CurrencyID.Premium, cost))
		{
			Currencies.ShowNotEnoughPremiumCurrency (false);
			return;
		}
		Currencies.Charge (CurrencyID.Premium, cost);
		SaveLoad.AddItemToSavedBringHomeRewards (Game.Instance.CurrentLevel.Data.GetChallengeV2Data ().Reward.PrefabName);
		SaveLoad.AddItemToSavedBringHomeRewards (Game.Instance.CurrentLevel.Data.GetChallengeV2Data ().Reward.PrefabName);
		// The lock is set only after the charge succeeds, so a player who cannot afford the double
		// can still press OK.
		uiLocked = true;
		ShowDoubleDragonEffect ();
		Singleton<AudioManager>.Instance.Play(
			Singleton<AudioManager>.Instance.SFX_Challenge_DoubleReward,
			1.0f);
		Tween.ShakeCamera(2.0f);
		Globals.CreateParticlesOverUI("ParticleRoot_StarSlam", DoubleParticleLocator, DoubleParticleLocator.gameObject);
		
		// Analytics
		BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(
			CurrencyID.Premium,
			BrataRen.MergeDragons.EnumEconSpendType.DOUBLE_REWARD,
			Game.Instance.CurrentLevel.ID,
			null,
			-1,
			cost);
	}
}
