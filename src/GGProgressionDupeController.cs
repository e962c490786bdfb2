/*
 * Manages progression dupe cases: chance-based cases spawned at a newly created object, holding
 * that object's prefab as loot, shown as an icon, and expiring after ExpireSeconds unless
 * purchased. CreateCase spawns a case. OnProgressionDupeCaseCreation starts or resumes a timer
 * keyed by prefab name plus GUID, attaches the icon and countdown meter, and registers a listener
 * that destroys the case when the timer reports expiry. Tapping an unpurchased, unexpired case
 * opens the offer. A purchased case is rebuilt by OnProgressionDupeCasePurchasedCreation, and
 * tapping it runs AwardDupe, which shatters the case and replaces it with its loot.
 */
using BrataRen.MergeDragons;
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using BrataRen;



public class GGProgressionDupeController : Singleton<GGProgressionDupeController>
{

	/// <summary>
	/// Case lifetime in seconds; 3600 gives one hour, converted to a TimeSpan each time a timer
	/// starts.
	/// </summary>
	public static int ExpireSeconds = 3600;


	// @INITIALIZATION - when a timer ends, destory object

	// id for corresponding timer
	public string GetTimerId(DrawnObject drawnObject){
		// The same key names the timer, its listener and the DB entry, so every method given the
		// same object reaches the same timer and flag.
		return drawnObject.Definition.PrefabName + drawnObject.GUID_String;
	}
		
	// initialize the timer with the starttime
	public void StartTimer(DrawnObject drawnObject){
		string _timerID = GetTimerId (drawnObject);

		// Writes 1 under the timer key when the case first starts; DestroyDupeCase later
		// overwrites it with 3.
		GGServices.GetDB().SetInt(_timerID, 1, false); // start for the first time

		// The countdown starts now in UTC and lasts ExpireSeconds.
		GGServices.GetTimerManager().AddTimer(new TimerData(_timerID, DateTime.UtcNow, new TimeSpan(0,0,GGProgressionDupeController.ExpireSeconds).TotalSeconds));

		AddListener(drawnObject);
	}

	// stop when the case is despawned by the player
	public void StopTimer(string timerId){
		if (!String.IsNullOrEmpty (timerId)) {
			BrataRen.MergeDragons.GGServices.GetTimerManager ().StopTimer (timerId);
		}
	}

	// add the expire listener for the object
	public void AddListener(DrawnObject obj){
		string _timerID = GetTimerId (obj);
		// The delegate ignores the status it is passed and re-reads the timer by id, acting only
		// when the stored status is EXPIRED.
		GGServices.GetTimerManager().AddListener(_timerID, 
			delegate(string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus)
			{
				TimerData timerData = GGServices.GetTimerManager().GetTimer(i_timerID);
				if (timerData.Status == EnumTimerStatus.EXPIRED){
					DestroyDupeCase(obj, i_timerID, timerData);
				}
			});
	}

	private void DestroyDupeCase(DrawnObject obj, string i_timerID, TimerData timerData){
		// Analytics run before destruction because GetLoot reads the case's loot bundle; the .name
		// lookup requires that bundle to hold prefab loot.
		GGAnalyticsHelper.SendProgressionDupeEvent ("expire", MatchObjectDefinition.Definitions [GetLoot (obj).name], 0, timerData.RemainingTime);

		// The impact particles appear at the case's x and y, offset 0.5 toward lower z from its
		// proper depth.
		Globals.CreateFromPrefabAt ("ParticleRoot_EarthImpact", new Vector3 (obj.transform.position.x, obj.transform.position.y, obj.GetProperZDepth() - 0.5f));

		obj.DestroyDrawnObject();

		// Marks the key with 3 so the DB records this case as expired rather than started.
		BrataRen.MergeDragons.GGServices.GetDB().SetInt (i_timerID, 3, false);

		StopTimer (i_timerID);
	}

