using System.Linq;


namespace BrataRen.Framework.Services.Advertising {
    /// <summary>
    /// Description of an ad unit.
    /// Advertising Service expects instances of this class to identify the settings of ad units on local level.
    /// </summary>
    public class AdUnitInfo{
		/// <summary>
		/// Stores the arguments as given, with no checks, so null or empty ids are accepted. The
		/// setters are internal, so code outside this assembly can set these values only through
		/// this constructor.
		/// </summary>
		public AdUnitInfo (AdDeviceType deviceType, string infoId, string adUnitId, AdType adType)
		{
			this.deviceType = deviceType;
			this.infoId = infoId;
			this.adUnitId = adUnitId;
			this.adType = adType;
		}
		
		/// <summary>
		/// Device type of the ad unit device (Android or iOS).
		/// Advertising Service instance initializes with the current platform.
		/// </summary>
		/// <value>The type of the device.</value>
		public AdDeviceType deviceType{ get; internal set; }
		
		
		/// <summary>
		/// Info id of the ad unit. An application may have more than one ad networks. Each has separate ad units. 
		/// Each configuration in AdMob must have an app id and ad unit ids. 
		/// So in case of a single ad server configuration (AdMob or MoPub), infoId is same as ad unit id.
		/// But for multiple ad unit configuration (like LevelPlay and AdMob for Unity), each ad unit is from a different ad server.
		/// 
		/// infoId helps to identify which ad unit is being used at a time when shared between both the ad networks.
		/// In case of multiple ad server configurations, use adNetwork along with infoId to identify the ad server the ad unit is associated with.
		/// </summary>
		/// <value>The info identifier.</value>
		public string infoId{ get; internal set; }
		
		/// <summary>
		/// Ad unit id of the ad unit according to the ad networks for the respective platform (Android & iOS).
		/// This information is mostly not required at the level of the service or ad controller but may be required by a few ad networks.
		/// </summary>
		/// <value>The ad unit identifier.</value>
		public string adUnitId{ get; internal set; }
		
		/// <summary>
		/// Gets the type of the ad, i.e Video, Interstitial, Banner of Reward.
		/// This is a flag used to determine which sort of ad unit to retrieve during different ad calls.
		/// </summary>
		/// <value>The type of the ad.</value>
		public AdType adType{ get; internal set; }
	}
}
