using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
    /// <summary>
    /// The analytics service: tracks events through every adapter, builds server revenue events
    /// with a named one, and passes implementation events on to its listeners.
    /// </summary>
    public interface IAnalyticsService : IService
    {
        void TrackEvent(string eventName, Dictionary<string, string> eventData = null);
        object CreateServerRevenueEvent(string i_implementation, int i_amount, Dictionary<string, string> i_parameters = null);
        void PublishEvent(AnalyticsImplementationEvent i_e);
    }
}
