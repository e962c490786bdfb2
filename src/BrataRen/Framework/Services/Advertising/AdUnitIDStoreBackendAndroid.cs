/*
 * Supplies the built-in test ad unit catalogue and the Android ID store backend. TestAdConfig's
 * three info ids are the keys the backend's test-mode swap looks up. IDs lists one entry per ad
 * type for both mobile and tablet. The Android backend adds only its log tag and a fixed tablet
 * size limit to the shared lookup logic.
 */
using BrataRen.Framework.Services.Advertising;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public static class TestAdConfig
    {
        public static readonly string BANNER = "TEST_BANNER";
        public static readonly string INTERSTITIAL = "TEST_INTERSTITIAL";
        public static readonly string REWARDED_VID = "TEST_REWARDED_VID";

        public static List<AdUnitInfo> IDs
        {
            get
            {
                // Each read builds a new six-entry list, so callers can change the result without
                // affecting later reads.
                List<AdUnitInfo> output = new List<AdUnitInfo>();

                // Mobile
                output.Add(new AdUnitInfo(AdDeviceType.MOBILE, BANNER, "YOUR_MOBILE_BANNER_AD_UNIT_ID", AdType.BANNER));
                output.Add(new AdUnitInfo(AdDeviceType.MOBILE, INTERSTITIAL, "YOUR_MOBILE_INTERSTITIAL_AD_UNIT_ID", AdType.INTERSTITIAL));
                output.Add(new AdUnitInfo(AdDeviceType.MOBILE, REWARDED_VID, "YOUR_MOBILE_REWARDED_VIDEO_AD_UNIT_ID", AdType.REWARDED_VIDEO));

                // Tablet
                output.Add(new AdUnitInfo(AdDeviceType.TABLET, BANNER, "YOUR_TABLET_BANNER_AD_UNIT_ID", AdType.BANNER));
                output.Add(new AdUnitInfo(AdDeviceType.TABLET, INTERSTITIAL, "YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID", AdType.INTERSTITIAL));
                output.Add(new AdUnitInfo(AdDeviceType.TABLET, REWARDED_VID, "YOUR_TABLET_REWARDED_VIDEO_AD_UNIT_ID", AdType.REWARDED_VIDEO));

                return output;
            }
        }
    }

    public class AdUnitIDStoreBackendAndroid : AdUnitIDStoreBackendAbstract
    {
        private const float tabletDiagonalInchesLimit = 6.0f;

        public AdUnitIDStoreBackendAndroid(bool testMode = false) : base(testMode)
        {

        }

        protected override string TAG { get { return "[AdUnitIDStoreBackendAndroid]"; } }

        public override float GetTabletDiagonalInchesLimitRatio()
        {
            // Returns the fixed 6.0 value as is, with no calculation.
            return tabletDiagonalInchesLimit;
        }
    }
}
