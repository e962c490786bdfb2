/*
 * Builds analytics events and routes them either to a buffer or, for attribution, straight to an
 * HTTP call. The constructor runs in a fixed order: it creates a new scene GameObject whose
 * adapter relays pause and quit callbacks, then the buffer, which needs that adapter, then a
 * session, then a one-time install event and a login event. Pause ends the session and resume
 * starts a new one, logging another login when the session index changes. Quit ends the session,
 * writes storage, and destroys the buffer and the scene object.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	internal class GAnalytics
	{
		private const string FILENAME = "brasabex_store";
		private const string BUFFER_FILENAME = "brasabex_buffer";
		private const string IS_INSTALL_SENT = "installSent";

		/// <summary>
		/// Static, so every GAnalytics instance reads and writes the same stored keys, including
		/// the install flag.
		/// </summary>
		private static DictionaryFile m_storage = new DictionaryFile(FILENAME, string.Empty, string.Empty);

		private SceneAdapter m_adapter;
		private UnityEngine.GameObject m_object;
		private IBuffer m_buffer;
		private Mode m_mode;
		private Session m_session;
		private GAConfig m_config;
		private bool m_isPaused;
		/// <summary>
		/// -1 means no session has been killed yet; KillSession stores the ended session's index
		/// here so IsANewSession can compare against it.
		/// </summary>
		private long m_lastIndex = -1;
		private BrataRen.Framework.Logger.LogWriter logger = BrataRen.Framework.Logger.GGLogger.GetLogWriter(typeof(GAnalytics));

		public GAnalytics( GAConfig config )
		{
			m_mode = config.Mode;
			m_config = config;
			if (m_mode == Mode.DEBUG)
			{
				logger.Info( "Initializing BrasaBex in DEBUG mode.");
			}
			// InitAdapter must run before InitBuffer because the buffer is constructed with
			// m_adapter.
			InitAdapter();
			InitBuffer();
			InitSession();

			// Install is sent only when storage lacks the flag; login is sent on every
			// construction.
			if (!HasSentInstallBefore())
			{
				TrackInstall();
			}

			TrackLogin();
		}

		public GAConfig config {
			get { return m_config; }
		}

		/**
		 * Track an event
		 */
		public void TrackEvent( string i_eventType, System.Collections.Generic.Dictionary<string, string> i_parameters )
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Tracking Event.");
			}
			// The caller's dictionary is copied, so the event factory never receives it and later
			// changes by the caller cannot reach the event; a null payload becomes an empty one.
			System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
			if (i_parameters != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> pair in i_parameters)
				{
					parameters.Add(pair.Key, pair.Value);
				}
			}
			Event anEvent = GetEvent(EventType.EVENT, parameters, i_eventType, 0);
			SendEvent( anEvent );
		}

		/**
		 * Track revenue
		 */
		public void TrackRevenue( int i_amount, System.Collections.Generic.Dictionary<string, string> i_parameters )
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Tracking Revenue.");
			}
			Event anEvent = createRevenueEvent( EventType.REVENUE, i_amount, i_parameters );
			SendEvent( anEvent );
		}

		public Event CreateServerRevenueEvent( int i_amount , System.Collections.Generic.Dictionary<string, string> i_parameters)
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Creating Server Revenue Event.");
			}
			return createRevenueEvent( EventType.SERVER_REVENUE, i_amount, i_parameters );
		}

		private Event createRevenueEvent( EventType i_eventType, int i_amount, System.Collections.Generic.Dictionary<string, string> i_parameters )
		{
			System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
			if (i_parameters != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> pair in i_parameters)
				{
					parameters.Add(pair.Key, pair.Value);
				}
			}
			// Revenue events carry no event name. This is the only path that passes a non-zero
			// amount, which the facade gives in cents.
			return GetEvent( i_eventType, parameters, null, i_amount );
		}
		/**
		 * Track an install attribution
		 */
		public void TrackAttribution( string i_attributionId, string i_idfa, string i_userId )
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Tracking Attribution.");
			}
			EventType type = EventType.ATTRIBUTION;
			Event attributionEvent;
			System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
			// The attribution id goes under "adid" and the i_idfa value under "idfa". From the
			// facade, i_idfa is the string "adid" or "idfa". The platform is always "android".
			parameters.Add("adid", i_attributionId);
			parameters.Add("idfa", i_idfa); 
			parameters.Add("platform", "android"); 
			attributionEvent = GetEvent(type, parameters, "id_mapping", 0);

			// Attribution skips the buffer and goes directly through HTTPAdapter; both callbacks
			// only log, and only in DEBUG mode.
			SendAttribution( attributionEvent );
		}

		private void TrackInstall()
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Tracking install.");
			}
			Event installEvent = GetEvent(EventType.INSTALL, null, null, 0);
			SendEvent( installEvent );
			// The flag is written after the event is handed to the buffer; HasSentInstallBefore
			// checks only that the key exists, not its value.
			m_storage.SetBool( IS_INSTALL_SENT, true, true );
		}

		private void TrackLogin()
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Tracking login.");
			}
			Event loginEvent = GetEvent(EventType.LOGIN, null, null, 0);
			SendEvent( loginEvent );
		}

		private void SendEvent( Event anEvent )
		{
			logger.Info( "Sending event: " + Newtonsoft.Json.JsonConvert.SerializeObject( anEvent ) );
			m_buffer.Send( anEvent );
		}

		private void SendAttribution( Event i_attributionEvent )
		{
			logger.Info( "Sending attribution: " + Newtonsoft.Json.JsonConvert.SerializeObject( i_attributionEvent ) );
			HTTPAdapter.SendAttribution(m_adapter, m_config, i_attributionEvent, 
				() => {
					if (m_mode == Mode.DEBUG)
					{
						logger.Info("Attribution sending results in success.");
					}
				},
				() => {
					if (m_mode == Mode.DEBUG)
					{
						logger.Info("Attribution sending results in fail.");
					}
				}
			);
		}
			
		private Event GetEvent(EventType i_type, System.Collections.Generic.Dictionary<string,string> i_payload, string i_eventName, int i_amount)
		{
			return EventFactory.CreateEvent( m_session, i_type, i_payload, i_eventName, i_amount, m_config );
		}

		private bool HasSentInstallBefore()
		{
			return m_storage.HasKey( IS_INSTALL_SENT );
		}

		// Unity methods
		private void OnApplicationPause( bool pauseState )
		{
			// A repeated callback with the same state is ignored, so a second pause cannot kill an
			// already killed session again.
			if (pauseState == m_isPaused)
			{
				return;
			}

			if (pauseState)
			{
				KillSession();
			}
			else
			{
				InitSession();
			}
			m_isPaused = pauseState;
		}

		private bool IsANewSession()
		{
			// Always false for the first session after construction, because m_lastIndex is still
			// -1. After a pause it is true when the new Session's index differs from the one
			// KillSession stored.
			return m_lastIndex != m_session.GetIndex() && m_lastIndex != -1;
		}

		private void OnApplicationQuit()
		{
			Terminate();
		}

		private void Terminate()
		{
			KillSession();
			// KillSession writes storage only when a session exists; this write covers the case
			// where none does.
			m_storage.Write();
			m_buffer.DestroyBuffer();
			DestroyAdapter();
		}

		private void InitSession()
		{	
			if (m_session != null)
			{
				KillSession();
			}
			m_session = new Session( m_storage );
			logger.Log(BrataRen.Framework.Logger.LogLevel.Custom, "Creating session", "#ffff00ff");
			// When a resume yields a new session index, another login is sent on top of the one
			// the constructor sent.
			if (IsANewSession())
			{
				logger.Log(BrataRen.Framework.Logger.LogLevel.Custom, "Session is a new session, tracking new login.", "#ffff00ff");
				TrackLogin();
			}
		}

		private void KillSession()
		{
			if (m_session != null)
			{
				// The index is read before EndSession so the next InitSession can compare against
				// it.
				m_lastIndex = m_session.GetIndex();
				m_session.EndSession();
				m_storage.Write();
				m_session = null;
			}
		}

		private void InitBuffer()
		{
			if (m_buffer != null)
			{
				KillBuffer();
			}
			if (config.bufferType == BufferType.ASYNC)
				m_buffer = new BufferAsync(BUFFER_FILENAME, m_config, m_adapter);
			else
				m_buffer = new BufferSync(BUFFER_FILENAME, m_config, m_adapter);
			// KickQueue runs before the constructor sends its install and login events.
			m_buffer.KickQueue();
		}

		private void KillBuffer()
		{
			if (m_buffer != null)
			{
				// When InitBuffer replaces a buffer, the old one is persisted before it is
				// dropped.
				m_buffer.Persist();
				m_buffer = null;
			}
		}

		private void InitAdapter()
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Initializing scene adapter.");
			}
			m_object = new UnityEngine.GameObject("_brasabex");
			m_adapter = m_object.AddComponent<SceneAdapter>();
			// The adapter forwards pause and quit to the private handlers below; DestroyAdapter
			// removes these listeners before destroying the object.
			m_adapter.Configurate( m_mode ).AddListeners(OnApplicationPause, OnApplicationQuit);
		}

		private void DestroyAdapter()
		{
			if (m_mode == Mode.DEBUG)
			{
				logger.Info("Destroying scene adapter.");
			}
			m_adapter.RemoveListeners();
			UnityEngine.Object.Destroy(m_object);
		}
	}
}
