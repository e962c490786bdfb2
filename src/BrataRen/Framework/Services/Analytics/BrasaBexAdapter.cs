/*
 * Connects the analytics adapter contract to the GA SDK from BrataRen.Framework.GGAnalytics. Start
 * fills one GAConfig from app settings, the user service and the "AnalyticsService" context. It
 * calls GA.Init only if the reads succeed and GA accepts the config. Tracking calls pass straight
 * to GA. SetService subscribes to the service's implementation events. When an Adjust attribution
 * event arrives, its ad id is sent to GA once, guarded by a flag kept in the service's database.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.GGAnalytics;
using BrataRen.Framework.GGAnalytics.SDK;

namespace BrataRen.Framework.Services.Analytics {
    public class BrasaBexAdapter : AbstractAnalyticsAdapter {
        public const string IMPLEMENTATION_ID = "BrasaBex";

        /// <summary>
        /// Database key of the flag recording that the Adjust attribution has already been sent to
        /// GA.
        /// </summary>
        private const string ATTRIBUTION_SENT_DB_KEY = "AttributionSent";

        #region Instance data
        /// <summary>
        /// The field is readonly, but its contents change: Start, AddConfigFromContext and
        /// RemoveConfigFromContext all edit this one config object.
        /// </summary>
        private readonly GAConfig config = new GAConfig(true);
        #endregion

        /// <summary>
        /// Registered with context keys:
        /// 'ApplicationId'
        /// 'ApplicationVersion'
        /// 'IDFA'
        /// 'UserUniqueId'
        /// 'PayloadExtras' - should be a Dictionary<string, Func<string>>.
        /// </summary>
        public BrasaBexAdapter() {
        }

        /// <summary>
        /// Configures GA from the context and initializes it.
        /// </summary>
        public override void Start() {
            base.Start();

            // The && short-circuits, so GA.IsValidConfig runs only when the context read
            // succeeded.
            isReady = SetConfigFromContext() && GA.IsValidConfig( config );

            if (!isReady) return;

            GA.Init( config );
        }

        public override void Destroy() {
            // Passing null unsubscribes the handler from the current service before the base class
            // tears down.
            SetService(null);

            base.Destroy();
        }

        public override void SetService( AnalyticsService i_service ) {
            // Passing a service adds the handler without removing it from an earlier service.
            // Passing null removes it from the current service.
            if (i_service != null) {
                i_service.implementationEventDelegate += this.OnImplementationEventReceived;
            } else if (service != null) {
                // This must run before base.SetService replaces the service field, because it
                // unsubscribes from the old service held there.
                service.implementationEventDelegate -= this.OnImplementationEventReceived;
            }

            base.SetService(i_service);
        }

        public override void TrackRevenue(int i_amount, Dictionary<string, string> i_parameters = null) { GA.TrackRevenue( i_amount, i_parameters ); }
        public override void TrackEvent(string i_eventName, Dictionary<string, string> i_eventData = null) { GA.TrackEvent( i_eventName, i_eventData ); }
        public override object CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null) { return GA.CreateServerRevenueEvent( i_amount, i_parameters ); }

        public override void AddConfigFromContext(string i_key, Func<string> i_data) {
            // Adds the key or replaces its value. Each value is a function that yields the payload
            // value.
            if (config.PayloadAdditions.ContainsKey( i_key )) {
                config.PayloadAdditions[ i_key ] = i_data;
            } else {
                config.PayloadAdditions.Add( i_key, i_data );
            }
        }

        public override void RemoveConfigFromContext(string i_key) {
            // A key that is not present is ignored.
            if (config.PayloadAdditions.ContainsKey( i_key )) {
                config.PayloadAdditions.Remove( i_key );
            }
        }

        private void OnImplementationEventReceived(AnalyticsImplementationEvent i_e) {
            // The event is recognised by its type string. The cast below relies on that string
            // always coming with an AdjustAttributionEvent.
            if (i_e.type == "AdjustAttributionEvent") {
                Database.IPersistencyService db = service.GetDB();

                // The flag defaults to false. Once it is set, every later attribution event is
                // skipped, even one with a different ad id.
                if (!db.GetBool( ATTRIBUTION_SENT_DB_KEY, false )) {
                    GA.TrackAttribution( ((AdjustAttributionEvent)i_e).adId, null, null );
                    db.SetBool( ATTRIBUTION_SENT_DB_KEY, true, false );
                } else {
                    logger.Debug("Adjust attribution sent previously. Skipping resending.");
                }
            }
        }

        public override string GetImplementationId() {
            return IMPLEMENTATION_ID;
        }

        public bool SetConfigFromContext() {
            // Starts from the Android package version name. The context key 'ApplicationVersion'
            // is read into this same field further down.
            config.ApplicationVersion = Core.AppSettings.version;

            // The IDFA and user id come from the user service only when one is registered with the
            // service locator.
            if (ServiceLocator.Instance.HasService<User.IUserService>()) {
                User.IUserService userService = ServiceLocator.Instance.GetService<User.IUserService>();
                config.SetIDFA( userService.GetIDFA() );
                config.SetUserId( userService.GetUserID() );
            }

            Context.Context context = Context.Context.GetInstance();

            if (!context.HasContext( "AnalyticsService" )) {
                logger.Critical("The context 'AnalyticsService' is not defined. Analytics Service will not be initialized.");
                return false;
            }

            // ApplicationId is the only Required key. The reads stop at the first failure and
            // leave the later fields untouched.
            if (!SetConfigFromContext<string>( ref config.ApplicationId, "ApplicationId", ConfigOptions.Required )) return false;
            if (!SetConfigFromContext<string>( ref config.ApplicationVersion, "ApplicationVersion" )) return false;
            if (!SetConfigFromContext<string>( ref config.IDFA, "IDFA" )) return false;
            if (!SetConfigFromContext<string>( ref config.UserUniqueId, "UserUniqueId" )) return false;
            // Extra payload entries from the context fill the same PayloadAdditions map that
            // AddConfigFromContext and RemoveConfigFromContext edit.
            if (!SetConfigFromContext<Dictionary<string, Func<string>>>( ref config.PayloadAdditions, "PayloadExtras" )) return false;

            // BufferType is optional. When it is missing, SYNC is used.
            if (context.ContainsData( "AnalyticsService", "BufferType" )) {
                config.bufferType = (BufferType)context.GetData( "AnalyticsService", "BufferType" );
            } else {
                config.bufferType = BufferType.SYNC;
            }

            // DEVELOPMENT and TEST run GA in LOCAL mode, and every other environment runs in
            // REMOTE mode. This reads service, so a service must be set before Start.
            config.SetMode( (service.environment == Core.GGEnvironment.DEVELOPMENT || service.environment == Core.GGEnvironment.TEST) ? Mode.LOCAL : Mode.REMOTE );

            return true;
        }
    }
}
