/*
 * Connects the game's premium packs to Unity IAP. Initialize registers every
 * PremiumCurrencyPackDefinition as a consumable with its Apple and Google store ids, and the
 * store's callbacks then set a static State that TryMakePurchase checks before starting a
 * purchase. Completed transactions arrive in ProcessPurchase, which reads a verification policy
 * setting and decides whether the reward is granted at once, only after verification succeeds, or
 * at once while verification runs alongside. Granting happens in postProcessPurchase, which
 * updates shop save data, unlocks or credits the matching content, records metrics and shows the
 * confirmation UI. Store and verification failures end in OnPurchaseFailed, which picks a
 * localized dialog by reason.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using BrataRen.MergeDragons;
using System;
using I2.Loc;

/// <summary>
/// Unity IAP calls back into the single Instance passed to UnityPurchasing.Initialize, so
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed all run on that object,
/// while the store handles and State stay static.
/// </summary>
public class Billing : IStoreListener
{
    //========================================================================================
    // INSTANCE
    //========================================================================================    

    public static Billing Instance;
    
    /// <summary>
    /// Null until OnInitialized stores the controller that Unity IAP hands over; TryMakePurchase,
    /// RemoteStoreProducts and Initialized all read it, so none of them can reach the store before
    /// that callback.
    /// </summary>
    private static IStoreController m_StoreController;    
    /// <summary>
    /// Used only by RestorePurchases to fetch the Apple extension, and Initialized also requires it
    /// to be set.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;    
    /// <summary>
    /// Set to Ready or Error by the initialization callbacks; TryMakePurchase refuses to buy while
    /// it is Error or Initializing, and Ready compares against it.
    /// </summary>
    public static BillingStateID State;
    public static float lastAndroidActivityCallTime = 0;
    public static float timer1 = 0;

    /// <summary>
    /// Returns the store's product collection, or null before initialization, so callers such as
    /// the string overload of postProcessPurchase check for null before calling WithID.
    /// </summary>
    public static ProductCollection RemoteStoreProducts
    {
        get 
        {
            if (m_StoreController == null)
                return null;
            return m_StoreController.products;
        }
    }

    /// <summary>
    /// True only once OnInitialized has set State to Ready; a failed initialization leaves it
    /// false.
    /// </summary>
    public static bool Ready
    {        
        get { return State == BillingStateID.Ready; }
    }

    /// <summary>
    /// Checks the stored references rather than State; InitializeInstance uses it to skip a
    /// repeated setup and RestorePurchases uses it to refuse work before setup.
    /// </summary>
    public static bool Initialized
    {
        get { return (m_StoreController != null && m_StoreExtensionProvider != null); }
    }

    //========================================================================================
    // INITIALIZE
    //========================================================================================
    public static void Initialize()
    {
        // Creates the single listener lazily, so repeated calls reuse the same object; the real
        // setup and its guard live in InitializeInstance.
        if (Instance == null) Instance = new Billing();

        Instance.InitializeInstance();
    }

    private void InitializeInstance()
    {
        // Once both store handles are present the products are already registered, so a later call
        // does nothing; this guard only holds after OnInitialized has stored both handles.
        if (Initialized)
        {
            return;
        }

        // Load Premium Currency Pack Definitions
        // We wait here because we can't do it in the constructor (no access to native asset methods)

        PremiumCurrencyPackDefinition.LoadDefinitions();
                
        // Add all Premium Currency Packs as purchasable items
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each pack becomes one consumable product whose generic id is UnityID, mapped to a
        // different id per storefront; ProcessPurchase later receives that generic id in
        // definition.id and uses it as the key into DefinitionMap.
        foreach (PremiumCurrencyPackDefinition pack in PremiumCurrencyPackDefinition.Definitions)
        {
            builder.AddProduct(pack.UnityID, ProductType.Consumable, new IDs{
                { pack.AppleProductID, AppleAppStore.Name },
                { pack.GooglePlayProductID, GooglePlay.Name }
            });
        }

        // Initialization is asynchronous: the result arrives later in OnInitialized or
        // OnInitializeFailed on Instance, so State changes only then.
        UnityPurchasing.Initialize(Instance, builder);                
    }

    //========================================================================================
    // ONINITIALIZED
    //========================================================================================
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {        
        Debug.Log("Billing OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Both handles are checked because Initialized and Ready depend on them; only a full pair
        // moves State to Ready and lets the pack definitions update from the store data.
        if ((m_StoreController != null) && (m_StoreExtensionProvider != null))
        {            
            State = BillingStateID.Ready;
            PremiumCurrencyPackDefinition.UpdateWithRemoteStoreData();
        }
        else
        {
            State = BillingStateID.Error;
            GuiManager.ErrorMessage("Error while initializing Billing.");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("BILLING ERROR - OnInitializeFailed with reason:" + error);
        // The store handles stay null, so Initialized stays false, and Error makes every later
        // TryMakePurchase show the not-available dialog.
        State = BillingStateID.Error;
    }

    //========================================================================================
    // BUYING PRODUCTS
    //========================================================================================
    public void TryMakePurchase(PremiumCurrencyPackDefinition premiumPack)
    {        
        // Each guard below sends the same failure analytics before returning. The funnel category
        // comes from the first matching flag in the order premium land, premium land 2, starter
        // pack, timed bundle; otherwise a generic iap event is sent, with placement in_game unless
        // the game is on the world map.
        if (State == BillingStateID.Error)
        {
            GuiManager.ErrorMessage("Billing could not be initialized. No purchases can be made this session. Try again soon!");
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Error, ScriptLocalization.Script.Dialog_Purcahase_NotAvailable_Body);

            if (premiumPack.IsPremiumLand)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsPremiumLand2)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                // The starter pack's timer is looked up by the fixed key starter_pack_bundle, so
                // the remaining time reported is that bundle's countdown.
                double remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
            }
            else if(premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");

                // Timed bundle timers are keyed by the pack's UnityID in lower case; for example,
                // a pack id TimedChest_A reads the timer named timedchest_a.
                TimerData timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
            }
            else
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
            }

            // The alarm event is independent of the category chain above, so an alarm bonus pack
            // also gets its funnel event; it is sent only when a clock is registered under the
            // pack's UnityID.
            if(premiumPack.IsAlarmBonus)
            {
                GGAlarmClock clock = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);

                if (clock != null)
                {
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", clock.id, clock.attachedDrawnObjectGuid);
                }
            }

            return;
        }

		// Reached only when State is not Error; shows a not-initialized dialog but, unlike the
		// Error branch, no error message, then sends the same failure analytics.
		if(State == BillingStateID.Initializing)
        {
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Error, ScriptLocalization.Script.Dialog_Purcahase_NotInitialized_Body);
            
            if (premiumPack.IsPremiumLand)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsPremiumLand2)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                double remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
            }
            else if(premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");

                TimerData timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
            }
            else
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
            }

            if (premiumPack.IsAlarmBonus)
            {
                GGAlarmClock clock = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);

                if (clock != null)
                {
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", clock.id, clock.attachedDrawnObjectGuid);
                }
            }

            return;
        }
		

        // Any exception from the store lookup or from starting the purchase falls to the catch
        // below, which reports it and sends failure analytics instead of propagating.
        try
        {
            // Logs every registered product id before the lookup, which shows whether the pack's
            // UnityID matches what InitializeInstance registered.
            foreach (Product prod in m_StoreController.products.all)
            {
                Debug.Log(prod.definition.id);
            }

            // The lookup uses the generic UnityID registered in InitializeInstance; an unknown id
            // gives null, a product the storefront did not offer has availableToPurchase false,
            // and both take the failure path.
            Product product = m_StoreController.products.WithID(premiumPack.UnityID);                      
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(String.Format("Initiating purchase of product asychronously: '{0}'", product.definition.id));                                
                // Only starts the purchase; the outcome arrives later through ProcessPurchase or
                // OnPurchaseFailed, so nothing is granted here.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                
                if (premiumPack.IsPremiumLand)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
                }
                else if (premiumPack.IsPremiumLand2)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
                }
                else if (premiumPack.IsStarterPack)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                    double remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
                }
                else if(premiumPack.IsTimedBundle)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");

                    TimerData timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
                }
                else
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
                }

                if (premiumPack.IsAlarmBonus)
                {
                    GGAlarmClock clock = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);

                    if (clock != null)
                    {
                        GGAnalyticsHelper.SendAlarmFunnelEvent("fail", clock.id, clock.attachedDrawnObjectGuid);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Unlike the guards above, this path null-checks the timer lookups, and it looks up
            // the starter pack timer by the pack's lowercased UnityID instead of the fixed
            // starter_pack_bundle key.
            GuiManager.ErrorMessage(e, "TryMakePurchase() failed in Billing.cs when trying to purchase pack: " + premiumPack.UnityID);
            
            if (premiumPack.IsPremiumLand)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsPremiumLand2)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            }
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                
                TimerData timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());

                if (timerData != null)
                {
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", timerData.RemainingTime);
                }
            }
            else if(premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");

                TimerData timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());

                if (timerData != null)
                {
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
                }
            }
            else
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
            }

            if (premiumPack.IsAlarmBonus)
            {
                GGAlarmClock clock = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);

                if (clock != null)
                {
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", clock.id, clock.attachedDrawnObjectGuid);
                }
            }
        }
    }

    //========================================================================================
    // PURCHASE VERIFICATION
    //========================================================================================
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        // The policy is read from the settings context as a boxed int, so a value stored under
        // another type makes this cast throw. 0 grants without verification, 1 grants only from
        // the verification success callback, and 2 or any other value grants at once while
        // verification runs with the async callbacks.
        int policy = (int)BrataRen.Framework.Context.Context.GetInstance().GetData(
            "mdsettingsctx", 
            "sttg/iapvpolicy"
        );

        bool verified = false;

        switch (policy)
        {
        // No verification: the reward is granted now, and onVerifyPurchaseSuccessSync, seeing
        // policy 0, also sends the revenue event.
        case 0://VERIFICATION_POLICY_NONE
            onVerifyPurchaseSuccessSync(string.Empty, args);
            break;
        case 1://VERIFICATION_POLICY_SYNC
            // Nothing is granted here; the reward comes only from onVerifyPurchaseSuccessSync,
            // while onVerifyPurchaseFailedSync turns a failed check into OnPurchaseFailed with
            // ProductUnavailable.
            verified = verifyPurchase(args, onVerifyPurchaseSuccessSync, onVerifyPurchaseFailedSync);
            break;
        case 2://VERIFICATION_POLICY_ASYNC
            // Verification starts first, then the reward is granted at once; under this policy
            // onVerifyPurchaseSuccessSync skips revenue, which is sent instead from
            // onVerifyPurchaseSuccessAsync, so each verified purchase reports revenue once.
            verifyPurchase(args, onVerifyPurchaseSuccessAsync, onVerifyPurchaseFailedAsync);
            onVerifyPurchaseSuccessSync(string.Empty, args);
            break;
        default://default to async...
            verifyPurchase(args, onVerifyPurchaseSuccessAsync, onVerifyPurchaseFailedAsync);
            onVerifyPurchaseSuccessSync(string.Empty, args);
            break;
        }

        // Complete tells Unity IAP the transaction is finished under every policy, so the store
        // does not deliver it again even when verification fails.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Grants the reward first, then looks the definition up again for revenue; this indexer
    /// assumes the product id is in DefinitionMap and throws KeyNotFoundException otherwise, after
    /// postProcessPurchase has already shown its error.
    /// </summary>
    public void onVerifyPurchaseSuccessSync(string i_reason, PurchaseEventArgs i_args)
    {        
        postProcessPurchase(i_args);

        string unityId = i_args.purchasedProduct.definition.id;
        PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[unityId];
                
        // The policy is read again here rather than passed in, so it has to match what
        // ProcessPurchase saw for the revenue event to be sent exactly once across the sync and
        // async callbacks.
        int policy = (int)BrataRen.Framework.Context.Context.GetInstance().GetData(
            "mdsettingsctx",
            "sttg/iapvpolicy"
        );

        switch (policy)
        {
            case 0://VERIFICATION_POLICY_NONE
            case 1://VERIFICATION_POLICY_SYNC
                GGAnalyticsHelper.SendRevenueEvent(def, i_args.purchasedProduct);
                break;
            case 2://VERIFICATION_POLICY_ASYNC
                   // Nothing to do
                break;
            default://default to async...
                    // Nothing to do
                break;
        }
    }

    /// <summary>
    /// Marks the player as having failed verification and routes through OnPurchaseFailed, so the
    /// player sees the unavailable dialog; under the sync policy no reward was granted.
    /// </summary>
    public void onVerifyPurchaseFailedSync(string i_reason, PurchaseEventArgs i_args)
    {
        InnerMetrics.HasEverFailedIapVerification = true;
        OnPurchaseFailed(i_args.purchasedProduct, PurchaseFailureReason.ProductUnavailable);
    }

    /// <summary>
    /// Called by the verifier on success; revenue is sent here only under policy 2 or an unknown
    /// policy, because policies 0 and 1 already send it from onVerifyPurchaseSuccessSync.
    /// </summary>
    public void onVerifyPurchaseSuccessAsync(string i_reason, PurchaseEventArgs i_args)
    {
        string unityId = i_args.purchasedProduct.definition.id;
        PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[unityId];
        
        int policy = (int)BrataRen.Framework.Context.Context.GetInstance().GetData(
            "mdsettingsctx",
            "sttg/iapvpolicy"
        );

        switch (policy)
        {
        case 0://VERIFICATION_POLICY_NONE
            // Nothing to do
            break;
        case 1://VERIFICATION_POLICY_SYNC
            // Nothing to do
            break;
        case 2://VERIFICATION_POLICY_ASYNC
            GGAnalyticsHelper.SendRevenueEvent(def, i_args.purchasedProduct);            
            break;
        default://default to async...
            GGAnalyticsHelper.SendRevenueEvent(def, i_args.purchasedProduct);
            break;
        }

        // Counts cost in cents: a Cost of 4.99 gives 4.99 x 100, about 499 after Convert.ToInt32
        // rounds to the nearest integer. Only the async policies reach this, so purchases under
        // policies 0 and 1 never add to it.
        InnerMetrics.DollarsSpentVerified += Convert.ToInt32(def.Cost * 100f);
    }

    /// <summary>
    /// Under the async policies the reward was already granted, so a failed check only sets the
    /// flag and shows nothing to the player.
    /// </summary>
    public void onVerifyPurchaseFailedAsync(string i_reason, PurchaseEventArgs i_args)
    {
        InnerMetrics.HasEverFailedIapVerification = true;
    }    

    //========================================================================================
    // PURCHASE SUCCESS (GOOD!)
    //========================================================================================
    private void postProcessPurchase(PurchaseEventArgs args)
    {                
        // The purchased product's generic id must be a key of DefinitionMap; an unknown id shows
        // an error and grants nothing.
        string unityId = args.purchasedProduct.definition.id;
        if (!PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(unityId))
        {
            GuiManager.ErrorMessage("THIS SHOULD NEVER HAPPEN: Could not find purchasable item definition with ID: " + unityId);
            return;
        }

        PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[unityId];

        // This first chain updates shop save data: timed bundles are recorded as chest purchases,
        // and every pack that is not premium land, premium land 2 or starter pack, including
        // subscriptions, alarm bonuses and event offers, counts as a hard coin purchase.
        if(def.IsTimedBundle)
        {
            ShopSaveManager.PurchasedTimedBundleChest(def.SaveID);
        }
        else if (!def.IsPremiumLand && !def.IsPremiumLand2 && !def.IsStarterPack)
        {
            ShopSaveManager.HardCoinPurchaseMade(def);
        }

        // This second chain grants the content, and its order decides which flag wins: a
        // definition marked both subscription and another kind only gets the daily pass, and the
        // final branch credits gems to packs with none of these flags.
        if (def.IsSubscription)
        {
            DailyPass.NewDailyPassPurchased(def);
        }
        else if (def.IsPremiumLand)
        {            
            ShopSaveManager.DidPurchasePremiumLand = true;
            
            Goal premiumLandGoal = GoalManager.GetPremiumLandGoal();
            // The goal is force-completed only if GoalManager returns one, and the in-level UI is
            // told only when its handler exists, so the purchase can be granted from any screen.
            if (premiumLandGoal != null) premiumLandGoal.ForceComplete();

            if(InLevel_UIEventHandler.Exists)
            {
                InLevel_UIEventHandler.Instance.CompletePremiumLandPurchase();
            }

            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "success", def, "camp");        
        }
        else if (def.IsPremiumLand2)
        {            
            ShopSaveManager.DidPurchasePremiumLand2 = true;
            
            Goal premiumLandGoal = GoalManager.GetPremiumLandGoal2();
            if (premiumLandGoal != null) premiumLandGoal.ForceComplete();

            if(InLevel_UIEventHandler.Exists)
            {
                InLevel_UIEventHandler.Instance.CompletePremiumLandPurchase2();
            }

            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "success", def, "camp");     
        }
        else if (def.IsStarterPack)
        {            
            ShopSaveManager.DidPurchaseStarterPack = true;
            
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "success", def, "camp");
            double remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
            GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_success", "starter_pack", remainingTime);

            // Stopping the starter bundle timer and unlocking every StarterBundle_1 object
            // together make the bundle's objects usable right away.
            GGServices.GetBundleManager().StopBundleTimer("starter_pack_bundle");
            
            if(DrawnObject.CategoryObjects.ContainsKey(CategoryID.StarterBundle_1))
            {
                foreach(var drawnObj in DrawnObject.CategoryObjects[CategoryID.StarterBundle_1])
                {
                    drawnObj.TryRemoveLock(true);
                    drawnObj.DetachProgressBar();
                }
            }
        }
        else if(def.IsTimedBundle)
        {
            TimerData timerData = GGServices.GetTimerManager().GetTimer(def.UnityID.ToLower());
            // Writes the value 2 under the pack's lowercased UnityID in the game database.
            GGServices.GetDB().SetInt(def.UnityID.ToLower(),2,false);

            // The timer looked up above is used without a null check, so a timer must exist under
            // the pack's lowercased UnityID.
            GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_success", def.UnityID, timerData.RemainingTime);

            GGServices.GetBundleManager().StopBundleTimer(def.SaveID);
            
            if(DrawnObject.CategoryObjects.ContainsKey(CategoryID.TreasureChests))
            {
                foreach(var drawnObj in DrawnObject.CategoryObjects[CategoryID.TreasureChests])
                {
                    // Only chests whose lowercased prefab name equals SaveID are unlocked; SaveID
                    // is compared as stored, so it must already be lower case to match.
                    if(drawnObj.Definition.PrefabName.ToLower().Equals(def.SaveID))
                    {
                        drawnObj.TryRemoveLock(true);
                        drawnObj.DetachProgressBar();
                    }
                }
            }
        }
        else if (def.IsAlarmBonus)
        {
			// Alarm bonus purchases are reported under the generic iap category with the fixed
			// placement camp before GGAlarmClockManager handles the id.
			GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def, "camp");

            GGAlarmClockManager.OnPurchaseAlarm(def.UnityID);
        }
        else if (def.IsEventOffer)
        {
            // Event offers report the placement event unless the player is in a home area.
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("event_offer", "success", def, !Game.InAHomeArea ? "event" : "camp");

            GGEventManager.Instance.OnPurchaseEventOffer();
        }
        else
        {
            // GIVE CURRENCY
            Currencies.Credit(CurrencyID.Premium, def.NumberOfGems, EnumEconEarnType.IAP, null, def, args.purchasedProduct);

            // SAVE
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

            // POP UP
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");

            // GemsPurchased adds up gem counts, not money; money is counted separately in
            // DollarsSpentVerified by the async verification callback.
            InnerMetrics.GemsPurchased += def.NumberOfGems;
            
            BrataRen.MergeDragons.AdjustEvents.OnPurchase();

            // The confirmation uses the UI of the current context: the in-level or home handler,
            // the world map handler, or else a generic modal with the gem count formatted into the
            // localized body.
            if (Game.InLevelOrHome) InLevel_UIEventHandler.Instance.BoughtGemsModal.ShowFor(def);            
            else if (Game.InWorld) WorldMap_UIEventHandler.Instance.BoughtGemsModal.ShowFor(def);
            else GuiManager.ShowModal_1Button(ScriptLocalization.Script.Currency_Premium_Plural, string.Format(ScriptLocalization.Script.Dialog_BoughtGems_Body, def.NumberOfGems), ScriptLocalization.Script.Button_Okay, true);

            // GETS UNITY EVENT - gets called in home or level or world map (rewards are claimed when seen rewards popup)
            DropBonusItemsFromGemPack(def);                                
        }

        // OUTER METRICS
        InnerMetrics.NumPurchasesMade++;
        InnerMetrics.MostRecentSpend = TimeStamp.Current;
        // NumPurchasesMade is incremented before it is passed to Track, so the first purchase is
        // reported as 1; this tail runs for every kind of pack, not only gem packs.
        Track.PurchaseGems(def, InnerMetrics.NumPurchasesMade, def.NumberOfGems);

        // SOUND
        AudioManager.Instance.Play(AudioManager.Instance.SFX_PremiumPurchased);
    }

    /// <summary>
    /// Grants a pack named only by its generic product id, with no PurchaseEventArgs. It follows
    /// the same two chains as the other overload, passes Currencies.Credit the Product from
    /// RemoteStoreProducts, or null before initialization, and finally closes the premium currency
    /// menu.
    /// </summary>
    public void postProcessPurchase(string args)
    {
        string unityId = args;
        if (!PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(unityId))
        {
            GuiManager.ErrorMessage("THIS SHOULD NEVER HAPPEN: Could not find purchasable item definition with ID: " + unityId);
            return;
        }

        PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[unityId];

        if(def.IsTimedBundle)
        {
            ShopSaveManager.PurchasedTimedBundleChest(def.SaveID);
        }
        else if (!def.IsPremiumLand && !def.IsPremiumLand2 && !def.IsStarterPack)
        {
            ShopSaveManager.HardCoinPurchaseMade(def);
        }

        if (def.IsSubscription)
        {
            DailyPass.NewDailyPassPurchased(def);
        }
        else if (def.IsPremiumLand)
        {            
            ShopSaveManager.DidPurchasePremiumLand = true;
            
            Goal premiumLandGoal = GoalManager.GetPremiumLandGoal();
            if (premiumLandGoal != null) premiumLandGoal.ForceComplete();

            if(InLevel_UIEventHandler.Exists)
            {
                InLevel_UIEventHandler.Instance.CompletePremiumLandPurchase();
            }

            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "success", def, "camp");    
        }
        else if (def.IsPremiumLand2)
        {            
            ShopSaveManager.DidPurchasePremiumLand2 = true;
            
            Goal premiumLandGoal = GoalManager.GetPremiumLandGoal2();
            if (premiumLandGoal != null) premiumLandGoal.ForceComplete();

            if(InLevel_UIEventHandler.Exists)
            {
                InLevel_UIEventHandler.Instance.CompletePremiumLandPurchase2();
            }

            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "success", def, "camp");     
        }
        else if (def.IsStarterPack)
        {            
            ShopSaveManager.DidPurchaseStarterPack = true;
            
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "success", def, "camp");
            double remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
            GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_success", "starter_pack", remainingTime);
            GGServices.GetBundleManager().StopBundleTimer("starter_pack_bundle");
            
            if(DrawnObject.CategoryObjects.ContainsKey(CategoryID.StarterBundle_1))
            {
                foreach(var drawnObj in DrawnObject.CategoryObjects[CategoryID.StarterBundle_1])
                {
                    drawnObj.TryRemoveLock(true);
                    drawnObj.DetachProgressBar();
                }
            }
        }
		else if(def.IsTimedBundle)
        {
            TimerData timerData = GGServices.GetTimerManager().GetTimer(def.UnityID.ToLower());
            GGServices.GetDB().SetInt(def.UnityID.ToLower(),2,false);
            
            GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_success", def.UnityID, timerData.RemainingTime);
            
            GGServices.GetBundleManager().StopBundleTimer(def.SaveID);
            
            if(DrawnObject.CategoryObjects.ContainsKey(CategoryID.TreasureChests))
            {
                foreach(var drawnObj in DrawnObject.CategoryObjects[CategoryID.TreasureChests])
                {
                    if(drawnObj.Definition.PrefabName.ToLower().Equals(def.SaveID))
                    {
                        drawnObj.TryRemoveLock(true);
                        drawnObj.DetachProgressBar();
                    }
                }
            }
        }
        else if (def.IsAlarmBonus)
        {
			GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def, "camp");
            
            GGAlarmClockManager.OnPurchaseAlarm(def.UnityID);
        }
        else if (def.IsEventOffer)
        {
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("event_offer", "success", def, !Game.InAHomeArea ? "event" : "camp");
            
            GGEventManager.Instance.OnPurchaseEventOffer();
        }
        else
        {
            // GIVE CURRENCY
            Currencies.Credit(CurrencyID.Premium, def.NumberOfGems, EnumEconEarnType.IAP, null, def, RemoteStoreProducts != null ? RemoteStoreProducts.WithID(unityId) : null);

            // SAVE
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

            // POP UP
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", def, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");

            InnerMetrics.GemsPurchased += def.NumberOfGems;
            
            BrataRen.MergeDragons.AdjustEvents.OnPurchase();

            if (Game.InLevelOrHome) InLevel_UIEventHandler.Instance.BoughtGemsModal.ShowFor(def);            
            else if (Game.InWorld) WorldMap_UIEventHandler.Instance.BoughtGemsModal.ShowFor(def);
            else GuiManager.ShowModal_1Button(ScriptLocalization.Script.Currency_Premium_Plural, string.Format(ScriptLocalization.Script.Dialog_BoughtGems_Body, def.NumberOfGems), ScriptLocalization.Script.Button_Okay, true);

            // GETS UNITY EVENT - gets called in home or level or world map (rewards are claimed when seen rewards popup)
            DropBonusItemsFromGemPack(def);                                
        }

        // OUTER METRICS
        InnerMetrics.NumPurchasesMade++;
        InnerMetrics.MostRecentSpend = TimeStamp.Current;
        Track.PurchaseGems(def, InnerMetrics.NumPurchasesMade, def.NumberOfGems);

        // SOUND
        AudioManager.Instance.Play(AudioManager.Instance.SFX_PremiumPurchased);

        // Only this overload clears the premium currency menu's in-pay flag and hides the menu.
        Component_NGUI_PremiumCurrencyMenu.SetInPayFalse();
        Component_NGUI_PremiumCurrencyMenu.HideMenu();
    }

    private void DropBonusItemsFromGemPack(PremiumCurrencyPackDefinition def)
    {
        // Bonus items drop only when PREMIUM_SHOP_2_STATE is 1 and the pack lists at least one
        // item; otherwise the gem pack grants gems alone.
        if(MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == 1 && def.BundleItems != null && def.BundleItems.Count > 0)
        {
            // In a home level each unit spawns at once near the screen center; anywhere else the
            // items are queued in the saved bring-home rewards, one entry per unit.
            if(Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.IsHomeLevel())
            {
                var screenCenter = GuiManager.GetScreenCenterInScreenSpace();
                var dropPosition = CameraManager.Camera.ScreenToWorldPoint(screenCenter);
                DrawnObject cameraObj = null;

                for (int i = 0; i < def.BundleItems.Count; i++)
                {
                    // Amount is a count of copies: items [{A, 2}, {B, 1}] create A, A, B, each
                    // with its own impact effect and floating text.
                    for(int j = 0; j < def.BundleItems[i].Amount; j++)
                    {
                        cameraObj = DrawnObject.CreateInFreeCell(
                            PrefabDB.GetPrefab(def.BundleItems[i].BundleItemID),
                            PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"),
                            true, true, true,
                            dropPosition,
                            0.5f
                        );

                        FloatingText.CreateInfoText("+" + cameraObj.Definition.Name + "!", InfoTextColorID.Green, cameraObj, TextAppearLocationID.Right);
                    }
                }

                // move camera to last drop location
                CameraManager.Instance.SetFollowTarget(cameraObj, true);
                // After the camera follows the last object created, B in the example above, its
                // center offset is reset to zero.
                CameraManager.Instance.SetCameraCenterOffset(0, 0, 0, 0);
            }
            else
            {
                // Away from home nothing is spawned; the same A, A, B example adds three entries
                // to the saved bring-home rewards.
                for (int i = 0; i < def.BundleItems.Count; i++)
                    for (int j = 0; j < def.BundleItems[i].Amount; j++)
                        SaveLoad.AddItemToSavedBringHomeRewards(def.BundleItems[i].BundleItemID);
            }
        }
    }

    #region VERIFICATION
    /// <summary>
    /// Passes the success and failure callbacks chosen by ProcessPurchase on to
    /// GGIAPStoreHelper.VerifyPurchase and returns its result.
    /// </summary>
    private bool verifyPurchase(PurchaseEventArgs i_args, Action<string, PurchaseEventArgs> i_onSuccess, Action<string, PurchaseEventArgs> i_onFail)
    {
        return GGIAPStoreHelper.VerifyPurchase(i_args, i_onSuccess, i_onFail);
    }
    #endregion
    //========================================================================================
    // PURCHASE FAIL (NOT GOOD)
    //========================================================================================
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Both store failures and sync verification failures arrive here, so the definition lookup
        // is guarded, and only alarm bonus packs send an extra alarm funnel event.
        if(PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(product.definition.id))
        {
            PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[product.definition.id];
            if (def.IsAlarmBonus)
            {
                GGAlarmClock clock = GGAlarmClockManager.GetAlarmClockWithStoreId(def.UnityID);

                if (clock != null)
                {
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", clock.id, clock.attachedDrawnObjectGuid);
                }
            }
        }

        // Each known failure reason gets its own localized title and body; pending,
        // billing-not-ready and unrecognized reasons share the incomplete title, and any reason
        // not listed uses the unknown-error body.
        string okayLabel = ScriptLocalization.Script.Button_Okay;
        if (failureReason == PurchaseFailureReason.ExistingPurchasePending) GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, ScriptLocalization.Script.Dialog_Purcahse_StillPending_Body, okayLabel);
        else if (failureReason == PurchaseFailureReason.PaymentDeclined)   GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Declined_Title, ScriptLocalization.Script.Dialog_Purcahse_Declined_Body, okayLabel);
        else if (failureReason == PurchaseFailureReason.ProductUnavailable) GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Unavailable_Title, ScriptLocalization.Script.Dialog_Purcahse_Unavailable_Body, okayLabel);
        else if (failureReason == PurchaseFailureReason.PurchasingUnavailable) GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, ScriptLocalization.Script.Dialog_Purcahse_BillingNotReady_Body, okayLabel);
        else if (failureReason == PurchaseFailureReason.UserCancelled) GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Cancelled_Title, ScriptLocalization.Script.Dialog_Purcahse_UserCancelled_Body, okayLabel);
        else GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, ScriptLocalization.Script.Dialog_Purcahse_ErrorUnknown_Body, okayLabel);
        
        // The log uses storeSpecificId, the storefront's own id, rather than the generic UnityID
        // used elsewhere.
        GuiManager.ErrorMessage(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
                
        // Tracks the reason as its enum name, for example UserCancelled.
        Track.PurchaseGems_Failed(failureReason.ToString());
    }

    //========================================================================================
    // RESTORE PURCHASES
    //========================================================================================        
    /// <summary>
    /// For Apple platforms, recovers all previously-made purchases that haven't been finished.
    /// The buying user will be prompted for the App Store password upon calling this method.
    /// 
    /// We encapsulate purchase processing within this callback for all Apple platforms 
    /// tested(iOS, tvOS, macOS)
    /// as we do not know in advance whether the user has not already purchased a given item
    /// that has otherwise "finished" (e.g. if the app has previously run and validated purchase
    /// of an item); failing to compete a consumable purchase process across a session leaves
    /// a bad user experience.
    /// It can be aggravating if completed purchases are not processed without2-3 launches of
    /// an app when the user already "bought" a given consumable item outside the app 
    /// (e.g. preordered an app update consumable). 
    /// </summary>
    public void RestorePurchases(Action<bool> completion)
    {
        // Before initialization this returns without calling completion, so callers must not wait
        // on it in that case.
        if (!Initialized)
        {
            GuiManager.ErrorMessage ("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
        // Only iOS and macOS players restore; on every other platform completion is never invoked.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
         
            // Fetch the Apple store-specific subsystem, in a platform-specific manner
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // kick-off purchase recovery process on Apple or
            // request purchase recovery process on remote purchasing backend (server-side service may or may not be used)
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                // The bool from RestoreTransactions goes to completion unchanged; restored
                // transactions themselves are delivered by Unity IAP through ProcessPurchase, not
                // here.
                if (completion != null)
                    completion(result);
            });
        }
        else
        {
            Debug.Log("RestorePurchases not supported on this platform. Current = " + Application.platform);
        }
    }

    //========================================================================================
    // CHARTBOOST PURCHASE UTILS
    //========================================================================================

    private void SendPurchaseInfoToChartboost(PurchaseEventArgs args, PremiumCurrencyPackDefinition def)
    {
    }
}
