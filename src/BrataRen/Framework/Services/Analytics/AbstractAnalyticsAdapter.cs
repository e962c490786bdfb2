/*
 * Base class for analytics adapters: subclasses supply the tracking and context-config members,
 * while this class keeps the owning service, a readiness flag and a lazily created logger. Its
 * helpers copy one value from the shared Context section "AnalyticsService" into a subclass field.
 * ConfigOptions flags decide whether a missing or null value counts as an error. On failure each
 * helper logs a critical message and returns false; otherwise it returns true.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Services.Analytics {
    public abstract class AbstractAnalyticsAdapter : IAnalyticsAdapter {
        public abstract object CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null);
        public abstract void TrackRevenue(int i_amount, Dictionary<string, string> i_parameters = null);
        public abstract void TrackEvent(string i_eventName, Dictionary<string, string> i_eventData = null);
        public abstract void AddConfigFromContext(string i_key, Func<string> i_data);
        public abstract void RemoveConfigFromContext(string i_key);
        public abstract string GetImplementationId();

        protected AnalyticsService service;
        /// <summary>
        /// Nothing here assigns it, so IsReady returns false until a subclass sets it.
        /// </summary>
        protected bool isReady;
        public virtual void SetService (AnalyticsService i_service) => service = i_service;

        public IAnalyticsService GetService () => service;
        
        public virtual void Start() { }
        public virtual void Awake() { }

        protected readonly string CONTEXT_DOES_NOT_CONTAIN_MANDOTARY_X = "The context does not contain mandotary property '{0}'. Analytics Service will not be initialized.";
        protected readonly string CONTEXT_DOES_NOT_CONTAIN_A_VALID_X_TYPE_Y = "The context does not contain a valid {0}. It should be type of {1}.";
        
        private LogWriter _logger;

        /// <summary>
        /// Created on first read from the runtime type, so log lines name the concrete subclass.
        /// The private setter discards any value it is given.
        /// </summary>
        protected LogWriter logger { 
            get { 
                if (_logger == null) _logger = GGLogger.GetLogWriter (this.GetType (), false);
                return _logger;
            } 
            private set {} 
        }

        public virtual void Destroy() { }
        public bool IsReady() { return isReady; }

        /// <summary>
        /// A missing key is an error only when Required is set; otherwise the field is left
        /// untouched and true is returned. A present value that is not a T becomes null through as.
        /// That null fails unless Nullable is set, in which case null is written to the field.
        /// </summary>
        protected bool SetConfigFromContext<T>(ref T i_configVar, string i_contextKey, int i_options = 0) where T : class {
            var ctx = Context.Context.GetInstance ();
            if (!ctx.ContainsData ("AnalyticsService", i_contextKey)) {
                if (CheckOption (i_options, ConfigOptions.Required)) {
                    logger.Critical (String.Format (CONTEXT_DOES_NOT_CONTAIN_MANDOTARY_X, i_contextKey));
                    return false;
                } else {
                    return true;
                }
            }
            
            T configVar = ctx.GetData ("AnalyticsService", i_contextKey) as T;
            
            if (configVar == null && !CheckOption(i_options, ConfigOptions.Nullable)) {
                logger.Critical (String.Format (CONTEXT_DOES_NOT_CONTAIN_A_VALID_X_TYPE_Y, i_contextKey, typeof (T)));
                return false;
            }
            
            i_configVar = configVar;

            return true;
        }
        
        /// <summary>
        /// Same steps and results as SetConfigFromContext, with T further limited to IComparable.
        /// </summary>
        protected bool SetConfigEnumFromContext<T>(ref T i_configVar, string i_contextKey, int i_options = 0) where T : class, IComparable {
            var ctx = Context.Context.GetInstance ();
            if (!ctx.ContainsData ("AnalyticsService", i_contextKey)) {
                if (CheckOption (i_options, ConfigOptions.Required)) {
                    logger.Critical (String.Format (CONTEXT_DOES_NOT_CONTAIN_MANDOTARY_X, i_contextKey));
                    return false;
                } else {
                    return true;
                }
            }
            
            T configVar = ctx.GetData ("AnalyticsService", i_contextKey) as T;
            
            if (configVar == null && !CheckOption(i_options, ConfigOptions.Nullable)) {
                logger.Critical (String.Format (CONTEXT_DOES_NOT_CONTAIN_A_VALID_X_TYPE_Y, i_contextKey, typeof (T)));
                return false;
            }
            
            i_configVar = configVar;

            return true;
        }
        
        /// <summary>
        /// True when every bit of i_option is set. For i_options 3 (Required | Nullable) and
        /// i_option Required (1), 3 &amp; 1 = 1, so the result is true. Passing None (0) as
        /// i_option always gives true.
        /// </summary>
        protected static bool CheckOption (int i_options, int i_option) {
            return (i_options & i_option) == i_option;
        }
    }
}
