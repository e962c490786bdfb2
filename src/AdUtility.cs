/*
 * Sends ad events to an analytics service as a flat string map. RegisterProvider must run first,
 * and until then TrackAdEvent does nothing. Each call builds a fresh parameter map and adds the
 * network's adUnitID when one is supplied. It then merges in the extra parameters from
 * SetExtraAnalyticParameters and posts everything under one event name.
 */
using System.Collections.Generic;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Advertising;

public class AdUtility : IHasOPDependency<IAnalyticsService>
{
    private IAnalyticsService _analyticsProvider;
    private Dictionary<string, string> _analyticsParameters;

    public AdUtility() { }

    public void RegisterProvider(IAnalyticsService provider)
    {
        _analyticsProvider = provider;
    }

    /// <summary>
    /// Every ad type is posted under the same "ad_request" event name, and the type argument only
    /// becomes a parameter. A null networkType is sent as an empty string.
    /// </summary>
    public void TrackAdEvent(string type, string adUnitID, string networkType = null, Dictionary<string, object> networkData = null)
    {
        if (_analyticsProvider != null)
        {
            Dictionary<string, string> analyticsParameters = new Dictionary<string, string>
            {
                { "type", type },
                { "ad_unit_id", adUnitID },
                { "network_type", networkType != null ? networkType : string.Empty }
            };

            if (networkData != null && networkData.ContainsKey("adUnitID"))
                analyticsParameters.Add("mp_adUnitID", networkData["adUnitID"].ToString());

            AppendAnalyticsParameters(ref analyticsParameters);

            _analyticsProvider.TrackEvent("ad_request", analyticsParameters);
        }
    }

    public void SetExtraAnalyticParameters(Dictionary<string, string> parameters)
    {
        // Keeps the caller's dictionary itself, so later edits to it show up in later events.
        // Passing null turns merging off.
        _analyticsParameters = parameters;
    }

    private void AppendAnalyticsParameters(ref Dictionary<string, string> parameters)
    {
        if (_analyticsParameters != null)
        {
            foreach (KeyValuePair<string, string> kv in _analyticsParameters)
            {
                // Dictionary.Add throws if an extra key equals one already present, such as
                // "type", "ad_unit_id" or "mp_adUnitID".
                parameters.Add(kv.Key, kv.Value);
            }
        }
    }
}
