using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Loot orbs contain a container of one or more pieces of loot.  This loot cycles within an orb over time.
/// 
/// When the loot cycles, it uses the size of the orb to determine how large to make the loot.
/// </summary>
public class LootOrb : MonoBehaviour
{
	/// <summary>
	/// Thresholds are inclusive upper bounds on the items' level sum, and each index picks the orb
	/// sprite at the same index. A sum of 5 fails 2 and 4 and fits 7, so index 2 is used. A sum
	/// above 20 matches nothing and falls back to the last sprite name.
	/// </summary>
	private static int[] k_itemLevelMaxesForLootOrbSprites = { 2, 4, 7, 12, 16, 20 };	// If the item level sum is larger than the value here, the next orb sprite in PrefabDB.kPrefabNames_LootOrbs is used.

	/// <summary>
	/// Seconds each item picture is shown before cycling to the next.
	/// </summary>
	private Timer m_lootSpriteTimer = new Timer(6.0f);

	private int m_lootSpriteIndex = 0; // cycles as items are tweened into view one after another
	private const float k_lootCycleScalePunch = 0.1f;

	InnerSprite m_innerSprite;
	DrawnObject m_drawnObject;
	Vector3 m_originalPositionOfInnerSprite;
	
	bool m_orbSpriteRefreshed = false;

	public static DrawnObject Create(LootTable lootTable, int numItems)
	{
		// Every Create overload builds the same root prefab, then only differs in how the loot
		// bundle is filled.
		DrawnObject orbDrawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
		LootOrb lootOrb = orbDrawnObject.GetComponent<LootOrb>();

		for (int i = 0; i < numItems; ++i)
		{
			lootOrb.AddTreasure(lootTable.DropPrefab());
		}
	
		return orbDrawnObject;
	}
	
	public static DrawnObject Create(LootBundle lootBundle)
	{
		DrawnObject orbDrawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
		LootOrb lootOrb = orbDrawnObject.GetComponent<LootOrb>();

		if (lootBundle.HasLoot)
		{
			lootOrb.AddAllTreasures(lootBundle);
			// The source bundle is emptied after its loot is copied, so those items end up held
			// only by the orb.
			lootBundle.Clear();
		}
	
		return orbDrawnObject;
	}
	
	public static DrawnObject Create(List<SaveData_DrawnObject> drawnObjsSaveData)
	{
		DrawnObject orbDrawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
		LootOrb lootOrb = orbDrawnObject.GetComponent<LootOrb>();

		lootOrb.AddTreasures(drawnObjsSaveData);
	
		return orbDrawnObject;
	}
	
	public static DrawnObject Create(GameObject soloDropPrefab)
	{
		DrawnObject orbDrawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
		LootOrb lootOrb = orbDrawnObject.GetComponent<LootOrb>();

		lootOrb.AddTreasure(soloDropPrefab);
	
		return orbDrawnObject;
	}

	public static DrawnObject CreateFromInstance(DrawnObject existingObjectToCopy)
	{
		DrawnObject orbDrawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
		LootOrb lootOrb = orbDrawnObject.GetComponent<LootOrb>();

		// The copied object becomes the orb's single item, and the orb appears where that object
		// stands.
		lootOrb.AddTreasure(existingObjectToCopy.GetSaveDataObject());	
		lootOrb.m_drawnObject.SetRootPosition(existingObjectToCopy.Root.transform.position);

		Globals.CreateFromPrefabAt("ParticleRoot_OpenChest1", existingObjectToCopy.Root.transform.position);
		Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_OpenLootOrb, 
											     existingObjectToCopy.Root.transform.position, 1f );

