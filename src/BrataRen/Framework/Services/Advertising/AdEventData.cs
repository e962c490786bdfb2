using System.Collections.Generic;
using BrataRen.Framework;

namespace BrataRen.Framework.Services.Advertising {
    /// <summary>
    /// Data structure to contain ad events data.
    /// </summary>
    public class AdEventData{
		/// <summary>
		/// Leaves every property null. Because the setters are internal, only code in this assembly
		/// can fill them in later.
		/// </summary>
		public AdEventData(){}
		
		
		/// <summary>
		/// networkName and networkData default to null. The dictionary is kept by reference, so
		/// later changes made by the caller show through networkData.
		/// </summary>
		public AdEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string,object> networkData = null){
			this.adUnitInfo = adUnitInfo;
			this.networkName = networkName;
			this.networkData = networkData;
		}
		
		/// <summary>
		/// Gets the ad unit info.
		/// Description of the ad unit.
		/// </summary>
		/// <value>The ad unit info.</value>
		public AdUnitInfo adUnitInfo{ get; internal set;}

		
		/// <summary>
		/// Gets the name of the network.
		/// This helps to identify the current ad network being used by the service.
		/// </summary>
		/// <value>The name of the network.</value>
		public string networkName{ get; internal set;}
		
		
		/// <summary>
		/// Gets the network data.
		/// Additional data that the network may pass as parameters in its handler. This field is five to both SDK side and Network Ad side to
		/// communicate application level information. This field may also be used to pass on propagate other network data which may have been
		/// extracted in a call but the controller might not be using. e.g For profit calculation or meta data like ad zone title or integration type.
		/// </summary>
		/// <value>The network data.</value>
		public Dictionary<string,object> networkData{ get; internal set;}
	}
}
