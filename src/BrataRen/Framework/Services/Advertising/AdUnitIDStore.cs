/*
 * Resolves ad unit ids and their info for the current device class, handing storage and test-mode
 * handling to a backend chosen by the test flag. The constructor picks the backend and loads the
 * config list. It then measures the screen once to decide phone or tablet, and whether a 728-point
 * banner fits. Lookups that take no explicit device type are filtered by that phone or tablet
 * choice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
	public class AdUnitIDStore
	{
		private const string TAG = "[AdUnitIDStore]";
		private bool isTablet = false;
		private AdUnitIDStoreBackendAbstract backend;

		/*
		 * Public methods of AdUnitIDStore
		 */
		public AdUnitIDStore(List<AdUnitInfo> adUnitIdInfoList, bool testMode = false)
		{
			backend = AdUnitIDStoreBackendFactory.Create(testMode);

			backend.SetAdUnitIdConfig(adUnitIdInfoList);
			InitTabletDetection();
		}


		/*
		 * Ad Unit ID getters
		 */

		public void SetTestMode(bool value)
		{
			backend.SetTestMode(value);
		}

		public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
		{
			backend.SetCustomTestModeIdList(testModeIdList);
		}

		public void RestoreTestModeIdList()
		{
			backend.RestoreTestModeIdList();
		}

		public bool GetTestMode()
		{
			return backend.GetTestMode();
		}

		public string GetAdUnitId(string infoId)
		{
			AdUnitInfo adUnitInfo = GetAdUnitInfo(infoId);
			// Returns null when infoId is null or empty, or when no info is found.
			return (adUnitInfo != null)?adUnitInfo.adUnitId: null;
		}

		public AdUnitInfo GetAdUnitInfo(string infoId, ref bool foundMatch)
		{
			AdDeviceType deviceType = (isTablet == true ? AdDeviceType.TABLET : AdDeviceType.PHONE);
			// A null or empty id returns null without asking the backend, and foundMatch keeps the
			// value the caller set.
			AdUnitInfo ret = (!string.IsNullOrEmpty(infoId)) ? backend.GetAdUnitIdInfo(deviceType, infoId, ref foundMatch) : null;
			return ret;
		}

		public AdUnitInfo GetAdUnitInfo(string infoId)
		{
			bool foundMatch = false;
			return GetAdUnitInfo(infoId, ref foundMatch);
		}

		public AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
		{
			return (!string.IsNullOrEmpty(adUnitId)) ? backend.GetAdUnitInfoByAdUnitId(adUnitId) : null;
		}

		public string[] GetAllAdUnitIds(AdType adTypeFilter = AdType.UNKOWN)
		{
			AdDeviceType deviceType = (isTablet == true ? AdDeviceType.TABLET : AdDeviceType.PHONE);
			return backend.GetAllAdUnitIds(deviceType, adTypeFilter);
		}

		public AdUnitInfo[] GetAllAdInfo(AdDeviceType deviceType)
		{
			// Uses the device type passed in, not the detected one, so either phone or tablet
			// entries can be listed.
			return backend.GetAllAdInfo(deviceType);
		}

		public string GetStringTypeOfAdUnit(string adUnitId)
		{
			AdUnitInfo adUnitInfo = (!string.IsNullOrEmpty(adUnitId)) ? backend.GetAdUnitInfoByAdUnitId(adUnitId) : null;
			if (adUnitInfo == null)
			{
				DebugLog("Cannot found AdUnitInfo of ad unit id: " + adUnitId);
				return null;
			}
			return adUnitInfo.adType.ToString();
		}
			
		/*
		 * Tablet detection
		 */
		private void InitTabletDetection()
		{
			//Device diagonal inches can be used to check phone/tablet
			float deviceDiagonalInches = GetDeviceDiagonalSizeInInches();
			float decisionDiagonalInchesLimit = backend.GetTabletDiagonalInchesLimitRatio();
			// The comparison is strictly greater, so a diagonal equal to the backend limit counts
			// as a phone.
			if (deviceDiagonalInches > decisionDiagonalInchesLimit)
			{
				isTablet = true;

				// A tablet reports banner space only when the screen is at least 728 points wide,
				// e.g. 800 points passes and 600 does not.
				bool screenHasEnoughSpaceToShowBanner = GetCanvasWidth() >= 728.0;//Check width by point
				backend.SetScreenHasEnoughSpaceToShowBanner(screenHasEnoughSpaceToShowBanner);
				DebugLog("We are tablet!");
			}
			else
			{
				isTablet = false;

				//Phone's size must always be enough to display 320x50 banners.
				backend.SetScreenHasEnoughSpaceToShowBanner(true);
				DebugLog("We are not a tablet!");
			}
		}

		private float GetDeviceDiagonalSizeInInches()
		{
			float screenWidth = Screen.width / Screen.dpi;
			float screenHeight = Screen.height / Screen.dpi;
			// Pixels divided by dpi give inches, e.g. 1080x1920 at 480 dpi is 2.25 by 4 inches, a
			// diagonal of about 4.59.
			float diagonal = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
			DebugLog("Screen DPI: " + Screen.dpi + ", WxH: " + Screen.width + "x" + Screen.height);
			DebugLog("Screen DP: Width: " + ((Screen.width * 160.0) / Screen.dpi));
			DebugLog("Device diagonal inches: " + diagonal);
			DebugLog("Canvas Width: " + GetCanvasWidth());
			return diagonal;
		}

		/// <summary>
		/// Returns the screen width in 160-dpi points. By default it multiplies pixels by
		/// 160/Screen.dpi, e.g. 1080 px at 480 dpi gives 360; on Android the DisplayMetrics density
		/// is used instead.
		/// </summary>
		private double GetCanvasWidth()
		{
			//https://developer.android.com/training/multiscreen/screendensities.html
			float unit_160DP_in_px = 160.0f / Screen.dpi;

			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// Each Java handle sits in a using block, so it is disposed once the density has
				// been read.
				using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using(AndroidJavaClass view = new AndroidJavaClass("android.util.DisplayMetrics"))
					{
						using(AndroidJavaObject viewObj = new AndroidJavaObject("android.util.DisplayMetrics"))
						{
							using(AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
							{
								using(AndroidJavaObject windowmanager = activity.Call<AndroidJavaObject>("getWindowManager"))
								{
									using(AndroidJavaObject display = windowmanager.Call<AndroidJavaObject> ("getDefaultDisplay"))
									{
										display.Call( "getMetrics", viewObj);
										// The density replaces Screen.dpi as the scale, e.g.
										// density 3.0 turns 1080 px into 360 points.
										unit_160DP_in_px = 1f / viewObj.Get<float>( "density" );
									}				
								}
							}
						}	
					}
				}
			}

			return (Screen.width * unit_160DP_in_px);
		}


		/*
		 * Util
		 */

		private void DebugLog(string text)
		{
			UnityEngine.Debug.Log(TAG + " " + text);
		}

	}

}
