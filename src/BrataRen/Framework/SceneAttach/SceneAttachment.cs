using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.SceneAttach
{
	/// <summary>
	/// Lets plain classes run coroutines: they run on one hidden object that is created on first
	/// use and kept across scene loads.
	/// </summary>
	public class SceneAttachment : MonoBehaviour
	{
		private static SceneAttachment s_instance;

		private static SceneAttachment Instance
		{
			get
			{
				if (s_instance == null)
				{
					GameObject host = new GameObject("_SceneAttachment");
					DontDestroyOnLoad(host);
					s_instance = host.AddComponent<SceneAttachment>();
				}

				return s_instance;
			}
		}

		public static Coroutine AttachCoroutine(IEnumerator i_routine)
		{
			return Instance.StartCoroutine(i_routine);
		}

		/// <summary>
		/// A null coroutine is ignored.
		/// </summary>
		public static void KillCoroutine(Coroutine i_coroutine)
		{
			if (i_coroutine != null)
			{
				Instance.StopCoroutine(i_coroutine);
			}
		}
	}
}