		return orbDrawnObject;
	}

	void Awake()
	{
		m_drawnObject = this.gameObject.GetComponent<DrawnObject>();
		m_innerSprite = this.gameObject.GetComponentInChildren<InnerSprite>();
		// Cached before SetTreasureSprite reparents and moves the inner sprite, because each cycle
		// is positioned from this original offset.
		m_originalPositionOfInnerSprite = m_innerSprite.transform.localPosition;
	}

	// Use this for initialization
	void Start ()
	{
		// Default loot must exist before index 0 is shown and before the sell value is summed.
		SetDefaultLootIfNeeded();
		SetTreasureSprite(0);
		RefreshDynamicSellValue();
	}

	public void AddTreasure(GameObject treasureInsidePrefab)
	{
		m_drawnObject.CustomLootBundle.AddLoot(treasureInsidePrefab);
		RefreshDynamicSellValue();
	}

	public void AddTreasure(SaveData_DrawnObject drawnObjsSaveData)
	{
		m_drawnObject.CustomLootBundle.AddLoot(drawnObjsSaveData);
		RefreshDynamicSellValue();
	}

	public void AddAllTreasures(LootBundle lootBundle)
	{
		m_drawnObject.CustomLootBundle.AddLoot(lootBundle);
		RefreshDynamicSellValue();
	}

	public void AddTreasures(List<SaveData_DrawnObject> drawnObjsSaveData)
	{
		m_drawnObject.CustomLootBundle.AddLoot(drawnObjsSaveData);
		RefreshDynamicSellValue();
	}

	private void SetDefaultLootIfNeeded()
	{
		// Default loot is added only when the orb has nothing yet, so loot added by Create is
		// kept.
		if (m_drawnObject.CustomLootBundle != null && m_drawnObject.CustomLootBundle.HasLoot) return;

		LootTable defaultTreasure = m_drawnObject.Definition.TapBehavior.CreateOnTap;
		int numObjects = m_drawnObject.Definition.TapBehavior.CreationCount_Range.Random();
		
		for (int i = 0; i < numObjects; ++i)
		{
			AddTreasure(defaultTreasure.DropPrefab());
		}			
		
		RefreshDynamicSellValue();
	}
	
	void SetTreasureSprite(int lootBundleIndex)
	{
		// Detached so the scale and position below are set in world units, free of the parent's
		// scale.
		m_innerSprite.transform.parent = null;
		m_innerSprite.transform.localScale = Vector3.one;

		// grab the sprite renderer data from the prefab
		SpriteRenderer spriteToUse = m_innerSprite.GetComponent<SpriteRenderer>();
		SpriteRenderer spriteFromPrefab = PrefabDB.GetSpriteRendererFromPrefab(m_drawnObject.CustomLootBundle.GetPrefabAtIndex(lootBundleIndex));		
		spriteToUse.sprite = spriteFromPrefab.sprite;

		if (m_drawnObject.Dead)
		{
			// The item picture takes the material for the orb's dead level, so it matches the
			// orb's dead look.
			spriteToUse.sharedMaterial = DeadLevel.GetSharedMaterialForSpriteAtDeadLevel(spriteFromPrefab, m_drawnObject.DeathComponent.DeadLevel);
		}
		else
		{
			spriteToUse.sharedMaterial = spriteFromPrefab.sharedMaterial;
		}


		// Scale 'er and position 'er		
		BoxCollider2D collider = GetComponentInChildren<DrawnObject>().GetComponent<BoxCollider2D>();
		// The collider size is in local units, so it is multiplied by the resting scale to get the
		// world width the item is fitted to.
		float boxSizeX = collider.size.x * m_drawnObject.m_restingScale.x;
		Globals.SetLocalScaleToXOnLargestSide(m_innerSprite.gameObject, boxSizeX); // scale the inner sprite according to the boxcollider size of the parent
		
		// start inner sprite at orb pos	
		m_innerSprite.transform.position = new Vector3( transform.position.x + (m_originalPositionOfInnerSprite.x * m_drawnObject.m_restingScale.x), 
														transform.position.y + (m_originalPositionOfInnerSprite.y * m_drawnObject.m_restingScale.y), 
														m_originalPositionOfInnerSprite.z );

		// draw from bottom left corner, not center
		Vector3 diff = m_innerSprite.transform.position - spriteToUse.bounds.center;
		
		// Moving by this difference puts the sprite's bounds center on the target point, whatever
		// the sprite's pivot is.
		m_innerSprite.transform.position = new Vector3( m_innerSprite.transform.position.x + diff.x,
														m_innerSprite.transform.position.y + diff.y,
														m_innerSprite.transform.position.z);
		
		// inner sprite will be a child of the DrawnObject, so it will still move according to the wind, etc
		m_innerSprite.transform.parent = m_drawnObject.transform;
		// Reparenting keeps the world position; only the depth is reset to a fixed small offset
		// from the orb.
		m_innerSprite.transform.localPosition = new Vector3( m_innerSprite.transform.localPosition.x,
															 m_innerSprite.transform.localPosition.y,
															 0.01f );
		
		Tween.PunchScale(m_innerSprite.gameObject, "LootOrbTreasureCycle", 1f, k_lootCycleScalePunch);
	}

	private void RefreshLootSprite()
	{
		// Wraps around the bundle, e.g. with 3 items the index goes 1, 2, 0. It is only reached
		// from Update when Count is above 1, so the modulo never divides by zero.
		m_lootSpriteIndex = ++m_lootSpriteIndex % m_drawnObject.CustomLootBundle.Count;

		SetTreasureSprite(m_lootSpriteIndex);
		
		m_lootSpriteTimer.Reset();
	}


	/// <summary>
	/// Refresh orb sprite to match contents size (and possibly adjust the tap audio clip if the shell is larger than a threshold.)
	/// </summary>		
	void RefreshOrbSprite()
	{
		string prefabName = GetDesiredOrbSpritePrefabNameAndSetTapAudioOverrideIfNeeded();

		SpriteRenderer myRenderer = m_drawnObject.GetComponent<SpriteRenderer>();
		SpriteRenderer orbSpriteRenderer = PrefabDB.GetSpriteRendererFromPrefab(PrefabDB.GetPrefab(prefabName));
		myRenderer.sprite = orbSpriteRenderer.sprite;		
	}

	private string GetDesiredOrbSpritePrefabNameAndSetTapAudioOverrideIfNeeded()
	{
		int itemLevelSum = m_drawnObject.CustomLootBundle.GetItemLevelSumOfLoot();
		string orbSpritePrefabName = string.Empty;

		int i = 0;
		for (; i < k_itemLevelMaxesForLootOrbSprites.Length; ++i)
		{
			if (itemLevelSum <= k_itemLevelMaxesForLootOrbSprites[i])
			{
				orbSpritePrefabName = PrefabDB.kPrefabNames_LootOrbs[i];
				break;
			}			
		}

		// An index above 1 means a sum over 4, including the no-match case where i equals the
		// array length; these orbs get the high-level tap sound.
		if (i > 1)
		{
			m_drawnObject.OnTapAudioOverride = Singleton<AudioManager>.Instance.SFX_PopHighLevelLootOrb;
		}

		if (orbSpritePrefabName == string.Empty)
		{
			orbSpritePrefabName = PrefabDB.kPrefabNames_LootOrbs[PrefabDB.kPrefabNames_LootOrbs.Length - 1];
		}

		return orbSpritePrefabName;
	}

	/// <summary>
	/// The sell value of the orb is the sum of the sell values of its contents.
	/// </summary>
	void RefreshDynamicSellValue()
	{
		// Orbs without custom loot keep whatever sell value they already have.
		if (m_drawnObject == null || !m_drawnObject.HasCustomLoot) return;
		m_drawnObject.SetDynamicSellValue( m_drawnObject.CustomLootBundle.GetSellValueOfLoot() );
	}	

	// Update is called once per frame
	void Update ()
	{
		if (m_drawnObject.CustomLootBundle.Count > 1)
		{
			m_lootSpriteTimer.Update(Time.deltaTime);

			if (m_lootSpriteTimer.Done)
			{
				RefreshLootSprite();
			}

			if (!m_orbSpriteRefreshed)
			{
				// Runs once, and only while the orb holds more than one item.
				RefreshOrbSprite();
				m_orbSpriteRefreshed = true;
			}
		}
	}
}
