/*
 * Connects the framework's analytics adapter contract to the Adjust SDK. Start reads the app and
 * event tokens from the "AnalyticsService" context. Only if every read succeeds does it set
 * isReady, build an AdjustConfig and start Adjust. The tracking methods use the tokens filled in
 * by Start, so they rely on Start having run. The Adjust session and event success callbacks
 * publish the Adjust ad id through the service as an AdjustAttributionEvent. Failures are only
 * logged.
 */
using System;
using System.Collections.Generic;
using com.adjust.sdk;

namespace BrataRen.Framework.Services.Analytics {
    public class AdjustAdapter : AbstractAnalyticsAdapter {
        public const string IMPLEMENTATION_ID = "Adjust";

        #region Instance data
        private string appToken;
        private string revenueEventToken;
        private string attributionEventToken;
        /// <summary>
        /// Maps framework event names to Adjust event tokens. It is filled from the context key
        /// 'AdjustCustomEventTokenMap' and read by TrackEvent.
        /// </summary>
        private Dictionary<string, string> customEventTokenMap;

        /// <summary>
        /// Key looked up in the parameters dictionary to choose the revenue currency.
        /// </summary>
        private const string PARAMETER__ISO_CURRENCY_CODE = "isoCurrencyCode";
        #endregion

        /// <summary>
        /// Registered with context keys:
        /// 'AdjustAppToken'
        /// 'AdjustRevenueEventToken'
        /// 'AdjustAttributionEventToken'
        /// 'AdjustCustomEventTokenMap' - should be a Dictionary<string, string>.
        /// </summary>
        public AdjustAdapter() {
        }

        /// <summary>
        /// Configures Adjust from the context and starts tracking.
        /// </summary>
        public override void Start() {
            base.Start();

            // A failed context read leaves isReady false and returns before Adjust is configured
            // or started.
            isReady = SetConfigFromContext();

            if (!isReady) return;

            #region Start tracking
            // DEVELOPMENT and TEST both map to the Adjust sandbox. Any other environment counts as
            // production.
            AdjustEnvironment environment = (service.environment == Core.GGEnvironment.DEVELOPMENT || service.environment == Core.GGEnvironment.TEST) ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production;

            AdjustConfig config = new AdjustConfig( appToken, environment );
            // Production logs at Info, and sandbox logs at Verbose for more detail while testing.
            config.setLogLevel( (environment == AdjustEnvironment.Production) ? AdjustLogLevel.Info : AdjustLogLevel.Verbose );
            // The four callbacks registered here lead to the listener methods below.
            config.setSessionSuccessDelegate( this.OnAdjustSessionSuccessDelegate, IMPLEMENTATION_ID );
            config.setSessionFailureDelegate( this.OnAdjustSessionFailureDelegate, IMPLEMENTATION_ID );
            config.setEventSuccessDelegate ( this.OnAdjustEventSuccessDelegate, IMPLEMENTATION_ID );
            config.setEventFailureDelegate ( this.OnAdjustEventFailureDelegate, IMPLEMENTATION_ID );

            Adjust.start( config );
            #endregion
        }

        public override void TrackRevenue(int i_amount, Dictionary<string, string> i_parameters = null) {
            AdjustEvent trackObject = new AdjustEvent( revenueEventToken );
            // Amounts are in hundredths of the currency unit: 499 becomes 4.99. The currency
            // defaults to USD.
            trackObject.setRevenue( i_amount / 100.0f, this.getIsoCurrencyCode(i_parameters) );

            Adjust.trackEvent( trackObject );
        }

        public override object CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null) {
            // Builds the same revenue event as TrackRevenue but does not send it. It is returned
            // as an object for the caller to use.
            AdjustEvent trackObject = new AdjustEvent( revenueEventToken );
            trackObject.setRevenue( i_amount / 100.0f, this.getIsoCurrencyCode(i_parameters) );

            return trackObject;
        }

        public override void TrackEvent(string i_eventName, Dictionary<string, string> i_eventData = null) {
            // if we don't know the event, exit.
            if (!customEventTokenMap.ContainsKey( i_eventName )) {
                logger.Debug( string.Format( "Event '{0}' is not defined for this adapter.", i_eventName ) );
                return;
            }

            AdjustEvent trackObject = new AdjustEvent( customEventTokenMap[ i_eventName ] );

            Adjust.trackEvent( trackObject );
        }

        /// <summary>
        /// Adjust configuration comes only from the context read in Start, so runtime additions and
        /// removals are ignored by this adapter.
        /// </summary>
        public override void AddConfigFromContext(string i_key, Func<string> i_data) {
        }

        public override void RemoveConfigFromContext(string i_key) {
        }

        #region Listeners
        private void OnAdjustSessionSuccessDelegate(AdjustSessionSuccess i_obj) {
            logger.Debug("We got adjust adid via session. Publishing event through proxy.");
            // Each successful session publishes the ad id, so the same id can be published more
            // than once.
            GetService().PublishEvent( new AdjustAttributionEvent( i_obj.Adid ) );
        }

        private void OnAdjustSessionFailureDelegate(AdjustSessionFailure i_obj) {
            // Failures are only logged, and nothing is published.
            logger.Debug("Ad ID cannot be retrieved because session failed.");
        }

        private void OnAdjustEventSuccessDelegate(AdjustEventSuccess i_obj) {
            logger.Debug("We got adjust adid via event. Publishing event through proxy.");
            // Event successes also publish the ad id, so every tracked event that succeeds
            // publishes it again.
            GetService().PublishEvent( new AdjustAttributionEvent( i_obj.Adid ) );
        }

        private void OnAdjustEventFailureDelegate(AdjustEventFailure i_obj) {
            logger.Debug("Ad ID cannot be retrieved because event failed.");
        }
        #endregion

        #region Auxiliary functions
        private string getIsoCurrencyCode(Dictionary<string, string> i_parameters) {
            // A null dictionary or a missing 'isoCurrencyCode' key falls back to "USD".
            if ((i_parameters != null) && i_parameters.ContainsKey(PARAMETER__ISO_CURRENCY_CODE)) {
                return i_parameters[PARAMETER__ISO_CURRENCY_CODE];
            }

            return "USD";
        }

        public override string GetImplementationId() {
            return IMPLEMENTATION_ID;
        }

        private bool SetConfigFromContext() {
            Context.Context context = Context.Context.GetInstance();

            // Without the 'AnalyticsService' context section nothing is read, and Start leaves the
            // adapter not ready.
            if (!context.HasContext( "AnalyticsService" )) {
                logger.Critical("The context 'AnalyticsService' is not defined. Analytics Service will not be initialized.");
                return false;
            }

            // Only the app token is marked Required. The reads stop at the first failure, so
            // fields after it keep their earlier values.
            if (!SetConfigFromContext<string>( ref appToken, "AdjustAppToken", ConfigOptions.Required )) return false;
            if (!SetConfigFromContext<string>( ref revenueEventToken, "AdjustRevenueEventToken" )) return false;
            if (!SetConfigFromContext<string>( ref attributionEventToken, "AdjustAttributionEventToken" )) return false;
            if (!SetConfigFromContext<Dictionary<string, string>>( ref customEventTokenMap, "AdjustCustomEventTokenMap" )) return false;

            return true;
        }
        #endregion
    }
}
