/*
 * Event payloads for ad errors, banner displays and rewards, each adding its own fields on top of
 * what the base constructor takes. The setters are internal, so code outside the assembly can only
 * read these fields. Nullable optional arguments let a caller omit a value and leave the field at
 * its default.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdErrorEventData : AdEventData
    {
        public string errorString
        {
            get;
            internal set;
        }

        public AdErrorEventData():base()
        {

        }

        public AdErrorEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, string errorString = null):base(adUnitInfo, networkName, networkData)
        {
            this.errorString = errorString;
        }
    }

    public class AdBannerShownEventData : AdEventData
    {
        public float width
        {
            get;
            internal set;
        }

        public float height
        {
            get;
            internal set;
        }

        public AdBannerShownEventData() : base()
        {

        }

        public AdBannerShownEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, float? width = null, float? height = null) : base(adUnitInfo, networkName, networkData)
        {
            // A null width or height leaves the property at 0, so 0 can mean either not reported
            // or an actual zero size.
            if(width != null)
            {
                this.width = width.Value;
            }

            if(height != null)
            {
                this.height = height.Value;
            }
        }
    }

    public class RewardReceivedEventData : AdEventData
    {
        public string currencyType
        {
            get;
            internal set;
        }

        public float amount
        {
            get;
            internal set;
        }

        public RewardReceivedEventData() : base()
        {

        }

        public RewardReceivedEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, string currencyType = null, float? amount = null) : base(adUnitInfo, networkName, networkData)
        {
            // currencyType is stored as given, null included, while a null amount leaves the
            // property at 0.
            this.currencyType = currencyType;

            if (amount != null)
            {
                this.amount = amount.Value;
            }
        }
    }
}