	public void OnProgressionDupeCaseCreation(DrawnObject obj){
		string _timerID = GetTimerId (obj);
		TimerData timerData = BrataRen.MergeDragons.GGServices.GetTimerManager().GetTimer (_timerID);

		Singleton<AudioManager>.Instance.Play (Singleton<AudioManager>.Instance.SFX_DupeAppears, 1f);

		bool shouldShowCase = false;

		// Three outcomes: a started timer resumes the listener, icon and meter; an expired,
		// unpurchased timer destroys the case; no timer starts a fresh one. Any other state, such
		// as expired but purchased, does nothing here.
		if (timerData != null) { // existing timer

			if( timerData.Status == EnumTimerStatus.STARTED){ // show case as it hasn't expired

				if (!BrataRen.MergeDragons.GGServices.GetTimerManager ().HasListener (_timerID)) {
					AddListener(obj); // needed in case of lost/cleared listeners
				}

				CreateDupeIcon (obj); // load icon
				AttachProgressMeterTimer (obj, timerData); // load progress meter

			}else if( timerData.Status == EnumTimerStatus.EXPIRED &&
				!ShopSaveManager.HasPurchasedProgressionDupe(_timerID)){ // destroy as it has expired

				DestroyDupeCase (obj, _timerID, timerData);

			}

		}else{ // no timer means first creating
			StartTimer (obj);

			CreateDupeIcon (obj); // load icon
			// The timer is re-read after StartTimer so the meter and the analytics call get the
			// newly added timer rather than null.
			timerData = BrataRen.MergeDragons.GGServices.GetTimerManager ().GetTimer (_timerID);
			AttachProgressMeterTimer (obj, timerData); // load progress meter

			BrataRen.MergeDragons.GGAnalyticsHelper.SendProgressionDupeEvent ("visible", MatchObjectDefinition.Definitions [GetLoot (obj).name], 0, timerData.RemainingTime);
		}

	}

	private void CreateDupeIcon(DrawnObject obj){
		// The icon is a draw-only instance of the loot prefab, placed at the case's drawn centre.
		DrawnObject icon = DrawnObject.Create(GetLoot (obj), null, -0.5f) as DrawnObject;
		icon.InitAsDrawOnly();
		icon.SetRootPosition((float)obj.DrawnCenter.x, (float)obj.DrawnCenter.y);
		// The icon is unparented so its scaling and centring happen in world space; it is
		// reparented to the case afterwards and the old parent object is destroyed.
		Transform oldparent = icon.transform.parent;
		icon.transform.parent = null;
		Renderer renderer = icon.GetComponent<Renderer> ();

		// LifeTree_ prefabs are measured by collider bounds and others by renderer bounds. In both
		// cases the icon shrinks only when it is taller than the case's height times its original
		// y scale. For example, a case 2 units tall at scale 0.5 allows 1 unit, so a 1.4-unit icon
		// is passed 1 as its target size.
		if (icon.Definition.PrefabName.StartsWith ("LifeTree_")) {
			if (Globals.GetTotalColliderBounds (icon.gameObject).size.y > Globals.GetTotalColliderBounds (obj.gameObject).size.y * obj.m_originalScale.y) {
				float worldsize = Globals.GetTotalColliderBounds (obj.gameObject).size.y * obj.m_originalScale.y;
				Globals.SetLocalScaleToXOnLargestSide (icon.gameObject, worldsize);
			}
		} else {
			if (renderer.bounds.size.y > Globals.GetTotalBounds (obj.gameObject).size.y * obj.m_originalScale.y) {
				float worldsize = Globals.GetTotalBounds (obj.gameObject).size.y * obj.m_originalScale.y;
				Globals.SetLocalScaleToXOnLargestSide (icon.gameObject, worldsize);
			}
		}
		// Adding the offset from the renderer's bounds centre to the transform position moves the
		// sprite's visual centre onto the spot where the pivot was placed.
		Vector3 norm = (icon.transform.position - renderer.bounds.center);
		icon.transform.localPosition = new Vector3 (icon.transform.localPosition.x + norm.x, icon.transform.localPosition.y + norm.y, 0.01f);
		// After reparenting, local z is pinned to 0.01 under the case; Hero_DragonSkull also gets
		// a fixed local x of 0.35.
		icon.transform.parent = obj.transform;
		if (icon.Definition.PrefabName == "Hero_DragonSkull")
			icon.transform.localPosition = new Vector3 (0.35f, icon.transform.localPosition.y, 0.01f);
		else
			icon.transform.localPosition = new Vector3 (icon.transform.localPosition.x, icon.transform.localPosition.y, 0.01f);

		// Disabled 2D colliders take no part in physics or raycasts, so the case stays the only
		// hit target.
		Collider2D[] collider = icon.GetComponents<Collider2D> ();
		foreach (Collider2D col in collider)
			col.enabled = false;

		GameObject.Destroy (oldparent.gameObject);
	}

