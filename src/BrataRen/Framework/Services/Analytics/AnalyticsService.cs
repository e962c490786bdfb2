/*
 * Fans analytics calls out to a list of adapters and tracks whether all of them came up. The
 * constructor links each adapter back to this service. Awake reads the environment from the
 * AnalyticsService context and wakes every adapter. Start needs an IPersistencyService registered
 * with the ServiceLocator; it starts adapters in list order and marks the service ready only when
 * each reports ready. Tracking and event publishing are refused with a critical log until then,
 * while config changes, adapter lookup and server revenue events work at any time.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.Analytics
{
    public class AnalyticsService : AbstractService, IAnalyticsService
    {
        /// <summary>
        /// Receives events passed to PublishEvent, and only while the service is ready.
        /// </summary>
        public event Action<AnalyticsImplementationEvent> implementationEventDelegate;

        [ServiceDependency(typeof(IPersistencyService))]
        private IPersistencyService db;

        /// <summary>
        /// Holds the caller's list itself, not a copy. Its order decides the order of Awake, Start
        /// and every fan-out call.
        /// </summary>
        private readonly List<IAnalyticsAdapter> implementations = null;

        public GGEnvironment environment { get; private set; }

        /// <summary>
        /// Set only at the end of a Start in which every adapter reported ready. Nothing here sets
        /// it back to false, including Destroy.
        /// </summary>
        private bool isReady = false;
        public AnalyticsService(List<IAnalyticsAdapter> implementations = null)
        {
            // Null gives the two built-in adapters. An empty list stays empty, so Start would then
            // mark the service ready without any adapter.
            if(implementations == null)
            {
                implementations = new List<IAnalyticsAdapter>();
                implementations.Add(new BrasaBexAdapter());
                implementations.Add(new AdjustAdapter());
            }

            this.implementations = implementations;

            int serviceLength = this.implementations.Count;
            for (int i = 0; i < serviceLength; i++)
            {
                // Gives each adapter a reference to this service before any lifecycle call.
                this.implementations[i].SetService(this);
            }
        }

        public bool IsReady()
        {
            return isReady;
        }

        public void Awake()
        {
            Context.Context context = Context.Context.GetInstance();
            // Without this context, the adapters are never woken and environment keeps its default
            // value.
            if(!context.HasContext("AnalyticsService"))
            {
                logger.Critical("The context 'AnalyticsService' is not defined. Analytics Service will not be initialized.");
                return;
            }
            if(context.ContainsData("AnalyticsService", "Environment"))
            {
                // CoreSDKContextUpdater writes GGApp.Environment into this entry.
                environment = (GGEnvironment) context.GetData("AnalyticsService", "Environment");
            }
            else
            {
                environment = GGEnvironment.PRODUCTION;
            }

            // Init all the adapter before starting.
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                implementations[i].Awake();
            }
        }

        public void Start()
        {
            if(!ServiceLocator.Instance.HasService<IPersistencyService>())
            {
                logger.Critical("IPersistencyService is required for AnalyticsService. Please Boot this service first.");
                return;
            }
            
            // Start all the adapter.
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                IAnalyticsAdapter implementation = implementations[i];
                implementation.Start();
                // if any of the adapter is not ready, analytics service is not ready.
                if(!implementation.IsReady())
                {
                    logger.Critical(string.Format("'{0}' AnalyticsAdapter is not ready. Please check the Config.",implementation.GetImplementationId()));
                    return;
                }
            }
            isReady = true;
        }

        public void Destroy()
        {
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                implementations[i].Destroy();
            }
        }
        /// <summary>
        /// Create a Revenue event which is supported on the server side.
        /// Object response may change according to the implementation.
        /// </summary>
        /// <returns>The server Revenue event.</returns>
        /// <param name="i_amount">amount of currency spend</param>
        /// <param name="i_parameters">additional parameters</param>
        public object CreateServerRevenueEvent(string i_implementation, int i_amount, Dictionary<string, string> i_parameters = null)
        {
            // Returns null for an empty id or an id that no adapter matches. Readiness is not
            // checked, so this works before Start.
            object serverEvent = null;
            if(!string.IsNullOrEmpty(i_implementation))
            {
                IAnalyticsAdapter analyticsAdapter = GetImplementationById(i_implementation);
                if(analyticsAdapter != null)
                    serverEvent = analyticsAdapter.CreateServerRevenueEvent(i_amount, i_parameters);
            }
            return serverEvent;
        }

        public void TrackRevenue (int amount, Dictionary<string, string> parameters = null)
        {
            if (!CheckIfReady ())
                return;
            
            // Each adapter gets the same amount and the same dictionary instance, in list order.
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
                implementations[i].TrackRevenue(amount, parameters);
        }
        /// <summary>
        /// Track the specified event. Params cannot contain keywords.
        /// Refer to RevenueParameters and EventParameters for configuration.
        /// </summary>
        /// <param name="eventName">Event type.</param>
        /// <param name="eventData">Event data.</param>
        public void TrackEvent(string eventName, Dictionary<string , string> eventData = null)
        {
            if (!CheckIfReady ())
                return;
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                implementations[i].TrackEvent(eventName, eventData);
            }
        }
        /// <summary>
        /// Adds the config from context for implementations. Used for inner core logic. Keys for Consts.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="data">Data.</param>
        public void AddConfigFromContext(string key, Func<string>data)
        {
            // Passes the Func itself, not its result, to every adapter. This is not gated by
            // readiness.
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                implementations[i].AddConfigFromContext(key, data);
            }
        }
        public void RemoveConfigFromContext(string key)
        {
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                implementations[i].RemoveConfigFromContext(key);
            }
        }
        public void PublishEvent(AnalyticsImplementationEvent i_e)
        {
            if(!CheckIfReady())
                return;

            // The null check avoids invoking an event that has no subscribers.
            if(implementationEventDelegate != null)
                implementationEventDelegate(i_e);
        }
        /// <summary>
        /// Linear search that returns the first adapter whose id equals i_id by case-sensitive
        /// string comparison, or null.
        /// </summary>
        public IAnalyticsAdapter GetImplementationById(string i_id)
        {
            IAnalyticsAdapter toReturn = null;
            int length = implementations.Count;
            for (int i = 0; i < length; i++)
            {
                if(implementations[i].GetImplementationId() == i_id)
                {
                    toReturn = implementations[i];
                    break;
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the dependency field; nothing in this class assigns it.
        /// </summary>
        public IPersistencyService GetDB()
        {
            return db;
        }

        /// <summary>
        /// Logs a critical message on every refused call, not only the first.
        /// </summary>
        private bool CheckIfReady()
        {
            if(!isReady)
            {
                logger.Critical("You cannot use this service, because it is not ready. Please make sure that is properly booted.");
                return false;
            }
            return true;
        }
    }
}
