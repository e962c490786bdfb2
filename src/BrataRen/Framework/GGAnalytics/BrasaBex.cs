/*
 * Process-wide singleton facade over the analytics SDK. Initialize creates the GAnalytics instance
 * once, the Track and Create methods forward straight to it, and Terminate drops it. No forwarding
 * method checks m_sdk for null, so each one needs Initialize to have run and Terminate not to have
 * run since.
 */
using System.Collections.Generic;
using BrataRen.Framework.Logger;

namespace BrataRen.Framework.GGAnalytics
{
	public enum BufferType
	{
		SYNC,
		ASYNC
	}

	public enum IDType
	{
		IDFA,
		ADVERTISER_ID
	}

	public sealed class BrasaBex
	{
		private static BrasaBex m_instance = new BrasaBex();

		private SDK.GAnalytics m_sdk;

		private LogWriter logger = GGLogger.GetLogWriter(typeof(BrasaBex));

		public static BrasaBex Instance
		{
			get {
				return m_instance;
			}
		}
		internal void Initialize(SDK.GAConfig config)
		{
			// A second Initialize only warns and keeps the existing SDK, so a different config has
			// no effect until Terminate clears m_sdk.
			if( m_sdk != null )
			{
				logger.Warning( "BrasaBex service already started." );
				return;
			}
			logger.Log(Framework.Logger.LogLevel.Debug, "Starting BrasaBex SDK.", Framework.Services.Advertising.GGAdsTestConsole.debugColor);
			m_sdk = new SDK.GAnalytics( config );
		}

		public void Terminate( )
		{
			m_sdk = null;
		}

		/**
		 * Track a user click on the CTA on INSTALLED
		 */
		public void TrackAttribution( string i_attributionId, IDType i_idType, string i_userId )
		{
			// Any value other than ADVERTISER_ID, that is IDFA, maps to "idfa".
			string idType = i_idType == IDType.ADVERTISER_ID ? "adid" : "idfa";
			m_sdk.TrackAttribution( i_attributionId, idType, i_userId );
		}

		/**
		 * Track an event
		 * @param eventType custom event name ( it will hash this value )
		 */
		public void TrackEvent( string eventType, Dictionary<string, string> i_payload )
		{
			m_sdk.TrackEvent( eventType, i_payload );
		}

		/***
		 * i_amount cents
		 */
		public void TrackRevenue( int i_amount, Dictionary<string, string> i_payload )
		{
			m_sdk.TrackRevenue( i_amount, i_payload );
		}

		public SDK.Event CreateServerRevenueEvent( int i_amount, Dictionary<string, string> i_payload )
		{
			return m_sdk.CreateServerRevenueEvent( i_amount, i_payload );
		}
	}
}