	/// <summary>
	/// A purchased case has its cracks moved to local z 0, has no countdown meter, gets a fresh
	/// icon and shows its confirmation popup.
	/// </summary>
	public void OnProgressionDupeCasePurchasedCreation(DrawnObject obj){
		Vector3 temp = obj.GetComponent<ProgressionDupe> ().cracks.transform.localPosition;
		obj.GetComponent<ProgressionDupe> ().cracks.transform.localPosition = new Vector3 (temp.x, temp.y, 0);
		obj.DetachProgressBar ();
		CreateDupeIcon (obj);
		obj.ShowConfirmationPopup ();
		Singleton<AudioManager>.Instance.Play (Singleton<AudioManager>.Instance.SFX_DupeGlassCracks_1, 1f);
		Singleton<AudioManager>.Instance.Play (Singleton<AudioManager>.Instance.SFX_DupeGlassCracks_2, 1f);
	}

	private static void AttachProgressMeterTimer(DrawnObject obj, TimerData timerData){
		// Each meter update copies the timer's duration and remaining seconds into the time-down
		// component, using 0 for both when there is no timer.
		Component_ProgressMeter progressMeter = obj.AttachProgressBar("NGUI_InWorld_TimedownMeter_Dupe", delegate(UISlider uiProgressBar, UILabel optionalUILabel) {
			uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_duration = timerData == null ? 0 : (float) timerData.Duration;
			uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_secondsLeft = timerData == null ? 0 : (float) timerData.RemainingTime;
		});
	}
		

	// @CREATION - when after an object is created

	public string GetPrefabForWidthAndHeight(MatchObjectDefinition definition, bool purchased = false){
		// A 2x1 definition gives "ProgressionDupe_Case_2x1", or
		// "ProgressionDupe_Case_Purchased_2x1" when purchased.
		return string.Format("{0}_{1}{2}x{3}",
			"ProgressionDupe_Case",
			(purchased ? "Purchased_" : string.Empty),
			definition.WidthInTiles,
			definition.HeightInTiles);
	}

	public void CreateCase(DrawnObject mainNewObject){
		// The console test flag bypasses both the eligibility check and the DupeChance roll. A
		// board too full for the case prefab skips creation silently.
		if (mainNewObject.Definition.HasDupeChance || ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE) {
			if (Globals.Chance (mainNewObject.Definition.DupeChance) || ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE) {
				GameObject prefab = PrefabDB.GetPrefab (GetPrefabForWidthAndHeight (mainNewObject.Definition));
				if (!Singleton<Board>.Instance.BoardTooFullFor (prefab)) {
					// The case swoops out from the new object's centre, and its custom loot is
					// that object's own prefab.
					DrawnObject.CreateAndSwoopAndSetCustomLootBundle (prefab, mainNewObject.DrawnCenter, PrefabDB.GetPrefab(mainNewObject.Definition.PrefabName), null, false);
				}
			}
		}
	}



	// @TAP - when player taps object

