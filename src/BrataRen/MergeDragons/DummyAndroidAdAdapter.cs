using BrataRen.Framework.Services.Advertising;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The Android ad service of the game: the MoPub adapter run on the test (dummy) ad units of
    /// TestAdConfig, with rewarded videos on. Ads come only from what the ad network has to show
    /// for these units; the adapter grants nothing by itself.
    /// </summary>
    public class DummyAndroidAdAdapter : MoPubAdapter
    {
        /// <summary>
        /// Info id of the rewarded video unit that the game shows.
        /// </summary>
        public static readonly string REWARDED_VIDEO_INFO_ID = TestAdConfig.REWARDED_VID;

        public DummyAndroidAdAdapter()
            : base(TestAdConfig.IDs, TestAdConfig.BANNER, true, null, new string[] { REWARDED_VIDEO_INFO_ID }, true)
        {
        }
    }
}
