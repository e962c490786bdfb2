/*
 * Game-wide helpers. At startup the code reads tuning values from the Globals tab of a spreadsheet
 * resource and copies them into static fields, both here and on other gameplay classes. It also
 * holds the sheet's column header strings and offers static helpers for object creation, bounds,
 * drop placement, random numbers, string formatting and noise. Init must run before anything reads
 * the loaded fields, which keep their default values until then. Every random helper draws from
 * one shared System.Random, so their sequences interleave. The Swoop and Jump drop wrappers pass a
 * move type down to MoveDropToFreeMetaCell, which asks the Board singleton for free space.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;


/// <summary>
/// Derives from Singleton so the one instance method can start coroutines. Everything else is
/// static and needs no instance.
/// </summary>
public class Globals : Singleton<Globals>{

	public const string 		k_homeLevelID 								= "Level_Home";

	/// <summary>
	/// Resource name and tab name that LoadGlobalVariables passes to ExcelTextDatabase. Both must
	/// match the spreadsheet exactly, or the lookups fail.
	/// </summary>
	private const string 		k_DataResourceFileName 						= "_Data_Globals";
	public const string 		k_GlobalVariableDataTabName 				= "Globals";

	#region DATA SHEET COLUMNS
	// Column headers of the levels sheet (_Data_Levels) that LevelData reads; each string is the
	// header text exactly as it stands in the sheet.
	public const string 		TXT_LEVEL_ID 								= "Level ID";
	public const string 		TXT_LEVEL_VERSION 							= "Level Version";
	public const string 		TXT_CHAIN_NUMBER 							= "Chain Number";
	public const string 		TXT_MUSIC 									= "Music";
	public const string 		TXT_IS_A_HOME_AREA 							= "Is a Home Area";
	public const string 		TXT_ENERGY_COST 							= "Energy Cost";
	public const string 		TXT_TOME_TIP 								= "Tome Tip";
	public const string 		TXT_LEVEL_START_TIP 						= "Level Start Tip";
	public const string 		TXT_EVENT_TYPE 								= "Event Type";

	public const string 		COL_LEVEL_COMPLETION_NAME 					= "Level Completion Prefab";
	public const string 		COL_LEVEL_COMPLETE_PREFAB_COUNT 			= "Level Completion Prefab Count";
	public const string 		COL_LEVEL_COMPLETE_SOUND_INDEX 				= "Level Complete Sound Index";
	public const string 		COL_LEVEL_BANNER 							= "Key - Level Banner";
	public const string 		COL_NAME_ON_MAP_OVERRIDE 					= "Key - Name on Map Override";
	public const string 		COL_IS_CHALLENGE 							= "Is Challenge";
	public const string 		COL_IS_SECRET 								= "Is Secret";
	public const string 		COL_IS_TEST 								= "Is Test";
	public const string 		COL_DONT_SAVE 								= "Don't Save";
	public const string 		COL_STARTS_VISIBLE 							= "Starts Visible";
	public const string 		COL_LEVEL_LOOT_PREFIX 						= "Level Loot Prefix";
	public const string 		COL_ARROW_POINTS_AT_TOME_TIP 				= "Arrow Points at Tome Tip";
	public const string 		COL_GOAL_REWARD_PREFAB 						= "Goal Reward Prefab";
	public const string 		COL_SHOP_TAGS 								= "Shop Tags";

	public const string 		COL_GOOD_MINS 								= "Good Mins";
	public const string 		COL_GOOD_SECS 								= "Good Secs";
	public const string 		COL_GREAT_MINS 								= "Great Mins";
	public const string 		COL_GREAT_SECS 								= "Great Secs";
	public const string 		COL_EPIC_MINS 								= "Epic Mins";
	public const string 		COL_EPIC_SECS 								= "Epic Secs";
	public const string 		COL_GOOD_SCORE 								= "Good Score";
	public const string 		COL_GREAT_SCORE 							= "Great Score";
	public const string 		COL_EPIC_SCORE 								= "Epic Score";

	public const string 		COL_CHALLENGE_v1_MINS 						= "Challenge v1 Mins";
	public const string 		COL_CHALLENGE_v1_SECS 						= "Challenge v1 Secs";
	public const string 		COL_CHALLENGE_v1_REWARD 					= "Challenge v1 Reward";
	public const string 		COL_CHALLENGE_v1_COST 						= "Challenge v1 Cost";
	public const string 		COL_CHALLENGE_SECONDS_INCREMENT 			= "Challenge Seconds Increment";

	public const string 		COL_START_CAM_X 							= "Start Cam X";
	public const string 		COL_START_CAM_Y 							= "Start Cam Y";
	public const string 		COL_START_CAM_ZOOM_16x9 					= "Start Cam Zoom 16x9";
	public const string 		COL_START_CAM_ZOOM_4x3 						= "Start Cam Zoom 4x3";

	public const string 		COL_ENEMY_SCENARIO_TEMPLATE 				= "Enemy Scenario Template";
	public const string 		COL_WIND_LOOT 								= "Wind Loot";
	public const string 		COL_TIMED_CHEST_PREFIX 						= "Timed Chest Prefix";

	public const string 		COL_BASIC_REWARD_EGG 						= "Basic Reward Egg";
	public const string 		COL_RARE_REWARD_EGG 						= "Rare Reward Egg";
	public const string 		COL_FREE_COIN_1 							= "Free Coin 1";
	public const string 		COL_FREE_COIN_COUNT_RANGE 					= "Free Coin Count Range";
	public const string 		COL_FREE_REWARD_CHANCE_1 					= "Free Reward Chance 1";
	public const string 		COL_FREE_REWARD_CHANCE_2 					= "Free Reward Chance 2";
	public const string 		COL_PREMIUM_REWARD 							= "Premium Reward";
	public const string 		COL_PREMIUM_REWARD_CHANCE 					= "Premium Reward Chance";
	public const string 		COL_LOOT_DISABLED 							= "Loot Disabled";
	public const string 		COL_ELITE_EGG_NEST 							= "Elite Egg Nest";
	public const string 		COL_EXALTED_EGG_NEST 						= "Exalted Egg Nest";
	public const string 		COL_MAX_FREE_LOOT 							= "Max Free Loot";
	public const string 		COL_PROGRESS_REWARD_1 						= "Level Progress Reward 1";
	#endregion

	private static string		k_HSV_BLACK_MaterialName 					= "Resource_Material_HSV_0-0-0"; 			//Material
	private static Material		s_HSV_BLACK_Material 						= null;								
	/// <summary>
	/// Loads the material lazily on first access and caches it. If Resources.Load finds nothing,
	/// the field stays null, so the load is tried again on every later access.
	/// </summary>
	public static Material 		HSV_BLACK_Material { 
			get { 
				if (s_HSV_BLACK_Material == null) s_HSV_BLACK_Material = Resources.Load(k_HSV_BLACK_MaterialName, typeof(Material)) as Material;
				return s_HSV_BLACK_Material; 
			} 
	}

	public const int 			k_minFreeLivingTiles 				= 2;		//For housekeeping, we skip a housekeeping task if less than this number of tiles are available, even though there may be a tile
	public const int 			k_minFreeLivingTilesToInitiateHarvests = 3;	//Same as above, but since harvests can finish, requiring at least one more than normal makes sense. 
	public const int 			k_minFreeLivingTilesForBeingToCreateObjects 	= 5;	//For continents, eventually. Will want to make sure something smarter is done if this fails...

	/// <summary>
	/// Stays empty until LoadGlobalVariables fills it. The five main currencies take their caps
	/// from the sheet, while the three boosters get a fixed 99.
	/// </summary>
	public static UberDictionary<CurrencyID, int> CurrencyBaseStorageAmounts = new UberDictionary<CurrencyID, int>("CurrencyBaseStorageAmounts", "Globals.cs");
	/// <summary>
	/// Set from the sheet in LoadGlobalVariables. Reads before Init return 0.
	/// </summary>
	public static float 		k_chanceToGetFreeItemOnLevelRecomplete;

	/// <summary>
	/// These bonus-point flags and the minimum star count come only from the sheet. Before Init
	/// they read false and 0.
	/// </summary>
	public static bool			DropBonusPoints_InHomeLevels;
	public static bool			DropBonusPoints_InAwayLevels;
	public static int			DropBonusPoints_MinStars;

	public const float			k_minDragonPowerMultiplierToDropT2ProxyChest = 2f ;
	public const float			k_chanceOfTier2HomeEggProxyChest = 0.2f ;

	/// <summary>
	/// Filled from the sheet along with the five pick-and-choose chances below. Each is used as a
	/// probability, so values between 0 and 1 are expected.
	/// </summary>
	public static float			k_rareEggChance;

	public static float			k_pickAndChoose_EliteNestChance;
	public static float			k_pickAndChoose_ExaltedNestChance;
	public static float			k_pickAndChoose_BasicEggIsFreeChance;
	public static float			k_pickAndChoose_BasicEggIsFreeChance_VictoryChest;
	public static float			k_pickAndChoose_ChanceOfBasicEggIfNotFree;

    public static string k_DEFAULT_EGG 								= "Dragon_Crimson_0";
    public static string k_LEVEL_EGG 								= "LEVEL_EGG";

    /// <summary>
    /// Used by WideLevelBoundsCheck only for objects allowed to drop far out of bounds. A
    /// coordinate outside -9999..9999 counts as broken.
    /// </summary>
    public static RangeF k_CRAZY_FLOAT_POSITION_CHECK_RANGE			= new RangeF(-9999, 9999);

	public static string k_defaultDialogTextColorRed 				= "[63020B]";

	/// <summary>
	/// This single generator backs Random, RandomFloat, RandomInt, Chance and every list helper. It
	/// is seeded from the current time, so sequences differ from run to run.
	/// </summary>
	private static System.Random		s_randomNumberGenerator 	= new System.Random((int)DateTime.Now.Ticks);


	#region INITIALIZER

	/// <summary>
	/// Half-width of the open band that IsFloatNearZero treats as zero.
	/// </summary>
	public const float				k_FloatPrecision						= 0.00000001f;

	/// <summary>
	/// Multiply degrees by this to get radians, e.g. 90 * 0.017453292 ≈ 1.5708. The next constant
	/// does the reverse conversion.
	/// </summary>
	public const float k_DegreesToRadians = 0.017453292f;
	public const float k_RadiansToDegrees = 57.295780f;

	/// <summary>
	/// Must run once before any code reads CurrencyBaseStorageAmounts or the static fields that
	/// LoadGlobalVariables assigns on other classes.
	/// </summary>
	public static void Init(){
		LoadGlobalVariables();
	}
	
	#endregion

	/// <summary>
	/// Reads the two-column Variable/Value table and casts each named cell to the type its target
	/// field needs. A missing row or a cell that cannot convert fails inside UberDictionary or the
	/// ExcelCell cast, and any assignments after that point are skipped.
	/// </summary>
	private static void LoadGlobalVariables(){
		ExcelTextDatabase db = new ExcelTextDatabase(k_DataResourceFileName, k_GlobalVariableDataTabName);
		UberDictionary<string, ExcelCell> dictionary = db.GetTwoColumnDictionary("Variable", "Value");

		CurrencyBaseStorageAmounts.Add(CurrencyID.Emblems,	(int)dictionary["Base Coin Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Stone, 	(int)dictionary["Base Stone Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Premium, 	(int)dictionary["Base Premium Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Energy, 	(int)dictionary["Base Energy Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Life, 	(int)dictionary["Base Life Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Shovel, 	99);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Bomb, 	99);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Swapper, 	99);
		k_chanceToGetFreeItemOnLevelRecomplete						= (float)dictionary["Chance of Free Item on Level Recomplete"];

		// Many of the values loaded here land on other classes (Monster, Level, LevelData, Cell,
		// Board, Currencies), so this loader is the single place those statics are filled.
		Monster.s_baseNumConcurrentHarvesters							= (int)dictionary["Max Concurrent Monsters Harvesting"];

		Level.s_speedBonusPointsMutliplierRange						= (RangeF)dictionary["Speed Bonus Points Multiplier Range"];
		LevelData.k_goodTimeMultForDefaultBestTime						= (float)dictionary["Multiplier of Level Good Time to get Default Best Time"];
		Level.s_winDeadTileRestorePointsMult							= (float)dictionary["Dead Tile Revival Points Multiplier On Level Win"];
		Cell.k_pointMultiplierForHealingDeadTileByPullingObjectFromIt	= (float)dictionary["Dead Tile Revival Points Multiplier On Pull Object Off"];

		Board.k_tilesLeftAtWhichToAddLevelDyingVFX						= (int)dictionary["Tiles Left At Which To Add Level Dying VFX"];

		Currencies.k_energyCostInPremium								= (int)dictionary["Premium Cost per Energy"];
		// The sheet gives minutes, converted to seconds before ChaliceTestManager decides the
		// final refresh duration, e.g. 5 minutes → 300 seconds passed in.
		Currencies.k_energyEveryNSeconds								= BrataRen.MergeDragons.ChaliceTestManager.GetChaliceRefreshDurationInSeconds( dictionary["Energy Every N Minutes"].Int32()*60 );
	
		DropBonusPoints_InHomeLevels													= (bool)dictionary["DropBonusPoints_InHomeLevels"];
		DropBonusPoints_InAwayLevels													= (bool)dictionary["DropBonusPoints_InAwayLevels"];
		DropBonusPoints_MinStars														= (int)dictionary["DropBonusPoints_MinStars"];

		k_rareEggChance																	= (float)dictionary["Rare Egg Chance in Level Rewards"];

		k_pickAndChoose_EliteNestChance													= (float)dictionary["Pick and Choose Rewards: Elite Nest Chance"];
		k_pickAndChoose_ExaltedNestChance												= (float)dictionary["Pick and Choose Rewards: Exalted Nest Chance"];
		k_pickAndChoose_BasicEggIsFreeChance											= (float)dictionary["Pick and Choose Rewards: Basic Egg Free Chance"];
		k_pickAndChoose_BasicEggIsFreeChance_VictoryChest								= (float)dictionary["Pick and Choose Rewards: Basic Egg Free Chance - Victory Chests"];
		k_pickAndChoose_ChanceOfBasicEggIfNotFree										= (float)dictionary["Pick and Choose Rewards: Chance of Basic Egg if Not Free"];

		LevelData.k_levelProgressReward2											= (string)dictionary["Level_Progress_Reward_2"];
		LevelData.k_levelProgressReward3											= (string)dictionary["Level_Progress_Reward_3"];

		LevelData.k_baseWinsToReward1									= (int)dictionary["Level_WinsToReward1"];
		LevelData.k_baseWinsToReward2									= (int)dictionary["Level_WinsToReward2"];
		LevelData.k_baseWinsToReward3									= (int)dictionary["Level_WinsToReward3"];
		LevelData.k_winRequirementIncrement								= (int)dictionary["Level_WinsToReward_Inc"];

		LevelData.k_countRangePerNormalFreeItem							= (RangeI)dictionary["BringHome_CountRangePerNormalFreeItem"];
		LevelData.k_chanceOfFreeEggChest								= (float)dictionary["BringHome_ChanceOfFreeNestChest"];
		LevelData.k_chanceOfFreeEggVaultInsteadOfChest					= (float)dictionary["BringHome_ChanceOfFreeVaultInsteadOfChest"];

		Currencies.k_lifeCostPerEachInPremium							= (int)dictionary["Premium Cost per Life"];
		Currencies.k_lifeCostToRefill									= (int)dictionary["Premium Cost to refill Life"];
		// Same minutes-to-seconds conversion as energy, but used directly with no
		// ChaliceTestManager step, e.g. 30 → 1800.
		Currencies.k_lifeEveryNSeconds									= dictionary["Life Every N Minutes"].Int32()*60;

		Currencies.k_Booster_Initial_Value_Shovel						= (int)dictionary["Booster_Initial_Value_Shovel"];
		Currencies.k_Booster_Initial_Value_Bomb							= (int)dictionary["Booster_Initial_Value_Bomb"];
		Currencies.k_Booster_Initial_Value_Swapper						= (int)dictionary["Booster_Initial_Value_Swapper"];

		Currencies.k_PremiumCostShovel									=  (int)dictionary["Premium Cost per Shovel"];
		Currencies.k_PremiumCostBomb									= (int)dictionary["Premium Cost per Bomb"];
		Currencies.k_PremiumCostSwapper									=  (int)dictionary["Premium Cost per Swapper"];

		Currencies.k_PremiumCostBundleShovel							= (int)dictionary["Premium Cost per Many Shovel"];
		Currencies.k_PremiumCostBundleBomb								= (int)dictionary["Premium Cost per Many Bomb"];
		Currencies.k_PremiumCostBundleSwapper							= (int)dictionary["Premium Cost per Many Swapper"];
		
		Currencies.k_ShovelBundleSize									=  (int)dictionary["Shovel Bundle Size"];
		Currencies.k_BombBundleSize										=  (int)dictionary["Bomb Bundle Size"];
		Currencies.k_SwapperBundleSize									= (int)dictionary["Swapper Bundle Size"];
	}
	
	#region Particulars - may be best moved elsewhere and generalized
	/// <summary>
	/// Takes the screen-space centre from GuiManager and projects it through the active camera into
	/// world space.
	/// </summary>
	public static Vector3 GetScreenCenter_WorldSpace(){
		Vector3 screenCenter = GuiManager.GetScreenCenterInScreenSpace();
		return CameraManager.Camera.ScreenToWorldPoint(screenCenter);
	}

	public static Vector3 GetScreenCenter_Screenpace() {
		return GuiManager.GetScreenCenterInScreenSpace() ;

	}
	#endregion

	/// <summary>
	/// Returns null, not an empty array, when the parent is null or has no children. Callers must
	/// null-check. Only direct children are returned, in transform order.
	/// </summary>
	public static GameObject[] GetChildren(GameObject parent){
		if(parent == null) return null;
		int numChildren = parent.transform.childCount;
		if(numChildren == 0) return null;

		GameObject[] returnArray = new GameObject[numChildren];
		for(int i=0; i < numChildren; i++){
			returnArray[i] = parent.transform.GetChild(i).gameObject;
		}
		return returnArray;
	}

	/// <summary>
	/// Forces a full managed collection and logs how long it took. The log appears only when
	/// LogUnityMessage's debug conditions hold.
	/// </summary>
	public static void GarbageCollect(){
		System.Diagnostics.Stopwatch observer = new System.Diagnostics.Stopwatch();
		observer.Start();
		GC.Collect();
		LogUnityMessage("Garbage Collected. Elapsed milliseconds: " + observer.ElapsedMilliseconds);
	}
	/// <summary>
	/// Uses only x and y, so objects that differ only in depth are at distance 0.
	/// </summary>
	public static float DistanceBetween(GameObject obj1, GameObject obj2){
		Vector2 point1 = new Vector2(obj1.transform.position.x, obj1.transform.position.y);
		Vector2 point2 = new Vector2(obj2.transform.position.x, obj2.transform.position.y);

		return Vector2.Distance(point1, point2);
	}
	/// <summary>
	/// Returns the union of world-space bounds of every SpriteRenderer and MeshRenderer under obj.
	/// An inactive obj gets a unit box at the origin, and an obj with neither renderer type gets an
	/// empty Bounds after an error is logged.
	/// </summary>
	public static Bounds GetTotalBounds(GameObject obj){
		//If the object isn't active, skip all this work.
		if(! obj.activeSelf) return new Bounds(Vector3.zero, Vector3.one);

		SpriteRenderer[] renderers = obj.GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] meshes = obj.GetComponentsInChildren<MeshRenderer>();
		
		if(renderers.Length == 0 && meshes.Length == 0){
			GuiManager.ErrorMessage("Trying to get the bounds of something with no sprite or mesh renderers: " + obj.name);
			return new Bounds();
		}
		
		// Seeds the total with the first sprite bounds if any exist, otherwise with the first mesh
		// bounds. The loops then avoid counting the seed twice.
		Bounds totalBounds = (renderers.Length > 0) ? renderers[0].bounds : meshes[0].bounds;
		
		if(renderers.Length > 0){
			for(int i=1; i<renderers.Length; i++){
				totalBounds.Encapsulate(renderers[i].bounds);
			}
		}
		
		// If a sprite seeded the total, every mesh still needs adding, so start at 0. If mesh 0
		// seeded it, start at 1.
		int startPoint = (renderers.Length > 0) ? 0 : 1;
		if(meshes.Length > 0){
			for(int i=startPoint; i<meshes.Length; i++){
				totalBounds.Encapsulate(meshes[i].bounds);
			}
		}
		
		return totalBounds;
	}
	/// <summary>
	/// Same union logic as GetTotalBounds, applied to BoxCollider2D and CircleCollider2D bounds
	/// under obj.
	/// </summary>
	public static Bounds GetTotalColliderBounds(GameObject obj){
		//If the object isn't active, skip all this work.
		if(! obj.activeSelf) return new Bounds(Vector3.zero, Vector3.one);
		
		BoxCollider2D[] boxColliders = obj.GetComponentsInChildren<BoxCollider2D>();
		CircleCollider2D[] circleColliders = obj.GetComponentsInChildren<CircleCollider2D>();
		
		if(boxColliders.Length == 0 && circleColliders.Length == 0){
			GuiManager.ErrorMessage("Trying to get the bounds of something with no sprite or mesh renderers: " + obj.name);
			return new Bounds();
		}
		
		Bounds totalBounds = (boxColliders.Length > 0) ? boxColliders[0].bounds : circleColliders[0].bounds;
		
		if(boxColliders.Length > 0){
			for(int i=1; i<boxColliders.Length; i++){
				totalBounds.Encapsulate(boxColliders[i].bounds);
			}
		}
		
		// Same seeding rule: circles start at 0 if a box collider seeded the total, else at 1.
		int startPoint = (boxColliders.Length > 0) ? 0 : 1;
		if(circleColliders.Length > 0){
			for(int i=startPoint; i<circleColliders.Length; i++){
				totalBounds.Encapsulate(circleColliders[i].bounds);
			}
		}
		
		return totalBounds;
	}
	/// <summary>
	/// Toggles only SpriteRenderers, including those on children. It writes enabled only when the
	/// value changes.
	/// </summary>
	public static void SetVisibility(GameObject obj, VisibilityID visibility){
		bool visible = (visibility == VisibilityID.Visible);
		SpriteRenderer[] renders = obj.GetComponentsInChildren<SpriteRenderer>();
		for(int i=0; i<renders.Length; i++){
			if(renders[i].enabled != visible) renders[i].enabled = visible;
		}
	}
	/// <summary>
	/// Includes inactive descendants, so objects enabled later already carry the new layer.
	/// </summary>
	public static void SetLayerOnAll(GameObject obj, int layer){
		Transform[] trans = obj.GetComponentsInChildren<Transform>(true);
		for(int i=0; i<trans.Length; i++){
			trans[i].gameObject.layer = layer;
		}
	}
	/// <summary>
	/// When transferOrderInLayer_to_Z is set, each renderer's sorting order is zeroed and the old
	/// order is turned into a depth shift. Order 4 moves the object 2 units toward negative z,
	/// keeping the relative stacking through z alone.
	/// </summary>
	public static void SetSortingLayerOnAll(GameObject root, string sortingLayerName, bool transferOrderInLayer_to_Z){
		SpriteRenderer[] renderers = root.GetComponentsInChildren<SpriteRenderer>(true);

		foreach (SpriteRenderer renderer in renderers){
			renderer.sortingLayerName = sortingLayerName;
			if (transferOrderInLayer_to_Z){
				float new_z = renderer.sortingOrder;
				new_z *= 0.5f;
				renderer.sortingOrder = 0;
				Vector3 old_position = renderer.gameObject.transform.position;
				renderer.gameObject.transform.position = new Vector3(old_position.x, old_position.y, old_position.z - new_z);
			}
		}
	}

	#region Material Switching
		//This method takes a material and assigns it to all the sprite renderers on the passed game object.  It
		//either uses the shared material, or instances the material it's given (i.e. it creates a unique copy 
		//of the material, sort of like cloning). The handling of these two types of materials amounts to a lot
		//of case work as demonstrated below at the end of the method, where the function pointer is set
		public static Material SetMaterialOnAll(
			GameObject replaceOn,
			Material targetMaterial,
			MaterialTypeID materialTypeToReturn, 
			MaterialTypeID materialTypeToSet
		){
			// Includes inactive children, so hidden sprites get the material too. If there are no
			// renderers, the method returns null.
			SpriteRenderer[] renderers = replaceOn.GetComponentsInChildren<SpriteRenderer>(true);
			Material oldMaterial = null;

			foreach (SpriteRenderer renderer in renderers){ 
				// Captures only the first renderer's material, before anything is replaced.
				// Reading .material makes Unity give that renderer its own instance, while
				// .sharedMaterial returns the asset itself.
				if (oldMaterial == null){
					 oldMaterial = (materialTypeToReturn == MaterialTypeID.InstancedMaterial) ? renderer.material : renderer.sharedMaterial;
				}

				if (materialTypeToSet == MaterialTypeID.InstancedMaterial) renderer.material = targetMaterial;
				else  renderer.sharedMaterial = targetMaterial;
			}
			return oldMaterial;
		}
	#endregion

	#region Angle Calculations

	#endregion Angle Calculations
	
	#region Vector Calculations
	/// <summary>
	/// Drops the vector into the z = 0 plane. Vec2 below simply discards z.
	/// </summary>
	public static Vector3 Vec3(Vector2 vector){
		return new Vector3(vector.x, vector.y, 0);
	}
	
	public static Vector2 Vec2(Vector3 vector){
		return new Vector2(vector.x, vector.y);
	}
	#endregion Vector Calculations
	
	#region Drop Placement

	#region Drop to free cell
	/// <summary>
	/// Places obj on a free board cell with a swoop. If the board has no room, obj is wrapped in a
	/// loot orb instead. Callers must use the returned object, which may not be obj.
	/// </summary>
	public static DrawnObject SwoopDropToFreeMetaCell_OrShoveIntoOrb(DrawnObject obj, bool wasObjectCreatedThisFrame){
		return MoveDropToFreeMetaCell_OrShoveIntoOrb(obj, wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID.Swoop);
	}
	/// <summary>
	/// Jump variant. Optional particles spawn half a unit toward negative z from wherever the
	/// result landed, and are optionally parented beside it. An optional vertical camera shake
	/// follows.
	/// </summary>
	public static DrawnObject JumpDropToFreeMetaCell_OrShoveIntoOrb(DrawnObject obj, bool wasObjectCreatedThisFrame, GameObject particlesPrefab, bool parentParticles, bool shakeCameraVerticalImpact){
		DrawnObject result = MoveDropToFreeMetaCell_OrShoveIntoOrb(obj, wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID.Jump);
		if (particlesPrefab != null){
			GameObject particles = Globals.CreateFromPrefabAt(particlesPrefab,new Vector3(result.transform.position.x, result.transform.position.y, result.transform.position.z-0.5f));
			if (parentParticles) particles.transform.parent = result.transform.parent;
		}
		if (shakeCameraVerticalImpact) Tween.ShakeCamera_VerticalImpact();

		return result;

	}
	/// <summary>
	/// When the board is too full for obj's definition, a loot orb is built from obj and placed
	/// instead, and obj is destroyed. An object created this frame is initialised first so the orb
	/// copies a complete object, then destroyed immediately rather than deferred.
	/// </summary>
	private static DrawnObject MoveDropToFreeMetaCell_OrShoveIntoOrb( DrawnObject obj, bool wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID moveType){
		if (Singleton<Board>.Instance.BoardTooFullFor(obj.Definition)){
			if (wasObjectCreatedThisFrame) obj.MainInitialization();
			DrawnObject orb = LootOrb.CreateFromInstance(obj);
			Globals.MoveDropToFreeMetaCell(orb, moveType, true);
			if (wasObjectCreatedThisFrame)obj.DestroyDrawnObject_Immediate();  else obj.DestroyDrawnObject();
			return orb;
		} else {
			Globals.MoveDropToFreeMetaCell(obj, moveType, true);
			return obj;
		}
	}


	public static void SwoopDropToFreeMetaCell(DrawnObject obj){
		MoveDropToFreeMetaCell(obj, ObjectPlacementMoveTypeID.Swoop, true); 
	}

	public static void JumpDropToFreeMetaCell(DrawnObject obj){
		MoveDropToFreeMetaCell(obj, ObjectPlacementMoveTypeID.Jump, true); 
	}

	/// <summary>
	/// Objects that need cells claim an empty meta cell sized to their tile footprint near their
	/// current spot. They then swoop into it or snap to its centre. Off-grid objects get an empty
	/// world point and swoop or snap there.
	/// </summary>
	public static void MoveDropToFreeMetaCell(DrawnObject obj, ObjectPlacementMoveTypeID moveType, bool allowStickyCells = true){
		//If the drop is entering the birth orb again, it shouldn't swoop through the orb, just remain held in orb:
		if(obj.Definition.KeepAtBirthPoint) return;

		MetaCell emptyMetaCell = null;
		Vector2 externalPosition = obj.Position2D;
		if(obj.Definition.RequiresCellPlacement){
			emptyMetaCell = Singleton<Board>.Instance.GetEmptyMetaCellNear(obj.Position2D, 1, 1, true, -1, obj.Definition.WidthInTiles, obj.Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, allowStickyCells);
			// Callers are expected to have checked BoardTooFullFor first. Reaching here without a
			// cell logs an error and leaves obj unplaced.
			if(emptyMetaCell == null){
				GuiManager.ErrorMessage("Globals::SwoopDropToFreeCell failed to find a free cell, but Board.BoardTooFull returned false and thus said there were some : (.");
				return;
			}
			obj.OccupyMetaCell(emptyMetaCell);
			if (moveType == ObjectPlacementMoveTypeID.Swoop) obj.TrySwitchToSwooping();
			else {
				obj.SetRootPosition(emptyMetaCell.Center); 
			}
		} else{
			externalPosition = Singleton<Board>.Instance.GetEmptyWorldPointNear(obj.Position2D, -1, CellProximitySearchTypeID.PreferCloser, false);
			if (moveType == ObjectPlacementMoveTypeID.Swoop)  obj.SwoopOffGridTo(externalPosition.x, externalPosition.y, false);
			else obj.SetRootPosition(externalPosition.x, externalPosition.y); 
		}
	}
	/// <summary>
	/// Snaps obj to startingPosition first so the swoop starts from that point and not from obj's
	/// old location. It then claims target or swoops to its coordinates.
	/// </summary>
	public static void SwoopDropToMetaCell(DrawnObject obj, MetaCell target, Vector2 startingPosition){
		//If the drop is entering the birth orb again, it shouldn't swoop through the orb, just remain held in orb:
		if(obj.Definition.KeepAtBirthPoint) return;
		
		obj.SetRootPosition(startingPosition.x, startingPosition.y);

		if(obj.Definition.RequiresCellPlacement){
			obj.OccupyMetaCell(target);
			obj.TrySwitchToSwooping();
		} else{
			obj.SwoopOffGridTo(target.X, target.Y, false);
		}
	}
	#endregion Drop to free cell
	#endregion Drop Placement


	#region CACHE MANAGEMENT (ALL THINGS NEW REQUIRE REMOVAL OF A FEW)
	/// <summary>
	/// Both GameObject overloads return null after logging if the prefab is null, so callers must
	/// handle null.
	/// </summary>
	public static GameObject CreateFromPrefab(GameObject prefab){
		if(!VerifyPrefab(prefab)) return null;
		return UnityEngine.Object.Instantiate(prefab) as GameObject;
	}
	public static GameObject CreateFromPrefabAt(GameObject prefab, Vector3 position){
		if(!VerifyPrefab(prefab)) return null;
		return UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
	}
	
	/// <summary>
	/// Puts the particles on the UI widget's layer and parents them at the parent's local origin. A
	/// render-queue modifier set to FRONT is attached and tied to that widget.
	/// </summary>
	public static GameObject CreateParticlesOverUI(string particlesPrefabName, UIWidget uiToCreateParticlesOver, GameObject parentParticlesTo){
		GameObject particles = Globals.CreateFromPrefab(particlesPrefabName);
		Globals.SetLayerOnAll(particles, uiToCreateParticlesOver.gameObject.layer);
		particles.transform.parent = parentParticlesTo.transform;
		particles.transform.localPosition = Vector3.zero;
		Component_RenderQueueModifier renderComponent = particles.AddComponent<Component_RenderQueueModifier>();
		renderComponent.Init(uiToCreateParticlesOver, RenderQueueModifierID.FRONT);
		
		return particles;
	}
	
	public static GameObject CreateNewRoot(){return CreateFromPrefab("Root");}
	
	/// <summary>
	/// Logs creation only when DEBUG.PrintObjectCreation is set. A null prefab logs an error and
	/// returns false.
	/// </summary>
	public static bool VerifyPrefab(GameObject prefab){
		if(prefab){
			if(DEBUG.PrintObjectCreation) LogUnityMessage("Creating Game Object from Prefab: " + prefab.name);
			return true;
		} else{
			GuiManager.ErrorMessage("Trying to create from a prefab that is null! Oh Noes! (Yes, you are passing in NULL to a Globals::Create call)");
			return false;
		}
	}
	
	//
	// GUI	
	//
	public static GameObject CreateUIParticles(string particlePrefabName, GameObject uiToAttachTo){
		Vector3 startPosition = GuiManager.GetUIParticleWorldSpacePositionOfGUI(uiToAttachTo);	//I use this so I don't have to check verify if this works.
		
		GameObject newParticles = CreateFromPrefabAt(particlePrefabName, startPosition);
		Component_FollowUITarget componentFollow = newParticles.AddComponent<Component_FollowUITarget>();
		componentFollow.Init(newParticles, uiToAttachTo);
		return newParticles;
	}

	/// <summary>
	/// Destroys the GameObject of every particle system, including inactive ones. If obj itself
	/// holds a ParticleSystem, obj is destroyed too. Object.Destroy takes effect at the end of the
	/// frame.
	/// </summary>
	public static void RemoveAllParticleSystemsFrom(GameObject obj){
		ParticleSystem[] systems = obj.GetComponentsInChildren<ParticleSystem>(true);
		foreach(ParticleSystem system in systems){
			UnityEngine.Object.Destroy(system.gameObject);
		}
	}
	#endregion

	#region Creation Wrapper Methods

	/// <summary>
	/// Resolves the name through PrefabDB, then takes the GameObject path with its null check.
	/// </summary>
	public static GameObject CreateFromPrefab(string prefabName){
		GameObject prefab = PrefabDB.GetPrefab(prefabName);
		return CreateFromPrefab(prefab);
	}	
	/// <summary>
	/// Sets the position after creation, so this relies on CreateFromPrefab having returned an
	/// object.
	/// </summary>
	public static GameObject CreateFromPrefabAt(string prefabName, Vector3 position){
		GameObject newObj = CreateFromPrefab(prefabName);
		newObj.transform.position = position;
		return newObj;
	}
	#endregion
	
	#region Drop Stats/Generation	
	/// <summary>
	/// An empty name returns null. Other names go to LootTable, which creates the table on first
	/// request.
	/// </summary>
	public static LootTable TryGetLoot(string lootName){
		if(lootName == string.Empty) return null;
		
		return LootTable.GetLoot_CreateIfNecessary(lootName);
	}
	#endregion Drop Stats/Generation
	#region Default Cell/Get object under click
	//This method is a clean way to get a reference to the board object (since a drop can be being held with no cell)
	public static DrawnObject GetObjectUnderScreenPoint(int screenX, int screenY){
		// Raycasting with a zero direction acts as a point test at the clicked world position.
		Vector3 screenPos = new Vector3((float)screenX, (float)screenY, 0.0f);
		Vector3 clickPoint = CameraManager.Camera.ScreenToWorldPoint(screenPos);

		RaycastHit2D hit = Physics2D.Raycast(clickPoint, Vector2.zero);
		if(hit){

			if(DEBUG.PrintClickedObjects) GuiManager.Message("Object clicked: " + hit.collider.gameObject.name);

			DrawnObject obj = (DrawnObject)hit.collider.gameObject.GetComponent(typeof(DrawnObject));
			if(obj == null) return null;

			// When the hit DrawnObject's Root has a parent, it is nested inside another one. The
			// search then walks the top transform's hierarchy and returns the first DrawnObject
			// whose Root has no parent, falling back to the hit object.
			if(obj.Root.transform.parent != null){
				DrawnObject[] objs =  hit.collider.gameObject.transform.root.GetComponentsInChildren<DrawnObject>();
				foreach(DrawnObject innerObj in objs) 
					if(innerObj.Root.transform.parent == null) return innerObj;
			}
				
			return obj;
		} else{
			// With no collider hit, while in a level or home area, the board cell under the point
			// gives its occupant. Outside those areas the result is null.
			if (Game.InLevelOrHome){
				Cell checkCell = Singleton<Board>.Instance.GetCell(clickPoint.x, clickPoint.y);
				if (checkCell != null) return checkCell.Occupant;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns every DrawnObject whose collider contains the point. Hits without a DrawnObject are
	/// skipped, and no hits gives an empty list, not null.
	/// </summary>
	public static List<DrawnObject> GetObjectsUnderWorldPoint(float worldX, float worldY){
		Vector2 clickPoint = new Vector2(worldX, worldY);

		RaycastHit2D[] hits = Physics2D.RaycastAll(clickPoint, Vector2.zero);
		List<DrawnObject> objs = new List<DrawnObject>();
		foreach(RaycastHit2D hit in hits){
            var drawnObject = hit.collider.gameObject.GetComponent(typeof(DrawnObject)) as DrawnObject;
            if(drawnObject != null) objs.Add(drawnObject); 
		}
		return objs;
	}
	#endregion

	#region SCALE MANAGEMENT
	/// <summary>
	/// Scales x and y uniformly so the larger world-space side equals the target, keeping z. Bounds
	/// 2×1 with target 1 give ratio 0.5, halving both. A zero-width or zero-height renderer resets
	/// the scale to 1,1,1.
	/// </summary>
	public static void SetLocalScaleToXOnLargestSide(GameObject obj, float largestSideTargetSize){
		Renderer renderer = obj.GetComponent<Renderer>();
		float currentSize = (renderer.bounds.size.x > renderer.bounds.size.y) ? renderer.bounds.size.x : renderer.bounds.size.y;

		if(renderer.bounds.size.x == 0 || renderer.bounds.size.y == 0){
			obj.transform.localScale = Vector3.one;	//just scale it to 1,1,1
			return;
		}

		float currentRatio = largestSideTargetSize/currentSize;
		Vector3 toSet = new Vector3(obj.transform.localScale.x * currentRatio, obj.transform.localScale.y * currentRatio, obj.transform.localScale.z);
		
		toSet = InfinityAndNaNCheck(toSet);

		obj.transform.localScale = toSet;
	}
	
	#endregion

	#region CRAZY FLOAT CHECKING
	/// <summary>
	/// Replaces each NaN or infinite component with 0 and logs the original vector. Finite vectors
	/// come back unchanged. The Vector2 overload below works the same way.
	/// </summary>
	public static Vector3 InfinityAndNaNCheck(Vector3 vec){
		float x = vec.x;
		float y = vec.y;
		float z = vec.z;
		bool dirty = false;
		if(float.IsNaN(x) || float.IsInfinity(x)){
			x = 0;
			dirty = true;
		}
		if(float.IsNaN(y) || float.IsInfinity(y)){
			y = 0;
			dirty = true;
		}
		if(float.IsNaN(z) || float.IsInfinity(z)){
			z = 0;
			dirty = true;
		}
		if(dirty){
			GuiManager.ErrorMessage("Found vector with NaN or Infinity:" + vec);
			vec = new Vector3(x, y, z);
		}
		return vec;
	}
	
	/// <summary>
	/// Only applies inside a level or home area. Far-dropping definitions are rejected only beyond
	/// the crazy-float range, while all others must be in the board's wide bounds. A rejected
	/// position moves to a random internal grid joint at z = 0.
	/// </summary>
	public static Vector3 WideLevelBoundsCheck(MatchObjectDefinition definition, Vector3 vec){
		//First check if this should be level specific
		if (!Game.InLevelOrHome) return vec;

		bool needsRelocation = false;

		//I'm undecided if this is really necessary - it's a bit expensive.  Something like this is more appropriate for a unit test.
		if (definition.CanDropFarOutOfBounds){
			if (
					(! k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.x)) 
				||  (! k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.y)) 
				||  (! k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.z)) 
			){
					GuiManager.ErrorMessage("Fixing a position that seems crazy for " +definition.PrefabName + " with position: "+vec);
					needsRelocation = true;
			}
		} else {
			if (! Singleton<Board>.Instance.InWideBounds_WorldSpace(vec) ){
				GuiManager.ErrorMessage("Fixing a position that isout of level bounds for " +definition.PrefabName + " with position: "+vec);
				needsRelocation = true;
			}
		}

		//Oh shoot - error.  Pick a random point :(
		if (needsRelocation){
			Vector2 newPos = Singleton<Board>.Instance.GetRandomPointOnInternalGridJoint();
			vec = new Vector3(newPos.x, newPos.y, 0);
		}
		return vec;
	}
	
	public static Vector2 InfinityAndNaNCheck(Vector2 vec){
		float x = vec.x;
		float y = vec.y;
		bool dirty = false;
		if(float.IsNaN(x) || float.IsInfinity(x)){
			x = 0;
			dirty = true;
		}
		if(float.IsNaN(y) || float.IsInfinity(y)){
			y = 0;
			dirty = true;
		}
		if(dirty){
			GuiManager.ErrorMessage("Found vector with NaN or Infinity:" + vec);
			vec = new Vector2(x, y);
		}
		return vec;
	}
	#endregion
	
	#region CURRENCY HANDLING
	
	//Call this with any remainder that comes out of a player collecting things that will eventually sum into a whole
	public static void HandleCurrencyRemainderCreation(Vector3 startLocation, string remainderPrefab, float remainder){
		// Checking room first avoids the drop turning into a loot orb. If the board is full, the
		// remainder is logged and discarded.
		if (Singleton<Board>.Instance.BoardTooFullFor(remainderPrefab)){
			LogUnityMessage("Lost currency because board was too full to drop remainder! [ "+remainderPrefab + ", "+remainder+ "]");
			return;
		} 

		var droppedObject = DrawnObject.CreateAtPointAndSwoopToFreeCell(remainderPrefab, new Vector2(startLocation.x, startLocation.y));
		if (droppedObject == null){
			GuiManager.ErrorMessage("Tried to create: "+ remainderPrefab + " but got null back.");
			return;
		} else if (droppedObject.Definition.PrefabName == remainderPrefab){
			droppedObject.Strength = remainder;
			droppedObject.SetLabel("x" + remainder);
		} else if (droppedObject.HasCategory(CategoryID.LootOrbs)){
			GuiManager.ErrorMessage(remainderPrefab + " Currency collection had a remainder, but when creating a remainder object, got a loot orb when we already checked for not having enough room, and tried to skip this case from happening.");
			droppedObject.DestroyDrawnObject_Immediate(DeathReasonID.Error);
			return;
		} else {
			GuiManager.ErrorMessage(remainderPrefab + " collection had a remainder, but when creating a remainder object, got an unexpected type: " + droppedObject.Definition.PrefabName);
			droppedObject.DestroyDrawnObject_Immediate(DeathReasonID.Error);
			return;
		}
	}
	
	#region Helper Methods
	#endregion helper methods
	
	#endregion	
	
	#region OTHER UTIL METHODS
	
	#region Address Generation
	/// <summary>
	/// Builds a mailto URI with escaped subject and body and hands it to the platform's default
	/// mail handler.
	/// </summary>
	public static void SendFeedbackEmail_General(string emailSubject){
		string toAddress = "feedback@support.example";
		string subject = BetterEscapeURL(emailSubject);
		string body = BetterEscapeURL( "Hi! I have some feedback about Merge Dragons:     " );
		
		Application.OpenURL("mailto:" + toAddress + "?subject=" + subject + "&body=" + body);
	}

	public static void SendFeedbackEmail_Negative(){
		string toAddress = "feedback@support.example";
		string subject = BetterEscapeURL("Feedback for Merge Dragons");
		string body = BetterEscapeURL( "Merge Dragons could be better. I wish that...    " );
		
		Application.OpenURL("mailto:" + toAddress + "?subject=" + subject + "&body=" + body);
	}
	
	/// <summary>
	/// EscapeURL writes spaces as '+', which mail clients may show literally. A literal plus in the
	/// input is already %2B, so each remaining '+' came from a space and becomes %20.
	/// </summary>
	public static string BetterEscapeURL(string url){return UnityEngine.WWW.EscapeURL(url).Replace("+", "%20");}	// Namespace specified because WWW is also defined in the GameSparks.Api.Requests namespace.
	#endregion
	
	#region Formatting
	/// <summary>
	/// Uses the current culture's group separator with no decimals, e.g. 1234567 becomes
	/// "1,234,567" under an English culture.
	/// </summary>
	public static string FormatWithCommas(int number){
		return string.Format("{0:n0}", number);
	}
	
	/// <summary>
	/// Splits only on '/', so backslash paths return unchanged. "a/b/c.png" gives "c.png". A
	/// trailing '/' logs an error and returns the input as is.
	/// </summary>
	public static string StripPathToFilename(string filepath){
		//Everything after the final '/'
		if(filepath.IndexOf('/') == -1) return filepath;
		if(filepath.LastIndexOf('/') == filepath.Length-1){
			GuiManager.ErrorMessage("Trying to use StripPathToFilename() on a string where the last character is a '/', which is awkward. I choose not to make this string a part of my reality: " + filepath);
			return filepath;
		}
		return filepath.Substring(filepath.LastIndexOf('/') + 1);
	} 
	
	public static string StripExtensionFromFilename(string filename){
		//Cut off everything after the last '.', hope there isn't a '.' inside the filename.
		if(filename.IndexOf('.') == -1) return filename;
		
		// Cuts at the last dot only, e.g. "archive.tar.gz" gives "archive.tar".
		return filename.Substring(0, filename.LastIndexOf('.'));
	}
	
	/// <summary>
	/// Combines both steps, e.g. "Sprites/Icon.png" gives "Icon".
	/// </summary>
	public static string StripPathAndFileExtension(string filepath){
		string filename = StripPathToFilename(filepath);
		return StripExtensionFromFilename(filename);
	}
	
	/// <summary>
	/// Pads or cuts the digit count after the last dot without rounding. ("3", 1) gives "3.0",
	/// ("3.1", 3) gives "3.100", and ("3.14159", 2) gives "3.14".
	/// </summary>
	public static string TruncateFloatString(string f, int truncateToNumDecimals){
		int indexOfDecimal = f.LastIndexOf('.');
		if(indexOfDecimal < 0){	//no decimal, add one
			f += ".0";
			indexOfDecimal = f.LastIndexOf('.');
		}
		
		int length = f.Length;
		int distanceFromLast = length - indexOfDecimal - 1;
		if(distanceFromLast == truncateToNumDecimals) return f;	//perfect
		
		if(truncateToNumDecimals > distanceFromLast){
			int deltaDigits = truncateToNumDecimals - distanceFromLast;
			//add zeroes to the end
			for(int i=0; i<deltaDigits; i++){
				f += "0";
			}
			return f;
		}
		//Truncate so that dictated digits comes after the decimal point.
		return f.Substring(0, indexOfDecimal + truncateToNumDecimals + 1);
	}
	
	#endregion formatting
	
	#region Logging
	/// <summary>
	/// Prints nothing in non-debug builds, and in debug builds only when
	/// DEBUG.PrintDebugLogMessages is set.
	/// </summary>
	public static void LogUnityMessage(string message){
		if (! UnityEngine.Debug.isDebugBuild) return;
		if(DEBUG.PrintDebugLogMessages) UnityEngine.MonoBehaviour.print(message);
	}
	/// <summary>
	/// Keeps the trace from the last mention of GuiManager.cs onward, removes the working directory
	/// prefix, shortens the scripts folder path to an arrow, and prefixes a separator block.
	/// </summary>
	public static string GetStackTrace(){
		string stackTrace = Environment.StackTrace;
		stackTrace = stackTrace.Substring(stackTrace.LastIndexOf("GuiManager.cs"));
		stackTrace = stackTrace.Replace(System.IO.Directory.GetCurrentDirectory(), string.Empty);
		stackTrace = stackTrace.Replace(@"\Assets\Scripts\", "  -->  ");
		stackTrace = "\n\n------------------------------\n\n"+ stackTrace;
		return stackTrace;
	}
	#endregion logging

	#region Random Helpers
		/// <summary>
		/// Casting to int drops digits toward zero, so negatives truncate upward, e.g. (-3.59, 1)
		/// gives -3.5. Large decimalPlaces can overflow the int factor.
		/// </summary>
		public static float Truncate(float f, int decimalPlaces){
			int num = (int)Mathf.Pow(10, decimalPlaces);
			f *= num; //f is 3.545313124, f = 35.45313124
			int fInt = (int)f;	//f = 35

			f = ((float)fInt/(float)num);
			return f;
		}
		
		/// <summary>
		/// Builds the string by repeated concatenation. Zero or negative counts give an empty
		/// string.
		/// </summary>
		public static string GetRepeatedCharacterString(char c, int timesToRepeat){
			string returnString = string.Empty;
			for(int i=0; i < timesToRepeat; i++)
				returnString += c;
			
			return returnString;
		}
		
		public static bool IsEven(int num){
			return (num%2 == 0);
		}
		public static bool IsOdd(int num){
			// Compares with != 0 so negative odd numbers, whose remainder is -1, still count as
			// odd.
			return (num%2 != 0);
		}
		/// <summary>
		/// Fractional part of the absolute value, e.g. -2.75 gives 0.75.
		/// </summary>
		public static float GetRemainder(float f){
			f = Math.Abs(f);
			return f - Mathf.Floor(f);
		}
		
		/// <summary>
		/// Open interval, so exactly ±k_FloatPrecision is not treated as zero.
		/// </summary>
		public static bool IsFloatNearZero(float f){
			return (f < k_FloatPrecision) && (f > -k_FloatPrecision);
		}

		
		//LEGACY RAND CRAP
		public static bool CoinFlip(){ return Random(0.0f, 1.0f) > 0.5f; }

		//returns the same value or negative of what is passed in - this could be 0 yet still not exactly equal 0, but it isn't probable (depends on precision)
		public static float RandomSignFlip(float f){ if (CoinFlip()) return f; else return -f; }

		/// <summary>
		/// Scales NextDouble's [0,1) value onto the range, e.g. Random(2, 6) with 0.25 gives 3.
		/// Passing min &gt; max is not rejected and yields values between max and min.
		/// </summary>
		public static float Random(float min, float max){
			float delta = max - min;

			float number0_to_1 = (float)s_randomNumberGenerator.NextDouble();
			float random_size = number0_to_1 * delta;
			float random_result = random_size + min;

			return random_result;
		} 

		public static float Random(float max){ return Random(0.0f, max); }
		/// <summary>
		/// True when the draw does not exceed chanceOfSuccess, so 1 or more always succeeds and
		/// negatives never do.
		/// </summary>
		public static bool Chance(float chanceOfSuccess){
			return (chanceOfSuccess >= RandomFloat());
		}

		public static float RandomFloat(){
			return (float)s_randomNumberGenerator.NextDouble();
		}

		/// <summary>
		/// Both ends are inclusive. RandomInt(1, 3) draws from [1, 3.9999) and truncates to 1, 2 or
		/// 3 with near-equal odds. A float rounding up to max+1 is clamped back to max with an
		/// error.
		/// </summary>
		public static int RandomInt(int min, int max){ 
			int result = (int)Random(min, max+0.9999f); 
			if (result > max){ 
				GuiManager.ErrorMessage ("Error in RandomInt()");
				result = max;
			}
			return result;
		}
		
		/// <summary>
		/// Same arithmetic as Random, plus logging of the range and an error if the truncated
		/// result exceeds originalMax.
		/// </summary>
		public static float RandomDEBUG(float min, float max, int originalMin, int originalMax){
			float delta = max - min;
			LogUnityMessage(string.Format("Random between: ({0},{1}). Range = {2}", min, max, delta));
			double number0_to_1_double = s_randomNumberGenerator.NextDouble();
			float number0_to_1 = (float)number0_to_1_double;
			float random_size = number0_to_1 * delta;
			float random_result = random_size + min;
			
			int number = (int)random_result;
			if (number > originalMax) GuiManager.ErrorMessage("Big error in Random. Result is greater than max bound.");

			return random_result;
		}

		/// <summary>
		/// Null or empty lists give default(T). Otherwise each index from 0 to Count-1 is equally
		/// likely.
		/// </summary>
		public static T RandomElement<T>(IList<T> list){ 
			if(list == null || list.Count == 0) return default(T);
			return list[RandomInt(0, list.Count-1)];
		}

		/// <summary>
		/// Removes the chosen element from the caller's list. Null or empty gives default(T) and
		/// leaves the list untouched.
		/// </summary>
		public static T RemoveRandomElement<T>(List<T> list){
			if(list == null || list.Count == 0) return default(T);
			int randomIndex = RandomInt(0, list.Count-1);
			T element = list[randomIndex];
			list.RemoveAt(randomIndex);
			return element;
		}

        /// <summary>
        /// Walks the keys, adding weights until the running sum reaches a draw in [0, total). With
        /// A:1 and B:3 the total is 4, and a draw of 2.5 passes A at 1 and stops at B at 4. If no
        /// key is reached, it logs and returns the last key seen.
        /// </summary>
        public static T RandomElementWeighted<T>(Dictionary<T, float> weightedList) {
				if(weightedList == null || weightedList.Count == 0) return default(T);
				//These will not automatically be in the same order each time, so we have to do some work.
				float total = 0;
				foreach(float weight in weightedList.Values) total += weight;
                
				float startPoint = Random(total);
				float currentCount = 0;
                T result;
				result = default(T);
				T greedyResult = result;
				foreach(T key in weightedList.Keys){
					//The general idea is that we move from 0 until we hit the upper bound of that result in the range
					greedyResult = key;
					currentCount += weightedList[key];
					if(currentCount >= startPoint) return key;
				}
				 
				GuiManager.ErrorMessage("Didn't randomly pick any items in Dictionary in Globals::RandomElementWeighted(). This should be impossible.");
				return greedyResult;
		} 
		
		
		//If there are no Monsters in the list, returns null.
		public static Monster GetRandomMonsterFromList(List<DrawnObject> list){
			if(list == null || list.Count == 0) return null;
			List<DrawnObject> monsterList = new List<DrawnObject>();
			foreach(DrawnObject obj in list) if(obj.IsAMonster) monsterList.Add(obj);
			if(monsterList.Count == 0) return null;
			
			return RandomElement(monsterList) as Monster;
		}
		
		/// <summary>
		/// Leaves the input unchanged. Each step draws uniformly from the items still left in a
		/// working copy, so every order is equally likely.
		/// </summary>
		public static List<T> RandomizedListCopy<T>(List<T> list){
			List<T> copy = new List<T>(list);
			List<T> returnList = new List<T>();
			int randomIndex;
			while(copy.Count > 0){
				randomIndex = RandomInt(0, copy.Count-1);
				returnList.Add(copy[randomIndex]);
				copy.RemoveAt(randomIndex);
			}			
			return returnList;
		}

	#endregion Random Helpers



	/// <summary>
	/// Captures the current position as a fallback, then starts a delayed popup only in a home area
	/// when the headline style is OverallDelta. Being an instance method, it needs the singleton
	/// instance for StartCoroutine.
	/// </summary>
	public void Specific_ThrowDragonPowerFloatingText(Monster dragonToShowOver,  int deltaToShow){
		if (dragonToShowOver == null || dragonToShowOver.gameObject == null || !dragonToShowOver.Verify()) return;	//MONSTER CANT BE NULL TO ADD FLOATING TEXT ON, but could be available still
		Vector3 positionToShow = dragonToShowOver.transform.position;	
		if (Monster.DragonPowerHeadlineStyle == DragonPowerHeadlineStyleID.OverallDelta && Game.InAHomeArea) StartCoroutine(Co_Specific_ThrowDragonPowerFloatingText(dragonToShowOver, deltaToShow, positionToShow));
	}


	/// <summary>
	/// Waits four seconds, then uses the dragon's current position if it still exists and verifies,
	/// else the saved fallback. It shows text only if still in a home area.
	/// </summary>
	public IEnumerator Co_Specific_ThrowDragonPowerFloatingText(Monster dragonToShowOver, int deltaToShow, Vector3 backupLocationToShow){
		yield return new WaitForSeconds(4);

		//Dragon could be null - or destroyed... and if it got put into a slot, the drag to slot animation might be happening, so we'd want to show at its new location.
		Vector3 positionToShow =
			(dragonToShowOver != null && dragonToShowOver.gameObject != null && dragonToShowOver.Verify()) 
			? dragonToShowOver.transform.position
			: backupLocationToShow;

        if (Game.InAHomeArea){
			FloatingText.CreateDragonPowerUpAtLocation(positionToShow, deltaToShow);
		}
	}
	#region Time and DateTime
	/// <summary>
	/// Matches on year and day of year only, so time of day is ignored.
	/// </summary>
	public static bool IsToday(DateTime dateTime){
		return (dateTime.DayOfYear == DateTime.Today.DayOfYear && dateTime.Year == DateTime.Today.Year);
	}
	/// <summary>
	/// Strips times before subtracting, so 23:59 yesterday counts as 1 day ago. Future dates give
	/// negative values.
	/// </summary>
	public static int DaysAgo(DateTime dateInPast){
		DateTime startDate = new DateTime(dateInPast.Year, dateInPast.Month, dateInPast.Day);
		DateTime endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		return endDate.Subtract(startDate).Days;
	}
	#endregion Time and DateTime

	#region ENUM and TYPE EXTRACTION	
	/// <summary>
	/// A non-enum T logs and throws. A name Enum.Parse cannot match, which is case-sensitive, logs
	/// and returns default(T), the enum's zero value.
	/// </summary>
	public static T GetEnumValue<T>(string enumValue){
		if(! typeof (T).IsEnum){
			GuiManager.ErrorMessage("Globals failed to find an enum value" + enumValue + " in the enum " + typeof (T));
			throw new NotSupportedException("You need to use this generic with an Enum type.");
		}
		try{
			return (T)Enum.Parse(typeof(T), enumValue);
		} catch(Exception e){
			GuiManager.ErrorMessage(e, "Error when trying to parse enum value from string [" + enumValue + "] with enum type [" + typeof(T) + "]");
			return default(T);
		}
	}    //This method is copied from http://stackoverflow.com/questions/5232599/how-do-i-check-if-an-object-is-subclass-of-a-generic-base-class/5232643#5232643
	
	/// <summary>
	/// True for T itself or a class derived from it. IsSubclassOf does not match interfaces T
	/// implements.
	/// </summary>
	public static bool IsKindOf<T>(object obj){
		Type type = obj.GetType();
		if (type.IsSubclassOf(typeof(T)) || type == typeof(T)) return true;
		return false;
	}
	#endregion

	//Arbitrary Integer Noise
	public static float IntegerNoise(int seed){
        unchecked{
			seed = (seed >> 13) ^ seed;
			int tmp = (seed * (seed * seed * 60493 + 19990303) + 1376312589) & 0x7fffffff;
			return 1.0f - ((float)tmp / 1073741824.0f);
		}
	}

	//Arbitrary smearing of integer noise, to 'glue' values together.
	public static float CoherentNoise(float seed){
		// Blends the noise at the two surrounding integers using the quintic curve. Integer seeds
		// return IntegerNoise exactly. Seed 2.5 has weight 0.5 and gives the midpoint. Floor makes
		// -0.5 use -1 and 0 with weight 0.5.
		int intSeed = (int)System.Math.Floor(seed);
		float left = IntegerNoise(intSeed);
		float right =IntegerNoise(intSeed+1);
		float weight = seed - (float)System.Math.Floor(seed);
		return Lerp( left,  right, SCurve_Quintic(weight));
	}
	
	/// <summary>
	/// Weight is not clamped: 0 gives a, 1 gives b, and values outside 0..1 extrapolate. LerpDouble
	/// below does the same in double precision.
	/// </summary>
	public static float Lerp(float a, float b, float weight){
		return a * (1 - weight) + b * (weight);
	}
	

	public static double LerpDouble(double a, double b, double weight){
		return a * (1 - weight) + b * (weight);
	}
	
	/// <summary>
	/// 3x² − 2x³ maps 0→0 and 1→1 with zero slope at both ends, e.g. 0.25 gives 0.15625.
	/// </summary>
	public static float SCurve_Cubic(float x){
		return -2*(x*x*x) + 3*(x*x); 
	}
	
	/// <summary>
	/// 6x⁵ − 15x⁴ + 10x³ also flattens the second derivative at both ends, giving smoother joins in
	/// CoherentNoise, e.g. 0.25 gives about 0.1035.
	/// </summary>
	public static float SCurve_Quintic(float x){
		return 6*(x*x*x*x*x) - 15 * (x*x*x*x) + 10 * (x* x * x);
	}
	#endregion



	
}
