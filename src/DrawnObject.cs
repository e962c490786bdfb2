using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IComparable so that lists of these objects sort by their definition's
/// CollectionBookSortOrder, as worked out in CompareTo.
/// </summary>
public class DrawnObject : MonoBehaviour, IComparable
{
    /// <summary>
    /// Monsters holding a harvest reservation on this object; AddReserverToHarvestList caps the
    /// count at Definition.MaxConcurrentHarvesters, and a user-directed monster may only join a
    /// full list by bumping an autonomous one.
    /// </summary>
    private List<Monster> m_harvesters = new List<Monster>();
    /// <summary>
    /// Stays at -1 until InitLocalDataFromDefinition_Universal or InitFromSaveData records the
    /// starting charge count of an exhaustible harvest; RefreshShrinkScaleFromTapOrHarvest adds it
    /// to the shrink total only when it is above zero.
    /// </summary>
    private int m_startingHarvestCharges = -1;
    /// <summary>
    /// Topmost GameObject of this item and the thing that is positioned in the world; after Awake
    /// the hierarchy is m_root, then the PosAnimTarget child, then this component's transform. X,
    /// Y, Z and every SetRootPosition call read or write this object.
    /// </summary>
    public GameObject m_root;
    /// <summary>
    /// Each swoop frame covers this fraction of the remaining distance, multiplied by deltaTime*60
    /// to stay frame-rate independent: 2 units from the target at 60 fps moves 0.25 units, and at
    /// 30 fps (deltaTime about 0.033) it moves about 0.5 units.
    /// </summary>
    private const float k_SwoopDistanceRatioToCoverPer60thSecond = 0.125f;
    /// <summary>
    /// A swoop snaps to its target when the step plus 0.01 reaches the remaining distance, so the
    /// easing never crawls forever; UpdateHP also uses this value as the HP level at which an
    /// object counts as destroyed.
    /// </summary>
    private const float k_SwoopDistanceTolerance = 0.01f;
    /// <summary>
    /// Update_FlyingToUI multiplies this by the camera's ScreenWidthHeightFactorInWorldCoords and
    /// by deltaTime to get a constant step length per second.
    /// </summary>
    private const float k_FlyToUISpeed_ScreenCoveredPerSecond = 1.5f;
    /// <summary>
    /// Match inputs close 20% of the gap to their leader per 60th of a second;
    /// CreateMatchParticlesFor reuses the same 0.2 as the particle-size growth per item level.
    /// </summary>
    private const float k_MatchSwoopDistanceRatioToCoverPer60thSecond = 0.2f;
    /// <summary>
    /// YouAreBeingCarried scales a carried object so that its largest side measures 0.4 world
    /// units.
    /// </summary>
    public const float k_CarryObjectSize = 0.4f;
    /// <summary>
    /// GUIDs never take this value, because s_guidCounter starts at 1; MatchChainOriginatorGuid ==
    /// 0 therefore means the object is not part of a merge chain.
    /// </summary>
    public const ulong k_NO_GUID = 0;
    private const bool k_requireDoubleTapToActivate = false;
    /// <summary>
    /// Copied from save data in InitFromSaveData; MainInitialization re-adds death components to a
    /// loaded off-grid object only when this is true.
    /// </summary>
    public bool WasDeadWhenSaved;
    /// <summary>
    /// Static map from saved prefab names to replacement prefab names, which LoadFromSave_Entity
    /// applies in home areas. Every Awake builds it from scratch, so it exists only once at least
    /// one DrawnObject has awoken.
    /// </summary>
    private static Dictionary<string, string> halloweenEventItemsToNormalItems;
    public GameObject Root
    {
        get
        {
            return m_root;
        }
    }
    /// <summary>
    /// Static, so the static factory methods can read level data as well.
    /// </summary>
    private static Level CurrentLevel
    {
        get
        {
            return Game.Instance.CurrentLevel;
        }
    }
    /// <summary>
    /// Finds the renderer lazily: first on this GameObject, then in its children. The result is
    /// cached once found; if neither has one, the search runs again on the next access and null is
    /// returned.
    /// </summary>
    public Renderer Renderer
    {
        get
        {
            if (m_renderer == null)
                m_renderer = GetComponent<Renderer>();
            if (m_renderer == null)
                m_renderer = GetComponentInChildren<Renderer>();
            return m_renderer;
        }
    }
    private Renderer m_renderer;
    /// <summary>
    /// Unique id within GuidMap. SetGuid or ResetToNewGuid assigns it to new objects, and
    /// InitFromSaveData restores it for loaded ones.
    /// </summary>
    public ulong GUID
    {
        get
        {
            return m_guid;
        }
    }
    private ulong m_guid;
    public string GUID_String
    {
        get
        {
            return m_guidString;
        }
    }
    /// <summary>
    /// Kept as the string form of m_guid so that root names and log messages do not format the
    /// number each time.
    /// </summary>
    private string m_guidString;
    /// <summary>
    /// This and the two casts below return null when the object is not of that subclass; check
    /// IsAMonster and the like first, or test for null.
    /// </summary>
    public Monster AsMonster
    {
        get
        {
            return this as Monster;
        }
    }
    public Enemy AsEnemy
    {
        get
        {
            return this as Enemy;
        }
    }
    public Being AsBeing
    {
        get
        {
            return this as Being;
        }
    }
    /// <summary>
    /// Set by DestroyDrawnObject and DestroyDrawnObject_UI_Icon. OnDestroy reads it to spot objects
    /// that Unity destroyed without the registry cleanup having run.
    /// </summary>
    public bool m_destroyedProperly;
    /// <summary>
    /// Set at the top of OnDestroy so that a DestroyDrawnObject called from there does not call
    /// Destroy on a root Unity is already tearing down.
    /// </summary>
    public bool m_onDestroyCalled;
    /// <summary>
    /// Remaining charge total at the last shrink; RefreshShrinkScaleFromTapOrHarvest returns early
    /// when the new total matches, so no shrink tween restarts on an unchanged count.
    /// </summary>
    public int m_lastHarvestTapChargeTotalForShrink;
    /// <summary>
    /// Remaining taps; TryReplenishTap raises it by one per recharge, never past m_startingTaps.
    /// </summary>
    public int m_tapsLeft;
    public TapsLeft_Visualizer m_tapVisualizer;
    /// <summary>
    /// When set, SellValue reports m_dynamicSellValue in place of the definition's price;
    /// SetDynamicSellValue sets both fields.
    /// </summary>
    public bool m_hasDynamicSellValue;
    public int m_dynamicSellValue;
    /// <summary>
    /// Set once the gem cost of an on-tap unlock is paid, and saved. It hides the lock and makes
    /// WasUnlockedWithGems true, which keeps the object out of merges.
    /// </summary>
    public bool m_onTapCostPaid;
    /// <summary>
    /// Lock icon parented under this transform by TryAddLock and destroyed by TryRemoveLock.
    /// </summary>
    public GameObject m_lock;
    public GameObject m_tapArrow;
    /// <summary>
    /// Tap count the object started with; it caps tap recharging and is the tap part of the shrink
    /// denominator.
    /// </summary>
    public int m_startingTaps;
    /// <summary>
    /// Starts at Definition.StartingHP for new objects, comes from save data for loaded ones, and
    /// changes only through UpdateHP.
    /// </summary>
    public float HP;
    /// <summary>
    /// Set in DieFromNoHP; after that UpdateHP ignores every further change.
    /// </summary>
    public bool Killed;
    public bool HasTapsAvailable
    {
        get
        {
            // Infinite-tap definitions stay tappable even at zero taps left.
            return m_tapsLeft > 0 || Definition.InfiniteTaps;
        }
    }
    /// <summary>
    /// Set first thing in InitFromSaveData. It makes SetGuid keep the saved id, skips the
    /// definition defaults in InitLocalDataFromDefinition_Universal, and keeps the object out of
    /// the creation goals.
    /// </summary>
    public bool LoadedFromSave;
    public int SellValue
    {
        get
        {
            // Objects are worth nothing outside home areas, whatever their definition or dynamic
            // value says.
            if (!Game.InAHomeArea)
                return 0;
            if (m_hasDynamicSellValue)
                return m_dynamicSellValue;
            return Definition.SellValue;
        }
    }
    public void SetDynamicSellValue(int coinAmount)
    {
        m_hasDynamicSellValue = true;
        m_dynamicSellValue = coinAmount;
    }
    public bool OnTapRequiresPayment
    {
        get
        {
            // True only while the gem cost is unpaid in a home area; this reads
            // Definition.TapBehavior without a null check, so callers need a tap behavior to
            // exist.
            return Definition.TapBehavior.OnTapGemCost > 0 && !m_onTapCostPaid && CurrentLevel.Data.IsAHomeArea;
        }
    }
    public bool WasUnlockedWithGems
    {
        // True only for objects whose gem unlock was paid in a home area; CheckForMatchPartners
        // and TryClaimForMatch refuse such objects, so paid unlocks cannot be merged away.
        get
        {
            if (!CurrentLevel.Data.IsAHomeArea)
                return false;
            if (Definition.TapBehavior == null)
                return false;
            if (!Definition.TapBehavior.HasOnTapGemCost)
                return false;
            return m_onTapCostPaid;
        }
    }
    private float m_dynamicStrength;
    /// <summary>
    /// For UsesDynamicStrength definitions the value lives on the instance (and is saved);
    /// otherwise it comes from the definition, and a set attempt only logs an error.
    /// </summary>
    public float Strength
    {
        get
        {
            if (Definition.UsesDynamicStrength)
                return m_dynamicStrength;
            return Definition.GetStrength();
        }
        set
        {
            if (Definition.UsesDynamicStrength)
                m_dynamicStrength = value;
            else
                GuiManager.ErrorMessage("Trying to set dynamic Strength value on an object that doesn't use dynamic strength: " + this);
        }
    }
    /// <summary>
    /// "Dead" here means a Component_FilledWithDeath is attached, that is, the object sits on dead
    /// land; it has nothing to do with HP reaching zero (see Killed).
    /// </summary>
    public bool Dead
    {
        get
        {
            return DeathComponent != null;
        }
    }
    public Component_ObjectLabel ObjectLabel;
    public Component_FilledWithDeath DeathComponent;
    private LootBundle m_customLootBundle;
    /// <summary>
    /// The getter creates an empty bundle on first read, so use HasCustomLoot to test for loot
    /// without allocating one.
    /// </summary>
    public LootBundle CustomLootBundle
    {
        get
        {
            if (m_customLootBundle == null)
                m_customLootBundle = new LootBundle();
            return m_customLootBundle;
        }
        set
        {
            m_customLootBundle = value;
        }
    }
    public bool HasCustomLoot
    {
        get
        {
            // Counts as custom loot only when a bundle exists and holds at least one entry.
            return m_customLootBundle != null && m_customLootBundle.Count > 0;
        }
    }
    /// <summary>
    /// Marks objects torn down before or without registration; RemoveFromCategoryLists suppresses
    /// its "not found in list" errors when this is set.
    /// </summary>
    protected bool m_destroyedImmediately;
    /// <summary>
    /// Makes MainInitialization run at most once, whether Start or a factory calls it first;
    /// DestroyDrawnObject treats an object without it as destroyed immediately.
    /// </summary>
    protected bool m_initialized;
    /// <summary>
    /// When set, MainInitialization does not give an off-grid object death components from the land
    /// under it; chain bonus orbs set it before their first Start.
    /// </summary>
    public bool MakeImmuneToDeathOnCreation;
    public GameObject LocalPositionAnimTarget
    {
        get
        {
            return m_localPositionAnimTarget;
        }
    }
    /// <summary>
    /// Middle GameObject that Awake inserts between m_root and this transform; animations move its
    /// local position, so the drawn position is the root position plus this offset.
    /// </summary>
    private GameObject m_localPositionAnimTarget;
    /// <summary>
    /// Scale the object rests at; RefreshShrinkScaleFromTapOrHarvest lowers it as taps or harvest
    /// charges run out, and RestoreLocalScale returns to it.
    /// </summary>
    public Vector3 m_restingScale;
    /// <summary>
    /// Scale captured in Awake; the shrink factor is always applied to this baseline, not to the
    /// current resting scale.
    /// </summary>
    public Vector3 m_originalScale;
    public Vector3 m_originalPosition;
    public Quaternion m_originalRotation;
    /// <summary>
    /// Compares the animation target's local position and this transform's rotation and scale with
    /// the captured resting values, using Unity's approximate equality for vectors and quaternions.
    /// </summary>
    public bool AtOriginalLocalTransform
    {
        get
        {
            return m_localPositionAnimTarget.transform.localPosition == m_originalPosition && transform.localRotation == m_originalRotation && transform.localScale == m_restingScale;
        }
    }
    public bool IsAMonster
    {
        get
        {
            return Globals.IsKindOf<Monster>(this);
        }
    }
    public bool IsABeing
    {
        get
        {
            return Globals.IsKindOf<Being>(this);
        }
    }
    public bool IsAnEnemy
    {
        get
        {
            return Globals.IsKindOf<Enemy>(this);
        }
    }
    /// <summary>
    /// Distance from the root's y to the renderer's top at Awake; progress meters are placed this
    /// far above the root, and GetDropTarget probes there.
    /// </summary>
    public float m_originalHeightOffsetToTop;
    /// <summary>
    /// Saved in Awake so BeDroppedFromCarry can restore the layer after carrying switched it to the
    /// carrier's layer.
    /// </summary>
    public int m_originalSortingLayerID;
    /// <summary>
    /// Assigned by SetDefinition during Create, or by a name lookup in MainInitialization when the
    /// prefab was placed directly in a scene.
    /// </summary>
    public MatchObjectDefinition Definition;
    /// <summary>
    /// Drives the dispatch in Update; the Can... and Is... queries below list which states allow
    /// which actions.
    /// </summary>
    protected MatchStateID MatchState;
    public MatchStateID State
    {
        get
        {
            return MatchState;
        }
    }
    /// <summary>
    /// Objects holding a general-use reservation on this one; created on first reservation, and
    /// HasUsers treats null as empty.
    /// </summary>
    private List<DrawnObject> m_users;
    private int m_harvestChargesLeft;
    /// <summary>
    /// Started or reset by Harvest when the definition has a timeout; Harvest_IsAvailable blocks
    /// until it reports Done.
    /// </summary>
    public Timer m_harvestTimeoutTimer;
    public Timer m_autoTapTimer;
    public Timer m_tapRechargeTimer;
    /// <summary>
    /// Added in InitLocalDataFromDefinition_Universal for definitions that spawn objects, on loaded
    /// objects too, since the component is not saved.
    /// </summary>
    public Component_Spawner m_spawnComponent;
    public Component_ProjectileLauncher m_projectileLauncher;
    public Component_MonsterHome m_homeComponent;
    /// <summary>
    /// Only objects in the MonsterHouse category or with saved home data get this component;
    /// reading it on other objects logs an error and returns null.
    /// </summary>
    public Component_MonsterHome Home
    {
        get
        {
            if (m_homeComponent == null)
                GuiManager.ErrorMessage("Calling the Home property on DrawnObject on an object that has it set to null. This should never be possible.");
            return m_homeComponent;
        }
    }
    /// <summary>
    /// Copied from the spawner definition only when spawns are finite, and saved only in that case.
    /// </summary>
    public int m_spawnChargesLeft;
    /// <summary>
    /// Recorded by TrySetToSetToDying and DestroyDrawnObject; the argument-free DestroyDrawnObject
    /// overloads reuse it, and TriggerDeathLootTableAndKillMe picks its loot by it.
    /// </summary>
    private DeathReasonID m_deathReason;
    /// <summary>
    /// X, Y and Z are the root's world position and leave out any animation offset; use DrawnX and
    /// DrawnY for the visible spot.
    /// </summary>
    public float X
    {
        get
        {
            return m_root.transform.position.x;
        }
    }
    public float Y
    {
        get
        {
            return m_root.transform.position.y;
        }
    }
    public float Z
    {
        get
        {
            return m_root.transform.position.z;
        }
    }
    public Vector2 Position2D
    {
        get
        {
            return new Vector2(m_root.transform.position.x, m_root.transform.position.y);
        }
    }
    /// <summary>
    /// This transform's world position after each LateUpdate; UpdateZ compares the root's X and Y
    /// with it to skip frames without movement.
    /// </summary>
    public Vector3 LastPosition;
    public Vector3 DrawnObjectPosition
    {
        get
        {
            return new Vector3(DrawnX, DrawnY, Z);
        }
    }
    public Vector2 DrawnObjectPosition2D
    {
        get
        {
            return new Vector2(DrawnX, DrawnY);
        }
    }
    public float DrawnX
    {
        get
        {
            // Root x plus the animation target's local x: a root at x=3 with a bob offset of 0.2
            // draws at 3.2. This assumes the root is not scaled.
            return X + m_localPositionAnimTarget.transform.localPosition.x;
        }
    }
    public float DrawnY
    {
        get
        {
            return Y + m_localPositionAnimTarget.transform.localPosition.y;
        }
    }
    public Vector3 PositionTopCenter
    {
        get
        {
            // Drawn position raised by half the renderer height; ShowDropTargetHighlight puts the
            // info bubble here.
            return new Vector3(DrawnX, DrawnY + Renderer.bounds.size.y / 2, Z);
        }
    }
    public Vector3 DrawnPivotOffsetFromCenter
    {
        get
        {
            return transform.position - Renderer.bounds.center;
        }
    }
    public Vector3 DrawnCenter
    {
        get
        {
            return Renderer.bounds.center;
        }
    }
    public float Width
    {
        get
        {
            return Renderer.bounds.size.x;
        }
    }
    public float Height
    {
        get
        {
            return Renderer.bounds.size.y;
        }
    }
    public float HalfWidth
    {
        get
        {
            return Renderer.bounds.extents.x;
        }
    }
    public float HalfHeight
    {
        get
        {
            return Renderer.bounds.extents.y;
        }
    }
    public bool RequiresCellPlacement
    {
        get
        {
            return Definition.RequiresCellPlacement;
        }
    }
    public bool Selected
    {
        get
        {
            return m_selected;
        }
    }
    /// <summary>
    /// Added only for draggable off-grid objects; OnDrag and PlayerDroppedFromDrag forward drag
    /// events to it.
    /// </summary>
    private Component_DragMomentum m_dragMomentum;
    private bool m_selected;
    public bool Highlighted
    {
        get
        {
            // A highlight counts as shown whenever a highlight GameObject exists, whatever its
            // colour.
            return m_highlight != null;
        }
    }
    private GameObject m_highlight;
    /// <summary>
    /// The green target arrow is itself a DrawnObject made by Create; RemoveGreenArrow releases it
    /// through the normal destroy path so it leaves the registries.
    /// </summary>
    private DrawnObject m_greenDownArrow;
    /// <summary>
    /// Cell currently occupied; m_targetMetaCell is where the object is heading, and the two are
    /// equal for a settled grid object, which Update checks in debug mode.
    /// </summary>
    public MetaCell m_metaCell;
    private MetaCell m_targetMetaCell;
    /// <summary>
    /// Off-grid destination; m_userDirectedOffGridSwoop decides whether arriving there triggers
    /// match and drop-target checks.
    /// </summary>
    private Vector2 m_offGridSwoopTarget;
    private bool m_userDirectedOffGridSwoop;
    /// <summary>
    /// Other objects reserved to merge with this one as leader; a merge needs at least two
    /// partners, giving three inputs with this object.
    /// </summary>
    private List<DrawnObject> m_matchPartners;
    public List<DrawnObject> MatchPartners
    {
        get
        {
            return m_matchPartners;
        }
        set
        {
            m_matchPartners = value;
        }
    }
    /// <summary>
    /// Occupants of the drag target shown as being pushed aside; entries are added and removed
    /// through AddToPushList and RemoveFromPushList so their push animations start and stop in
    /// step.
    /// </summary>
    private List<DrawnObject> m_pushList;
    /// <summary>
    /// Serves as the lifetime countdown for DiesAfterTimeout objects and, once dying starts, as the
    /// shrink-to-death countdown set by TrySetToSetToDying.
    /// </summary>
    private Timer m_deathTimer;
    public const float k_timeToShrinkAndDie = 0.5f;
    /// <summary>
    /// Set by TrySetToSetToDying(..., true); makes UpdateDying destroy on the next frame with no
    /// shrink.
    /// </summary>
    private bool m_instakillOverride;
    private Component_BaseAnimTween m_baseAnimComponent;
    public Component_BaseAnimTween BaseAnimComponent
    {
        get
        {
            return m_baseAnimComponent;
        }
    }
    private GameObject m_uiTarget;
    private Game.Delegate_VoidNoParams m_hitUICallback;
    public Component_Constructible Constructible;
    public WorkableOn WorkableComponent;
    public bool m_justBuilt;
    /// <summary>
    /// When true, UpdateZ recomputes depth every LateUpdate even if the object has not moved.
    /// </summary>
    public bool ForceUpdateZ;
    /// <summary>
    /// Narrowest HP bar in NGUI width units; TryShowHealthMeter scales only the width above this by
    /// relative starting HP.
    /// </summary>
    private const int k_minDynamicMeterWidth = 100;
    private Component_ProgressMeter m_meter;
    public bool HasProgressMeter
    {
        get
        {
            return m_meter != null;
        }
    }
    private Timer m_meterTimeout;
    private const float k_secondsToTimeoutHPMeter = 6f;
    public bool IsMatchLeader
    {
        get
        {
            // A leader's m_matchTarget points to itself; each partner's points to its leader.
            return m_matchTarget == this;
        }
    }
    private DrawnObject m_matchTarget;
    /// <summary>
    /// This field and the three below are filled by TryActivateMatch_TallyMergeOutputs_NormalLevel
    /// and read by the leader when it spawns outputs.
    /// </summary>
    private int m_extraMatchTriples;
    private int m_bonusMatchOutputsFrom5Matches;
    private int m_matchInputOverflowPast3;
    private int m_matchObjectRemainders;
    private int NumItemsUsedInMatch
    {
        get
        {
            // Inputs consumed by the merge: 3 + (inputs - 3) - remainders. Four inputs give
            // overflow 1 and remainder 1, so 3 are used and 1 comes back as a leftover.
            return 3 + m_matchInputOverflowPast3 - m_matchObjectRemainders;
        }
    }
    private int m_dragonPowerCreatedInMatch;
    /// <summary>
    /// Only the master output and leftovers of a merge try a chain reaction on their first idle
    /// frame (see TryChainReactionMatch).
    /// </summary>
    public bool MasterCreatedByMatch;
    public bool IsLeftoverFromMatch;
    /// <summary>
    /// Makes the chain-reaction check run once per object.
    /// </summary>
    private bool m_checkedForChainReactions;
    public ulong MatchChainOriginatorGuid;
    public bool CreatedByMatch;
    public bool WasTheMasterMatchOutput;
    /// <summary>
    /// Objects created while a map is freshly loading skip the discovery and creation events in
    /// Init_TrySatisfyGoals.
    /// </summary>
    public bool CreatedDuringFreshMapLoad;
    private bool m_didFirstIdleUpdate;
    /// <summary>
    /// Zero for ordinary objects; each merge output gets its leader's depth + 1, and a failed chain
    /// attempt resets it to 0.
    /// </summary>
    public int ChainReactionDepth;
    /// <summary>
    /// Extra parent created by CreateIcon_ForNGUI between the NGUI container and this icon's root;
    /// DestroyDrawnObject_UI_Icon destroys it.
    /// </summary>
    public GameObject Icon_SuperRootForAnchor;
    public bool IsIcon;
    public Component_ObjectContainer ObjContainer;
    public bool HasDragonAttackers
    {
        get
        {
            return m_numDragonAttackers > 0;
        }
    }
    /// <summary>
    /// Raised and lowered by the two methods below; HasDragonAttackers is true while it is above
    /// zero.
    /// </summary>
    private int m_numDragonAttackers;
    public void Attackers_DragonStartedAttacking()
    {
        m_numDragonAttackers++;
    }
    public void Attackers_DragonFinishedAttacking()
    {
        m_numDragonAttackers--;
    }
    public AudioClip OnTapAudioOverride;
    public bool DroppedFromInstanceLoot;
    public string AssignedBundleID;
    /// <summary>
    /// Caches sibling components, makes sure a root exists, inserts the animation target into the
    /// hierarchy and records the resting transform values that later restores use.
    /// </summary>
    protected virtual void Awake()
    {
        m_baseAnimComponent = GetComponent<Component_BaseAnimTween>();
        Constructible = GetComponent<Component_Constructible>();
        WorkableComponent = GetComponent<WorkableOn>();
        // Only in slow debug mode: objects with none of the three 2D colliders are destroyed at
        // once.
        if (DEBUG.CheckErrors_ThisIsASlowOperation)
        {
            if (GetComponent<BoxCollider2D>() == null && GetComponent<PolygonCollider2D>() == null && GetComponent<CircleCollider2D>() == null)
            {
                GuiManager.ErrorMessage("Trying to Awake() a DrawnObject [" + this + "], but it has no BoxCollider2D or PolygonCollider2D component. It needs one of the two.");
                DestroyDrawnObject_Immediate(DeathReasonID.Error);
                return;
            }
        }
        // A missing root is logged as an error only when the object already has a parent; either
        // way a new Root is made at this position and this transform moves under it.
        if (m_root == null)
        {
            if (transform.parent != null)
                GuiManager.ErrorMessage(name + ": ERROR>> Root needs to be set in the editor on the DrawnObject component. Drag the root object into the root field.");
            m_root = Globals.CreateFromPrefab("Root");
            m_root.transform.position = transform.position;
            transform.parent = m_root.transform;
        }
        // Placing PosAnimTarget at this transform's world position, under the root, and then
        // moving this transform under it keeps the world position unchanged while adding a
        // separate layer for animation offsets.
        m_localPositionAnimTarget = Globals.CreateFromPrefab("Root");
        m_localPositionAnimTarget.name = "PosAnimTarget";
        m_localPositionAnimTarget.transform.position = transform.position;
        m_localPositionAnimTarget.transform.parent = m_root.transform;
        transform.parent = m_localPositionAnimTarget.transform;
        // Captured after reparenting, so these values are relative to the new parents.
        m_originalPosition = m_localPositionAnimTarget.transform.localPosition;
        m_restingScale = transform.localScale;
        m_originalScale = m_restingScale;
        m_originalRotation = transform.localRotation;
        // The Renderer property must find a renderer by now, or these lines fail.
        m_originalSortingLayerID = Renderer.sortingLayerID;
        m_originalHeightOffsetToTop = Renderer.bounds.max.y - m_root.transform.position.y;

        // Rebuilt on every Awake; a plain Add on an existing instance would throw on duplicate
        // keys, so the map is created anew first.
        halloweenEventItemsToNormalItems = new Dictionary<string, string>();
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_Seed", "HauntedHouse_Seed");

        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_1", "HauntedHouse_1");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_2", "HauntedHouse_2");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_3", "HauntedHouse_3");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_4", "HauntedHouse_4");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_5", "HauntedHouse_5");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_6", "HauntedHouse_6");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_7", "HauntedHouse_7");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_8", "HauntedHouse_8");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_9", "HauntedHouse_9");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_10", "HauntedHouse_10");

        halloweenEventItemsToNormalItems.Add("Event_GreatPumpkin", "GreatPumpkin");

        halloweenEventItemsToNormalItems.Add("Event_PileOfPumpkins", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_3", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Chest_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Chest_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_3", "Magic_Coin_3_Root");
    }
    /// <summary>
    /// Must run before the object's Start, so that MainInitialization returns after naming the root
    /// and the icon never enters the level registries.
    /// </summary>
    public void InitAsIcon()
    {
        MatchState = MatchStateID.Icon;
        IsIcon = true;
    }
    /// <summary>
    /// Keyhole objects go through the level registries but skip tap visuals, creation points and
    /// the other creation extras at the end of MainInitialization.
    /// </summary>
    public void InitAsKeyhole()
    {
        MatchState = MatchStateID.Keyhole;
    }
    /// <summary>
    /// Draw-only objects are flagged as icons and stop early in MainInitialization, like icons.
    /// </summary>
    public void InitAsDrawOnly()
    {
        MatchState = MatchStateID.DrawOnly;
        IsIcon = true;
    }
    /// <summary>
    /// New objects take the next counter value. Loaded objects keep their saved id and push the
    /// counter past it: counter 10 with a loaded id 15 sets the highest seen to 15 and the counter
    /// to 16.
    /// </summary>
    private void SetGuid()
    {
        if (LoadedFromSave)
        {
            if (m_guid > s_highestGuidFound)
            {
                s_highestGuidFound = m_guid;
                if (s_highestGuidFound > s_guidCounter)
                    s_guidCounter = s_highestGuidFound + 1;
            }
        }
        else
            ResetToNewGuid();
    }
    /// <summary>
    /// Takes the current counter value and advances it, so ids within a session are never handed
    /// out twice by this method.
    /// </summary>
    private void ResetToNewGuid()
    {
        m_guid = s_guidCounter;
        s_guidCounter++;
        m_guidString = m_guid.ToString();
    }
    /// <summary>
    /// A collision in GuidMap is logged and fixed by taking fresh ids until one is free, so the map
    /// keeps exactly one object per id.
    /// </summary>
    private void AddToGuidMap()
    {
        while (GuidMap.ContainsKey(GUID))
        {
            GuiManager.ErrorMessage("Trying to add dupe GUID to GUID map: " + this + " " + m_guidString + "\n---> Resetting Guid.");
            ResetToNewGuid();
            GuiManager.ErrorMessage("New GUID: " + m_guidString);
        }
        GuidMap.Add(GUID, this);
    }
    /// <summary>
    /// Per-definition lists of every registered in-level object; used for object counts,
    /// level-completion checks, off-grid match searches and saving.
    /// </summary>
    public static UberDictionary<MatchObjectDefinition, List<DrawnObject>> DrawnObjectLists = new UberDictionary<MatchObjectDefinition, List<DrawnObject>>("DrawnObjectLists", "DrawnObject.cs");
    public static UberDictionary<ulong, DrawnObject> GuidMap = new UberDictionary<ulong, DrawnObject>("GuidMap", "DrawnObject.cs");
    /// <summary>
    /// Floor of the shrink scale: an object at zero remaining taps or charges rests at half its
    /// original size.
    /// </summary>
    public static float k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST = 0.5f;
    public static List<DrawnObject> Harvestables = new List<DrawnObject>();
    public static List<DrawnObject> OffGridObjects = new List<DrawnObject>();
    public static List<DrawnObject> Buildables = new List<DrawnObject>();
    public static List<DrawnObject> Stealables = new List<DrawnObject>();
    public static List<DrawnObject> EnemyBreakables = new List<DrawnObject>();
    public static List<DrawnObject> LivingDragonBreakables = new List<DrawnObject>();
    public static UberDictionary<CategoryID, List<DrawnObject>> CategoryObjects = new UberDictionary<CategoryID, List<DrawnObject>>("CategoryObjects", "DrawnObject.cs");
    /// <summary>
    /// Not reset by SceneChangeCleanup, so ids keep rising across scene changes within a run.
    /// </summary>
    public static ulong s_guidCounter = 1;
    private static ulong s_highestGuidFound = 0;
    /// <summary>
    /// One drop-target highlight shared by all objects; s_dropTargetMostRecentTarget records which
    /// object it currently marks.
    /// </summary>
    private static GameObject s_dropTargetHighlight = null;
    private static DrawnObject s_dropTargetMostRecentTarget = null;
    protected virtual void Start()
    {
        MainInitialization();
    }
    /// <summary>
    /// Can be called directly (Create_SaveData, InitFromSaveData) before Unity's Start; the
    /// m_initialized guard then turns Start's call into a no-op.
    /// </summary>
    public virtual void MainInitialization()
    {
        if (m_initialized)
            return;
        m_initialized = true;
        // The GUID is set before any early return, so even objects that fail later have an id for
        // their name and log messages.
        SetGuid();
        if (MatchState == MatchStateID.Death)
        {
            GuiManager.ErrorMessage("Object is running Start() but is dead: " + name);
            return;
        }
        // Scene-placed objects have no definition yet: the lookup tries the GameObject name, then
        // the name with "_Root"; if both fail, the whole root is destroyed.
        if (Definition == null)
        {
            if (MatchObjectDefinition.Definitions.ContainsKey(name))
                Definition = MatchObjectDefinition.Definitions[name];
            else if (MatchObjectDefinition.Definitions.ContainsKey(name + "_Root"))
                Definition = MatchObjectDefinition.Definitions[name + "_Root"];
            else
            {
                GuiManager.ErrorMessage("** NOT attaching definition to: " + name);
                Destroy(Root);
                return;
            }
        }
        if (IsIcon)
            Root.name = "ICON: " + Definition.EnglishName + " [" + m_guidString + "]";
        else
            Root.name = Definition.EnglishName + " [" + m_guidString + "]";
        // Icons and draw-only objects stop here and never register in GuidMap or the level lists.
        if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly)
            return;
        // Tap, harvest, lifetime and HP defaults are set even when no level is loaded.
        InitLocalDataFromDefinition_Universal();
        if (Game.Instance.CurrentLevel == null)
            return;
        // Grid objects without a cell look one up only while the level is still loading. Once
        // loading is complete the flag below is set and placement is skipped, leaving the cell to
        // whoever created the object, for example CreateInFreeCell or a swoop.
        if (RequiresCellPlacement && m_metaCell == null && MatchState != MatchStateID.BeingCarried)
        {
            MetaCell cellContaining = null;
            bool objectIsOnScreenButNotYetLoaded = false;
            if (!Game.Instance.CurrentLevel.LoadComplete)
                cellContaining = Singleton<Board>.Instance.GetMetaCell_CenteredOn(X, Y, this, true);
            else
                objectIsOnScreenButNotYetLoaded = true;
            if (!objectIsOnScreenButNotYetLoaded)
            {
                // With no cell found, the object goes into a loot orb and is removed at once, so
                // nothing is left off the grid.
                if (cellContaining == null)
                {
                    GuiManager.ErrorMessage("Could not get meta cell for: " + this + ". Board is too full. Putting it into a loot orb intead.");
                    LootOrb.CreateFromInstance(this);
                    DestroyDrawnObject_Immediate(DeathReasonID.Error);
                    return;
                }
                SetRootPosition(cellContaining.X, cellContaining.Y);
                // An occupied cell also sends the object to a loot orb; placing two occupants in
                // one slot is not allowed here.
                if (!cellContaining.Occupied)
                    OccupyMetaCell(cellContaining);
                else
                {
                    GuiManager.ErrorMessage(Root.name + " is trying to occupy a cell that's already occupied, at " + cellContaining + ", in DrawnObject.Start(). This may happen if this is an object loaded from save that was saved during an overlaping match that didn't finish, and so it saved in the overlapping  occupant spot. This is okay, but other cases are not expected.");
                    LootOrb.CreateFromInstance(this);
                    DestroyDrawnObject_Immediate(DeathReasonID.Error);
                    return;
                }
            }
        }
        else if (!RequiresCellPlacement && !MakeImmuneToDeathOnCreation)
        {
            if (!LoadedFromSave)
                TryAddDeathComponents();
            else if (WasDeadWhenSaved)
                TryAddDeathComponents();
        }
        // Registration comes before InitLocalDataFromDefinition_InLevelOnly and the goals, because
        // Init_TrySatisfyGoals reads DrawnObjectLists[Definition].
        AddToCategoryLists();
        InitLocalDataFromDefinition_InLevelOnly();
        // Runs after the tap and harvest counts are known, so a partly used object starts at its
        // shrunken size.
        RefreshShrinkScaleFromTapOrHarvest();
        Init_TrySatisfyGoals();
        if (Definition.Draggable && !Definition.RequiresCellPlacement)
            m_dragMomentum = gameObject.AddComponent<Component_DragMomentum>();
        // The created-event hook is invoked with a null target and this object as its one
        // argument.
        if (Definition.Event_CreatedFunction != null)
            Definition.Event_CreatedFunction.Invoke(null, new object[] { this });
        // Keyholes and draw-only objects skip every visual and reward extra below.
        if (MatchState != MatchStateID.Keyhole && MatchState != MatchStateID.DrawOnly)
        {
            TryInitTapVisualizer();
            TryGiveCreationPoints();
            TryCreateChainBonusEssence();
            TryAddLock();
            TryAddTapArrow();
            TryAddWinObjectParticles();
            TryShowCreationDialog();
        }
    }
    /// <summary>
    /// Only new objects and summoned monsters count as created. Freshly loaded map objects skip the
    /// discovery events, but "have objects" goals and home-level tracking still see them; the
    /// level-completion check runs for every object.
    /// </summary>
    private void Init_TrySatisfyGoals()
    {
        if (State == MatchStateID.Keyhole)
            return;
        if (!LoadedFromSave || (IsAMonster && AsMonster.Summoned))
        {
            if (!CreatedDuringFreshMapLoad)
            {
                // Discovery state is read before and after the notifications, so the analytics
                // event fires only on the Undiscovered to JustDiscoveredAndUnlockable transition.
                DiscoveryItemStateID wasDiscovered = Definition.m_discoveryState;
                GoalManager.ObjectCreated(this);
                Menu_ItemsDiscovered.TryItemDiscovered(this);
                Menu_DragonBook.TryUpdateDragonBookPIP(this);
                DiscoveryItemStateID js = Definition.m_discoveryState;

                if (!Definition.IsFog && wasDiscovered == DiscoveryItemStateID.Undiscovered && Definition.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable)
                    BrataRen.MergeDragons.GGAnalyticsHelper.SendDiscoverEvent(
                        Game.Instance.CurrentLevel.ID,
                        Definition, 
                        (long)GUID
                    );
            }
            GoalManager.HaveObjects(this);
            if (Game.InAHomeArea && Definition.TrackCreationInHomeLevels)
            {
                // Tracking gets the count of this definition including this object, since
                // AddToCategoryLists has already run.
                int thisObjectCount = GetObjectCountOfType(Definition);
                Track.ObjectCreated(Game.Instance.CurrentLevel.Data.LevelID, this, thisObjectCount);
            }
        }
        if (Definition.PrefabName == CurrentLevel.Data.LevelCompletion_PrefabName)
            GoalManager.CheckForLevelCompletion(DrawnObjectLists[Definition]);
    }
    /// <summary>
    /// Looks for the visualizer only once, and only if the object has children, then refreshes it
    /// with the current tap count.
    /// </summary>
    private void TryInitTapVisualizer()
    {
        if (m_tapVisualizer == null && Definition.TapBehavior != null && transform.childCount > 0)
        {
            m_tapVisualizer = GetComponentInChildren<TapsLeft_Visualizer>();
            if (m_tapVisualizer != null)
                m_tapVisualizer.TapAmountChanged();
        }
    }
    private void TryAddWinObjectParticles()
    {
        // Win particles go only on the prefab that completes the level, and not when the
        // definition's category says it already carries them.
        if (Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName != Definition.PrefabName )
            return;
        if (HasCategory(CategoryID.AlreadyHasWinParticles))
            return;
        GameObject particles = Globals.CreateFromPrefabAt("ParticleRoot_WinObject", DrawnObjectPosition);
        particles.transform.parent = Root.transform;
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_MakeWinMatch, 1);
    }
    public bool IsLockedStarterBundleObject()
    {
        if (!HasCategory(CategoryID.StarterBundle_1))
            return false;
        if (ShopSaveManager.DidPurchaseStarterPack)
            return false;
        return true;
    }
    /// <summary>
    /// Timed bundle chests are recognised by their prefab name prefix and stay locked until a
    /// purchase of the lower-cased prefab name is recorded.
    /// </summary>
    public bool IsLockedTimedBundleChest()
    {
        if (Definition.PrefabName.StartsWith("TimedBundleChest_"))
        {
            if (ShopSaveManager.HasPurchasedTimedBundleChest(Definition.PrefabName.ToLower()))
                return false;
            return true;
        }
        return false;
    }
    /// <summary>
    /// A lock appears when any of three holds: a timed bundle chest is unpurchased, a starter
    /// bundle object is unpurchased, or an on-tap gem cost is unpaid in a home area; otherwise the
    /// innermost check returns.
    /// </summary>
    private void TryAddLock()
    {
        if (!IsLockedTimedBundleChest())
        {
            if (!IsLockedStarterBundleObject())
            {
                if (Definition.TapBehavior == null || !Definition.TapBehavior.HasOnTapGemCost || m_onTapCostPaid || !CurrentLevel.Data.IsAHomeArea)
                    return;
            }
        }

        if (m_lock != null)
            return;

        m_lock = Globals.CreateFromPrefabAt("Lock", DrawnCenter);
        if (m_lock == null)
        {
            GuiManager.ErrorMessage("Tried to create lock on object: " + this + " but it failed.");
            return;
        }
        // A carried object is scaled down, so the lock is scaled by the same ratio: current x
        // scale 0.2 against resting 1 makes the lock 0.2 of its prefab size.
        if (MatchState == MatchStateID.BeingCarried)
        {
            float scaleFactor = (transform.localScale.x / m_restingScale.x);
            m_lock.transform.localScale = new Vector3(m_lock.transform.localScale.x * scaleFactor, m_lock.transform.localScale.y * scaleFactor, m_lock.transform.localScale.z);
        }
        // Parenting keeps the lock's world position; the local x is then centred and z set to -2
        // so it sits in front of the sprite.
        m_lock.transform.parent = transform;
        m_lock.transform.localPosition = new Vector3(0, m_lock.transform.localPosition.y, -2);
    }
    public void TryRemoveLock(bool playUnlockVFXandAudio)
    {
        if (m_lock == null)
            return;
        if (playUnlockVFXandAudio)
        {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Unlock, DrawnObjectPosition);
            Globals.CreateFromPrefabAt("ParticleRoot_ChestUnlock", m_lock.transform.position);
        }
        m_lock.transform.parent = null;
        Destroy(m_lock);
        m_lock = null;
    }
    public void ForceAddTapArrow()
    {
        TryAddTapArrow(true);
    }
    /// <summary>
    /// The arrow needs a tap behavior, taps left, a live and uncarried object and no existing
    /// arrow. Without the force flag it also needs a definition that shows arrows before the first
    /// tap and has never been tapped; score-puzzle events never show it.
    /// </summary>
    private void TryAddTapArrow(bool showEvenIfItemTypeHadArrowBefore = false)
    {
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            return;
        }
        if (Definition.TapBehavior == null)
            return;
        if (!HasTapsAvailable)
            return;
        if (Dead || State == MatchStateID.BeingCarried)
            return;
        if (m_tapArrow)
            return;
        if (!showEvenIfItemTypeHadArrowBefore)
        {
            if (!Definition.ShowTapArrowBeforeFirstTap || Definition.EverTapped)
                return;
        }
        m_tapArrow = Globals.CreateFromPrefabAt("TapArrow_Root", DrawnCenter);
        if (m_tapArrow == null)
        {
            GuiManager.ErrorMessage("Tried to create tap arrow on object: " + this + " but it failed.");
            return;
        }
        // Before parenting, localPosition is world space, so the arrow is put at the top of the
        // combined bounds; after parenting under the root, x is centred and z set to -2.
        Bounds b = Globals.GetTotalBounds(Root);
        m_tapArrow.transform.localPosition = new Vector3(0f, b.max.y, 0f);

        m_tapArrow.transform.parent = Root.transform;
        m_tapArrow.transform.localPosition = new Vector3(0, m_tapArrow.transform.localPosition.y, -2);
    }
    public void TryRemoveTapArrow()
    {
        if (m_tapArrow)
        {
            m_tapArrow.transform.parent = null;
            Destroy(m_tapArrow);
            m_tapArrow = null;
        }
    }
    /// <summary>
    /// Skips the definition and first-tap checks of TryAddTapArrow; the arrow is stored in
    /// m_tapArrow, so TryRemoveTapArrow clears it as well.
    /// </summary>
    public bool TryAddDoubleTapArrow()
    {
        if (Dead || State == MatchStateID.BeingCarried)
            return false;
        m_tapArrow = Globals.CreateFromPrefabAt("DoubleTapArrow_Root", DrawnCenter);
        if (m_tapArrow == null)
        {
            GuiManager.ErrorMessage("Tried to create tap arrow on object: " + this + " but it failed.");
            return false;
        }
        if (MatchState == MatchStateID.BeingCarried)
        {
            float scaleFactor = (transform.localScale.x / m_restingScale.x);
            m_tapArrow.transform.localScale = new Vector3(m_tapArrow.transform.localScale.x * scaleFactor, m_tapArrow.transform.localScale.y * scaleFactor, m_tapArrow.transform.localScale.z);
        }
        Bounds b = Globals.GetTotalBounds(Root);
        m_tapArrow.transform.localPosition = new Vector3(0f, b.max.y, 0f);

        m_tapArrow.transform.parent = Root.transform;
        m_tapArrow.transform.localPosition = new Vector3(0, m_tapArrow.transform.localPosition.y, -2);
        return true;
    }
    /// <summary>
    /// Only merge outputs score. Points = score + score * (depth - 1) * multiplier: a depth-1
    /// output earns the base score, and a depth-3 output with score 10 adds (int)(10 * 2 *
    /// multiplier).
    /// </summary>
    private void TryGiveCreationPoints()
    {
        if (!CreatedByMatch)
            return;
        if (Definition.CreationScore <= 0)
            return;
        int points = Definition.CreationScore;
        float chainDepth = ChainReactionDepth - 1;
        points += (int)(Definition.CreationScore * (chainDepth * Game.k_additionalMultiplierPerChainDepthForCreationPoints));
        FloatingText.CreateObjectMatchedPointsText(points, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], this);
        Game.Instance.CurrentLevel.UpdatePointsCount(points);

        // The chance of bonus loot grows linearly with chain depth.
        float chance = Game.k_chanceForBonusPointsOnMatch + (Game.k_chanceIncreasePerChainDepth * ChainReactionDepth);
        if (Globals.Chance(chance))
            DropBonusPoints();
    }
    /// <summary>
    /// Only the master output of a chain at depth 2 or more, on a board that still has dead cells,
    /// outside score puzzles, gives life particles.
    /// </summary>
    private void TryCreateChainBonusEssence()
    {
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            return;
        }
        if (Singleton<Board>.Instance.DeadCells.Count == 0)
            return;
        if (!CreatedByMatch)
            return;
        if (ChainReactionDepth <= 1)
            return;
        if (!WasTheMasterMatchOutput)
            return;
        GameObject lifeParticlesPrefab = null;
        int count = 0;
        // Depths 2 and 3 use the first life-particle prefab and deeper chains the second; the
        // count then depends on depth: a random 2..5 at depth 2, 6..9 at 3, exactly 1 at 4, a
        // random 2..3 beyond that.
        if (ChainReactionDepth == 2 || ChainReactionDepth == 3)
            lifeParticlesPrefab = PrefabDB.GetPrefab(PrefabDB.kPrefabNames_LifeParticles[0]);
        else
            lifeParticlesPrefab = PrefabDB.GetPrefab(PrefabDB.kPrefabNames_LifeParticles[1]);
        if (ChainReactionDepth == 2)
            count = Globals.RandomInt(2, 5);
        if (ChainReactionDepth == 3)
            count = Globals.RandomInt(6, 9);
        if (ChainReactionDepth == 4)
            count = 1;
        if (ChainReactionDepth > 4)
            count = Globals.RandomInt(2, 3);
        DrawnObject lp = null;
        LootOrb orb = null;
        // The first pass creates a loot orb and later passes add to it, so all particles travel in
        // one orb; it is made immune to death on creation and labelled as a combo bonus.
        for (int i = 0; i < count; i++)
        {
            if (orb == null)
            {
                lp = LootOrb.Create(lifeParticlesPrefab);
                lp.SetRootPosition(Root.transform.position);
                lp.SetLabel(I2.Loc.ScriptLocalization.Script.ComboBonus);
                lp.MakeImmuneToDeathOnCreation = true;
                orb = lp.GetComponent<LootOrb>();
                if (orb == null)
                {
                    GuiManager.ErrorMessage("Null Loot Orb Component in TryCreateChainBonusEssence()");
                    return;
                }
            }
            else
                orb.AddTreasure(lifeParticlesPrefab);
        }
        Globals.SwoopDropToFreeMetaCell(lp);
    }
    private void TryShowCreationDialog()
    {
        if (Definition.OnCreatedDialogID != string.Empty)
            StartCoroutine(Coroutine_ShowCreationDialog());
    }
    /// <summary>
    /// Waits the same 2.5 seconds as the double-tap window before showing the definition's dialog.
    /// </summary>
    private IEnumerator Coroutine_ShowCreationDialog()
    {
        yield return new WaitForSeconds(k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon);
        TomeTip.ShowDialog(Definition.OnCreatedDialogID);
    }
    /// <summary>
    /// Bonus loot needs enough total stars, a non-event level, a bonus loot table and the global
    /// switch for the current area type (home or away).
    /// </summary>
    private void DropBonusPoints()
    {
        if (LevelDataManager.TotalStarsEarned < Globals.DropBonusPoints_MinStars)
            return;
        if (Game.InAnEventArea)
            return;
        if (Definition.ChainBonusLootTable == null)
            return;
        if (CurrentLevel.Data.IsAHomeArea && !Globals.DropBonusPoints_InHomeLevels)
            return;
        if (!CurrentLevel.Data.IsAHomeArea && !Globals.DropBonusPoints_InAwayLevels)
            return;
        GameObject loot = Definition.ChainBonusLootTable.DropPrefab();
        CreateAtPointAndSwoopToFreeCell(loot, DrawnObjectPosition);
    }
    /// <summary>
    /// Runs once, on the first idle frame. Objects outside a chain do nothing; non-matchable
    /// outputs only report to ChainMatchInfo. Every failure reports and resets ChainReactionDepth
    /// to 0, which keeps the home-area chain guard in the match searches from blocking later merges
    /// of this object.
    /// </summary>
    private void TryChainReactionMatch()
    {
        if (m_checkedForChainReactions)
            return;
        m_checkedForChainReactions = true;
        if (MatchChainOriginatorGuid == 0)
            return;

        if (!Definition.Matchable)
        {
            ChainMatchInfo.PingFromNonMatchableMatchOutput(this);
            ChainReactionDepth = 0;
            return;
        }

        if (MatchState != MatchStateID.Idle)
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }

        if (!MasterCreatedByMatch && !IsLeftoverFromMatch)
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }

        if (!TryFindAndTriggerAnyMerges())
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }
    }
    /// <summary>
    /// The spawner component is added even for loaded objects because it is not saved; everything
    /// after the LoadedFromSave return is a default that save data would otherwise overwrite.
    /// </summary>
    private void InitLocalDataFromDefinition_Universal()
    {
        if (Definition.SpawnsObjects)
        {
            m_spawnComponent = gameObject.AddComponent<Component_Spawner>();
            m_spawnComponent.Init(this);
        }
        if (LoadedFromSave)
            return;
        if (m_spawnComponent != null)
        {
            if (!m_spawnComponent.m_spawnDef.HasInfiniteSpawns)
                m_spawnChargesLeft = m_spawnComponent.m_spawnDef.SpawnCycleCharges;
        }
        // Picks a random tap count from the definition's range and records it as the starting
        // count.
        m_tapsLeft = Definition.NumTaps.Random();
        m_startingTaps = m_tapsLeft;
        if (Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps)
            m_tapRechargeTimer = new Timer(Definition.TapBehavior.RechargeTapEveryNSeconds);
        if (Definition.HarvestIsExhaustible)
        {
            m_harvestChargesLeft = Definition.HarvestCharges;
            m_startingHarvestCharges = m_harvestChargesLeft;
        }
        if (Definition.DiesAfterTimeout)
            m_deathTimer = new Timer(Definition.LifetimeRange);
        HP = Definition.StartingHP;
    }
    /// <summary>
    /// Setup that only makes sense inside a level: home component, projectile launcher (the first
    /// one found, inactive children included) and the auto-tap timer.
    /// </summary>
    private void InitLocalDataFromDefinition_InLevelOnly()
    {
        if (HasCategory(CategoryID.MonsterHouse))
            m_homeComponent = GetComponent<Component_MonsterHome>();
        if (Definition.Shoots)
        {
            Component_ProjectileLauncher[] pls = GetComponentsInChildren<Component_ProjectileLauncher>(true);
            if (pls == null || pls.Length == 0)
                GuiManager.ErrorMessage("Prefab for " + Root.name + " has projectile data, but has no Component_ProjectileLauncher on it. That should be attached to a separate game object at the location of projectile origin under the DrawnObject.");
            else
            {
                m_projectileLauncher = pls[0];
                m_projectileLauncher.Init(this);
            }
        }
        if (Definition.TapBehavior != null && Definition.TapBehavior.Has_AutoTap)
            m_autoTapTimer = new Timer(Definition.TapBehavior.AutoTap_Seconds);

        if (m_tapVisualizer != null)
            m_tapVisualizer.TapAmountChanged();
    }
    /// <summary>
    /// Loaded objects entered GuidMap in InitFromSaveData already. Dead dragon-breakables stay out
    /// of LivingDragonBreakables until TryRemoveDeathComponents adds them.
    /// </summary>
    private void AddToCategoryLists()
    {
        if (!LoadedFromSave)
            AddToGuidMap();
        if (Definition.HarvestLoot != null)
        {
            Harvestables.Add(this);
            if (DEBUG.PrintHarvestableCount)
                Globals.LogUnityMessage("+Harvestable [" + m_guid + "] (" + name + "). >> Total: " + Harvestables.Count);
        }
        if (Definition.Stealable)
            Stealables.Add(this);
        if (Definition.EnemyBreakable)
            EnemyBreakables.Add(this);
        if (Definition.DragonBreakable && !Dead)
            LivingDragonBreakables.Add(this);
        if (Constructible != null)
            Buildables.Add(this);
        if (!Definition.RequiresCellPlacement)
            OffGridObjects.Add(this);
        // The per-definition list is created on first use, as are the per-category lists below.
        if (!DrawnObjectLists.ContainsKey(Definition))
            DrawnObjectLists.Add(Definition, new List<DrawnObject>());

        if (Definition.Categories != null)
        {
            foreach (CategoryID catID in Definition.Categories)
            {
                if (!CategoryObjects.ContainsKey(catID))
                    CategoryObjects.Add(catID, new List<DrawnObject>());
                CategoryObjects[catID].Add(this);
            }
        }
        List<DrawnObject> definitionList = DrawnObjectLists[Definition];
        definitionList.Add(this);
    }
    public int GetObjectCountOfType(MatchObjectDefinition definition)
    {
        if (!DrawnObjectLists.ContainsKey(definition))
            return 0;
        if (DrawnObjectLists[definition] == null)
            return 0;
        return DrawnObjectLists[definition].Count;
    }
    /// <summary>
    /// Empties every static registry and the shared drop-target references on scene change; the
    /// GUID counter keeps its value.
    /// </summary>
    public static void SceneChangeCleanup()
    {
        Harvestables.Clear();
        OffGridObjects.Clear();
        Buildables.Clear();
        EnemyBreakables.Clear();
        LivingDragonBreakables.Clear();
        Stealables.Clear();
        CategoryObjects.Clear();
        DrawnObjectLists.Clear();
        GuidMap.Clear();
        s_dropTargetHighlight = null;
        s_dropTargetMostRecentTarget = null;
    }
    /// <summary>
    /// Mirrors AddToCategoryLists. An entry missing from a list is an error only when the object
    /// was not destroyed immediately, since such objects may never have been registered.
    /// </summary>
    private void RemoveFromCategoryLists()
    {
        if (Definition == null)
            return;
        if (GuidMap.ContainsKey(GUID))
            GuidMap.Remove(GUID);
        else if (!m_destroyedImmediately)
            GuiManager.ErrorMessage("Object wasn't found in the GUID Map in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);

        if (Definition.HarvestLoot != null)
            if (Harvestables.Contains(this))
            {
                Harvestables.Remove(this);
                if (DEBUG.PrintHarvestableCount)
                    Globals.LogUnityMessage("---Harvestable [" + m_guid + "] (" + name + "). >> Total: " + Harvestables.Count);
            }
            else if (!m_destroyedImmediately)
                GuiManager.ErrorMessage("Object wasn't found in a harvestable list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);
        

        if (Constructible != null)
            if (Buildables.Contains(this))
                Buildables.Remove(this);
            else if (!m_destroyedImmediately)
                GuiManager.ErrorMessage("Object wasn't found in a buildables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);

        if (Definition.EnemyBreakable)
            if (EnemyBreakables.Contains(this))
                EnemyBreakables.Remove(this);
            else if (!m_destroyedImmediately)
                GuiManager.ErrorMessage("Object wasn't found in a breakables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for: " + name);

        // Dead objects are never in LivingDragonBreakables, so their absence is not reported.
        if (Definition.DragonBreakable)
            if (LivingDragonBreakables.Contains(this))
                LivingDragonBreakables.Remove(this);
            else if (!Dead && !m_destroyedImmediately)
                GuiManager.ErrorMessage("Object wasn't found in a breakables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);

        if (Definition.Stealable)
            if (Stealables.Contains(this))
                Stealables.Remove(this);
            else if (!m_destroyedImmediately)
                GuiManager.ErrorMessage("Object wasn't found in a stealables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);

        if (!Definition.RequiresCellPlacement)
            OffGridObjects.Remove(this);
        else if (!Definition.RequiresCellPlacement && !m_destroyedImmediately)
            GuiManager.ErrorMessage("Object wasn't found in a off grid objects list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);

        if (Definition.Categories != null)
        {
            foreach (CategoryID catID in Definition.Categories)
            {
                if (!CategoryObjects.ContainsKey(catID))
                {
                    continue;
                }

                if (!CategoryObjects[catID].Contains(this))
                {
                    if (!m_destroyedImmediately)
                        GuiManager.ErrorMessage(this + " is trying to remove itself from list for CategoryID " + catID + ", but it's not there.");
                    continue;
                }
                CategoryObjects[catID].Remove(this);
            }
        }

        // The this == null test uses Unity's overloaded equality, which is true for a destroyed
        // component even while the reference still exists.
        if (DrawnObjectLists.ContainsKey(Definition))
        {
            if (this == null)
                GuiManager.ErrorMessage("Trying to remove an object from category lists when the DrawnObject component has been set to null!");
            List<DrawnObject> definitionList = DrawnObjectLists[Definition];
            definitionList.Remove(this);
        }
        else if (!m_destroyedImmediately)
            GuiManager.ErrorMessage("Object wasn't found in a category list, or the category list wasn't found, in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name);
    }
    /// <summary>
    /// Grid objects take the average death level of their MetaCell and skip it when it is 0;
    /// off-grid objects copy the level of the single cell under their position, if that cell has
    /// death. Afterwards the object leaves LivingDragonBreakables.
    /// </summary>
    public void TryAddDeathComponents()
    {
        if (Definition.ImmuneToDeathComponent)
            return;
        if (Dead)
            return;
        if (RequiresCellPlacement)
        {
            if (m_metaCell == null)
                return;
            int level = m_metaCell.GetAverageDeathLevel();
            if (level == 0)
                return;
            if (gameObject.GetComponent<Component_FilledWithDeath>() != null)
                return;
            DeathComponent = gameObject.AddComponent<Component_FilledWithDeath>();
            DeathComponent.InitDeadLevel(level, Root, false);
        }
        else
        {
            Cell c = Singleton<Board>.Instance.GetCell(X, Y);
            if (c == null)
                return;
            if (c.DeathComponent == null)
                return;
            if (gameObject.GetComponent<Component_FilledWithDeath>() != null)
                return;
            DeathComponent = gameObject.AddComponent<Component_FilledWithDeath>();
            DeathComponent.InitDeadLevel(c.DeathComponent.DeadLevel.Level, Root, false);
        }

        if (Definition.DragonBreakable && LivingDragonBreakables.Contains(this))
            LivingDragonBreakables.Remove(this);
    }
    /// <summary>
    /// Death is lifted only when no cell of the object's MetaCell is still dead; off-grid objects
    /// have no MetaCell, so OnAnyDeadCell is false for them. Recovery re-adds living-breakable
    /// status and the tap arrow and reports gem-locked chests.
    /// </summary>
    public void TryRemoveDeathComponents()
    {
        if (Dead)
        {
            if (OnAnyDeadCell())
                return;
            DeathComponent.RemoveAllDeathComponents();
            DeathComponent = null;
            if (Definition.DragonBreakable)
                LivingDragonBreakables.Add(this);
            TryAddTapArrow();
            if(BrataRen.MergeDragons.GGUtils.IsGemLockedChest(this))
            {
                BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent(
                    "get",
                    Game.Instance.CurrentLevel.ID,
                    Definition,
                    (long)GUID
                );
            }
        }
    }
    public bool OnAnyDeadCell()
    {
        if (m_metaCell != null)
            return m_metaCell.HasAnyDeadCells();
        return false;
    }
    /// <summary>
    /// Lets the definition react when an adjacent cell comes back to life; the event receives only
    /// this object.
    /// </summary>
    public void NeighborCellJustRevived(Cell neighborNowLiving)
    {
        if (Definition.Event_AdjacentTileRestored != null)
            Definition.Event_AdjacentTileRestored.Invoke(null, new object[] { this });
    }
    /// <summary>
    /// Per-frame dispatch on MatchState; nothing runs while no level exists or the simulation is
    /// paused.
    /// </summary>
    protected virtual void Update()
    {
        if (Game.Instance.CurrentLevel == null)
            return;
        if (Game.IsSimulationPaused())
            return;
        if (MatchState == MatchStateID.Idle)
        {
            if (DEBUG.CheckErrors_ThisIsASlowOperation)
            {
                if (RequiresCellPlacement && m_metaCell != m_targetMetaCell)
                {
                    if (m_metaCell == null)
                        GuiManager.ErrorMessage("ZOIKS! " + Definition.PrefabName + "'s MetaCell is NULL");
                    else if (m_targetMetaCell == null)
                        GuiManager.ErrorMessage("ZOIKS! " + Definition.PrefabName + "'s Target MetaCell is NULL");
                    else
                        GuiManager.ErrorMessage("ZOIKS!\n      " + Definition.PrefabName + m_metaCell + "\n      != target cell\n      " + m_targetMetaCell);
                }
            }
            Update_FirstIdle();
        }
        else if (MatchState == MatchStateID.SwoopingToCell)
            Update_SwoopToCell();
        else if (MatchState == MatchStateID.SwoopingToOffGridLocation)
            Update_SwoopToOffGridLocation();
        else if (MatchState != MatchStateID.PostSwoopStillSelected)
        {
            if (MatchState == MatchStateID.Matching)
                Update_Matching();
            else if (MatchState == MatchStateID.FlyingToUI)
                Update_FlyingToUI();
            else if (MatchState == MatchStateID.Dying)
                UpdateDying();
        }
        // Timers keep running in every state except icon and draw-only; the checks inside decide
        // which of them may progress.
        if (MatchState != MatchStateID.Icon && MatchState != MatchStateID.DrawOnly)
            UpdateLifetimeAndTimers();
    }
    /// <summary>
    /// Icons keep the depth their container gives them; every other object updates its depth after
    /// all movement of the frame.
    /// </summary>
    void LateUpdate()
    {
        if (MatchState == MatchStateID.Icon)
            return;
        UpdateZ(false);
        LastPosition = transform.position;
    }
    /// <summary>
    /// Instant deaths finish on the first dying frame; others wait for the shrink timer set by
    /// TrySetToSetToDying.
    /// </summary>
    private void UpdateDying()
    {
        if (Definition.InstaDeathOnDie || m_instakillOverride)
            TriggerDeathLootTableAndKillMe();
        else
        {
            m_deathTimer.Update(Time.deltaTime);
            if (m_deathTimer.Done)
                TriggerDeathLootTableAndKillMe();
        }
    }
    /// <summary>
    /// Callback for root move tweens: forces a depth update once the tween lands.
    /// </summary>
    public void Tween_MoveTo_Root_OnCompleteCallback()
    {
        UpdateZ(true);
    }
    /// <summary>
    /// Without a force flag, unmoved objects are skipped, and so are idle, unselected non-beings,
    /// so settled items keep their depth until something moves them.
    /// </summary>
    public void UpdateZ(bool forceUpdate)
    {
        if (!forceUpdate && !ForceUpdateZ)
        {
            if (X == LastPosition.x && Y == LastPosition.y)
                return;
            if(MatchState == MatchStateID.Idle && !m_selected && !IsABeing)
                return;
        }

        float properZDepth = GetProperZDepth();
        SetRootPosition(X, Y, properZDepth);
    }
    /// <summary>
    /// A carried object sorts with its carrier by using the y of the topmost ancestor; otherwise
    /// depth is the root's y plus the definition's ZPush, so depth follows vertical position.
    /// </summary>
    public float GetProperZDepth()
    {
        if (MatchState == MatchStateID.BeingCarried)
            return Root.transform.parent.root.position.y;
        else
            return Root.transform.position.y + Definition.ZPush;
    }
    /// <summary>
    /// Runs once, on the first idle frame: sets the correct depth, then tries a chain-reaction
    /// merge.
    /// </summary>
    private void Update_FirstIdle()
    {
        if (m_didFirstIdleUpdate)
            return;
        m_didFirstIdleUpdate = true;
        UpdateZ(true);

        TryChainReactionMatch();
    }
    /// <summary>
    /// Auto-tap fires only while idle, rearms while taps remain and is dropped after the last one.
    /// The recharge timer adds one tap per period up to the starting count. The lifetime timer only
    /// advances while CanLoseLifetimeRightNow allows.
    /// </summary>
    private void UpdateLifetimeAndTimers()
    {
        if (m_harvestTimeoutTimer != null)
            m_harvestTimeoutTimer.Update(Time.deltaTime);
        if (m_autoTapTimer != null)
        {
            m_autoTapTimer.Update(Time.deltaTime);
            if (m_autoTapTimer.Done && State == MatchStateID.Idle)
            {
                TriggerTapBehavior();
                if (m_tapsLeft > 0)
                    m_autoTapTimer.Reset();
                else
                    m_autoTapTimer = null;
            }
        }
        if (m_tapRechargeTimer != null)
        {
            m_tapRechargeTimer.Update(Time.deltaTime);
            if (m_tapRechargeTimer.Done)
            {
                TryReplenishTap();
                m_tapRechargeTimer.Reset();
            }
        }
        if (Definition.DiesAfterTimeout)
        {
            if (CanLoseLifetimeRightNow())
            {
                m_deathTimer.Update(Time.deltaTime);
                if (m_deathTimer.Done)
                    TrySetToSetToDying(DeathReasonID.LifeTimedOut);
            }
        }
    }
    public bool TrySetToSetToDying(DeathReasonID deathReason, bool instakillOverride)
    {
        return TrySetToSetToDying(deathReason, instakillOverride, k_timeToShrinkAndDie);
    }
    /// <summary>
    /// Refuses in the states CanDieFromTimeoutRightNow rejects and otherwise enters Dying. Instant
    /// deaths return without a timer; others reuse or create m_deathTimer, replacing any remaining
    /// lifetime with the shrink time, and play the shrink animation.
    /// </summary>
    public bool TrySetToSetToDying(DeathReasonID deathReason, bool instakillOverride, float timeToShrinkAndDie)
    {
        if (!CanDieFromTimeoutRightNow())
            return false;
        MatchState = MatchStateID.Dying;
        m_deathReason = deathReason;
        // If this object was marked as the current drop target, the shared highlight is hidden so
        // it does not outlive the object.
        if (s_dropTargetMostRecentTarget == this)
            HideDropTargetHighlightAndInfo();
        if (instakillOverride)
            m_instakillOverride = true;
        if (Definition.InstaDeathOnDie || instakillOverride)
            return true;
        if (m_deathTimer == null)
            m_deathTimer = new Timer();

        m_deathTimer.Set(timeToShrinkAndDie);

        ObjectAnim.PlayDieFromTimeout(this);

        return true;
    }
    public bool TrySetToSetToDying(DeathReasonID deathReason)
    {
        return TrySetToSetToDying(deathReason, false);
    }
    /// <summary>
    /// Only idle or just-landed selected objects can be sent swooping; other states ignore the
    /// request.
    /// </summary>
    public void TrySwitchToSwooping()
    {
        if (MatchState == MatchStateID.Idle || MatchState == MatchStateID.PostSwoopStillSelected)
            MatchState = MatchStateID.SwoopingToCell;
    }
    /// <summary>
    /// Eases the root toward the target cell's centre. With 2 units left at 60 fps the step is
    /// 0.25; once step + 0.01 reaches the distance it snaps, occupies the cell, or overlap-occupies
    /// when at least two match partners wait.
    /// </summary>
    private void Update_SwoopToCell()
    {
        if (m_targetMetaCell == null)
        {
            GuiManager.ErrorMessage("Object " + name + " is trying to run Update_SwoopToCell() with a null m_targetMetaCell.");
            ObjectAnim.PlayHitBoundary(this);
            return;
        }
        float projectedDistance = Vector2.Distance(Position2D, m_targetMetaCell.Center);
        Vector2 vecToMove = m_targetMetaCell.Center - Position2D;
        vecToMove *= k_SwoopDistanceRatioToCoverPer60thSecond * (Time.deltaTime * 60f);
        Vector2 newPos = Position2D + (vecToMove);
        float distAfterMove = Vector2.Distance(newPos, m_targetMetaCell.Center);

        if (vecToMove.magnitude + k_SwoopDistanceTolerance >= projectedDistance)
        {
            newPos = m_targetMetaCell.Center;
            bool successfulOccupy = TryOccupyTargetCell();
            if (!successfulOccupy && m_matchPartners != null && m_matchPartners.Count >= 2)
                successfulOccupy = TryOverlapOccupyTargetCell();
            // While the finger still holds the object it waits in PostSwoopStillSelected; Deselect
            // later decides whether to settle or match.
            if (m_selected)
                MatchState = MatchStateID.PostSwoopStillSelected;
            else
            {
                // Settling on a locked keyhole cell unlocks that cell's fog group dungeon, then
                // any pending merge is tried; failing to occupy tries pushing occupants out and
                // falls back to an invalid-placement bounce.
                if (successfulOccupy)
                {
                    MatchState = MatchStateID.Idle;
                    Cell anchor = m_metaCell.Anchor;
                    // Landing on a keyhole cell unlocks that fog group's dungeon, once.
                    if (anchor.IsKeyhole && !anchor.IsUnlocked)
                    {
                        FogGroupID groupId = anchor.KeyedFogGroupId;
                        BrataRen.MergeDragons.CloudDungeon.UnlockCloudDungeon(groupId);
                    }
                    TryActivateMatch();
                }
                else
                    TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop();
            }
        }

        // Applied every frame, so on the snap frame the root lands exactly on the centre.
        SetRootPosition(newPos.x, newPos.y);
    }
    /// <summary>
    /// Sets the off-grid target and state; userDirected makes arrival check for merges and monster
    /// drop targets.
    /// </summary>
    public void SwoopOffGridTo(float newWorldX, float newWorldY, bool showGreenArrow, bool userDirected = false)
    {
        MatchState = MatchStateID.SwoopingToOffGridLocation;
        m_offGridSwoopTarget = new Vector2(newWorldX, newWorldY);
        m_userDirectedOffGridSwoop = userDirected;
        if (showGreenArrow)
            AddGreenArrow(m_offGridSwoopTarget);
    }
    /// <summary>
    /// Same easing as the grid swoop, but the move is applied before the snap test; on arrival it
    /// becomes Idle and, for user-directed moves, checks merges and drop targets.
    /// </summary>
    private void Update_SwoopToOffGridLocation()
    {
        if (Definition.RequiresCellPlacement)
            GuiManager.ErrorMessage("Calling Update_SwoopToOffGridLocation() on an object that requires cell placement. Is this okay?");
        float projectedDistance = Vector2.Distance(Position2D, m_offGridSwoopTarget);
        Vector2 vecToMove = m_offGridSwoopTarget - Position2D;
        vecToMove *= k_SwoopDistanceRatioToCoverPer60thSecond * (Time.deltaTime * 60f);
        Vector2 newPos = Position2D + (vecToMove);
        SetRootPosition(newPos.x, newPos.y);

        if (vecToMove.magnitude + k_SwoopDistanceTolerance >= projectedDistance)
        {
            SetRootPosition(m_offGridSwoopTarget.x, m_offGridSwoopTarget.y);
            MatchState = MatchStateID.Idle;
            if (m_userDirectedOffGridSwoop)
            {
                CheckForMatchPartners_OffGrid();
                TryActivateMatch();
            }
            if (m_userDirectedOffGridSwoop)
                CheckForDropOnMonsterActionTarget(true);
            m_userDirectedOffGridSwoop = false;
        }
    }
    /// <summary>
    /// FlyingToUI and the swoop states are allowed, so a flying object can still be killed when it
    /// reaches its UI target.
    /// </summary>
    private bool CanDieFromTimeoutRightNow()
    {
        if (MatchState == MatchStateID.Icon
           || MatchState == MatchStateID.ReservedByEnemy
           || MatchState == MatchStateID.Dying
           || MatchState == MatchStateID.Death
           || MatchState == MatchStateID.Matching
           || MatchState == MatchStateID.BeingCarried
           || MatchState == MatchStateID.ReservedForMatch
           || MatchState == MatchStateID.Keyhole
           || MatchState == MatchStateID.DrawOnly
           )
            return false;
        return true;
    }
    /// <summary>
    /// Unlike dying, lifetime keeps ticking while reserved for a match or by an enemy, but not
    /// while flying to the UI or on dead land. In score-puzzle events only UI-kind objects age.
    /// </summary>
    private bool CanLoseLifetimeRightNow()
    {
        if (MatchState == MatchStateID.Icon
           || MatchState == MatchStateID.Dying
           || MatchState == MatchStateID.Death
           || MatchState == MatchStateID.Matching
           || MatchState == MatchStateID.BeingCarried
           || MatchState == MatchStateID.FlyingToUI
           || MatchState == MatchStateID.Keyhole
           || MatchState == MatchStateID.DrawOnly
           )
            return false;
        if (Dead)
            return false;
        if (Game.InAnEventArea_Type2_ScorePuzzle && !Definition.IsUIKindOfObject)
        {
            return false;
        }
        return true;
    }
    public bool CanSpawnObjectsRightNow()
    {
        if (MatchState == MatchStateID.Icon
           || MatchState == MatchStateID.ReservedByEnemy
           || MatchState == MatchStateID.Dying
           || MatchState == MatchStateID.Death
           || MatchState == MatchStateID.Matching
           || MatchState == MatchStateID.BeingCarried
           || MatchState == MatchStateID.ReservedForMatch
           || MatchState == MatchStateID.FlyingToUI
           || MatchState == MatchStateID.Keyhole
           || MatchState == MatchStateID.DrawOnly
           )
            return false;
        if (Dead)
            return false;
        return true;
    }
    public bool Idle()
    {
        return MatchState == MatchStateID.Idle;
    }
    public bool ShouldCheckForSpriteFlip()
    {
        if (MatchState == MatchStateID.Icon
          || MatchState == MatchStateID.Dying
          || MatchState == MatchStateID.Death
          || MatchState == MatchStateID.ReservedByEnemy
          || MatchState == MatchStateID.Matching
          || MatchState == MatchStateID.BeingCarried
          || MatchState == MatchStateID.ReservedForMatch
          || MatchState == MatchStateID.Keyhole
          || MatchState == MatchStateID.DrawOnly
          )
            return false;
        return true;
    }
    /// <summary>
    /// Dying or dead objects are not saved, except monsters that are dying because they were
    /// unsummoned.
    /// </summary>
    public virtual bool ShouldSave()
    {
        if (!Verify())
            return false;
        if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.BeingCarried || MatchState == MatchStateID.DrawOnly)
            return false;
        if (MatchState == MatchStateID.Death || MatchState == MatchStateID.Dying)
        {
            if (!(IsAMonster && m_deathReason == DeathReasonID.UnSummoned))
                return false;
        }
        return Definition.Saves;
    }
    private bool HasSavablePosition()
    {
        if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly)
            return false;
        return true;
    }
    /// <summary>
    /// Only live, in-world objects whose definition allows it can be taken home;
    /// GetCanBringHomeList applies this to every registered object.
    /// </summary>
    protected virtual bool CanBringHome()
    {
        if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.Dying || MatchState == MatchStateID.Death || MatchState == MatchStateID.DrawOnly)
            return false;
        return Definition.CanTakeHome;
    }
    public bool IsDying()
    {
        return MatchState == MatchStateID.Dying || MatchState == MatchStateID.Death;
    }
    public bool IsFlyingToUI()
    {
        return MatchState == MatchStateID.FlyingToUI;
    }
    /// <summary>
    /// Objects anchored on a sticky cell cannot be dragged even when otherwise selectable.
    /// </summary>
    public bool IsInADraggableState()
    {
        if (!Definition.Draggable)
            return false;
        if (m_metaCell != null && m_metaCell.Anchor.IsSticky)
        {
            return false;
        }
        return IsInASelectableState();
    }
    /// <summary>
    /// Besides the definition flag and the state list, objects on dead land and key objects cannot
    /// be selected.
    /// </summary>
    public bool IsInASelectableState()
    {
        if (!Definition.Selectable)
            return false;
        if (MatchState == MatchStateID.Icon
           || MatchState == MatchStateID.ReservedByEnemy
           || MatchState == MatchStateID.Death
           || MatchState == MatchStateID.Dying
           || MatchState == MatchStateID.Matching
           || MatchState == MatchStateID.ReservedForMatch
           || MatchState == MatchStateID.BeingCarried
           || MatchState == MatchStateID.DrawOnly
           )
            return false;
        if (GetComponent<Component_FilledWithDeath>() != null)
            return false;
        if (GetComponent<Component_KeyObject>() != null)
            return false;
        return true;
    }
    /// <summary>
    /// The sellable flag can be bypassed with ignoreSellable, but dying, unkillable, score-puzzle
    /// and inactive objects are never sold.
    /// </summary>
    public bool IsInASellableState(bool ignoreSellable = false)
    {
        if (gameObject == null)
            return false;
        if (!Definition.Sellable && !ignoreSellable)
            return false;
        if (IsDying())
            return false;
        if (!IsInAKillableState())
            return false;
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            return false;
        }
        if (!this.Root.activeSelf)
            return false;
        return true;
    }
    public bool IsInAKillableState()
    {
        if (MatchState == MatchStateID.Icon
           || MatchState == MatchStateID.Death
           || MatchState == MatchStateID.Matching
           || MatchState == MatchStateID.ReservedForMatch
           || MatchState == MatchStateID.BeingCarried
           || MatchState == MatchStateID.DrawOnly
           )
            return false;
        return true;
    }
    /// <summary>
    /// Only settled or swooping objects can be attacked; reserved, matching, carried or dying ones
    /// cannot.
    /// </summary>
    public bool BeingIsAttackable()
    {
        if (MatchState == MatchStateID.Idle
           || MatchState == MatchStateID.PostSwoopStillSelected
           || MatchState == MatchStateID.SwoopingToCell
           || MatchState == MatchStateID.SwoopingToOffGridLocation)
            return true;
        return false;
    }
    /// <summary>
    /// An object offers a monster action if it is a dragon-breakable free for use, has a harvest
    /// available at this autonomy level, or can be built.
    /// </summary>
    public bool HasActionsAvailable(AutonomyLevelID forAutonomyLevel)
    {
        if (Definition.DragonBreakable && AvailableForGeneralUse())
            return true;
        if (Harvest_IsAvailable(forAutonomyLevel))
            return true;
        if (Build_IsAvailable())
            return true;
        return false;
    }
    public bool WorkOnIsAvailable()
    {
        if (!AvailableForGeneralUse())
            return false;
        return WorkableComponent != null;
    }
    /// <summary>
    /// The confirm popup sits at the object's x and the top of its combined bounds, and holds a
    /// reference back to this object for its button.
    /// </summary>
    public void ShowConfirmationPopup()
    {
        GameObject popup = NGUITools.AddChild(Board.InWorldUIRoot, PrefabDB.GetPrefab("NGUI_InWorld_Confirmation"));

        popup.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale;
        popup.transform.position = new Vector3(X, Globals.GetTotalBounds(Root).max.y, 0);
        popup.GetComponent<Component_ConfirmButton>().forObject = this;
        Tween.PunchScale(popup, "PunchConfirmPopup", 1f, 0.00025f);
    }
    /// <summary>
    /// In score-puzzle events, tapping a sticky-anchored object other than the generator goes to
    /// the booster controller (or drops a selected bomb booster) and ends there; other taps there
    /// only clear the booster.
    /// </summary>
    public virtual void Tapped()
    {
        if (Game.InAnEventArea_Type2_ScorePuzzle && m_metaCell.Anchor.IsSticky && Definition.PrefabName != "ScorePuzzle_Generator")
        {
            if (!Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.IsBombSelected())
            {
                Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.ProcessTap(this);
            }
            else
            {
                Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.DeselectBooster();
            }
            return;
        }
        if (Game.InAnEventArea_Type2_ScorePuzzle && !m_metaCell.Anchor.IsSticky && Definition.PrefabName != "ScorePuzzle_Generator")
        {
            Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.DeselectBooster();
        }
        // With both the definition and the player setting asking for confirmation, the popup's
        // button calls ConfirmedTap later.
        if (Definition.ConfirmOnTap && Game.TapConfirmSettingOn)
            ShowConfirmationPopup();
        else
            ConfirmedTap();
    }
    /// <summary>
    /// Tap behavior runs first, then a dragon may be sent to break the object, then the arrow is
    /// removed and the definition is marked as tapped.
    /// </summary>
    public void ConfirmedTap()
    {
        TriggerTapBehavior();
        if (Definition.DragonBreakable && AvailableForGeneralUse())
            Monster.TrySendAttackerToTarget(this);
        TryRemoveTapArrow();
        UpdateEverTapped();
    }

    /// <summary>
    /// The first tap of a definition that shows pre-tap arrows marks it as tapped and adds its
    /// prefab name to the shared list, so later instances of it get no arrow.
    /// </summary>
    private void UpdateEverTapped()
    {
        if (!Definition.ShowTapArrowBeforeFirstTap)
            return;
        if (Definition.EverTapped)
            return;

        Definition.EverTapped = true;

        if (!MatchObjectDefinition.TapArrow_EverTappedList.Contains(Definition.PrefabName))
            MatchObjectDefinition.TapArrow_EverTappedList.Add(Definition.PrefabName);
    }
    /// <summary>
    /// Set by TriggerTapBehavior each time a tap hits an object that still had taps.
    /// </summary>
    private TimeStamp m_tapToSendDragonTimeStamp;
    private const float k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon = 2.5f;
    /// <summary>
    /// TriggerTapBehavior runs first and refreshes the stamp when taps were left, so the difference
    /// is then near 0 and no dragon is sent. A dragon goes only when this tap found no taps and the
    /// last productive tap is older than 2.5 (or never happened).
    /// </summary>
    public virtual void DoubleTapped()
    {
        if (Definition.ConfirmOnTap && Game.TapConfirmSettingOn)
            return;
        TriggerTapBehavior();

        float diff = m_tapToSendDragonTimeStamp == null ? float.MaxValue : (float)((ulong)TimeStamp.Current - (ulong)m_tapToSendDragonTimeStamp);
        if (m_tapToSendDragonTimeStamp == null || diff > k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon)
            Monster.TrySendDragonToInteractWithTarget_FromDoubleTap(this);
    }
    /// <summary>
    /// Tappability is read before activation because the activation itself may use up the last tap.
    /// </summary>
    public void TriggerTapBehavior()
    {
        if (Definition.TapBehavior != null)
        {
            bool tappableWhenTapped = m_tapsLeft > 0 || Definition.InfiniteTaps;
            Definition.TapBehavior.ActivateTapBehavior(this);
            if (tappableWhenTapped)
                m_tapToSendDragonTimeStamp = TimeStamp.Current;
        }
    }
    /// <summary>
    /// Adds one tap unless at the starting count, then refreshes the visualizer, the arrow and the
    /// shrink scale.
    /// </summary>
    private void TryReplenishTap()
    {
        if (m_tapsLeft >= m_startingTaps)
            return;
        m_tapsLeft++;
        if (m_tapVisualizer != null)
            m_tapVisualizer.TapAmountChanged();
        TryAddTapArrow();
        RefreshShrinkScaleFromTapOrHarvest();
    }
    /// <summary>
    /// Checks affordability again before charging, because the confirm dialog may have stayed open
    /// while gems were spent elsewhere; the paid flag is set before the lock is removed with its
    /// effects.
    /// </summary>
    public void TapPaymentConfirmed()
    {
        if (!Currencies.CanAfford(CurrencyID.Premium, Definition.TapBehavior.OnTapGemCost))
        {
            GuiManager.ErrorMessage("Somehow confirmed a tap unlock payment when it wasn't affordable. Cost: " + Definition.TapBehavior.OnTapGemCost + " " + CurrencyID.Premium);
            return;
        }
        Currencies.Charge(CurrencyID.Premium, Definition.TapBehavior.OnTapGemCost,
            BrataRen.MergeDragons.EnumEconSpendType.UNLOCK,
            Definition,
            (long)GUID
        );
        if( HasCategory(CategoryID.EggChests) || HasCategory(CategoryID.NestVaults) )
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent(
                "unlock",
                Game.Instance.CurrentLevel.ID,
                Definition,
                (long)GUID
            );
        }

        Track.SpendGems(Game.Instance.CurrentLevel.Data.LevelID, Definition.TapBehavior.OnTapGemCost, "Unlock Chest");
        Track.SpendGems_UnlockChest(Definition.TapBehavior.OnTapGemCost);

        m_onTapCostPaid = true;
        TryRemoveLock(true);
    }
    public virtual string GetDescriptionForInfoBar()
    {
        return Definition.DescriptionShort_Base;
    }
    /// <summary>
    /// Scale = 0.5 + 0.5 * remaining / starting across taps and harvest charges: 4 starting taps
    /// with 1 left give 0.625 of the original x and y, while z stays unchanged. Carried, icon and
    /// draw-only objects keep their scale.
    /// </summary>
    public void RefreshShrinkScaleFromTapOrHarvest()
    {
        if (State == MatchStateID.BeingCarried || State == MatchStateID.Icon || State == MatchStateID.DrawOnly)
            return;
        int totalStarts = 0;
        int totalRemaining = 0;
        if (!Definition.ShrinkWithHarvest)
        {
            if (Definition.TapBehavior == null || !Definition.TapBehavior.ShrinkOnTap)
                return;
        }
        if (m_startingHarvestCharges == 0 && m_startingTaps == 0)
        {
            GuiManager.ErrorMessage("Requesting RefreshShrink due to harvest or tap, but " + this + " has no starting number of taps or harvest charges recorded.");
            return;
        }
        if (m_startingHarvestCharges > 0 && Definition.ShrinkWithHarvest)
        {
            totalStarts += m_startingHarvestCharges;
            totalRemaining += m_harvestChargesLeft;
        }
        if (m_startingTaps > 0 && Definition.TapBehavior.ShrinkOnTap)
        {
            totalStarts += m_startingTaps;
            totalRemaining += m_tapsLeft;
        }
        if (m_lastHarvestTapChargeTotalForShrink == totalRemaining)
            return;
        m_lastHarvestTapChargeTotalForShrink = totalRemaining;
        float scaleFactor = k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST + (k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST * ((float)totalRemaining / (float)totalStarts));
        m_restingScale = new Vector3(m_originalScale.x * scaleFactor, m_originalScale.y * scaleFactor, m_originalScale.z);
        Tween.EaseBackToOriginalScale(this);
    }
    /// <summary>
    /// Null sorts before this object; non-DrawnObjects log an error and sort before it as well.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
            return 1;
        DrawnObject otherObj = obj as DrawnObject;
        if (otherObj == null)
        {
            GuiManager.ErrorMessage("Trying to use IComparable to compare DrawnObjects, but passed in a non-DrawnObject to compare: " + obj.ToString());
            return 1;
        }
        if (Definition.CollectionBookSortOrder < otherObj.Definition.CollectionBookSortOrder)
            return -1;
        if (Definition.CollectionBookSortOrder > otherObj.Definition.CollectionBookSortOrder)
            return 1;
        return 0;
    }
    /// <summary>
    /// Stops camera following, plays the grab animation and sound, and (unless hidden) shows a
    /// highlight, the info bar and tips.
    /// </summary>
    public virtual void Select()
    {
        CameraManager.Instance.ClearFollowTarget();
        m_selected = true;
        ObjectAnim.PlayGrabbed(this);

        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_SelectObject1, transform.position);

        if (!Definition.HideInfoAndHighlight)
        {
            HighlightGreen();
            Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ShowFor(this);
            if (!Definition.Draggable && !IsAnEnemy && CurrentLevel.Data.IsAHomeArea)
                TomeTip.ShowGameTip(GameTipTypeID.Tip_ImmovableObjects);
        }
        if (Definition.Selected_GameTip != string.Empty)
            TomeTip.ShowGameTip(Definition.Selected_GameTip);
    }
    /// <summary>
    /// Matchable draggables get a green footprint (grid) or circle (off-grid), non-matchable
    /// draggables a yellow one and immovable objects a brown one; every highlight sits at the
    /// root's origin.
    /// </summary>
    private void HighlightGreen()
    {
        RemoveHighlight();
        if (Definition.Draggable)
        {
            if (Definition.Matchable)
            {
                if (Definition.RequiresCellPlacement)
                    SetGridObjectHighlight("Highlight_SelectedObject");
                else
                    m_highlight = Globals.CreateFromPrefab("Highlight Circle");
            }
            else
                m_highlight = Globals.CreateFromPrefab(GetBlackHighlightPrefabName());
        }
        else
        {
            m_highlight = Globals.CreateFromPrefab(GetBrownHighlightPrefabName());
        }

        m_highlight.transform.parent = m_root.transform;
        m_highlight.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Builds names like "Highlight_SelectedObject2x2" from the footprint and falls back to the
    /// plain prefab when that size does not exist.
    /// </summary>
    private bool SetGridObjectHighlight(string prefabBaseWithoutDimensions)
    {
        string prefabName = prefabBaseWithoutDimensions;
        prefabName += Definition.WidthInTiles + "x" + Definition.HeightInTiles;
        m_highlight = Globals.CreateFromPrefab(prefabName);
        if (m_highlight == null)
        {
            GuiManager.ErrorMessage("Could not find a highlight prefab for object with these dimensions. Expected: " + prefabName + " for object " + this);
            m_highlight = Globals.CreateFromPrefab("Highlight_SelectedObject");
            return false;
        }
        return true;
    }
    /// <summary>
    /// If the target cell differs from the current one and cannot be entered, occupants are pushed
    /// or the object bounces. A swoop still in progress is left to Update. An object already in its
    /// target settles to Idle, unlocks a keyhole under it and tries to merge.
    /// </summary>
    public virtual void Deselect()
    {
        MasterObjectMover.Instance.DeselectIfActiveObject(this, true);
        m_selected = false;
        RemoveHighlight();
        Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ObjectDeselected(this);
        if (IsDying() || IsFlyingToUI())
            return;
        if (m_targetMetaCell != null && m_targetMetaCell != m_metaCell && !m_targetMetaCell.CanBeOccupiedBy(this))
            TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop();
        else
        {
            if (MatchState == MatchStateID.SwoopingToOffGridLocation)
            {
                return;
            }
            else if (MatchState == MatchStateID.SwoopingToCell)
            {
                return;
            }
            else if (m_targetMetaCell == m_metaCell)
            {
                MatchState = MatchStateID.Idle;
                if (m_metaCell != null)
                {
                    Cell anchor = m_metaCell.Anchor;
                    if (anchor.IsKeyhole && !anchor.IsUnlocked)
                    {
                        FogGroupID groupId = anchor.KeyedFogGroupId;
                        BrataRen.MergeDragons.CloudDungeon.UnlockCloudDungeon(groupId);
                    }
                }
                TryActivateMatch();
            }
        }
    }
    private void TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop()
    {
        if (!TryOccupyTargetMetaCellByPushingOccupants())
            InvalidPlacementDrop();
    }
    /// <summary>
    /// Over an occupied cell, looks for an empty MetaCell within 2 rings of that occupant (any
    /// distance in score puzzles) and takes it if it is nearer than the object's own cell.
    /// Otherwise it returns to its own cell, or to a free one when it was only overlapping there.
    /// </summary>
    private void InvalidPlacementDrop()
    {
        Cell expectOccupant = Singleton<Board>.Instance.GetCell(X, Y, false, false);
        if (expectOccupant != null && expectOccupant.Occupant != null)
        {
            var searchCellRadius = 2;
            if (Game.InAnEventArea_Type2_ScorePuzzle)
            {
                searchCellRadius = -1;
            }
			bool considerObjectCenterAsAvailable = !Game.InAnEventArea_Type2_ScorePuzzle;
            MetaCell nearCell = Singleton<Board>.Instance.GetEmptyMetaCellNear(expectOccupant.Occupant.m_metaCell, false, searchCellRadius, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, considerObjectCenterAsAvailable);
            if (nearCell != null && (nearCell.IsCloserToInCellRingCount(m_metaCell, expectOccupant.Occupant.m_metaCell) || Game.InAnEventArea_Type2_ScorePuzzle))
            {
                UpdateDragOrClickTargetCell(nearCell);
                MatchState = MatchStateID.SwoopingToCell;
                return;
            }
        }
        if (m_metaCell.IsOverlapObject(this))
        {
            MetaCell freeCell = (Singleton<Board>.Instance.GetEmptyMetaCellNear(m_metaCell, true, -1, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true));
            UpdateDragOrClickTargetCell(freeCell);
        }
        else
            UpdateDragOrClickTargetCell(m_metaCell);
        MatchState = MatchStateID.SwoopingToCell;
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_InvalidPlacement, gameObject);
    }
    public void RemoveHighlight()
    {
        if (m_highlight)
            Destroy(m_highlight);
        m_highlight = null;
    }
    /// <summary>
    /// The arrow is created once and then moved to each new target.
    /// </summary>
    public void AddGreenArrow(Vector2 target)
    {
        if (m_greenDownArrow == null)
            m_greenDownArrow = Create(PrefabDB.GetPrefab("GreenDownArrow_Root"), null, -0.5f);
        m_greenDownArrow.SetRootPosition(target.x, target.y);
        ObjectAnim.PlayGreenArrowAppear(m_greenDownArrow);
    }
    /// <summary>
    /// When this object itself never finished initializing, the arrow is destroyed through the
    /// immediate path.
    /// </summary>
    private void RemoveGreenArrow()
    {
        if (m_greenDownArrow == null)
            return;
        Tween.StopTweensOn(m_greenDownArrow);
        if (!m_initialized)
        {
            m_greenDownArrow.DestroyDrawnObject_Immediate(DeathReasonID.PurposeFulfilled);
            GuiManager.ErrorMessage("Green Arrow Destroyed Immediately. Okay, you know it happens and that this was likely the cause of the bug with this object not being in the GUID map. You can remove this message now.");
        }
        else
            m_greenDownArrow.DestroyDrawnObject(DeathReasonID.PurposeFulfilled);
        m_greenDownArrow = null;
    }
    /// <summary>
    /// Cell-based search; results with fewer than two partners are released at once, so only
    /// complete matches stay reserved and highlighted.
    /// </summary>
    private void CheckForMatchPartners()
    {
        if (!Definition.Matchable || DEBUG.DisableMatching)
            return;
        if (WasUnlockedWithGems)
            return;
        ClearMatchPartners();
        CheckForMatchPartners_CellBased();
        if (m_matchPartners != null)
        {
            if (m_matchPartners.Count >= 2)
                AddVisualsToPotentialMatchPartners();
            else
                ClearMatchPartners();
        }
    }
    /// <summary>
    /// Previous partners go into ReservedForMatchRecheck so TryClaimForMatch can claim them again;
    /// after the search, those not reclaimed are released and only newly found partners start their
    /// highlight animation.
    /// </summary>
    private void CheckForMatchPartners_OffGrid()
    {
        if (!Definition.Matchable || DEBUG.DisableMatching)
            return;
        if (IsAMonster && AsMonster.Summoned)
            return;
        // In home areas where camps do not allow chain reactions, chain outputs (depth above 0)
        // never look for partners on their own.
        if (!Game.CampAllowChainReactions && Game.InAHomeArea && ChainReactionDepth > 0)
            return;
        var tmp = m_matchPartners;
        if (tmp != null)
        {
            foreach (DrawnObject obj in tmp)
            {
                obj.SetStateForOffGridRematchTest();
            }
        }
        m_matchPartners = null;
        CheckForMatchPartners_OffGridSubroutine();
        if (tmp != null)
        {
            foreach (DrawnObject tmpObj in tmp)
            {
                if (m_matchPartners == null || !m_matchPartners.Contains(tmpObj))
                    tmpObj.ReleaseMatchReservation();
            }
        }
        if (m_matchPartners != null)
        {
            if (m_matchPartners.Count >= 2)
            {
                foreach (DrawnObject obj in m_matchPartners)
                {
                    if (tmp == null || !tmp.Contains(obj))
                        obj.AddVisualsAsAMatchPartner(this, null);
                }
                ObjectAnim.PlayPotentialMatch_OnOwner(this);
            }
            else
                ClearMatchPartners();
        }
    }
    private void SetStateForOffGridRematchTest()
    {
        MatchState = MatchStateID.ReservedForMatchRecheck;
    }
    /// <summary>
    /// Searches from the target cell, or the current one when no target is set. In home areas with
    /// overlap-to-merge on, a non-chain merge starts only over an occupied cell whose occupants
    /// share this definition or are valid category inputs.
    /// </summary>
    private void CheckForMatchPartners_CellBased()
    {
        if (!Game.CampAllowChainReactions && Game.InAHomeArea && ChainReactionDepth > 0)
            return;
        MetaCell targetMetaCell = m_targetMetaCell != null ? m_targetMetaCell : m_metaCell;
        if (Game.CampMergeRequiresOverlapToInitiate && Game.InAHomeArea)
        {
            if(ChainReactionDepth <= 0)
            {
                if (!targetMetaCell.Occupied)
                {
                    return;
                }
                foreach (DrawnObject overlapObj in targetMetaCell.GetOccupants())
                {
                    if (overlapObj == this)
                        return;
                    if (overlapObj.Definition != Definition && !IsValidInputCategoryMatch(overlapObj))
                        return;
                }
            }
        }
        targetMetaCell.FindAvailableMatchesFor_Recursive(Definition, ref m_matchPartners, this);
    }
    /// <summary>
    /// Category inputs need an app config merge version above 1 and a recipe with an input category
    /// the other object's definition carries.
    /// </summary>
    public bool IsValidInputCategoryMatch(DrawnObject otherObject)
    {
        if (!otherObject.Verify())
            return false;
        if (BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION <= 1)
            return false;

        if (Definition.MatchRecipe == null || !Definition.MatchRecipe.HasInputCategory)
            return false;
        return otherObject.Definition.HasCategory(Definition.MatchRecipe.m_inputCategory);
    }
    /// <summary>
    /// Fills the caller's list without reserving anything, using a fresh visited-cell set each
    /// call.
    /// </summary>
    public void CheckForMatchPartnersInCell(MetaCell cellToCheckWithRespectTo, List<DrawnObject> matchPartners)
    {
        HashSet<Cell> testedCells = new HashSet<Cell>();
        cellToCheckWithRespectTo.FindAvailableMatchesFor_Recursive_NoReservation(Definition, ref matchPartners, this, testedCells);
    }
    private bool CheckForEnoughMatchPartnersWithRespectToCell(MetaCell cellToCheckWithRespectTo)
    {
        cellToCheckWithRespectTo.FindAvailableMatchesFor_Recursive(Definition, ref m_matchPartners, this);
        return m_matchPartners != null && m_matchPartners.Count >= 2;
    }
    /// <summary>
    /// Off-grid merges need at least three registered objects of this definition; the board
    /// refreshes their match locations before searching from the cell under this object.
    /// </summary>
    private void CheckForMatchPartners_OffGridSubroutine()
    {
        List<DrawnObject> list = DrawnObjectLists[Definition];
        if (list.Count < 3)
            return;
        Singleton<Board>.Instance.UpdateOffGridMatchLocations(list);
        Cell c = Singleton<Board>.Instance.GetCell(X, Y, false, false);
        if (c == null)
            return;
        c.FindAvailableMatchesFor_OffGrid(this, ref m_matchPartners, this);
    }
    private void AddVisualsToPotentialMatchPartners()
    {
        foreach (DrawnObject obj in m_matchPartners)
            obj.AddVisualsAsAMatchPartner(this, m_targetMetaCell);
        ObjectAnim.PlayPotentialMatch_OnOwner(this);
    }
    private void AddVisualsAsAMatchPartner(DrawnObject master, MetaCell masterTargetMetaCell)
    {
        HighlightGreen();
        ObjectAnim.PlayPotentialMatch(master, this, masterTargetMetaCell);
    }
    /// <summary>
    /// Releases each reserved partner back to Idle and removes their highlights before forgetting
    /// the list.
    /// </summary>
    private void ClearMatchPartners()
    {
        if (m_matchPartners == null)
            return;
        foreach (DrawnObject obj in m_matchPartners)
            obj.ReleaseMatchReservation();
        ObjectAnim.StopPotentialMatch_OnOwner(this);
        m_matchPartners.Clear();
        m_matchPartners = null;
    }
    /// <summary>
    /// Only idle (or recheck-reserved) objects that are not the requester, not inactive monsters
    /// and not gem-unlocked can be claimed.
    /// </summary>
    public virtual bool TryClaimForMatch(DrawnObject requesterToIgnore)
    {
        if (this == requesterToIgnore)
            return false;
        if (MatchState != MatchStateID.Idle && MatchState != MatchStateID.ReservedForMatchRecheck)
            return false;
        if (IsAMonster && !AsMonster.IsActive)
            return false;
        if (WasUnlockedWithGems)
            return false;
        MatchState = MatchStateID.ReservedForMatch;
        return true;
    }
    /// <summary>
    /// Releasing sets Idle even when the state was unexpected; the error only reports it.
    /// </summary>
    private void ReleaseMatchReservation()
    {
        if (MatchState != MatchStateID.ReservedForMatch && MatchState != MatchStateID.ReservedForMatchRecheck && MatchState != MatchStateID.Death)
            GuiManager.ErrorMessage("Releasing " + name + " from a match reservation, but it wasn't in the reserved state. It was " + MatchState);
        RemoveHighlight();
        ObjectAnim.StopPotentialMatch(this);
        MatchState = MatchStateID.Idle;
    }
    /// <summary>
    /// Puts the leader and every partner into Matching aimed at the leader, records the input count
    /// and tallies extra outputs; outside score puzzles the tally below sets the counters, which
    /// stay 0 in score puzzles.
    /// </summary>
    public bool TryActivateMatch()
    {
        if (!Definition.Matchable || DEBUG.DisableMatching)
            return false;
        if (m_matchPartners == null)
            return false;
        SetToMatchingState(this);
        foreach (DrawnObject match in m_matchPartners)
        {
            ObjectAnim.StopPotentialMatch(match);
            match.SetToMatchingState(this);
        }
        int totalMatchInputs = m_matchPartners.Count + 1;
        m_matchInputOverflowPast3 = totalMatchInputs - 3;
        m_bonusMatchOutputsFrom5Matches = 0;
        m_extraMatchTriples = 0;
        m_matchObjectRemainders = 0;

        if (Definition.Rarity.Rareness != RarityID.Common)
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendMergeEvent(
                Game.Instance.CurrentLevel.ID,
                Definition,
                (long)GUID,
                totalMatchInputs,
                ChainReactionDepth,
                Game.InAHomeArea
            );
        }

        BrataRen.MergeDragons.LevelUtils.Stats.mergeCount++;
        if( ChainReactionDepth > 0 )
            BrataRen.MergeDragons.LevelUtils.Stats.comboCount++;

        if (!Game.InAnEventArea_Type2_ScorePuzzle)
        {
            TryActivateMatch_TallyMergeOutputs_NormalLevel(totalMatchInputs);
        }

        return true;
    }
    /// <summary>
    /// Splits the inputs into groups: 3 gives one triple, 4 a triple and a leftover, 5 a triple and
    /// a bonus, 6 two triples, 7 two triples and a leftover, 9 three triples, and 10 two fives with
    /// two bonuses. The final decrement removes the triple that the master output covers, so 3
    /// inputs yield no extra.
    /// </summary>
    private void TryActivateMatch_TallyMergeOutputs_NormalLevel(int totalMatchInputs)
    {
        while (totalMatchInputs > 0)
        {
            if (totalMatchInputs == 9)
            {
                m_extraMatchTriples += 3;
                totalMatchInputs = 0;
            }
            else if (totalMatchInputs == 7)
            {
                m_extraMatchTriples += 2;
                m_matchObjectRemainders = 1;
                totalMatchInputs = 0;
            }
            else if (totalMatchInputs == 6)
            {
                m_extraMatchTriples += 2;
                totalMatchInputs = 0;
            }
            else if (totalMatchInputs >= 5)
            {
                m_bonusMatchOutputsFrom5Matches++;
                m_extraMatchTriples++;
                totalMatchInputs -= 5;
            }
            else if (totalMatchInputs >= 3)
            {
                m_extraMatchTriples++;
                totalMatchInputs -= 3;
            }
            else
            {
                m_matchObjectRemainders = totalMatchInputs;
                totalMatchInputs = 0;
            }
        }
        m_extraMatchTriples--;
    }
    public void SetToMatchingState(DrawnObject matchLeaderTarget)
    {
        m_matchTarget = matchLeaderTarget;
        MatchState = MatchStateID.Matching;
    }
    /// <summary>
    /// Partners fly toward the leader; the leader waits until every partner has arrived.
    /// </summary>
    private void Update_Matching()
    {
        if (IsMatchLeader)
            Update_Matching_CheckForFinaleReadiness();
        else
            Update_Matching_MatchSlaveUpdate();
    }
    /// <summary>
    /// At 20% of the gap per 60th of a second a partner eases in and is removed once step + 0.01
    /// covers the distance.
    /// </summary>
    private void Update_Matching_MatchSlaveUpdate()
    {
        float projectedDistance = Vector2.Distance(Position2D, m_matchTarget.Position2D);
        Vector2 vecToMove = m_matchTarget.Position2D - Position2D;
        vecToMove *= (k_MatchSwoopDistanceRatioToCoverPer60thSecond * (Time.deltaTime * 60f));
        if (vecToMove.magnitude + k_SwoopDistanceTolerance >= projectedDistance)
            Update_Matching_AnnihilateMatchSlaveObject();
        else
        {
            Vector2 newPos = Position2D + (vecToMove);
            SetRootPosition(newPos.x, newPos.y);
        }
    }
    /// <summary>
    /// Runs once the partner list is empty. Position, depth and chain id are read before the leader
    /// destroys itself, so its cell is vacated before the master output swoops to a free cell near
    /// that point.
    /// </summary>
    private void Update_Matching_CheckForFinaleReadiness()
    {
        if (m_matchPartners != null && m_matchPartners.Count > 0)
            return;
        Vector2 matchFirstObjectCreationPoint = Position2D;
        int originatorChainDepth = ChainReactionDepth;
        // Chain outputs inherit the original chain id; a fresh merge starts a chain under the
        // leader's own GUID.
        ulong chainOriginatorGuid = MatchChainOriginatorGuid != 0 ? MatchChainOriginatorGuid : GUID;
        List<GameObject> matchOutputList = Definition.GetMatchOutputList();
        if (matchOutputList.Count == 0)
        {
            GuiManager.ErrorMessage("Match Outputs for matching [" + Definition.PrefabName + "] has zero elements! Killing this object.");
            DestroyDrawnObject(DeathReasonID.Error);
            return;
        }
        GoalManager.ObjectsMatched(this, m_matchInputOverflowPast3);
        ChainMatchInfo.MasterCreatedAMatch(this, Definition.PrefabName);
        DestroyDrawnObject(DeathReasonID.MasterMatched);
        m_dragonPowerCreatedInMatch = 0;
        DrawnObject masterMatchOutput = CreateAtPointAndSwoopToFreeCell(matchOutputList[0], matchFirstObjectCreationPoint);
        if (masterMatchOutput.IsAMonster)
            m_dragonPowerCreatedInMatch += masterMatchOutput.Definition.AsMonsterDef.DragonPower;
        masterMatchOutput.ChainReactionDepth = originatorChainDepth + 1;
        // The first output in the list is the master; the rest become chance drops below.
        matchOutputList.RemoveAt(0);
        masterMatchOutput.MatchChainOriginatorGuid = chainOriginatorGuid;
        masterMatchOutput.CreatedByMatch = true;
        masterMatchOutput.WasTheMasterMatchOutput = true;
        ChainMatchInfo.MatchOutputCreated(masterMatchOutput);
        ObjectAnim.PlayNewObjectAppear(masterMatchOutput, true);
        CreateMatchParticlesFor(masterMatchOutput);
        masterMatchOutput.PlayMatchCreatedSound();
        masterMatchOutput.MasterCreatedByMatch = true;
        if (masterMatchOutput.IsAMonster && IsAMonster && AsMonster.FirstName != string.Empty)
            masterMatchOutput.AsMonster.FirstName = AsMonster.FirstName; // inherit names on merge
        if (!Game.InAnEventArea_Type2_ScorePuzzle)
        {
            Update_Matching_HandleChanceDrops(chainOriginatorGuid, originatorChainDepth, matchOutputList, matchFirstObjectCreationPoint);
        }
        Update_Matching_HandleExcessInputs(chainOriginatorGuid, originatorChainDepth, masterMatchOutput, Definition);
        ChainMatchInfo.MatchLeaderRetired(this);
        HandletDragonPowerDeltaForCurrentMatch(masterMatchOutput);

        if (Game.InAHomeArea)
        {
            Singleton<GGProgressionDupeController>.Instance.CreateCase(masterMatchOutput);
        }
    }
    /// <summary>
    /// Gain = power created minus power of the inputs used: three 2-power dragons merging into a
    /// 7-power dragon show +1; zero or negative gains show nothing.
    /// </summary>
    private void HandletDragonPowerDeltaForCurrentMatch(DrawnObject newObject)
    {
        int delta;
        int inputRemainder = 0;
        if (Definition.IsAMonsterDef)
            inputRemainder = NumItemsUsedInMatch * Definition.AsMonsterDef.DragonPower;
        delta = m_dragonPowerCreatedInMatch - inputRemainder;
        if (delta <= 0)
            return;
        if (newObject.IsAMonster)
            Singleton<Globals>.Instance.Specific_ThrowDragonPowerFloatingText(newObject.AsMonster, delta);
    }
    /// <summary>
    /// Every prefab appears at the same point; once one comes back as a loot orb because the board
    /// is full, later prefabs go into that orb. Returns the first object created.
    /// </summary>
    private DrawnObject Update_Matching_HandleChanceDrops(ulong matchOriginatorGuid, int originatorChainDepth, List<GameObject> prefabsToCreate, Vector2 creationPoint)
    {
        LootOrb orb = null;
        DrawnObject newObj = null;
        DrawnObject outputResult = null;
        foreach (GameObject prefab in prefabsToCreate)
        {
            newObj = CreateAtPointAndSwoopToFreeCell(prefab, creationPoint, orb);
            newObj.ChainReactionDepth = originatorChainDepth + 1;
            newObj.MatchChainOriginatorGuid = matchOriginatorGuid;
            newObj.CreatedByMatch = true;
            if (outputResult == null)
                outputResult = newObj;
            ChainMatchInfo.MatchOutputCreated(newObj);
            if (newObj.IsAMonster)
                m_dragonPowerCreatedInMatch += newObj.Definition.AsMonsterDef.DragonPower;
            if (orb == null)
                orb = newObj.GetComponent<LootOrb>();
        }

        return outputResult;
    }
    /// <summary>
    /// Each extra triple and each bonus repeats the output list's drops around the master output;
    /// bonus drops get a label. Leftovers recreate the input prefab and are marked for chain
    /// retries.
    /// </summary>
    private void Update_Matching_HandleExcessInputs(ulong matchOriginatorGuid, int originatorChainDepth, DrawnObject matchOutput, MatchObjectDefinition definitionOfMatchInputs)
    {
        Vector2 outputSourceLocation = matchOutput.Position2D;
        for (int i = 0; i < m_extraMatchTriples; i++)
        {
            DrawnObject loopOutput = Update_Matching_HandleChanceDrops(matchOriginatorGuid, originatorChainDepth, definitionOfMatchInputs.GetMatchOutputList(), outputSourceLocation);
        }
        for (int i = 0; i < m_bonusMatchOutputsFrom5Matches; i++)
        {
            DrawnObject loopOutput = Update_Matching_HandleChanceDrops(matchOriginatorGuid, originatorChainDepth, definitionOfMatchInputs.GetMatchOutputList(), outputSourceLocation);
            TreatAsBonusDrop(loopOutput);

            if (Game.InAHomeArea)
            {
                Singleton<GGProgressionDupeController>.Instance.CreateCase(loopOutput);
            }
        }
        for (int i = 0; i < m_matchObjectRemainders; i++)
        {
            DrawnObject ei = CreateAtPointAndSwoopToFreeCell(definitionOfMatchInputs.Prefab, outputSourceLocation);
            ei.IsLeftoverFromMatch = true;
            ei.MatchChainOriginatorGuid = matchOriginatorGuid;
            ChainMatchInfo.MatchOutputCreated(ei);
        }
    }

    /// <summary>
    /// Picks the grid or off-grid search by placement type, then starts whatever match was found.
    /// </summary>
    public bool TryFindAndTriggerAnyMerges()
    {
        if (Definition.RequiresCellPlacement)
            CheckForMatchPartners();
        else
            CheckForMatchPartners_OffGrid();
        return TryActivateMatch();
    }
    private void TreatAsBonusDrop(DrawnObject bonusDrop)
    {
        FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Bonus, InfoTextColorID.Green, bonusDrop, true, false, false, false, TextAppearLocationID.Above);
    }
    public void PlayMatchCreatedSound()
    {
        if (Definition.SFX_UniqueAppearByMatchingSound == null)
            Singleton<AudioManager>.Instance.PlayAt_ItemLevelBased(Singleton<AudioManager>.Instance.SFX_Bundle_Match3_Object, BundlePlayTypeID.BasedOnItemLevel, DrawnObjectPosition, Definition.ItemLevel);
        else
            Singleton<AudioManager>.Instance.PlayAt(Definition.SFX_UniqueAppearByMatchingSound, DrawnObjectPosition);
    }
    private void TryPlayUniqueAppearSound()
    {
        if (Definition.SFX_UniqueAppearByMatchingSound != null)
            Singleton<AudioManager>.Instance.PlayAt(Definition.SFX_UniqueAppearByMatchingSound, DrawnObjectPosition);
    }
    /// <summary>
    /// Particle size grows 20% per item level above 1, and level squared minus 1 extra particles
    /// are emitted: a level-3 item gets 1.4 times the size and 8 extra particles.
    /// </summary>
    public static void CreateMatchParticlesFor(DrawnObject obj)
    {
        GameObject effect = Globals.CreateFromPrefabAt("ParticleRoot_MatchLow", obj.transform.position);
        ParticleSystem ps = effect.GetComponent<ParticleSystem>();
        ps.startSize += ((obj.Definition.ItemLevel - 1) * ps.startSize * k_MatchSwoopDistanceRatioToCoverPer60thSecond);
        int emissionAdd = (obj.Definition.ItemLevel * obj.Definition.ItemLevel) - 1;
        if (emissionAdd > 0)
            ps.Emit(emissionAdd);

        if (Game.InAHomeArea && obj.IsAMonster)
        {
            GameObject effect2 = Globals.CreateFromPrefabAt(PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), obj.transform.position);
            effect2.transform.parent = obj.LocalPositionAnimTarget.transform;
        }
    }
    /// <summary>
    /// A partner removes itself from its leader's list before being destroyed, which is how the
    /// leader knows when all inputs have arrived.
    /// </summary>
    private void Update_Matching_AnnihilateMatchSlaveObject()
    {
        if (m_matchTarget.m_matchPartners.Contains(this))
            m_matchTarget.m_matchPartners.Remove(this);
        DestroyDrawnObject(DeathReasonID.SlaveMatched);
    }
    public void StartingDrag()
    {

    }
    /// <summary>
    /// Off-grid objects recheck merges while dragged; without a pending merge, drop-target feedback
    /// is shown, or the shared highlight is hidden when nothing wants it.
    /// </summary>
    public void OnDrag(Vector2 dragDelta)
    {
        if (m_dragMomentum != null)
            m_dragMomentum.OnDrag(dragDelta);
        if (!Definition.RequiresCellPlacement)
            CheckForMatchPartners_OffGrid();
        if (m_matchPartners == null || m_matchPartners.Count < 2)
        {
            DrawnObject dropTarget = GetDropTarget();
            bool showedDropTargetHighlight = false;
            if (dropTarget != null)
                showedDropTargetHighlight = UpdateDragTargetFeedback(dropTarget);
            if (!showedDropTargetHighlight)
                if (s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf)
                    HideDropTargetHighlightAndInfo();
        }
    }
    /// <summary>
    /// Subclasses override this to show feedback for a drop target and return true when they did.
    /// </summary>
    protected virtual bool UpdateDragTargetFeedback(DrawnObject dropTarget)
    {
        return false;
    }
    protected void ShowDeadDropAutoTapTargetFeedback()
    {
        ShowDropTargetHighlight(this, I2.Loc.ScriptLocalization.Script.Activate);
    }
    /// <summary>
    /// The shared highlight is reused when its prefab name matches, replaced when the footprint
    /// differs and moved to the new target's root; the info bubble follows the target's top centre.
    /// </summary>
    protected void ShowDropTargetHighlight(DrawnObject dropTarget, string infoText)
    {
        string pName = dropTarget.GetBlueHighlightPrefabName();
        if (s_dropTargetHighlight == null)
        {
            s_dropTargetHighlight = Globals.CreateFromPrefabAt(pName, dropTarget.Root.transform.position);
            s_dropTargetHighlight.name = pName;
        }
        else if (s_dropTargetHighlight.name != pName)
        {
            GameObject.Destroy(s_dropTargetHighlight);
            s_dropTargetHighlight = Globals.CreateFromPrefabAt(pName, dropTarget.Root.transform.position);
            s_dropTargetHighlight.name = pName;
        }
        else
        {
            s_dropTargetHighlight.SetActive(true);
            s_dropTargetHighlight.transform.position = dropTarget.Root.transform.position;
        }
        s_dropTargetMostRecentTarget = dropTarget;
        Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.transform.position = dropTarget.PositionTopCenter;
        Singleton<InLevel_UIEventHandler>.Instance.DropTargetText.SetText(infoText, string.Empty, string.Empty);
        Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.SetActive(true);
    }
    protected void HideDropTargetHighlightAndInfo()
    {
        if (s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf)
            s_dropTargetHighlight.SetActive(false);
        if (Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.activeSelf)
            Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.SetActive(false);
    }
    /// <summary>
    /// Footprints 1x1, 1x2, 2x1, 2x2, 3x2 and 3x3 have prefabs; others log an error and use the
    /// circle.
    /// </summary>
    public string GetBlueHighlightPrefabName()
    {
        if (!RequiresCellPlacement)
            return "Highlight Circle_Blue1x1";
        if (Definition.WidthInTiles == 1)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Blue1x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Blue1x2";
        }
        else if (Definition.WidthInTiles == 2)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Blue2x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Blue2x2";
        }
        else if (Definition.WidthInTiles == 3)
        {
            if (Definition.HeightInTiles == 2)
                return "Highlight_Blue3x2";
            else if (Definition.HeightInTiles == 3)
                return "Highlight_Blue3x3";
        }
        GuiManager.ErrorMessage("Unhandled object dimensions for finding a blue highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")");
        return "Highlight Circle_Blue1x1";
    }
    public string GetBrownHighlightPrefabName()
    {
        if (!RequiresCellPlacement)
            return "Highlight Circle_Brown1x1";
        if (Definition.WidthInTiles == 1)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Brown1x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Brown1x2";
        }
        else if (Definition.WidthInTiles == 2)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Brown2x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Brown2x2";
        }
        else if (Definition.WidthInTiles == 3)
        {
            if (Definition.HeightInTiles == 2)
                return "Highlight_Brown3x2";
            else if (Definition.HeightInTiles == 3)
                return "Highlight_Brown3x3";
        }
        GuiManager.ErrorMessage("Unhandled object dimensions for finding a Brown highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")");
        return "Highlight Circle_Brown1x1";
    }
    /// <summary>
    /// Shows the non-matching tip when more than two objects of this definition exist in a home
    /// area and this one has no taps.
    /// </summary>
    public string GetBlackHighlightPrefabName()
    {
        if (Game.InAHomeArea && DrawnObjectLists[Definition].Count > 2 && !HasTapsAvailable)
            TomeTip.ShowGameTip(GameTipTypeID.Tip_NonMatchingObjects);
        if (!RequiresCellPlacement)
            return "Highlight Circle_Yellow1x1";
        if (Definition.WidthInTiles == 1)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Yellow1x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Yellow1x2";
        }
        else if (Definition.WidthInTiles == 2)
        {
            if (Definition.HeightInTiles == 1)
                return "Highlight_Yellow2x1";
            else if (Definition.HeightInTiles == 2)
                return "Highlight_Yellow2x2";
        }
        else if (Definition.WidthInTiles == 3)
        {
            if (Definition.HeightInTiles == 2)
                return "Highlight_Yellow3x2";
            else if (Definition.HeightInTiles == 3)
                return "Highlight_Yellow3x3";
        }
        GuiManager.ErrorMessage("Unhandled object dimensions for finding a Yellow highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")");
        return "Highlight Circle_Yellow1x1";
    }
    /// <summary>
    /// Counts a move, releases momentum, and sends grid objects dropped outside the board back
    /// toward their target; off-grid objects far out of bounds swoop to a free cell unless their
    /// definition allows it.
    /// </summary>
    public void PlayerDroppedFromDrag()
    {
        BrataRen.MergeDragons.LevelUtils.Stats.movesCount++;

        if (m_dragMomentum != null)
            m_dragMomentum.DragReleased();
        if (CheckForDeadDropAutoTapConditions())
        {
            Tapped();
            HideDropTargetHighlightAndInfo();
        }
        if (Definition.RequiresCellPlacement && !Singleton<Board>.Instance.InBounds_WorldSpace(Position2D, true))
            MatchState = MatchStateID.SwoopingToCell;
        else if (!Definition.RequiresCellPlacement && !Definition.CanDropFarOutOfBounds && !Singleton<Board>.Instance.InWideBounds_WorldSpace(Root.transform.position))
        {
            Globals.SwoopDropToFreeMetaCell(this);
        }
        CheckForDropOnMonsterActionTarget(true);
        if (s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf)
            HideDropTargetHighlightAndInfo();
    }
    private bool CheckForDeadDropAutoTapConditions()
    {
        return false;
    }
    private void HideAnyDeadDropAutoTargetFeedback()
    {

    }
    public void UpdateDragOrClickTargetCell(MetaCell metaCell)
    {
        UpdateDragOrClickTargetCell(metaCell, false);
    }
    public void UpdateDragOrClickTargetCell(MetaCell newTargetCell, bool createGreenArrowFeedback)
    {
        UpdateDragOrClickTargetCell(newTargetCell, createGreenArrowFeedback, false);
    }
    public void UpdateDragOrClickTargetCell(MetaCell newTargetCell, bool createGreenArrowFeedback, bool expectCurrentTargetMetaCellToBeNull)
    {
        UpdateDragOrClickTargetCell(newTargetCell, createGreenArrowFeedback, expectCurrentTargetMetaCellToBeNull, false);
    }
    /// <summary>
    /// A null target clears the push list. An unchanged target returns early unless forced.
    /// Otherwise the target is stored, old feedback cleared, and the object enters SwoopingToCell.
    /// Free cells are taken at once; overlappable cells are overlap-taken when two partners exist;
    /// else occupants may be marked for pushing.
    /// </summary>
    public void UpdateDragOrClickTargetCell(MetaCell newTargetCell, bool createGreenArrowFeedback, bool expectCurrentTargetMetaCellToBeNull, bool forceOccupyNewTargetImmediately)
    {
        if (newTargetCell == null)
        {
            ClearCurrentPushList();
            return;
        }
        if (CheckForDeadDropAutoTapConditions())
            ShowDeadDropAutoTapTargetFeedback();
        else
            HideAnyDeadDropAutoTargetFeedback();
        if (m_targetMetaCell == null)
        {
            if (!expectCurrentTargetMetaCellToBeNull)
                GuiManager.ErrorMessage("Existing target metacell is null in UpdateDragTargetCell()");
        }
        else if (forceOccupyNewTargetImmediately)
            OccupyMetaCell(newTargetCell);
        else if (m_targetMetaCell.Equals(newTargetCell))
            return;

        bool pushObsticlesAvailable = false;

        // When the new target equals the current cell, the current instance is used, so later
        // reference comparisons with m_metaCell succeed.
        if (newTargetCell.Equals(m_metaCell))
            newTargetCell = m_metaCell;
        MetaCell prevTargetCell = m_targetMetaCell;
        m_targetMetaCell = newTargetCell;
        RemoveGreenArrow();
        if (prevTargetCell != null)
            prevTargetCell.UnhighlightAnyRedCells();
        ClearMatchPartners();
        MatchState = MatchStateID.SwoopingToCell;
        bool highlightBlockedCells = true;
        if (m_targetMetaCell.CanBeOccupiedBy(this))
        {
            TryOccupyTargetCell();
            CheckForMatchPartners();
            if (createGreenArrowFeedback)
                AddGreenArrow(m_targetMetaCell.Center);
            highlightBlockedCells = false;
        }
        else if (m_targetMetaCell.CanBeOverlapOccupiedBy(this))
        {
            CheckForMatchPartners();
            if (m_matchPartners != null && m_matchPartners.Count >= 2)
            {
                OverlapOccupyMetaCell(m_targetMetaCell);
                highlightBlockedCells = false;
            }
            else if (m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy(this))
            {
                highlightBlockedCells = false;
                pushObsticlesAvailable = true;
                UpdatePushListForNewTargetMetaCell();
            }
        }
        else if (m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy(this))
        {
            CheckForMatchPartners();
            highlightBlockedCells = false;
            pushObsticlesAvailable = true;
        }
        // Cells that cannot be entered in any way show their blocking cells in red.
        if (highlightBlockedCells)
            m_targetMetaCell.HighlightRed_AnyObstructingCells(this);
        if (pushObsticlesAvailable)
            UpdatePushListForNewTargetMetaCell();
        else
            ClearCurrentPushList();
    }
    /// <summary>
    /// Brings the push list in line with the target's occupants: drops entries no longer there,
    /// clears the list when the cell is empty, and starts push animations for new occupants.
    /// </summary>
    private void UpdatePushListForNewTargetMetaCell()
    {
        List<DrawnObject> currentOccupants = m_targetMetaCell.GetOccupants();
        if (m_pushList == null && currentOccupants == null)
            return;
        if (m_pushList != null && currentOccupants != null)
        {
            for (int i = m_pushList.Count - 1; i >= 0; i--)
            {
                if (!currentOccupants.Contains(m_pushList[i]))
                    RemoveFromPushList(i);
            }
        }
        if (currentOccupants == null && m_pushList != null)
            ClearCurrentPushList();
        if (currentOccupants != null)
        {
            if (m_pushList == null)
                m_pushList = new List<DrawnObject>();
            foreach (DrawnObject currentOccupant in currentOccupants)
            {
                if (!m_pushList.Contains(currentOccupant))
                    AddToPushList(currentOccupant, m_targetMetaCell);
            }
        }
    }
    private void ClearCurrentPushList()
    {
        if (m_pushList == null || m_pushList.Count == 0)
            return;
        for (int i = m_pushList.Count - 1; i >= 0; i--)
            RemoveFromPushList(i);
    }
    private void AddToPushList(DrawnObject newPushedObj, MetaCell pushZone)
    {
        m_pushList.Add(newPushedObj);
        ObjectAnim.PlayPushed(newPushedObj, pushZone);
    }
    private void RemoveFromPushList(int atIndex)
    {
        DrawnObject objectBeingPopped = m_pushList[atIndex];
        m_pushList.RemoveAt(atIndex);
        ObjectAnim.StopPushed(objectBeingPopped);
    }
    /// <summary>
    /// Only idle objects can be moved by the object mover.
    /// </summary>
    public bool Dragging_CanBeMovedMOM()
    {
        if (MatchState == MatchStateID.Idle)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Two grid objects of the same definition that make a full match over the other's cell merge
    /// there; otherwise they try to swap cells.
    /// </summary>
    public bool TrySwapObjectWith_OrMatchOverlap(DrawnObject obj)
    {
        if (obj == null)
            return false;
        if (obj == this)
        {
            GuiManager.ErrorMessage("Trying to Swap An Object with Itself in TrySwapObjectWith_OrMatchOverlap(): " + this);
            return false;
        }
        if (this.m_metaCell == null || obj.m_metaCell == null)
        {
            return false;
        }
        if (!Definition.RequiresCellPlacement || !obj.Definition.RequiresCellPlacement)
            return false;
        if (!IsInADraggableState() || !obj.IsInADraggableState())
            return false;
        if (Definition == obj.Definition && obj.m_metaCell.CanBeOverlapOccupiedBy(this) && CheckForEnoughMatchPartnersWithRespectToCell(obj.m_metaCell))
        {
            UpdateDragOrClickTargetCell(obj.m_metaCell, true, true);
            return true;
        }
        return SwapMetaCellsWith(obj);
    }
    /// <summary>
    /// Both cells are freed first. This object needs a free spot of its size exactly at the other's
    /// cell (radius 0), or both are restored and false returned. The other object then takes any
    /// free spot near this one's old cell, or becomes a loot orb.
    /// </summary>
    public bool SwapMetaCellsWith(DrawnObject obj)
    {
        if (obj == this)
        {
            GuiManager.ErrorMessage("Trying to run SwapMetaCellsWith() on the same object as itself: " + this);
            return false;
        }
        MetaCell mc1 = m_metaCell;
        MetaCell mc2 = obj.m_metaCell;
        VacateMetaCell();
        obj.VacateMetaCell();
        MetaCell emptyCell1 = (Singleton<Board>.Instance.GetEmptyMetaCellNear(mc2, true, 0, mc1.m_widthInCells, mc1.m_heightInCells, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true));
        if (emptyCell1 == null)
        {
            OccupyMetaCell(mc1);
            obj.OccupyMetaCell(mc2);
            return false;
        }
        UpdateDragOrClickTargetCell(emptyCell1, true, true, true);
        MetaCell emptyCell2 = (Singleton<Board>.Instance.GetEmptyMetaCellNear(mc1, true, -1, mc2.m_widthInCells, mc2.m_heightInCells, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true));
        if (emptyCell2 == null)
        {
            LootOrb.CreateFromInstance(obj);
            obj.DestroyDrawnObject();
        }
        else
            obj.UpdateDragOrClickTargetCell(emptyCell2, false, true, true);
        return true;
    }
    private bool TryOccupyTargetCell()
    {
        if (m_targetMetaCell == null)
            return false;
        if (!m_targetMetaCell.CanBeOccupiedBy(this))
            return false;
        OccupyMetaCell(m_targetMetaCell);
        return true;
    }
    private bool TryOverlapOccupyTargetCell()
    {
        if (m_targetMetaCell == null)
            return false;
        if (!m_targetMetaCell.CanBeOverlapOccupiedBy(this))
            return false;
        OverlapOccupyMetaCell(m_targetMetaCell);
        return true;
    }
    /// <summary>
    /// Plain occupation; OverlapOccupyMetaCell below uses the second occupant slot.
    /// </summary>
    public void OccupyMetaCell(MetaCell newMetaCell)
    {
        OccupyMetaCell(newMetaCell, false);
    }
    public void OverlapOccupyMetaCell(MetaCell newMetaCell)
    {
        OccupyMetaCell(newMetaCell, true);
    }
    /// <summary>
    /// If the object already fills that cell, only the target is updated, so the occupant is not
    /// vacated and set again.
    /// </summary>
    public void OccupyMetaCell(MetaCell newMetaCell, bool useOverlappingSlot)
    {
        if (!RequiresCellPlacement)
        {
            GuiManager.ErrorMessage("Trying to make object " + name + " occupy a cell when it isn't a cell-placeable item.");
            return;
        }
        if (newMetaCell == null)
        {
            GuiManager.ErrorMessage("In OccupyMetaCell newMetaCell was null.");
            return;
        }
        if (newMetaCell.IsFullyOccupiedBy(this, true))
        {
            m_targetMetaCell = newMetaCell;
            return;
        }
        VacateMetaCell();
        m_metaCell = newMetaCell;
        m_targetMetaCell = newMetaCell;
        if (useOverlappingSlot)
            m_metaCell.SetOverlapOccupant(this);
        else
            m_metaCell.SetOccupant(this);
    }
    /// <summary>
    /// Occupants are vacated before this object force-occupies the cell, and only then sent to the
    /// nearest free cell (or an orb), so they cannot take the cell back.
    /// </summary>
    public bool TryOccupyTargetMetaCellByPushingOccupants()
    {
        if (!m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy(this))
            return false;
        List<DrawnObject> existedOccupants = m_targetMetaCell.GetOccupants();
        if (existedOccupants != null)
        {
            foreach (DrawnObject existed in existedOccupants)
            {
                if (existed == this)
                    continue;
                existed.VacateMetaCell();
            }
        }
        UpdateDragOrClickTargetCell(m_targetMetaCell, false, false, true); // force occupy immediately
        if (existedOccupants != null)
        {
            foreach (DrawnObject existed in existedOccupants)
            {
                if (existed == this)
                    continue;
                existed.ForcePushHomelessObjectToNewLocationOrOrb(m_targetMetaCell);
            }
        }
        return true;
    }
    /// <summary>
    /// Called on objects that have lost their cell; a remaining cell is logged and vacated before
    /// relocating.
    /// </summary>
    public void ForcePushHomelessObjectToNewLocationOrOrb(MetaCell nearCell)
    {
        if (m_metaCell != null)
        {
            GuiManager.ErrorMessage("Calling ForcePushHomelessObjectToNewLocationOrOrb() on an object that still has a meta cell. That's unexpected.\nObject: " + this + " in cell " + m_metaCell);
            m_metaCell.Vacate(this);
        }
        MetaCell nextCell = Singleton<Board>.Instance.GetEmptyMetaCellNear(nearCell, true, -1, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true);
        if (nextCell == null)
        {
            LootOrb.CreateFromInstance(this);
            DestroyDrawnObject();
        }
        else
            UpdateDragOrClickTargetCell(nextCell, false, true, true);
    }
    /// <summary>
    /// Clears the target too when it was the current cell, so a settled object ends with both
    /// references null.
    /// </summary>
    public void VacateMetaCell()
    {
        if (m_metaCell != null)
        {
            if (m_targetMetaCell == m_metaCell)
                m_targetMetaCell = null;
            m_metaCell.Vacate(this);
        }
        m_metaCell = null;
    }
    /// <summary>
    /// Logs and returns null for unknown ids, null entries and destroyed objects.
    /// </summary>
    public static DrawnObject TryGetFromGuidMap(ulong guid)
    {
        if (!GuidMap.ContainsKey(guid))
        {
            GuiManager.ErrorMessage("Trying to look up object based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but it's not there.");
            return null;
        }
        DrawnObject got = GuidMap[guid];
        if (got == null)
        {
            GuiManager.ErrorMessage("Got DrawnObject based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but the value at that map location was null.");
            return null;
        }
        if (got.gameObject == null)
        {
            GuiManager.ErrorMessage("Got DrawnObject based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but its gameObject is null.");
            return null;
        }
        return got;
    }
    public bool HasCategory(CategoryID category)
    {
        if (Definition.Categories == null)
            return false;
        return Definition.Categories.Contains(category);
    }
    /// <summary>
    /// Puts scale, rotation and the animation offset back to their resting values; a non-zero local
    /// position on this transform is reported for everything but draw-only objects.
    /// </summary>
    public void RestoreLocalPositionScaleRotation()
    {
        transform.localScale = m_restingScale;
        transform.localRotation = m_originalRotation;
        if (m_localPositionAnimTarget != null)
            m_localPositionAnimTarget.transform.localPosition = m_originalPosition;

        if (MatchState != MatchStateID.DrawOnly && transform.localPosition != Vector3.zero)
            GuiManager.ErrorMessage("Drawn Object's local position is non-zero: " + name);
    }
    public void RestoreLocalRotation()
    {
        transform.localRotation = m_originalRotation;
    }
    public void RestoreLocalScale()
    {
        transform.localScale = m_restingScale;
    }
    public void ScaleRestingScale(float scaleAmount)
    {
        m_restingScale *= scaleAmount;
    }
    /// <summary>
    /// The SetLocalRootPosition overloads without z keep the root's current local z.
    /// </summary>
    public void SetLocalRootPosition(Vector2 pos)
    {
        m_root.transform.localPosition = new Vector3(pos.x, pos.y, m_root.transform.localPosition.z);
    }
    public void SetLocalRootPosition(Vector3 pos)
    {
        m_root.transform.localPosition = new Vector3(pos.x, pos.y, m_root.transform.localPosition.z);
    }
    public void SetLocalRootPosition(float x, float y)
    {
        m_root.transform.localPosition = new Vector3(x, y, m_root.transform.localPosition.z);
    }
    public void SetLocalRootPosition(float x, float y, float z)
    {
        m_root.transform.localPosition = new Vector3(x, y, z);
    }
    /// <summary>
    /// Subtracts the animation offset so the visible sprite, not the root, lands on pos.
    /// </summary>
    public void SetDrawnPosition(Vector3 pos)
    {
        Vector3 newPos = new Vector3(pos.x - LocalPositionAnimTarget.transform.localPosition.x, pos.y - LocalPositionAnimTarget.transform.localPosition.y, Z);
        SetRootPosition(newPos);
    }
    /// <summary>
    /// Position setters pass through Globals.InfinityAndNaNCheck and keep the root's current z
    /// unless one is given.
    /// </summary>
    public void SetRootPosition(Vector2 pos)
    {
        pos = Globals.InfinityAndNaNCheck(pos);
        m_root.transform.position = new Vector3(pos.x, pos.y, m_root.transform.position.z);
    }
    public void SetRootPosition(Vector3 pos)
    {
        pos = Globals.InfinityAndNaNCheck(pos);
        m_root.transform.position = new Vector3(pos.x, pos.y, m_root.transform.position.z);
    }
    public void SetRootPosition(float x, float y)
    {
        SetRootPosition(new Vector2(x, y));
    }
    public void SetRootPosition(float x, float y, float z)
    {
        Vector3 newPos = Globals.InfinityAndNaNCheck(new Vector3(x, y, z));
        m_root.transform.position = newPos;
    }
    /// <summary>
    /// Adds the vector to the root's position without the infinity/NaN check the setters use.
    /// </summary>
    public void MoveRootPosition(Vector2 movementVector)
    {
        m_root.transform.position = new Vector3(movementVector.x + X, movementVector.y + Y, Z);
    }
    /// <summary>
    /// Normalizes the direction and moves speed * deltaTime units along it.
    /// </summary>
    public void MoveRootPositionAtSpeedInDirection(Vector2 movementVector, float speed)
    {
        movementVector.Normalize();
        speed *= Time.deltaTime;
        movementVector *= speed;
        MoveRootPosition(movementVector);
    }
    /// <summary>
    /// Moves the given fraction of the gap, capped at maxSpeed: 10 units away with ratio 0.1 is a
    /// 1-unit step; at deltaTime 0.02 that is 50 units/s, so with maxSpeed 20 the step is scaled by
    /// 0.4 to 0.4 units.
    /// </summary>
    public void MoveRootToward_WithRubberBand(Vector2 destination, float ratioOfDistanceToCoverPerFrame, float maxSpeed)
    {
        float projectedDistance = Vector2.Distance(Position2D, destination);
        Vector2 vecToMove = destination - Position2D;
        vecToMove *= ratioOfDistanceToCoverPerFrame;
        Vector2 newPos = Position2D + (vecToMove);
        float distAfterMove = Vector2.Distance(newPos, destination);
        float distanceCoveredByThisMove = Mathf.Abs(projectedDistance - distAfterMove);
        float speedOfMove = distanceCoveredByThisMove / Time.deltaTime;
        if (speedOfMove > maxSpeed)
        {
            vecToMove *= (maxSpeed / speedOfMove);
            newPos = Position2D + (vecToMove);
        }
        MoveRootPosition(vecToMove);
    }
    public void MoveRootTowardAtSpeed(Vector2 destination, float speed)
    {
        Vector2 movementVector = destination - Position2D;
        MoveRootPositionAtSpeedInDirection(movementVector, speed);
    }
    /// <summary>
    /// Off-grid objects outside the board bounds are moved to a random point inside them.
    /// </summary>
    public void MoveOffGridObjInBoundsIfNeeded()
    {
        if (RequiresCellPlacement)
            return;
        if (!Singleton<Board>.Instance.m_bounds.Contains(Root.transform.position))
            SetRootPosition(Globals.Random(Singleton<Board>.Instance.m_bounds.min.x, Singleton<Board>.Instance.m_bounds.max.x),
                Globals.Random(Singleton<Board>.Instance.m_bounds.min.y, Singleton<Board>.Instance.m_bounds.max.y));
    }
    /// <summary>
    /// Uses the root's world z as the animation target's local z.
    /// </summary>
    public void SetLocalPosition(float x, float y)
    {
        m_localPositionAnimTarget.transform.localPosition = new Vector3(x, y, m_root.transform.position.z);
    }
    public void SetLocalPosition(float x, float y, float z)
    {
        m_localPositionAnimTarget.transform.localPosition = new Vector3(x, y, z);
    }
    public void SetLocalScaleToXOnLargestSide(float largestSideTargetSize)
    {
        Globals.SetLocalScaleToXOnLargestSide(gameObject, largestSideTargetSize);
    }
    public bool Intersects(DrawnObject target)
    {
        return Renderer.bounds.Intersects(target.Renderer.bounds);
    }
    /// <summary>
    /// Collects every registered object that CanBringHome allows and sorts the list when it has
    /// more than one entry.
    /// </summary>
    public static List<DrawnObject> GetCanBringHomeList()
    {
        List<DrawnObject> sendList = new List<DrawnObject>();

        foreach (List<DrawnObject> definitionsCategory in DrawnObjectLists.Values)
        {
            foreach (DrawnObject o in definitionsCategory)
            {
                if (o.CanBringHome())
                    sendList.Add(o);
            }
        }

        if (sendList.Count > 1)
            sendList.Sort(new Comparer_SortForTakeHomeFromLevel());

        return sendList;
    }
    /// <summary>
    /// Compares squared distances, so no square root is taken; an empty list gives null and ties
    /// keep the first object.
    /// </summary>
    public DrawnObject GetClosest(List<DrawnObject> objs)
    {
        DrawnObject closest = null;
        float dist = float.MaxValue;

        foreach (DrawnObject dObj in objs)
        {
            Vector2 diff = dObj.Position2D - Position2D;
            float dg = diff.SqrMagnitude();
            if (dg < dist)
            {
                dist = dg;
                closest = dObj;
            }
        }

        return closest;
    }
    /// <summary>
    /// Build availability is checked first; the general-use reservation then adds the reserver to
    /// m_users.
    /// </summary>
    public bool TryReserveForBuild(DrawnObject reserver)
    {
        if (!Build_IsAvailable())
            return false;
        if (!TryReserveForGeneralUse(reserver))
        {
            GuiManager.ErrorMessage("Error: Failed to reserve an object for general use after reserving it for build succeeded. Object: " + name + ". Reserver: " + reserver.name);
            return false;
        }
        return true;
    }
    public bool Build_IsAvailable()
    {
        if (Constructible == null)
            return false;
        return AvailableForGeneralUse();
    }
    /// <summary>
    /// Only idle, live objects can be reserved by monsters.
    /// </summary>
    public bool AvailableForGeneralUse()
    {
        if (MatchState != MatchStateID.Idle)
            return false;
        if (gameObject == null)
            GuiManager.ErrorMessage("GameObject is null when it should not be: " + name + " [" + m_guid + "]");
        if (Dead)
            return false;
        return true;
    }

    /// <summary>
    /// Only idle monsters react to a drop target; subclasses implement the reaction in
    /// DroppedOnPotentialActionObject.
    /// </summary>
    public void CheckForDropOnMonsterActionTarget(bool showFeedbackTextIfAvailable)
    {
        if (IsAMonster && MatchState == MatchStateID.Idle)
        {
            DrawnObject dropTarget = GetDropTarget();
            if (dropTarget != null)
                DroppedOnPotentialActionObject(dropTarget, showFeedbackTextIfAvailable);
        }
    }
    protected virtual void DroppedOnPotentialActionObject(DrawnObject potentialTarget, bool showFeedbackTextIfAvailable)
    {

    }
    /// <summary>
    /// Prefers the object under the pointer when it offers actions; otherwise probes a point near
    /// the top of this object, built from its root, resting scale and height offset.
    /// </summary>
    private DrawnObject GetDropTarget()
    {
        DrawnObject dropTarget = null;
        Vector2 mousePosWorldSpace = InputManager.MouseFingerPositionWorldSpace;
        dropTarget = GetDropTargetUnder(mousePosWorldSpace);
        if (dropTarget != null && dropTarget.HasActionsAvailable(AutonomyLevelID.UserDirected))
            return dropTarget;
        Vector2 bottomLeftweenedPosition = new Vector2(X + (m_originalPosition.x * m_restingScale.x), Y + (m_originalPosition.y * m_restingScale.y) + m_originalHeightOffsetToTop);
        dropTarget = GetDropTargetUnder(bottomLeftweenedPosition);
        return dropTarget;
    }
    /// <summary>
    /// Among objects under the point it skips this object and monsters and prefers the smallest Z;
    /// with none, it falls back to the occupant of the grid cell there.
    /// </summary>
    private DrawnObject GetDropTargetUnder(Vector2 underThisPoint)
    {
        List<DrawnObject> potentialDrops = Globals.GetObjectsUnderWorldPoint(underThisPoint.x, underThisPoint.y);
        DrawnObject result = null;
        foreach (DrawnObject pDrop in potentialDrops)
        {
            if (pDrop == this)
                continue;
            if (pDrop.IsAMonster)
                continue;
            if (result == null)
                result = pDrop;
            else if (pDrop.Z < result.Z)
                result = pDrop;
        }
        if (result != null)
            return result;
        Cell c = Singleton<Board>.Instance.GetCell(underThisPoint.x, underThisPoint.y, false, false);
        if (c != null && c.Occupant != null)
            return c.Occupant;
        return null;
    }

    /// <summary>
    /// Timed-out, harvested-away and tapped deaths replace the object with one drop from the death
    /// loot table at its old position; any other reason just destroys it.
    /// </summary>
    private void TriggerDeathLootTableAndKillMe()
    {
        if (m_deathReason == DeathReasonID.LifeTimedOut)
            GoalManager.ObjectDiedFromTimeout(this);
        if (Definition.DeathLootTable != null)
        {
            if (m_deathReason == DeathReasonID.HarvestedAway || m_deathReason == DeathReasonID.LifeTimedOut || m_deathReason == DeathReasonID.Tapped)
            {
                GameObject prefabToCreate = Definition.DeathLootTable.DropPrefab();
                Vector2 creationPoint = Position2D;
                DestroyDrawnObject();
                DrawnObject newObj = CreateAtPointAndSwoopToFreeCell(prefabToCreate, creationPoint);
                Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ObjectGrowsOrMiscAppears, creationPoint);
                return;
            }
        }
        DestroyDrawnObject();
    }
    /// <summary>
    /// Shrinks to carry size, copies the carrier's sorting layer, places itself on the carrier's
    /// top edge and parents its root under the carrier's animation target so it moves with it.
    /// </summary>
    public void YouAreBeingCarried(DrawnObject carrier)
    {
        MatchState = MatchStateID.BeingCarried;
        SetLocalScaleToXOnLargestSide(k_CarryObjectSize);
        Renderer.sortingLayerID = carrier.Renderer.sortingLayerID;
        float yAdded = LocalPositionAnimTarget.transform.localPosition.y * k_CarryObjectSize;
        SetRootPosition(carrier.X, carrier.Renderer.bounds.max.y - yAdded);
        Root.transform.parent = carrier.LocalPositionAnimTarget.transform;
        ObjectAnim.PlayNewObjectAppear(this, false);
    }
    /// <summary>
    /// Unparents, lands in the target cell (grid) or swoops there (off-grid), then restores Idle,
    /// the sorting layer and the tap arrow.
    /// </summary>
    public void BeDroppedFromCarry(MetaCell targetMetaCell)
    {
        Root.transform.parent = null;
        if (Definition.RequiresCellPlacement)
        {
            OccupyMetaCell(targetMetaCell);
            ObjectAnim.PlayDropFromCarry(this, targetMetaCell.Center);
        }
        else
        {
            ObjectAnim.PlayDropFromCarry_ScaleUpOnly(this);
            SwoopOffGridTo(targetMetaCell.X, targetMetaCell.Y, false, false);
        }
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_DropFromCarryHitGround, BundlePlayTypeID.Random, targetMetaCell.Center);
        MatchState = MatchStateID.Idle;
        Renderer.sortingLayerID = m_originalSortingLayerID;
        TryAddTapArrow();
        TryPlayUniqueAppearSound();
    }
    public void YouAreGoingToBeDroppedIntoLootOrbFromCarry()
    {
        Root.transform.parent = null;
        MatchState = MatchStateID.Idle;
    }
    /// <summary>
    /// Duplicate reservations by the same reserver are rejected only in slow debug mode.
    /// </summary>
    private bool TryReserveForGeneralUse(DrawnObject reserver)
    {
        if (!AvailableForGeneralUse())
            return false;
        if (DEBUG.CheckErrors_ThisIsASlowOperation)
            if (m_users != null && m_users.Contains(reserver))
            {
                GuiManager.ErrorMessage("Adding a user from an object that is already reserving it. Object: " + name + ". User: " + reserver.name);
                return false;
            }
        if (m_users == null)
            m_users = new List<DrawnObject>();
        m_users.Add(reserver);
        return true;
    }
    public void ReleaseFromUse(DrawnObject user)
    {
        if (DEBUG.CheckErrors_ThisIsASlowOperation)
            if (m_users == null || !m_users.Contains(user))
                GuiManager.ErrorMessage("Trying to remove a user from an object that isn't using it. Object: " + name + ". User: " + user.name);
        m_users.Remove(user);
    }
    /// <summary>
    /// Checks in order: free for use, harvest loot, dead land for non-user harvests that need it,
    /// the autonomous home/event ban, harvester slots, timeout, and remaining charges; autonomous
    /// harvesters also need more charges than there are current harvesters.
    /// </summary>
    public bool Harvest_IsAvailable(AutonomyLevelID autonomyLevel)
    {
        if (!AvailableForGeneralUse())
            return false;
        if (Definition.HarvestLoot == null)
            return false;
        if (autonomyLevel != AutonomyLevelID.UserDirected && Definition.HarvestRequiresDeadLand && Singleton<Board>.Instance.DeadCells.Count == 0)
            return false;
        if (autonomyLevel == AutonomyLevelID.Autonomous)
            if (Definition.PreventHomeAutonomyHarvest)
                if (Game.InAHomeArea || Game.InAnEventArea )
                    return false;
        if (!HarvestSlotsAvailable(autonomyLevel))
            return false;
        if (m_harvestTimeoutTimer != null && !m_harvestTimeoutTimer.Done)
            return false;
        if (Definition.HarvestIsExhaustible)
        {
            if (m_harvesters.Count == 0)
            {
                if (m_harvestChargesLeft <= 0)
                    return false;
            }
            if (autonomyLevel == AutonomyLevelID.Autonomous)
                if (m_harvestChargesLeft <= m_harvesters.Count)
                    return false;
        }
        return true;
    }
    /// <summary>
    /// A full list still admits a user-directed harvester when at least one current harvester is
    /// autonomous and could be bumped.
    /// </summary>
    public bool HarvestSlotsAvailable(AutonomyLevelID autonomyLevel)
    {
        if (m_harvesters.Count < Definition.MaxConcurrentHarvesters)
            return true;

        if (autonomyLevel == AutonomyLevelID.UserDirected)
        {
            for (int i = 0; i < m_harvesters.Count; i++)
                if (m_harvesters[i].AutonomyLevel == AutonomyLevelID.Autonomous)
                    return true;
        }
        return false;
    }
    /// <summary>
    /// Undoes the harvester entry when the general reservation fails, so the two lists stay in
    /// step.
    /// </summary>
    public bool TryReserveForHarvest(Monster reserver, AutonomyLevelID autonomyLevel)
    {
        if (!Harvest_IsAvailable(autonomyLevel))
            return false;
        AddReserverToHarvestList(reserver, autonomyLevel);
        if (!TryReserveForGeneralUse(reserver))
        {
            GuiManager.ErrorMessage("Error: Failed to reserve an object for general use after reserving it for harvest succeeded. Object: " + name + ". Reserver: " + reserver.name);
            m_harvesters.Remove(reserver);
            return false;
        }
        return true;
    }
    /// <summary>
    /// When full, a user-directed reserver joins after the first autonomous harvester that agrees
    /// to go idle; if none does, or the reserver is autonomous, only an error is logged.
    /// </summary>
    private void AddReserverToHarvestList(Monster reserver, AutonomyLevelID autonomyLevel)
    {
        if (m_harvesters.Count < Definition.MaxConcurrentHarvesters)
        {
            m_harvesters.Add(reserver);
            return;
        }

        if (autonomyLevel == AutonomyLevelID.UserDirected)
        {
            foreach (Monster harvester in m_harvesters)
            {
                if (harvester.AutonomyLevel == AutonomyLevelID.Autonomous)
                {
                    if (harvester.SetToIdleIfInterruptible(false))
                    {
                        m_harvesters.Add(reserver);
                        return;
                    }
                    else
                        continue;
                }
            }
            GuiManager.ErrorMessage("Trying to add harvester to reservation list m_harvesters, but it's full of all user-directed monsters.");
            return;
        }
        GuiManager.ErrorMessage("Trying to add harvester to reservation list m_harvesters, but it's full and this monster is autonomous so can't kick any others out : " + reserver + " for object " + this);
    }
    public void ReleaseFromHarvestReservation(Monster harvester)
    {
        m_harvesters.Remove(harvester);
        ReleaseFromUse(harvester);
    }
    /// <summary>
    /// Drops one loot roll, restarts the timeout and, for exhaustible harvests, uses a charge,
    /// shrinks, and starts dying at zero charges.
    /// </summary>
    public DrawnObject Harvest()
    {
        GoalManager.ObjectHarvestedFrom(this);
        DrawnObject loot = Definition.HarvestLoot.Drop();
        if (Definition.HarvestTimeoutSeconds > 0)
        {
            if (m_harvestTimeoutTimer == null)
                m_harvestTimeoutTimer = new Timer(Definition.HarvestTimeoutSeconds);
            else
                m_harvestTimeoutTimer.Reset();
        }
        if (Definition.HarvestIsExhaustible)
        {
            m_harvestChargesLeft--;
            RefreshShrinkScaleFromTapOrHarvest();
            if (m_harvestChargesLeft <= 0)
                HarvestExhausted();
        }
        return loot;
    }
    /// <summary>
    /// The counter alternates 1, 0, 1, ...; effects run on odd calls, so every second rotation
    /// callback triggers harvest effects on the monster's target.
    /// </summary>
    private int m_tweenRotateThrottle = 0;
    public void TweenRotateByOnCompleteCallback(string animationName)
    {
        if (gameObject == null)
            return;
        m_tweenRotateThrottle++;
        m_tweenRotateThrottle %= 2;
        if (m_tweenRotateThrottle == 0)
            return;
        if (animationName == "Harvest_MonsterAnim")
            AsMonster.ActionTarget.ActivateHarvestVFX();
    }
    /// <summary>
    /// Runs on even calls (first call skipped), the opposite phase to the rotation throttle above.
    /// </summary>
    public int m_tweenBuildVFXThrottle = 0;
    public void TweenBuildOnUpdateCallback(string animationName)
    {
        if (gameObject == null)
            return;
        m_tweenBuildVFXThrottle++;
        m_tweenBuildVFXThrottle %= 2;
        if (m_tweenBuildVFXThrottle == 1)
            return;
        if (animationName == "Build_MonsterAnim")
        {
            AsMonster.ActionTarget.ActivateBuildVFX();
            Flasher.NudgeHue(AsMonster.ActionTarget, true);
        }
    }
    public void ActivateHarvestVFX()
    {
        Globals.CreateFromPrefabAt("ParticleRoot_HarvestActivity", new Vector3(X, Y, Z - 0.5f));
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_HarvestSwoop, BundlePlayTypeID.Random, Root);
    }
    public void ActivateBuildVFX()
    {
        Globals.CreateFromPrefabAt("ParticleRoot_BuildActivity", new Vector3(X, Y, Z - 0.5f));
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_BuildSwoop, BundlePlayTypeID.Random, Root);
    }
    private void HarvestExhausted()
    {
        TrySetToSetToDying(DeathReasonID.HarvestedAway);
    }
    /// <summary>
    /// Flashes white and applies negative HP; returns true when the hit destroyed the object.
    /// </summary>
    public bool DoDamage(float delta)
    {
        Flasher.FlashWhite(Root);
        return UpdateHP(-delta);
    }
    /// <summary>
    /// Changes smaller than 0.001 are ignored, and HP at or below 0.01 counts as zero and destroys
    /// the object; other hits restart the meter's hide timer.
    /// </summary>
    public bool UpdateHP(float delta)
    {
        if (Killed)
            return false;
        if (Mathf.Abs(delta) < 0.001f)
            return false;
        HP += delta;
        TryShowHealthMeter();
        if (HP <= k_SwoopDistanceTolerance)
        {
            HP = 0f;
            DieFromNoHP();
            return true;
        }
        if (m_meterTimeout != null)
            m_meterTimeout.Reset();
        return false;
    }
    /// <summary>
    /// Break-into and defeat loot drop before dying starts; when dying is refused in the current
    /// state, the object is destroyed at once instead.
    /// </summary>
    protected virtual void DieFromNoHP()
    {
        Killed = true;
        GoalManager.DestroyedByNoHP(this);
        if (Definition.BreaksInto != null)
        {
            int createCount = Definition.BreakIntoCountRange.Random();
            for (int i = 0; i < createCount; i++)
                CreateAtPointAndSwoopToFreeCell(Definition.BreaksInto.DropPrefab(), Position2D);
        }
        if (Definition.OnDefeated_Loot1 != null)
            Definition.OnDefeated_Loot1.TryDropWithinRadius(this, -1, true);
        if (Definition.OnDefeated_Loot2 != null)
        {
            int createCount = Definition.OnDefeated_Loot2CountRange.Random();
            for (int i = 0; i < createCount; i++)
                Definition.OnDefeated_Loot2.TryDropWithinRadius(this, -1, true);
        }
        if (Definition.DieVFXPrefabName != string.Empty)
            Globals.CreateFromPrefabAt(Definition.DieVFXPrefabName, DrawnObjectPosition);
        if (!TrySetToSetToDying(DeathReasonID.NoHPLeft))
            DestroyDrawnObject(DeathReasonID.NoHPLeft);
        if (Definition.SFX_Bundle_Destroyed != null)
            Singleton<AudioManager>.Instance.PlayAt(Definition.SFX_Bundle_Destroyed, BundlePlayTypeID.Random, transform.position);
        else if (Definition.SFX_Destroyed != null)
            Singleton<AudioManager>.Instance.PlayAt(Definition.SFX_Destroyed, transform.position);
    }
    /// <summary>
    /// Width = 100 + (prefab width - 100) * StartingHP / largest StartingHP: a 300-wide bar, 50 HP
    /// and a 200 HP maximum give 150.
    /// </summary>
    private void TryShowHealthMeter()
    {
        if (m_meter != null)
            return;
        if (m_meterTimeout == null)
            m_meterTimeout = new Timer(k_secondsToTimeoutHPMeter);
        else
            m_meterTimeout.Set(k_secondsToTimeoutHPMeter);

        AttachProgressBar("NGUI_InWorld_ProgressMeter_HP_Normal", Callback_UpdateHealthMeter, true);
        if (m_meter != null)
        {
            UIWidget w = m_meter.m_progressBar.GetComponent<UIWidget>();
            int colWdith = w.width;
            int dynRange = colWdith - k_minDynamicMeterWidth;
            if (dynRange < 0)
                dynRange = 0;
            int addedWidth = (int)(dynRange * ((float)Definition.StartingHP / MatchObjectDefinition.s_maxStartingHPFound));
            w.width = addedWidth + k_minDynamicMeterWidth;
        }
    }
    /// <summary>
    /// HP below 1 but above 0.001 shows as 1 so a living object never reads 0; the hide timer
    /// advances inside this callback and detaches the bar when done.
    /// </summary>
    private void Callback_UpdateHealthMeter(UIProgressBar uiProgressBar, UILabel optionalLabel)
    {
        uiProgressBar.value = HP / Definition.StartingHP;
        if (optionalLabel != null)
        {
            int showAsInt = (int)HP;
            if (showAsInt <= 0 && HP > 0.001)
                showAsInt = 1;
            optionalLabel.text = I2.Loc.ScriptLocalization.Script.LifeLabel + " " + showAsInt + "/" + Definition.StartingHP;
        }
        m_meterTimeout.Update(Time.deltaTime);
        if (m_meterTimeout.Done)
            DetachProgressBar();
    }
    /// <summary>
    /// Axis-aligned box test: both the x and y gaps must be below the definition's range.
    /// </summary>
    protected bool InRangeToAttack(DrawnObject target)
    {
        float x = Mathf.Abs(target.X - X);
        float y = Mathf.Abs(target.Y - Y);
        if (x < Definition.AttackInitiationRange && y < Definition.AttackInitiationRange)
            return true;
        return false;
    }
    public bool EnemeyCanTargetForUse()
    {
        if (!AvailableForGeneralUse())
            return false;
        return true;
    }
    /// <summary>
    /// Only objects free for general use can be claimed, and the claim blocks merges and selection
    /// until UnclaimByEnemy.
    /// </summary>
    public bool TryClaimForEnemyAction()
    {
        if (!EnemeyCanTargetForUse())
            return false;
        MatchState = MatchStateID.ReservedByEnemy;
        return true;
    }
    public void UnclaimByEnemy()
    {
        MatchState = MatchStateID.Idle;
    }
    /// <summary>
    /// Ignored in states where the object cannot die, since arrival ends in an instant death.
    /// </summary>
    public void TryFlyToUIAtScreenLocation(GameObject uiTarget, Game.Delegate_VoidNoParams hitUICallback)
    {
        if (!CanDieFromTimeoutRightNow())
            return;
        m_hitUICallback = hitUICallback;
        m_uiTarget = uiTarget;
        MatchState = MatchStateID.FlyingToUI;
    }
    /// <summary>
    /// Each frame moves 1.5 * screen factor * deltaTime toward the UI element's world position;
    /// when that step would overshoot, the callback fires and the object dies at once.
    /// </summary>
    private void Update_FlyingToUI()
    {
        Vector3 targetInWorld = GuiManager.GetWorldPositionOfGUI(m_uiTarget);
        Vector2 target = new Vector2(targetInWorld.x, targetInWorld.y);

        Vector2 disp = target - DrawnObjectPosition2D;
        float ratio = CameraManager.Instance.ScreenWidthHeightFactorInWorldCoords;
        float origMag = disp.magnitude;

        disp.Normalize();
        disp = disp * (k_FlyToUISpeed_ScreenCoveredPerSecond * ratio) * Time.deltaTime;
        float mag = disp.magnitude;

        if (mag > origMag)
        {
            if (m_hitUICallback != null)
            {
                m_hitUICallback();
            }
            TrySetToSetToDying(DeathReasonID.ReachedTarget, true);
        }
        else
        {
            Vector2 newPos = Position2D + disp;
            float finalDistToUITarget = Vector2.Distance(newPos, target);
            SetRootPosition(newPos.x, newPos.y);
        }
    }
    public bool HasLabel
    {
        get
        {
            return ObjectLabel != null;
        }
    }
    /// <summary>
    /// An empty string removes the label; otherwise it is created or updated.
    /// </summary>
    public void SetLabel(string newLabel)
    {
        if (newLabel == string.Empty)
        {
            if (ObjectLabel != null)
            {
                ObjectLabel.Destroy();
                ObjectLabel = null;
            }
            return;
        }
        if (ObjectLabel == null)
            ObjectLabel = Component_ObjectLabel.Create(this, newLabel);
        else
            ObjectLabel.SetLabel(newLabel);
    }
    public void ClearLabel()
    {
        SetLabel(string.Empty);
    }
    /// <summary>
    /// Returns the existing meter (with an error) rather than stacking two; new meters sit
    /// m_originalHeightOffsetToTop plus the offset above the root or the override object.
    /// </summary>
    public Component_ProgressMeter AttachProgressBar(string barPrefabName, Component_ProgressMeter.Delegate_UpdateProgress progressDelegate, bool searchForLabelToUpdate = false, float verticalOffset = 0f, GameObject overrideRelativePosition = null)
    {
        m_meter = GetComponent<Component_ProgressMeter>();
        if (m_meter != null)
        {
            GuiManager.ErrorMessage("Trying to attach a new progress meter in DrawnObject " + name + " but there already is one!");
            return m_meter;
        }
        m_meter = gameObject.AddComponent<Component_ProgressMeter>();
        GameObject meterPositionRelativeTarget = overrideRelativePosition == null ? m_root : overrideRelativePosition;
        m_meter.Init(meterPositionRelativeTarget, barPrefabName, m_originalHeightOffsetToTop + verticalOffset, progressDelegate, searchForLabelToUpdate);

        return m_meter;
    }
    public void DetachProgressBar()
    {
        Component_ProgressMeter meter = GetComponent<Component_ProgressMeter>();
        if (meter == null)
            return;
        meter.DetachProgressBar();
    }
    public static DrawnObject Create(string prefabName)
    {
        return Create(PrefabDB.GetPrefab(prefabName), null, -0.5f);
    }
    /// <summary>
    /// Level-egg prefabs are swapped for a concrete egg definition, and in home, event or challenge
    /// areas for a proxy chest chosen by dragon power and chance. Objects barred from events become
    /// a proxy drop. The final prefab is instantiated and given its definition.
    /// </summary>
    public static DrawnObject Create(GameObject prefab, GameObject particlesToAddPrefab = null, float particleZPush = -0.5f)
    {
        MatchObjectDefinition objectVariant = null;
        if (prefab.name == Globals.k_LEVEL_EGG)
        {
            if (Singleton<Board>.Instance.LevelEggPrefabNames.Count > 0)
                objectVariant = MatchObjectDefinition.Definitions[Globals.RandomElement(Singleton<Board>.Instance.LevelEggPrefabNames)];
            else
                objectVariant = CurrentLevel.Data.GetRandomEggRewardDef();
            if (objectVariant == null)
                objectVariant = MatchObjectDefinition.Definitions[Globals.k_DEFAULT_EGG];
            if (Game.InAHomeArea || Game.InAnEventArea || Game.InAChallengeArea)
            {
                if (objectVariant.LEVEL_EGG_HomeProxy != string.Empty)
                {
                    if (Monster.TotalDragonPower < objectVariant.LEVEL_EGG_Proxy_MinDragonPower || Game.InAnEventArea || Game.InAChallengeArea)
                    {
                        GameObject lpPrefab = LootTable.LootTables["Loot_HomeEggProxyBelowMinDP"].DropPrefab();
                        objectVariant = MatchObjectDefinition.Definitions[lpPrefab.name];
                    }
                    else
                    {
                        int homeTestMinDP = (int)(Globals.k_minDragonPowerMultiplierToDropT2ProxyChest * objectVariant.LEVEL_EGG_Proxy_MinDragonPower);
                        if (objectVariant.LEVEL_EGG_HomeProxy_Tier2 != string.Empty && Monster.TotalDragonPower >= homeTestMinDP && Globals.Chance(Globals.k_chanceOfTier2HomeEggProxyChest))
                            objectVariant = MatchObjectDefinition.Definitions[objectVariant.LEVEL_EGG_HomeProxy_Tier2];
                        else
                            objectVariant = MatchObjectDefinition.Definitions[objectVariant.LEVEL_EGG_HomeProxy];
                    }
                }
            }
            prefab = objectVariant.Prefab;
        }
        else if (MatchObjectDefinition.Definitions.ContainsKey(prefab.name))
        {
            objectVariant = MatchObjectDefinition.Definitions[prefab.name];
            if (Game.InAnEventArea && objectVariant.HasCategory(CategoryID.NotInEvents))
            {
                GameObject lpPrefab = LootTable.LootTables["Loot_HomeEggProxyBelowMinDP"].DropPrefab();
                objectVariant = MatchObjectDefinition.Definitions[lpPrefab.name];
                prefab = objectVariant.Prefab;
            }
        }

        GameObject root = Globals.CreateFromPrefab(prefab);
        DrawnObject producedObject = root.GetComponentInChildren<DrawnObject>();
        producedObject.SetDefinition(prefab);
        if (particlesToAddPrefab != null)
        {
            GameObject particles = Globals.CreateFromPrefabAt(particlesToAddPrefab, new Vector3(producedObject.transform.position.x, producedObject.transform.position.y, producedObject.GetProperZDepth() + particleZPush));
            particles.transform.parent = producedObject.Root.transform;
        }
        return producedObject;
    }
    /// <summary>
    /// Builds a real instance only to read its save data, then destroys it immediately, so it never
    /// lingers in the registries.
    /// </summary>
    public static SaveData_DrawnObject Create_SaveData(MatchObjectDefinition defToCreateFrom)
    {
        DrawnObject obj = Create(defToCreateFrom.Prefab);
        obj.MainInitialization();
        SaveLoad.ProcessRewardObjectForSave(obj);
        SaveData_DrawnObject ret = obj.GetSaveDataObject();
        obj.DestroyDrawnObject_Immediate();
        return ret;
    }
    public static DrawnObject CreateIcon_ForNGUI(GameObject prefab, Component_NGUI_DrawnObjectIcon NGUI_Container, bool anchorToBottomOfBounds = false)
    {
        return CreateIcon_ForNGUI(prefab, NGUI_Container, anchorToBottomOfBounds, false);
    }
    /// <summary>
    /// An existing icon of the same prefab is returned as is; a different one is destroyed first.
    /// New icons are made invisible, moved onto the container's layer under an anchor root and
    /// handed to the container.
    /// </summary>
    public static DrawnObject CreateIcon_ForNGUI(GameObject prefab, Component_NGUI_DrawnObjectIcon NGUI_Container, bool anchorToBottomOfBounds, bool removeParticleSystems, RenderQueueModifierID renderQueueModifier = RenderQueueModifierID.FRONT)
    {
        DrawnObject[] pass;
        pass = NGUI_Container.GetComponentsInChildren<DrawnObject>(true);
        DrawnObject res = null;
        if (pass != null && pass.Length > 0)
        {
            res = pass[0];
            if (pass.Length > 1)
                GuiManager.ErrorMessage("There are multiple Drawn Objects under an NGUI_DrawnObjectIcon! Including this first one: " + res.ToString());
        }
        if (res != null)
        {
            if (res.Definition.Prefab == prefab)
                return res;
            res.DestroyDrawnObject_UI_Icon();
        }
        DrawnObject produceIcon = Create(prefab);
        produceIcon.InitAsIcon();

        if (removeParticleSystems)
            Globals.RemoveAllParticleSystemsFrom(produceIcon.Root);

        Globals.SetLayerOnAll(produceIcon.Root, NGUI_Container.gameObject.layer);
        Globals.SetSortingLayerOnAll(produceIcon.Root, "Default", true);

        GameObject superRootForAnchorPoint = Globals.CreateNewRoot();
        superRootForAnchorPoint.name = "SuperRootForAnchor";
        produceIcon.Icon_SuperRootForAnchor = superRootForAnchorPoint;
        Globals.SetVisibility(produceIcon.Root, VisibilityID.Invisible);
        produceIcon.Root.transform.parent = superRootForAnchorPoint.transform;
        superRootForAnchorPoint.transform.parent = NGUI_Container.transform;
        produceIcon.SetRootPosition(0f, 0f, 0f);
        produceIcon.Root.transform.localScale = Vector3.one;
        NGUI_Container.AttachDrawnObject(produceIcon, anchorToBottomOfBounds, renderQueueModifier);
        Component_BaseAnimTween tween = produceIcon.GetComponent<Component_BaseAnimTween>();
        if (tween != null)
        {
            produceIcon.gameObject.AddComponent<Component_LocalPositionFixer>();
            tween.m_pullOverallMovementScaleFactorFromRoot = true;
        }
        return produceIcon;
    }
    public static DrawnObject CreateIcon_ForInWorld(GameObject prefab)
    {
        DrawnObject produceIcon = Create(prefab);
        produceIcon.InitAsIcon();
        return produceIcon;
    }
    /// <summary>
    /// Like CreateAtPointAndSwoopToFreeCell but always a plain object carrying the given custom
    /// loot, never a loot orb.
    /// </summary>
    public static DrawnObject CreateAndSwoopAndSetCustomLootBundle(GameObject prefab, Vector2 creationPoint, GameObject loot, GameObject particlesPrefab = null, bool shakeCameraVerticalImpact = false, float particleZPush = -0.5f)
    {
        DrawnObject newObj = Create(prefab);
        newObj.CustomLootBundle.AddLoot(loot);
        newObj.SetRootPosition(creationPoint.x, creationPoint.y);
        ObjectAnim.PlayNewObjectAppear(newObj);
        CreateMatchParticlesFor(newObj);
        Globals.SwoopDropToFreeMetaCell(newObj);

        if (particlesPrefab != null)
        {
            GameObject particles = Globals.CreateFromPrefabAt(particlesPrefab, new Vector3(newObj.transform.position.x, newObj.transform.position.y, newObj.GetProperZDepth() + particleZPush));
            particles.transform.parent = newObj.Root.transform;
        }
        if (shakeCameraVerticalImpact)
            Tween.ShakeCamera_VerticalImpact();
        return newObj;
    }
    private void SetDefinition(GameObject prefab)
    {
        if (!MatchObjectDefinition.Definitions.ContainsKey(prefab.name))
            GuiManager.ErrorMessage("Trying to create a DrawnObject from a prefab name that does not link to any MatchObjectDefinition: " + prefab.name);
        Definition = MatchObjectDefinition.Definitions[prefab.name];
    }
    public static DrawnObject CreateAtPointAndSwoopToFreeCell(GameObject prefab, Vector2 creationPoint)
    {
        return CreateAtPointAndSwoopToFreeCell(prefab, creationPoint, null, null, false);
    }
    public static DrawnObject CreateAtPointAndSwoopToFreeCell(string prefabName, Vector2 creationPoint)
    {
        return CreateAtPointAndSwoopToFreeCell(PrefabDB.GetPrefab(prefabName), creationPoint, null, null, false);
    }
    /// <summary>
    /// On a board too full for the prefab, the item goes into the supplied orb (returning the orb's
    /// own DrawnObject) or into a new orb; otherwise a normal object is made. Either way it appears
    /// at the point and swoops to a free cell.
    /// </summary>
    public static DrawnObject CreateAtPointAndSwoopToFreeCell(GameObject prefab, Vector2 creationPoint, LootOrb lootOrb, GameObject particlesPrefab = null, bool shakeCameraVerticalImpact = false, float particleZPush = -0.5f)
    {
        if (prefab == null)
        {
            GuiManager.ErrorMessage("Trying to create a null prefab, most likely from requesting a prefab for an malformed ID.");
            return null;
        }
        DrawnObject newObj;
        bool placeInOrb = Singleton<Board>.Instance.BoardTooFullFor(prefab);
        if (placeInOrb)
        {
            if (lootOrb)
            {
                lootOrb.AddTreasure(prefab);
                return lootOrb.GetComponent<DrawnObject>();
            }
            newObj = LootOrb.Create(prefab);
        }
        else
            newObj = Create(prefab);
        newObj.SetRootPosition(creationPoint.x, creationPoint.y);
        ObjectAnim.PlayNewObjectAppear(newObj);
        CreateMatchParticlesFor(newObj);
        Globals.SwoopDropToFreeMetaCell(newObj);

        if (particlesPrefab != null)
        {
            GameObject particles = Globals.CreateFromPrefabAt(particlesPrefab, new Vector3(newObj.transform.position.x, newObj.transform.position.y, newObj.GetProperZDepth() + particleZPush));
            particles.transform.parent = newObj.Root.transform;
        }
        if (shakeCameraVerticalImpact)
        {
            Tween.ShakeCamera_VerticalImpact();
        }
        return newObj;
    }
    /// <summary>
    /// Searches for free room near the screen centre (or the given point); grid items that do not
    /// fit become a loot orb, or null when orbs are not allowed. Off-grid items go to a random
    /// living cell.
    /// </summary>
    public static DrawnObject CreateInFreeCell(GameObject prefab, GameObject particlesPrefab, bool shakeCameraVerticalImpact, bool allowLootOrb = true, bool specifySearchCenter = false, Vector3 searchCenterOverride = default(Vector3), float particleZPush = -0.5f)
    {
        DrawnObject newObj;
        MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefab.name];
        Vector2 searchCenter = CameraManager.Instance.ScreenCenterWorldCoords;
        if (specifySearchCenter)
            searchCenter = new Vector2(searchCenterOverride.x, searchCenterOverride.y);
        MetaCell searchForSpot_Default = Singleton<Board>.Instance.GetMetaCell_CenteredOn(searchCenter.x, searchCenter.y, def.WidthInTiles, def.HeightInTiles, false);
        MetaCell searchForSpot_optionalUntilGemRewardAnalyticsConcluded = Singleton<Board>.Instance.GetEmptyMetaCellNear(searchForSpot_Default, true, -1, def.WidthInTiles, def.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, true);
        if ((def.RequiresCellPlacement && searchForSpot_optionalUntilGemRewardAnalyticsConcluded == null) || (def.RequiresCellPlacement && Singleton<Board>.Instance.BoardTooFullFor(prefab)))
        {
            if (!allowLootOrb)
                return null;
            newObj = LootOrb.Create(prefab);
            newObj.SetRootPosition(searchCenter.x, searchCenter.y);
            ObjectAnim.PlayNewObjectAppear(newObj);
            Globals.SwoopDropToFreeMetaCell(newObj);
            return newObj;
        }
        newObj = Create(prefab);
        if (newObj.Definition.RequiresCellPlacement)
        {
            newObj.OccupyMetaCell(searchForSpot_optionalUntilGemRewardAnalyticsConcluded);
            newObj.SetRootPosition(searchForSpot_optionalUntilGemRewardAnalyticsConcluded.Center);
        }
        else
        {
            Cell anything = Singleton<Board>.Instance.GetRandomLivingCell(true);
            newObj.SetRootPosition(anything.X, anything.Y);
        }
        ObjectAnim.PlayNewObjectAppear(newObj);
        if (particlesPrefab != null)
        {
            GameObject particles = Globals.CreateFromPrefabAt(particlesPrefab, new Vector3(newObj.transform.position.x, newObj.transform.position.y, newObj.GetProperZDepth() + particleZPush));
            particles.transform.parent = newObj.Root.transform;
        }
        if (shakeCameraVerticalImpact)
        {
            Tween.ShakeCamera_VerticalImpact();
        }
        if (newObj != null)
        {
            if(BrataRen.MergeDragons.GGUtils.IsGemLockedChest(newObj))
            {
                BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent(
                    "get",
                    Game.Instance.CurrentLevel.ID,
                    newObj.Definition,
                    (long)newObj.GUID
                );
            }
        }
        return newObj;
    }
    private void CleanUpProjectiles()
    {
        if (m_projectileLauncher != null)
            m_projectileLauncher.StopShooting();
    }
    /// <summary>
    /// The last object in a protected category cannot be sold; otherwise a sell or trash dialog is
    /// shown when the definition asks for confirmation.
    /// </summary>
    public void TrySell(bool disableConfirm = false, bool ignoreSellable = false)
    {
        if (!IsInASellableState(ignoreSellable))
            return;
        if (Definition.PreventSellIfLastInThisCategory != CategoryID.NONE)
        {
            if (CategoryObjects.ContainsKey(Definition.PreventSellIfLastInThisCategory))
            {
                List<DrawnObject> list = CategoryObjects[Definition.PreventSellIfLastInThisCategory];
                if (list != null)
                {
                    if (list.Count == 1)
                    {
                        Session.ErrorBalloonText.ShowTextAtLocation(I2.Loc.ScriptLocalization.Script.CannotSell, X, Y);
                        GuiManager.ShowModal_1Button(string.Format(I2.Loc.ScriptLocalization.Script.DialogCannotSellLast_Title, Definition.EnglishName), string.Format(I2.Loc.ScriptLocalization.Script.DialogCannotSellLast_Body, Definition.EnglishName));
                        return;
                    }
                }
            }
        }
        if (Definition.ConfirmSell && !disableConfirm)
        {
			string title, body, buttonText;
			if (Definition.SellValue > 0)
			{
                buttonText = I2.Loc.ScriptLocalization.Script.Button_Sell;
                title = I2.Loc.ScriptLocalization.Script.Dialog_SellConfirm_Title;
				title = title.Replace("{0}", Definition.Name);
                body = I2.Loc.ScriptLocalization.Script.Dialog_SellConfirm_Body;
				body = body.Replace("{0}", Definition.Name);
				body = body.Replace("{AMOUNT}", SellValue.ToString());
			}
			else
			{
                buttonText = I2.Loc.ScriptLocalization.Script.Button_Trash;
                title = I2.Loc.ScriptLocalization.Script.Dialog_TrashConfirm_Title;
				title = title.Replace("{0}", Definition.Name);
                body = I2.Loc.ScriptLocalization.Script.Dialog_TrashConfirm_Body;
				body = body.Replace("{0}", Definition.Name);
			}
            GuiManager.ShowModal_2Button(title, body, buttonText, I2.Loc.ScriptLocalization.Script.Button_Cancel, Event_TrySellConfirmed, null, null, true, true, Definition.PrefabName, false);
        }
        else
            Event_TrySellConfirmed();
    }
    /// <summary>
    /// Coins are credited only after dying is accepted, so objects in a protected state cannot be
    /// sold; SellValue still reads correctly while dying.
    /// </summary>
    private void Event_TrySellConfirmed()
    {
        if (TrySetToSetToDying(DeathReasonID.Sold))
        {
            int coinSaleAmount = SellValue;
            if (coinSaleAmount > 0)
            {
				Currencies.Credit(CurrencyID.Emblems, coinSaleAmount, BrataRen.MergeDragons.EnumEconEarnType.SELL, this);
                if (HasCategory(CategoryID.EggChests) || HasCategory(CategoryID.NestVaults))
				{
					BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent(
						"sell",
						Game.Instance.CurrentLevel.ID,
						Definition,
						(long)GUID
					);
				}
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_SellKaching);
            }
            else
            {
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ItemTrashed);
				BrataRen.MergeDragons.GGAnalyticsHelper.SendDestroyItemEvent(
					Game.Instance.CurrentLevel.ID,
					Definition,
					(long)GUID
				);
				if (HasCategory(CategoryID.EggChests) || HasCategory(CategoryID.NestVaults))
				{
					BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent(
						"destroy",
						Game.Instance.CurrentLevel.ID,
						Definition,
						(long)GUID
					);
				}
            }
            Menu_DragonBook.TryUpdateDragonBookPIP(this);
            Globals.CreateFromPrefabAt("ParticleRoot_SellOrTrash", DrawnObjectPosition);
        }
    }
    /// <summary>
    /// The replacement may not be larger in either dimension. It is created first, then this object
    /// is destroyed, which frees the cell before the replacement occupies it; a different footprint
    /// recentres on the old position.
    /// </summary>
    public DrawnObject DestroyAndReplaceWith(MatchObjectDefinition definitionOfObjectToCreate, bool wasConstructed = false)
    {
        if (definitionOfObjectToCreate.WidthInTiles > Definition.WidthInTiles || definitionOfObjectToCreate.HeightInTiles > Definition.HeightInTiles)
        {
            GuiManager.ErrorMessage("A drawn object (" + Definition.EnglishName + ") is trying to replace is trying to replace itself with one that has a larger grid footprint in at least one dimension (" + definitionOfObjectToCreate.EnglishName + ")");
            DestroyDrawnObject();
            return null;
        }
        MetaCell replaceLocation = null;
        Vector2 posIfNotOnGrid = Position2D;
        DrawnObject result = Create(definitionOfObjectToCreate.Prefab);
        result.m_justBuilt = wasConstructed;

        if (result.Definition.RequiresCellPlacement)
        {
            replaceLocation = m_targetMetaCell == null ? m_metaCell : m_targetMetaCell;
            if (!result.HasSameMetaCellSizeAs(this))
            {
                Vector2 posForReassignment = replaceLocation != null ? replaceLocation.Center : posIfNotOnGrid;
                replaceLocation = Singleton<Board>.Instance.GetMetaCell_CenteredOn(posForReassignment.x, posForReassignment.y, result, true);
            }
        }
        DestroyDrawnObject(DeathReasonID.Replaced);
        if (replaceLocation != null)
        {
            result.SetRootPosition(replaceLocation.X, replaceLocation.Y);
            result.OccupyMetaCell(replaceLocation);
        }
        else
            result.SetRootPosition(posIfNotOnGrid.x, posIfNotOnGrid.y);
        ObjectAnim.PlayNewObjectAppear(result);
        CreateMatchParticlesFor(result);
        result.PlayMatchCreatedSound();
        return result;
    }
    public bool HasSameMetaCellSizeAs(DrawnObject obj2)
    {
        return Definition.WidthInTiles == obj2.Definition.WidthInTiles && Definition.HeightInTiles == obj2.Definition.HeightInTiles;
    }
    /// <summary>
    /// Icons never entered the level lists, so only tweens, the GUID entry and the anchor root are
    /// cleaned up.
    /// </summary>
    public void DestroyDrawnObject_UI_Icon()
    {
        if (DEBUG.PrintObjectDestruction)
            Globals.LogUnityMessage("Destroying DrawnObject as Icon: " + Definition.PrefabName + " [GUID: " + GUID + "]");
        Tween.StopTweensOn(this);
        if (GuidMap.ContainsKey(GUID))
            GuidMap.Remove(GUID);
        if (Icon_SuperRootForAnchor != null)
            Icon_SuperRootForAnchor.transform.parent = null;
        m_destroyedProperly = true;
        if (Icon_SuperRootForAnchor != null)
        {
            Destroy(Icon_SuperRootForAnchor); 
            Icon_SuperRootForAnchor.SetActive(false);
        }
    }
    public void DestroyDrawnObject_Immediate()
    {
        DestroyDrawnObject_Immediate(m_deathReason);
    }
    public void DestroyDrawnObject_Immediate(DeathReasonID deathReason)
    {
        m_destroyedImmediately = true;
        DestroyDrawnObject();
    }
    public void DestroyDrawnObject()
    {
        DestroyDrawnObject(m_deathReason);
    }
    /// <summary>
    /// Cleanup order: mark Death, fire the destroyed event, drop visual helpers, free the cell,
    /// release partners and leave every registry before the root is destroyed and hidden. Objects
    /// never initialized count as destroyed immediately.
    /// </summary>
    public virtual void DestroyDrawnObject(DeathReasonID deathReason)
    {
        if (!m_initialized && !m_destroyedImmediately)
            m_destroyedImmediately = true;
        m_deathReason = deathReason;
        if (DEBUG.PrintObjectDestruction)
            Globals.LogUnityMessage("Destroying: " + Definition.PrefabName + " [GUID: " + GUID + "] (Reason: " + m_deathReason + ")");
        MatchState = MatchStateID.Death;
        if(m_deathReason == DeathReasonID.SlaveMatched)
        {
            ChainMatchInfo.PingFromDyingMatchSlaveInput(this);
        }
        if (Definition != null)
            if (Definition.Event_DestroyedFunction != null)
                if (!IsIcon)
                    Definition.Event_DestroyedFunction.Invoke(null, new object[] { this, m_deathReason });
        if (s_dropTargetMostRecentTarget == this)
            HideDropTargetHighlightAndInfo();
        RemoveGreenArrow();
        CleanUpProjectiles();
        VacateMetaCell();
        ClearMatchPartners();
        RemoveHighlight();
        DetachProgressBar();
        RemoveFromCategoryLists();
        Tween.StopTweensOn(this);
        m_destroyedProperly = true;
        if(!m_onDestroyCalled) Destroy(m_root);
        // Unity delays Destroy to the end of the frame, so the root is also deactivated now to
        // stop it from drawing or being found.
        Root.SetActive(false);
    }
    /// <summary>
    /// Skipped during scene changes and shutdown. Otherwise it catches objects that Unity destroyed
    /// directly and runs the missing cleanup.
    /// </summary>
    void OnDestroy()
    {
        m_onDestroyCalled = true;
        if (Game.IsChangingScenes || Game.IsShuttingDown)
            return;
        if (!m_destroyedProperly)
        {
            if (State == MatchStateID.Icon || State == MatchStateID.DrawOnly)
            {
                DestroyDrawnObject_UI_Icon();
                return;
            }
            GuiManager.ErrorMessage("DrawnObject has been destroyed, but somehow DestroyDrawnObject() was never called on it: " + Definition.PrefabName + " " + m_guidString);
            DestroyDrawnObject(DeathReasonID.Error);
        }
        else if (DrawnObjectLists.ContainsKey(Definition))
        {
            List<DrawnObject> drawnObjList = DrawnObjectLists[Definition];
            if (drawnObjList.Contains(this))
            {
                GuiManager.ErrorMessage("PROBLEM: DrawnObject has been destroyed properly, but is still in its category lists. Did we somehow skip calling DestroyDrawnObject()? " + Definition.PrefabName + " " + m_guidString);
                RemoveFromCategoryLists();
            }
        }
    }
    /// <summary>
    /// Uses Unity's overloaded null test, which is true for destroyed components.
    /// </summary>
    public bool Verify()
    {
        if (this == null)
        {
            GuiManager.ErrorMessage("Error: DrawnObject has been destroyed (gameobject is null), but something is attempting to access it with DrawnObject.Verify().");
            return false;
        }
        return gameObject != null;
    }
    /// <summary>
    /// Each optional block writes a flag plus data only when the definition or component needs it;
    /// grid objects store their cell coordinates and others their root position, both passed
    /// through the wide-bounds check.
    /// </summary>
    public SaveData_DrawnObject GetSaveDataObject()
    {
        SaveData_DrawnObject result = new SaveData_DrawnObject();
        result.Definition = Definition;
        result.m_guid = m_guid;
        result.m_prefabName = Definition.PrefabName;
        if (HasSavablePosition())
        {
            result.m_exists_position = true;
            result.m_position = Definition.RequiresCellPlacement && m_metaCell != null ? new Vector3(m_metaCell.X, m_metaCell.Y, Root.transform.position.z) : Root.transform.position;
            result.m_position = Globals.WideLevelBoundsCheck(Definition, result.m_position);
        }
        if (Definition.NumTaps.Max > 0)
        {
            result.m_exists_tapsLeft = true;
            result.m_tapsLeft = m_tapsLeft;
            result.m_startingTaps = m_startingTaps;
        }
        if (Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps)
        {
            result.m_exists_tapRechargeTimer = true;
            result.m_tapRechargeTimer = m_tapRechargeTimer.GetSaveDataObject();
        }
        result.m_onTapCostPaid = m_onTapCostPaid;
        if (Definition.HarvestIsExhaustible)
        {
            result.m_exists_harvestCharges = true;
            result.m_harvestChargesLeft = m_harvestChargesLeft;
            result.m_startingHarvestCharges = m_startingHarvestCharges;
        }
        if (Definition.DiesAfterTimeout && m_deathTimer != null)
        {
            result.m_exists_deathTimer = true;
            result.m_deathTimerData = m_deathTimer.GetSaveDataObject();
        }
        if (Constructible != null)
        {
            result.m_exists_constructible = true;
            result.m_constructibleData = Constructible.GetSaveDataObject();
        }
        if (HasCustomLoot)
        {
            result.m_exists_customLootBundle = true;
            result.m_customLootData = CustomLootBundle.GetSaveDataObject();
        }
        if (m_spawnComponent != null)
        {
            if (!m_spawnComponent.m_spawnDef.HasInfiniteSpawns)
            {
                result.m_exists_spawnChargesLeft = true;
                result.m_spawnChargesLeft = m_spawnChargesLeft;
            }
        }
        if (ObjectLabel != null)
        {
            if (ObjectLabel.Text != string.Empty)
            {
                result.m_exists_objectLabelComponent = true;
                result.m_objectLabelComponent = ObjectLabel.GetSaveDataObject();
            }
        }
        if (IsAMonster)
        {
            result.m_exists_monsterData = true;
            result.m_monsterData = AsMonster.GetMonsterSaveDataObject();
        }
        EnemySpawnNexus nexus = GetComponent<EnemySpawnNexus>();
        if (nexus != null)
        {
            result.m_exists_enemyNexus = true;
            result.m_enemyNexus = nexus.GetSaveDataObject();
        }
        result.m_hp = HP;
        result.m_exists_dynamicStrength = Definition.UsesDynamicStrength;
        if (result.m_exists_dynamicStrength)
            result.m_dynamicStrength = m_dynamicStrength;
        if (m_homeComponent != null)
        {
            result.m_exists_monsterHome = true;
            result.m_monsterHomeComponent = m_homeComponent.GetSaveDataObject();
        }
        if(State == MatchStateID.BeingCarried)
        {
            result.m_isBeingCarried = true;
        }
        Component_AlarmBonus ab = GetComponent<Component_AlarmBonus>();
        if(ab)
        {
            result.m_exists_alarmBonus = true;
            result.m_alarmBonusId = ab.alarmClock.id;
            result.m_alarmBonusStartingTime = ab.startingTime;
        }
        result.m_wasDeadWhenSaved = Dead;
        return result;
    }
    /// <summary>
    /// Asks monsters to go idle before reading their state, then snapshots every object that
    /// GetSaveList selects.
    /// </summary>
    public static List<SaveData_DrawnObject> GetSaveDataForAllDrawnObjects()
    {
        Monster.Save_TryForceAllMonstersToIdle();
        List<DrawnObject> drawnObjects = GetSaveList();
        if(DEBUG.PrintSaveLoadMessages)
            Globals.LogUnityMessage("SAVE: Getting Save List > " + drawnObjects.Count + " DrawnObjects");
        List<SaveData_DrawnObject> result = new List<SaveData_DrawnObject>();
        foreach (DrawnObject iObject in drawnObjects)
            result.Add(iObject.GetSaveDataObject());
        return result;
    }
    /// <summary>
    /// Unknown prefabs are skipped; in home areas remapped names are loaded as their replacement
    /// definitions.
    /// </summary>
    public static DrawnObject LoadFromSave_Entity(SaveData_DrawnObject loadData, bool droppedFromInstanceLoot = false)
    {
        if (!loadData.IsValid())
        {
            GuiManager.ErrorMessage("Save file contains prefab that no longer exists: " + loadData.m_prefabName);
            return null;
        }
        string name = loadData.m_prefabName;
        if (Game.InAHomeArea && halloweenEventItemsToNormalItems.ContainsKey(name))
            name = halloweenEventItemsToNormalItems[name];
        MatchObjectDefinition def = MatchObjectDefinition.Definitions[name];
        DrawnObject result = def.CreateInstance();
        if (droppedFromInstanceLoot)
            result.DroppedFromInstanceLoot = true;
        result.InitFromSaveData(loadData);
        return result;
    }
    /// <summary>
    /// LoadedFromSave and the GUID are set before anything else, and MainInitialization runs last,
    /// so SetGuid keeps the saved id and later steps see the loaded values. Constructibles or
    /// nexuses without save entries are destroyed.
    /// </summary>
    protected void InitFromSaveData(SaveData_DrawnObject data)
    {
        LoadedFromSave = true;
        m_guid = data.m_guid;
        m_guidString = m_guid.ToString();
        AddToGuidMap();
        if (data.m_exists_position)
        {
            data.m_position = Globals.WideLevelBoundsCheck(Definition, data.m_position);
            SetRootPosition(data.m_position.x, data.m_position.y, data.m_position.z);
        }
        if (data.m_exists_tapsLeft)
        {
            m_tapsLeft = data.m_tapsLeft;
            m_startingTaps = data.m_startingTaps;
        }
        else
        {
            m_tapsLeft = Definition.NumTaps.Random();
            m_startingTaps = m_tapsLeft;
        }
        m_onTapCostPaid = data.m_onTapCostPaid;
        if (Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps)
        {
            if (data.m_exists_tapRechargeTimer)
            {
                m_tapRechargeTimer = new Timer(data.m_tapRechargeTimer);
                m_tapRechargeTimer.SetOriginalTime(Definition.TapBehavior.RechargeTapEveryNSeconds);
            }
            else
                m_tapRechargeTimer = new Timer(Definition.TapBehavior.RechargeTapEveryNSeconds);
        }
        TryInitTapVisualizer();
        if (Definition.HarvestIsExhaustible)
        {
            if (data.m_exists_harvestCharges)
            {
                m_harvestChargesLeft = data.m_harvestChargesLeft;
                m_startingHarvestCharges = data.m_startingHarvestCharges;
            }
            else
            {
                m_harvestChargesLeft = Definition.HarvestCharges;
                m_startingHarvestCharges = m_harvestChargesLeft;
            }
        }
        if (Definition.DiesAfterTimeout)
        {
            m_deathTimer = new Timer(Definition.LifetimeRange);
            if (data.m_exists_deathTimer)
                m_deathTimer.InitFromSaveData(data.m_deathTimerData);
        }
        if (Constructible != null)
        {
            if (data.m_exists_constructible)
                Constructible.InitFromSaveData(data.m_constructibleData);
            else
            {
                GuiManager.ErrorMessage("Destroying object marked as Constructible in its definition, but the save data for it had no Constructible entry: " + this);
                DestroyDrawnObject_Immediate();
                return;
            }
        }
        if (data.m_exists_customLootBundle)
        {
            if (m_customLootBundle == null)
                m_customLootBundle = new LootBundle(data.m_customLootData);
            else
                GuiManager.ErrorMessage("Loading a custom loot bundle from save file, but this object already has a loot bundle. Is that okay? --> " + name);
        }
        if (data.m_exists_spawnChargesLeft)
            m_spawnChargesLeft = data.m_spawnChargesLeft;
        if (data.m_exists_objectLabelComponent)
            SetLabel(data.m_objectLabelComponent.m_labelText);
        if (data.m_exists_monsterData)
            AsMonster.InitMonsterFromSaveData(data.m_monsterData);
        EnemySpawnNexus nexus = GetComponent<EnemySpawnNexus>();
        if (nexus != null)
        {
            if (data.m_exists_enemyNexus)
                nexus.InitFromSaveData(data.m_enemyNexus);
            else
            {
                GuiManager.ErrorMessage("Destroying object marked as having EnemyNexus in its definition, but the save data for it had no Nexus entry: " + this);
                DestroyDrawnObject_Immediate();
                return;
            }
        }
        HP = data.m_hp;
        if (data.m_exists_monsterHome)
        {
            m_homeComponent = GetComponent<Component_MonsterHome>();
            if (m_homeComponent != null)
                m_homeComponent.InitFromSaveData(data.m_monsterHomeComponent);
        }
        if (data.m_exists_dynamicStrength)
            if (Definition.UsesDynamicStrength)
                m_dynamicStrength = data.m_dynamicStrength;
        if (data.m_isBeingCarried)
        {
            MatchState = MatchStateID.BeingCarried;
        }
        WasDeadWhenSaved = data.m_wasDeadWhenSaved;
        if (data.m_exists_alarmBonus)
        {
            Component_AlarmBonus ab = GetComponent<Component_AlarmBonus>();
            ab.InitFromSave(data);
        }
        MainInitialization();
    }
    /// <summary>
    /// Monsters defer to OwnedMonsterManager; other objects use ShouldSave.
    /// </summary>
    private static List<DrawnObject> GetSaveList()
    {
        List<DrawnObject> results = new List<DrawnObject>();
        foreach (List<DrawnObject> definitionsCategory in DrawnObjectLists.Values)
        {
            foreach (DrawnObject o in definitionsCategory)
            {
                if (o == null)
                {
                    GuiManager.ErrorMessage("Found an object in the DrawnObjectLists Unity has destroyed: " + o.Definition.PrefabName + ", guid: " + o.GUID_String);
                    continue;
                }
                if (o.ShouldSaveToLevelFile())
                    results.Add(o);
            }
        }
        return results;
    }
    private bool ShouldSaveToLevelFile()
    {
        if (IsAMonster)
            return OwnedMonsterManager.ShouldSaveMonsterToNormalLevelFile(AsMonster);
        return ShouldSave();
    }
    /// <summary>
    /// Flattens every per-definition list into one new list.
    /// </summary>
    public static List<DrawnObject> GetAllDrawnObjects()
    {
        List<DrawnObject> results = new List<DrawnObject>();
        foreach (List<DrawnObject> definitionsCategory in DrawnObjectLists.Values)
        {
            results.AddRange(definitionsCategory);
        }
        return results;
    }
    public bool HasUsers
    {
        get
        {
            return m_users != null && m_users.Count > 0;
        }
    }
}