	private GameObject GetLoot(DrawnObject obj){
		// On missing loot, GetLoot reports an error and returns null; every caller here reads
		// .name from the result.
		if (obj.CustomLootBundle == null || !obj.CustomLootBundle.HasPrefabLoot) {
			GuiManager.ErrorMessage ("Tried to obtain prefab from loot bundle but it was empty.");
			return null;
		}
		return obj.CustomLootBundle.PrefabLoot [0];
	}

	public void CustomCall_ProgressionDupeDialogOpen(DrawnObject drawnObject){
		Debug.Log (">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_ProgressionDupeDialogOpen : " + drawnObject.Definition.PrefabName + " -- " + drawnObject.CustomLootBundle.HasLoot);
		string _timerID = GetTimerId (drawnObject);
		// The offer opens only for an unpurchased case whose timer exists and has not expired; in
		// any other case the tap does nothing.
		if (!ShopSaveManager.HasPurchasedProgressionDupe (_timerID)) {
			TimerData timerData = BrataRen.MergeDragons.GGServices.GetTimerManager ().GetTimer (_timerID);
			if (timerData != null &&
			    timerData.Status != EnumTimerStatus.EXPIRED) {

				Singleton<InLevel_UIEventHandler> .Instance.ShowProgressionDupeOffer (drawnObject, GetLoot (drawnObject));
				BrataRen.MergeDragons.GGAnalyticsHelper.SendProgressionDupeEvent("click", MatchObjectDefinition.Definitions [GetLoot (drawnObject).name], 0, timerData.RemainingTime);
			}
		}
	}

	public void CustomCall_ProgressionDupePurchasedTap(DrawnObject obj){
		StartCoroutine (AwardDupe (obj));
	}

	/// <summary>
	/// Plays the case's particles, waits 0.8 s, plays the shatter sound, waits 0.2 s, frees the
	/// particles and hides the glass, waits 0.75 s, and then swaps the case for its loot.
	/// </summary>
	IEnumerator AwardDupe(DrawnObject obj){
		ParticleSystem[] psscale = obj.GetComponentsInChildren<ParticleSystem> ();
		for (int i = 0; i < psscale.Length; i++) {
			ParticleSystem ps = psscale [i];
			ps.transform.localScale = Vector3.one;
			ps.Play ();
		}

		obj.GetComponent<ProgressionDupe> ().explosionParent.transform.localScale = Vector3.one;

		// After each wait, the coroutine stops if the level has changed or the object fails
		// Verify, so it never touches a case from a level that was left mid-animation.
		Level initialLevel = Game.Instance.CurrentLevel;
		yield return new WaitForSeconds (0.8f);

		if (initialLevel != Game.Instance.CurrentLevel || !obj.Verify ()){
			yield break;
		}

		Singleton<AudioManager>.Instance.Play (Singleton<AudioManager>.Instance.SFX_DupeGlassShatters, 1f);
		yield return new WaitForSeconds (0.2f);

		if (initialLevel != Game.Instance.CurrentLevel || !obj.Verify ()){
			yield break;
		}

		ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem> ();
		for (int j = 0; j < particleSystems.Length; j++) {
			ParticleSystem particles = particleSystems [j];
			// The particles are unparented so they outlive the replaced case, and each one removes
			// itself after 3 seconds.
			particles.transform.parent = null;
			Component_AutoKillTimer ak = particles.gameObject.AddComponent<Component_AutoKillTimer> ();
			ak.Init (3f);
			particles.transform.localScale = Vector3.one;
		}

		obj.GetComponent<ProgressionDupe> ().glass.enabled = false;
		obj.GetComponent<ProgressionDupe> ().cracks.enabled = false;

		yield return new WaitForSeconds (0.75f);

		if (initialLevel != Game.Instance.CurrentLevel || !obj.Verify ()){
			yield break;
		}

		// The case is replaced by an object of the loot's definition, which then flashes white.
		DrawnObject newObject = obj.DestroyAndReplaceWith (MatchObjectDefinition.Definitions [GetLoot (obj).name]);
		Flasher.FlashWhite (newObject);
	}
}
