/*
 * The contract the AnalyticsService drives for one backend: lifecycle calls, a readiness check and
 * an id, and revenue and event tracking with optional string parameters. Context config is
 * registered under a key as a function that returns a string, and RemoveConfigFromContext drops it
 * by the same key. The service is handed to the adapter through SetService.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
    /// <summary>
    /// One analytics backend driven by the AnalyticsService.
    /// </summary>
    public interface IAnalyticsAdapter
    {
        void SetService(AnalyticsService i_service);
        void Awake();
        void Start();
        void Destroy();
        bool IsReady();
        string GetImplementationId();

        object CreateServerRevenueEvent(int i_amount, Dictionary<string, string> i_parameters = null);
        void TrackRevenue(int i_amount, Dictionary<string, string> i_parameters = null);
        void TrackEvent(string i_eventName, Dictionary<string, string> i_eventData = null);
        void AddConfigFromContext(string i_key, Func<string> i_data);
        void RemoveConfigFromContext(string i_key);
    }
}
