/*
 * Holds a production and a test catalogue of ad unit entries and resolves which entry to use for a
 * device type and logical info id. Production entries come only from SetAdUnitIdConfig. Test
 * entries come from TestAdConfig.IDs or a custom list and exist only while test mode is on.
 * Lookups apply two rewrites: tablet banners fall back to mobile banners when the screen lacks
 * space, and in test mode a resolved entry is swapped for the test unit of the same ad type.
 * Subclasses add only a tablet size limit and a log tag.
 */
using BrataRen.Framework.Services.Advertising;
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public abstract class AdUnitIDStoreBackendAbstract
    {
        /// <summary>
        /// Production catalogue, filled by SetAdUnitIdConfig and never cleared in this class.
        /// </summary>
        protected AdUnitIDStoreStack adUnitIdStack;
        /// <summary>
        /// Null whenever testMode is false. Reads of it below happen only in test mode or behind a
        /// null check.
        /// </summary>
        protected AdUnitIDStoreStack testAdUnitIdStack;
        protected bool testMode;

        public abstract float GetTabletDiagonalInchesLimitRatio();

        /// <summary>
        /// Starts true, so the tablet-to-mobile banner fallback stays off until
        /// SetScreenHasEnoughSpaceToShowBanner(false) is called.
        /// </summary>
        protected bool screenHasEnoughSpaceToShowBanner = true;

        public AdUnitIDStoreBackendAbstract(bool testMode = false)
        {
            adUnitIdStack = new AdUnitIDStoreStack();
            // testMode starts false, so passing false changes nothing and the test catalogue stays
            // null. Passing true builds the catalogue from TestAdConfig.IDs.
            SetTestMode(testMode);
        }

        protected virtual string TAG { get { return "[AdUnitIDStoreBackendAbstract]"; } }

        #region Public Methods
        public void SetTestMode(bool value)
        {
            // Only a real change rebuilds or drops the test catalogue, so setting true twice keeps
            // a custom list loaded in between.
            if (testMode != value)
            {
                testMode = value;
                DebugLog("Test Mode Value Has Changed: " + value);
                if (value == true)
                {
                    testAdUnitIdStack = new AdUnitIDStoreStack();
                    SetAdUnitIdConfigWithIntoStack(TestAdConfig.IDs, testAdUnitIdStack);
                }
                else
                {
                    testAdUnitIdStack = null;
                }
            }
        }

        public bool GetTestMode()
        {
            return testMode;
        }

        public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
        {
            if (!testMode)
            {
                // Switching test mode on first loads the default test ids, which the Clear below
                // then replaces with the custom list.
                SetTestMode(true);
            }

            DebugLog("Setting custom test mode id list.");
            testAdUnitIdStack.Clear();
            SetAdUnitIdConfigWithIntoStack(testModeIdList, testAdUnitIdStack);
        }

        public void RestoreTestModeIdList()
        {
            // When test mode is off, switching it on already loads the default list, so only the
            // other branch needs to reload.
            if (!testMode)
            {
                SetTestMode(true);
            }
            else
            {
                DebugLog("Restoring actual test mode id list.");
                testAdUnitIdStack.Clear();
                SetAdUnitIdConfigWithIntoStack(TestAdConfig.IDs, testAdUnitIdStack);
            }
        }

        public virtual void SetScreenHasEnoughSpaceToShowBanner(bool value)
        {
            if (screenHasEnoughSpaceToShowBanner != value)
            {
                screenHasEnoughSpaceToShowBanner = value;
                DebugLog("Screen Has Enough Space To Show Banner Value Has Changed: " + value);
            }
        }

        public void SetAdUnitIdConfig(List<AdUnitInfo> adUnitInfoList)
        {
            // Appends without clearing. An entry whose device type and info id are already present
            // makes the stack's dictionary throw.
            SetAdUnitIdConfigWithIntoStack(adUnitInfoList, adUnitIdStack);
        }

        public virtual AdUnitInfo GetAdUnitIdInfo(AdDeviceType deviceType, string infoId, ref bool foundMatch)
        {
            // foundMatch reports whether production has the info id at all, even when that entry
            // is then discarded for an empty ad unit id.
            foundMatch = false;

            AdUnitInfo output = adUnitIdStack.GetAdUnitInfo(deviceType, infoId);

            if (output != null)
            {
                foundMatch = true;

                if (string.IsNullOrEmpty(output.adUnitId))
                {
                    output = null;
                }
                else if (output.adType == AdType.BANNER && deviceType == AdDeviceType.TABLET && !screenHasEnoughSpaceToShowBanner) // There is no space for tablet banners, Fallback to Mobile Banner.
                {
                    // deviceType is reassigned so the test-mode swap below looks up the mobile
                    // test banner. If production has no mobile entry, output becomes null and no
                    // swap happens.
                    deviceType = AdDeviceType.MOBILE;
                    output = adUnitIdStack.GetAdUnitInfo(AdDeviceType.MOBILE, infoId);
                    DebugLog("[Fallback] Replacing Tablet Unit ID with Mobile Unit ID, because we don't have enough space to show banner. Replaced AdUnitID: " + (output == null ? null : output.adUnitId));
                }
            }
            else if (testMode)
            {
                // Info ids missing from production are looked up in the test catalogue, and a hit
                // there still goes through the swap below.
                output = testAdUnitIdStack.GetAdUnitInfo(deviceType, infoId);
            }

            // Example: in test mode, a TABLET entry of type BANNER is replaced by the test
            // catalogue's TABLET entry keyed TestAdConfig.BANNER. Any other ad type gives null.
            if (output != null && testMode)
            {
                // Replace output with Test Mode Ad Unit ID.
                string testInfoId = null;
                switch (output.adType)
                {
                    case AdType.BANNER:
                        testInfoId = TestAdConfig.BANNER;
                        break;

                    case AdType.INTERSTITIAL:
                        testInfoId = TestAdConfig.INTERSTITIAL;
                        break;

                    case AdType.REWARDED_VIDEO:
                        testInfoId = TestAdConfig.REWARDED_VID;
                        break;
                }

                if (testInfoId == null)
                {
                    output = null;
                }
                else
                {
                    string log_prevTestModeAdUnitId = output.adUnitId;
                    output = testAdUnitIdStack.GetAdUnitInfo(deviceType, testInfoId);

                    string log_currTestModeAdUnitId = (output == null ? null : output.adUnitId);
                    DebugLog("[TestMode] We are replacing current ad unit " + infoId + " (" + log_prevTestModeAdUnitId + ") with " + testInfoId + " (" + log_currTestModeAdUnitId + ")");
                }
            }

            return output;
        }

        public virtual AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
        {
            AdUnitInfo output = adUnitIdStack.GetAdUnitInfoByAdUnitId(adUnitId);
            // Production wins, and the test catalogue is searched only when it exists and
            // production has no entry with that id.
            if (output == null && testAdUnitIdStack != null)
            {
                output = testAdUnitIdStack.GetAdUnitInfoByAdUnitId(adUnitId);
            }
            return output;
        }

        public virtual string[] GetAllAdUnitIds(AdDeviceType deviceType, AdType adTypeFilter = AdType.UNKOWN)
        {
            List<string> adUnitIdList = new List<string>();

            AdUnitInfo[] adUnitInfoArray = GetAllAdInfo(deviceType);
            int count = adUnitInfoArray.Length;
            for (int i = 0; i < count; i++)
            {
                // AdType.UNKOWN means no filter, so every listed ad unit id for the device type is
                // returned.
                if (adTypeFilter == AdType.UNKOWN || adTypeFilter == adUnitInfoArray[i].adType)
                {
                    adUnitIdList.Add(adUnitInfoArray[i].adUnitId);
                }
            }

            return adUnitIdList.ToArray();
        }

        public virtual AdUnitInfo[] GetAllAdInfo(AdDeviceType deviceType)
        {
            List<AdUnitInfo> output = new List<AdUnitInfo>();

            List<AdUnitInfo> adUnitInfoList;
            // In test mode only the test catalogue is listed, and production entries are ignored.
            if (testMode == true)
            {
                adUnitInfoList = testAdUnitIdStack.GetAllAdUnitInfo();
            }
            else
            {
                adUnitInfoList = adUnitIdStack.GetAllAdUnitInfo();
            }

            int count = adUnitInfoList.Count;
            AdUnitInfo adUnitInfoRef;
            // Example: for TABLET with no banner space, the result holds the tablet interstitials
            // and rewarded videos in insertion order, followed by every mobile banner.
            bool isFallbackToMobileNeeded = (deviceType == AdDeviceType.TABLET && !screenHasEnoughSpaceToShowBanner);

            for (int i = 0; i < count; i++)
            {
                adUnitInfoRef = adUnitInfoList[i];
                if (
                    adUnitInfoRef.deviceType != deviceType ||
                    string.IsNullOrEmpty(adUnitInfoRef.adUnitId)
                    )
                {
                    continue;
                }

                if (isFallbackToMobileNeeded && adUnitInfoRef.adType == AdType.BANNER)
                {
                    continue;
                }

                output.Add(adUnitInfoRef);
            }

            if (isFallbackToMobileNeeded)
            {
                // Fallback to Mobile
                for (int i = 0; i < count; i++)
                {
                    adUnitInfoRef = adUnitInfoList[i];
                    if (
                        adUnitInfoRef.deviceType == AdDeviceType.MOBILE &&
                        adUnitInfoRef.adType == AdType.BANNER &&
                        !string.IsNullOrEmpty(adUnitInfoRef.adUnitId)
                        )
                    {
                        output.Add(adUnitInfoRef);
                    }
                }
            }

            return output.ToArray();
        }

        #endregion

        #region Protected Methods
        protected void DebugLog(String text)
        {
            UnityEngine.Debug.Log(TAG + " " + text);
        }
        #endregion

        #region Helper Methods
        private void SetAdUnitIdConfigWithIntoStack(List<AdUnitInfo> adUnitInfoList, AdUnitIDStoreStack stack)
        {
            // Entries are added in list order, so a duplicate part-way through leaves the earlier
            // entries in the stack.
            int count = adUnitInfoList.Count;
            for (int i = 0; i < count; i++)
            {
                stack.Add(adUnitInfoList[i]);
            }
        }
        #endregion
    }
}
