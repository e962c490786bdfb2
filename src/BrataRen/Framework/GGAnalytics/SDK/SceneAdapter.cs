using System;
using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// The SDK's foothold in the scene: runs its coroutines and passes the engine's pause and
	/// quit messages on to the listeners. It survives scene loads.
	/// </summary>
	internal class SceneAdapter : MonoBehaviour
	{
		private Mode m_mode;
		private Action<bool> m_onPause;
		private Action m_onQuit;

		public SceneAdapter Configurate(Mode i_mode)
		{
			m_mode = i_mode;
			DontDestroyOnLoad(gameObject);
			return this;
		}

		public void AddListeners(Action<bool> i_onPause, Action i_onQuit)
		{
			m_onPause = i_onPause;
			m_onQuit = i_onQuit;
		}

		public void RemoveListeners()
		{
			m_onPause = null;
			m_onQuit = null;
		}

		public Coroutine AttachCoroutine(IEnumerator i_routine)
		{
			return StartCoroutine(i_routine);
		}

		private void OnApplicationPause(bool i_pauseState)
		{
			if (m_mode == Mode.DEBUG)
			{
				Debug.Log("[GA] Application pause: " + i_pauseState);
			}
			if (m_onPause != null)
			{
				m_onPause(i_pauseState);
			}
		}

		private void OnApplicationQuit()
		{
			if (m_mode == Mode.DEBUG)
			{
				Debug.Log("[GA] Application quit");
			}
			if (m_onQuit != null)
			{
				m_onQuit();
			}
		}
	}
}
