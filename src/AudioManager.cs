/*
 * Central sound-effect service that holds inspector-assigned clips and clip arrays and spawns one
 * player object per sound. Every one-shot Play/PlayAt overload ends in the private PlayAt. That
 * method checks the sound flag, instantiates the AudioPlayer3D prefab and initialises its
 * Component_PlayingAudio either on a source object or at a position flattened to z = 0. Looping
 * sounds go through the private LoopAt, which also hands out an increasing id kept in
 * m_loopedSounds; callers hold that id and later pass it to StopLoop. AudioStopped removes a
 * player from the loop table or the one-shot list. Reflection lookups return clips or bundles by
 * field name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class AudioManager : Singleton<AudioManager> {
	#region Serialized public variables
	/// <summary>
	/// Prefab name looked up in PrefabDB by both PlayAt and LoopAt, so the prefab it names must
	/// carry a Component_PlayingAudio or GetComponent returns null and Init fails.
	/// </summary>
	public const string k_prefabName_AudioPlayer3D = "AudioPlayer3D";

	/// <summary>
	/// Clip fields are public so the inspector can assign them and so GetClipByVariableName can
	/// find them by exact field name; any string passed there must match the field name character
	/// for character.
	/// </summary>
	public AudioClip SFX_MonsterCreated;
	public AudioClip SFX_BurstLifeEssence;
	public AudioClip SFX_BurstLifeOrb;
	public AudioClip SFX_ReviveDeadLand;
	public AudioClip SFX_InvalidPlacement;
	public AudioClip SFX_SelectObject1;
	public AudioClip SFX_OpenChest_LowLevel;
	public AudioClip SFX_OpenChest_HighLevel;
	public AudioClip SFX_OpenLootOrb;
	public AudioClip SFX_EmblemHitsUI;
	public AudioClip SFX_QuestComplete;
	public AudioClip SFX_QuestProgressed;
	public AudioClip SFX_LevelComplete_1;
	public AudioClip SFX_LevelComplete_2;
	public AudioClip SFX_LevelComplete_3;
	public AudioClip SFX_LevelComplete_4;
	public AudioClip SFX_LevelComplete_5;
	public AudioClip SFX_Points_ActivateBonusPoints;
	public AudioClip SFX_Points_BonusPointsObjectAppears;
	public AudioClip SFX_Points_MeterTickUp_Bonus;
	public AudioClip SFX_GaiaStatueAppear_1;
	public AudioClip SFX_GaiaStatueAppear_2;
	public AudioClip SFX_SpendLow;
	public AudioClip SFX_SpendMed;
	public AudioClip SFX_SpendHigh;
	public AudioClip SFX_SpendEpic;
	public AudioClip SFX_WorldLevelUnlock;
	public AudioClip SFX_ButtonClick1;
	public AudioClip SFX_ButtonUnClick1;
	public AudioClip SFX_WinScreenTickUps;
	public AudioClip SFX_WinNewFastTime;
	public AudioClip SFX_WinNewHighScore;

	public AudioClip SFX_Defeated_CameraRumble;
	public AudioClip SFX_Defeated_BannerAppears;

	public AudioClip SFX_TileKilled;
	public AudioClip SFX_SummonDragon;
	public AudioClip SFX_UnSummonDragon;


	public AudioClip SFX_EnemyChannelMagic_LOOP;
	public AudioClip SFX_EnemyDarkMagicShoot;
	public AudioClip SFX_EnemyDarkMagicHit;
	public AudioClip SFX_DragonFireballBurn_LOOP;

	public AudioClip SFX_FogAreaCompleted;
	public AudioClip SFX_FogUnitCleared;
	public AudioClip SFX_RefillEnergy;

	public AudioClip SFX_MonsterUserDirectedActionDrop;
	public AudioClip SFX_TargetEnemy;
	public AudioClip SFX_Appear_HeroObject;
	public AudioClip SFX_Appear_HighLevelObject;
	public AudioClip SFX_Appear_EggChest;
	public AudioClip SFX_Appear_EggVault;
	public AudioClip SFX_Appear_RainCloud;
	public AudioClip SFX_Open_EggChest;
	public AudioClip SFX_Open_EggVault;
	public AudioClip SFX_Tap_DragonGem;

	public AudioClip SFX_FindSecret;
	public AudioClip SFX_SuperTap;
	public AudioClip SFX_Unlock;
	public AudioClip SFX_Tap_Riches;

	public AudioClip SFX_LockInFreeRewards;
	public AudioClip SFX_ActivateNeighborHealer, SFX_ActivateNeighborHealerWoosh;
	public AudioClip SFX_MakeWinMatch;
	public AudioClip SFX_OpenTomeTip;
	public AudioClip SFX_StarImpact;
	public AudioClip SFX_SellKaching;
	public AudioClip SFX_CreepySting;
	public AudioClip SFX_AllLandHealed;
	public AudioClip SFX_ScatterBones;
	public AudioClip SFX_PremiumPurchased;
	public AudioClip SFX_BuyFromShop;
	public AudioClip SFX_GotLevelProgressReward;
	public AudioClip SFX_T2DragonAppear;
	public AudioClip SFX_CoinAppear1;
	public AudioClip SFX_CoinAppear2;
	public AudioClip SFX_CoinAppear3;
	public AudioClip SFX_CoinAppear4;
	public AudioClip SFX_StoneAppear1;
	public AudioClip SFX_StoneAppear2;
	public AudioClip SFX_StoneAppear3;
	public AudioClip SFX_GemAppear;
	public AudioClip SFX_SpecialMatch1;
	public AudioClip SFX_SpecialMatch2;
	public AudioClip SFX_SpecialMatch3;
	public AudioClip SFX_CaptureFloatingThing;
	public AudioClip SFX_TapPurpleStar1;
	public AudioClip SFX_TapPurpleStar2;
	public AudioClip SFX_TapPurpleStar3;
	public AudioClip SFX_SpeedUpBuild;
	public AudioClip SFX_WakeDragons;
	public AudioClip SFX_ShowNeedChalices;
	public AudioClip SFX_ItemTrashed;
	public AudioClip SFX_JustDiscoveredItem;
	public AudioClip SFX_BuildingFinished;
	public AudioClip SFX_CollectDailyGems;
	public AudioClip SFX_MonsterEnterHome;
	public AudioClip SFX_MonsterExitHome;
	public AudioClip SFX_GotAllStarsOnWinScreen;
	public AudioClip SFX_StarAppearsOnWinScreen_Star1;
	public AudioClip SFX_StarAppearsOnWinScreen_Star2;
	public AudioClip SFX_StarAppearsOnWinScreen_Star3;
	public AudioClip SFX_StarAppearsOnWinScreen_SupplementImpact;
	public AudioClip SFX_EmptyStarAppearsOnWinScreen;
	public AudioClip SFX_DiscoverNewObjectReveal;
	public AudioClip SFX_DiscoverNewDragonReveal;
	public AudioClip SFX_ObjectGrowsOrMiscAppears;
	public AudioClip SFX_OptionToggleOn;
	public AudioClip SFX_OptionToggleOff;
	public AudioClip SFX_OtherSettingTriggered;
	public AudioClip SFX_PopHighLevelLootOrb;
	public AudioClip SFX_SelectSecretLevel;
	public AudioClip SFX_OpenSpecialMenu;

	public AudioClip SFX_DestroyDemonGate;
	public AudioClip SFX_SpawnHeal1, SFX_SpawnHeal2, SFX_SpawnHeal3, SFX_SpawnHeal4, SFX_SpawnHeal5;
	public AudioClip SFX_HomeStarCountIncreased;

	public AudioClip SFX_GotWatchAdReward;

	public AudioClip SFX_Moon_MatchFruit_1, SFX_Moon_MatchFruit_2, SFX_Moon_MatchFruit_3, SFX_Moon_MatchFruit_4;
	public AudioClip SFX_Moon_MatchObject_1, SFX_Moon_MatchObject_2, SFX_Moon_MatchObject_3, SFX_Moon_MatchObject_4;
	public AudioClip SFX_Moon_GachaHit, SFX_Moon_GachaOpen;
	public AudioClip SFX_Moon_GaugeUp;
	public AudioClip SFX_Moon_HarvestFruit;
	public AudioClip SFX_Moon_RewardObtained;

	public AudioClip SFX_Kala_TapGiveButton;
	public AudioClip SFX_Kala_ItemHitsShip;
	public AudioClip SFX_Kala_TapCollectReward;
	public AudioClip SFX_Kala_QuestConditionComplete;

	public AudioClip SFX_VictoryChestHitsHUD;
	public AudioClip SFX_VictoryChest_TapUnlock;
	public AudioClip SFX_VictoryChest_TapCollect;
	public AudioClip SFX_VictoryChest_UnlockNow;
	public AudioClip SFX_VictoryChest_TimerHitsZero;

	public AudioClip SFX_Challenge_OutOfTime;
	public AudioClip SFX_Challenge_TimeAdded;
	public AudioClip SFX_Challenge_ExitFail;
	public AudioClip SFX_Challenge_DoubleReward;
	public AudioClip SFX_ShowChallengeRewards;

	public AudioClip SFX_DupeAppears;
	public AudioClip SFX_DupeGlassCracks_1;
	public AudioClip SFX_DupeGlassCracks_2;
	public AudioClip SFX_DupeGlassShatters;

	public AudioClip SFX_TapGenerator;
	public AudioClip SFX_CreateHighLevelMatch;

	public AudioClip SFX_StartPuzzleLevel;
	public AudioClip SFX_PuzzleLevelNoMovesLeft;
	public AudioClip SFX_BuyLives;
	public AudioClip SFX_TapABoostButton;
	public AudioClip SFX_BuyBoost;
	public AudioClip SFX_UseBomb;
	public AudioClip SFX_UseShovel;
	public AudioClip SFX_UseSwapper;
	public AudioClip SFX_PuzzleLevelComplete;

	public AudioClip SFX_MovedUpInLeaderboard;

	public AudioClip SFX_PressSpinButton;
	public AudioClip SFX_WheelTick;
	public AudioClip SFX_WheelStop;
	public AudioClip SFX_WheelPremiumStopped;
	public AudioClip SFX_WheelGotPremiumWheel;
	public AudioClip SFX_WheelCollectNormalReward;
	public AudioClip SFX_WheelCollectPremiumReward;

	public AudioClip SFX_EventOverCollectReward;
	public AudioClip SFX_MasteryLevelUp;

	/// <summary>
	/// Awake overwrites this with a new dictionary, so anything set in the inspector is discarded;
	/// after Awake, four currencies all map to SFX_EmblemHitsUI.
	/// </summary>
	public UberDictionary<CurrencyID, AudioClip> CurrencyHitUI_SFX;

	/// <summary>
	/// Bundles are arrays from which AudioBundle.GetClip picks one clip according to a
	/// BundlePlayTypeID, and also by item level in the PlayAt_ItemLevelBased overloads.
	/// </summary>
	[ReorderableArray]
	public AudioClip[] SFX_Bundle_Match3_Object;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_LifeParticleHit;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_WinQualityStamps;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_EnemyChamberDarkMagic;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_EnemyDies;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_DragonFireballChambered;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_DragonFireballShoot;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_DragonFireballHit;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_PageFlipSound;
	/// <summary>
	/// Exit = 2 selects the third element when cast to int, so SFX_Bundle_PageFlipSound needs at
	/// least three entries for that index to be valid.
	/// </summary>
	public enum PageFlipSound { Exit = 2 }	// index into SFX_Bundle_PageFlipSound

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_SpecialMatchMade;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_EnemyLaugh;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_EnemyAppear;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_BuildSwoop;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_HarvestSwoop;

	[ReorderableArray]
	public AudioClip[] SFX_Bundle_DropFromCarryHitGround;

	#endregion

	#region Non-public variables
	/// <summary>
	/// Starts at 1 and is incremented before each use, so the first loop id handed out is 2; ids
	/// are positive from then on and never equal the -1 returned when sound is off.
	/// </summary>
	private int m_currentLoopClipGuid = 1;
	/// <summary>
	/// Maps each loop id to its player. StopLoop does not remove entries; only AudioStopped does.
	/// </summary>
	private UberDictionary<int, Component_PlayingAudio> m_loopedSounds = new UberDictionary<int, Component_PlayingAudio>("LoopedSounds","AudioManager.cs");
	/// <summary>
	/// Holds one-shot players from the moment PlayAt creates them until AudioStopped removes them.
	/// </summary>
	private List<Component_PlayingAudio> m_playingAudio = new List<Component_PlayingAudio>();

	#endregion

	#region Methods	

	#region Unity methods

	void Awake()
	{
		// Built in Awake rather than in a field initialiser so the clip fields it reads already
		// hold their inspector values.
		CurrencyHitUI_SFX = new UberDictionary<CurrencyID, AudioClip>("s_currencyHitUI_SFX","AudioManager");
		CurrencyHitUI_SFX.Add(CurrencyID.Emblems, SFX_EmblemHitsUI);
		CurrencyHitUI_SFX.Add(CurrencyID.Stone, SFX_EmblemHitsUI);
		CurrencyHitUI_SFX.Add(CurrencyID.Premium, SFX_EmblemHitsUI);
		CurrencyHitUI_SFX.Add(CurrencyID.Energy, SFX_EmblemHitsUI);
	}

	#endregion

	#region Public methods

	public bool IsSoundOff { get { return !IsSoundOn; } }
	/// <summary>
	/// Public field, so code can set it directly as well as through SoundToggled. Turning it off
	/// only stops new sounds from being created; nothing here stops sounds and loops already
	/// playing.
	/// </summary>
	public bool IsSoundOn = true;

	public void SoundToggled(bool isOn)
	{
		IsSoundOn = isOn;
	}


	//Play sounds at various locations
	public void Play(AudioClip clip, float percentOfBaselineVolume = 1f)
	{
		// Uses the camera's x and y with z = 0, so the sound is placed in the game plane directly
		// under the camera view.
		PlayAt(clip, new Vector3(CameraManager.Camera.transform.position.x, CameraManager.Camera.transform.position.y, 0f), percentOfBaselineVolume);
	}

	public void Play(AudioClip[] bundle, BundlePlayTypeID bundlePlayType)
	{
		PlayAt(bundle, bundlePlayType, new Vector3(CameraManager.Camera.transform.position.x, CameraManager.Camera.transform.position.y, 0f), 1f);
	}

	public void PlayAt(AudioClip clip, GameObject sourceObject)
	{
		// The zero location is only a placeholder because sourceObject takes priority; if
		// sourceObject is null, the sound plays at the world origin instead.
		PlayAt(clip, sourceObject, Vector3.zero, 1f);
	}

	public void PlayAtGui(AudioClip clip, GameObject guiObject)
	{
		// Converts the GUI element to a world position so the sound is placed where the element
		// appears on screen.
		Vector3 guiPos = GuiManager.GetWorldPositionOfGUI(guiObject);
		PlayAt(clip, guiPos, 1f);
	}

	public void PlayAt(AudioClip clip, Vector3 location, float percentOfBaselineVolume = 1f)
	{
		PlayAt(clip, null, location, percentOfBaselineVolume);
	}

	public void PlayAt(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, GameObject sourceObject, float percentOfBaselineVolume = 1f)
	{
		// Resolves the bundle to one clip before delegating, so the private PlayAt only ever deals
		// with single clips.
		AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType);
		PlayAt(clip, sourceObject, Vector3.zero, percentOfBaselineVolume);
	}

	public void PlayAt(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, Vector3 location, float percentOfBaselineVolume = 1f)
	{
		AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType);
		PlayAt(clip, null, location, percentOfBaselineVolume);
	}

	public void PlayAt_ItemLevelBased(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, GameObject sourceObject, int itemLevel, float percentOfBaselineVolume = 1f)
	{
		// itemLevel is passed to GetClip so the chosen clip can vary with the level of the item.
		AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType, itemLevel);
		PlayAt(clip, sourceObject, Vector3.zero, percentOfBaselineVolume);
	}

	public void PlayAt_ItemLevelBased(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, Vector3 location, int itemLevel, float percentOfBaselineVolume = 1f)
	{
		AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType, itemLevel);
		PlayAt(clip, null, location, percentOfBaselineVolume);
	}

	void PlayAt(AudioClip clip, GameObject sourceObject, Vector3 location, float percentOfBaselineVolume = 1f)
	{
		// Returns before any object is instantiated, so muted calls cost nothing and leave no
		// entry in m_playingAudio.
		if (IsSoundOff)
			return;


		// Each call creates a fresh player object from the prefab, so sounds overlap rather than
		// cut each other off.
		GameObject audioPlayerGO = Globals.CreateFromPrefab(PrefabDB.GetPrefab(k_prefabName_AudioPlayer3D));
		Component_PlayingAudio playing = audioPlayerGO.GetComponent<Component_PlayingAudio>();
		// A non-null source object wins and location is ignored. Otherwise z is forced to 0, so
		// PlayAt(clip, new Vector3(3, 4, -10)) plays at (3, 4, 0).
		if (sourceObject != null)
			playing.Init(clip, sourceObject, percentOfBaselineVolume);
		else
			playing.Init(clip, new Vector3(location.x, location.y, 0f), percentOfBaselineVolume);

		m_playingAudio.Add(playing);
	}

	//Play sounds on a loop. pass the loop id back in StopLoop to terminate audio.
	public int LoopAt(AudioClip clip, GameObject sourceObject, bool killSoundWhenSourceDies)
	{
		// The zero location is ignored here because the private LoopAt uses the source object when
		// it is not null.
		return LoopAt(clip, sourceObject, killSoundWhenSourceDies, Vector3.zero);
	}

	public int LoopAt(AudioClip[] bundle, GameObject sourceObject, bool killSoundWhenSourceDies)
	{
		// Bundle loops always pick a random clip; there is no overload here that takes a
		// BundlePlayTypeID for loops.
		AudioClip clip = AudioBundle.GetClip(bundle, BundlePlayTypeID.Random);
		return LoopAt(clip, sourceObject, killSoundWhenSourceDies, Vector3.zero);
	}

	public int LoopAt(AudioClip clip, Vector3 location, bool killSoundWhenSourceDies)
	{
		return LoopAt(clip, null, killSoundWhenSourceDies, location);
	}

	public int LoopAt(AudioClip[] bundle, Vector3 location, bool killSoundWhenSourceDies)
	{
		AudioClip clip = AudioBundle.GetClip(bundle, BundlePlayTypeID.Random);
		return LoopAt(clip, null, killSoundWhenSourceDies, location);
	}

	int LoopAt(AudioClip clip, GameObject sourceObject, bool killSoundWhenSourceDies, Vector3 location)
	{
		// -1 marks a loop that was never started; passing it to StopLoop finds no entry and does
		// nothing.
		if (IsSoundOff)
			return -1;

		GameObject audioPlayerGO = Globals.CreateFromPrefab(PrefabDB.GetPrefab(k_prefabName_AudioPlayer3D));
		Component_PlayingAudio playing = audioPlayerGO.GetComponent<Component_PlayingAudio>();

		// Incremented before InitLoop so the id stored on the component, the dictionary key and
		// the return value are the same number, e.g. 2 for the first loop and 3 for the next.
		m_currentLoopClipGuid++;
		if (sourceObject != null)
			playing.InitLoop(clip, sourceObject, Vector3.zero, m_currentLoopClipGuid, killSoundWhenSourceDies);
		else
			playing.InitLoop(clip, null, new Vector3(location.x, location.y, 0f), m_currentLoopClipGuid, true);
		// Ids only grow within this instance, so Add never meets a key that is still present.
		m_loopedSounds.Add(m_currentLoopClipGuid, playing);

		return m_currentLoopClipGuid;
	}

	public void StopLoop(int loopedClipID)
	{
		// Unknown ids, -1 and ids already removed by AudioStopped are ignored silently.
		if (m_loopedSounds.ContainsKey(loopedClipID))
		{
			Component_PlayingAudio comp = m_loopedSounds[loopedClipID];
			// The entry stays in m_loopedSounds until AudioStopped is called for this component.
			comp.KillAudioManually();
		}
	}

	/// <summary>
	/// Takes a stopped player and removes it from whichever collection it is in, chosen by
	/// IsLooped; removing a player that is not present has no effect in either branch.
	/// </summary>
	public void AudioStopped(Component_PlayingAudio playingAudioComponent)
	{
		if (playingAudioComponent.IsLooped)
		{
			if(m_loopedSounds.ContainsKey(playingAudioComponent.m_clipLoopID))
				m_loopedSounds.Remove(playingAudioComponent.m_clipLoopID);
		}
		else
		{
			m_playingAudio.Remove(playingAudioComponent);
		}
	}

	public AudioClip GetClipByVariableName(string variableName)
	{
		AudioClip clip = null;
		try
		{
			// GetField matches the exact, case-sensitive public field name. An unknown name makes
			// GetField return null and GetValue throw, and a non-clip field fails the cast; both
			// are caught, reported through GuiManager.ErrorMessage, and null is returned. For
			// example, "SFX_ButtonClick1" returns that field's clip.
			clip = (AudioClip)typeof(AudioManager).GetField(variableName).GetValue(this);
		}
		catch(System.Exception e)
		{
			GuiManager.ErrorMessage(e, "Could not get audio clip variable via variable name with reflection in AudioManager. Trying to find variable: " + variableName);
		}
		return clip;
	}

	public AudioClip[] GetBundleByVariableName(string variableName)
	{
		AudioClip[] bundle = null;
		try
		{
			// Same lookup for array fields: naming a single-clip field such as "SFX_WheelTick"
			// fails the cast to AudioClip[] and returns null after the error message.
			bundle = (AudioClip[])typeof(AudioManager).GetField(variableName).GetValue(this);
		}
		catch(System.Exception e)
		{
			GuiManager.ErrorMessage(e, "Could not get audio clip bundle variable via variable name with reflection in AudioManager. Trying to find variable: " + variableName);
		}
		return bundle;
	}
	
	#endregion

	#endregion
}
