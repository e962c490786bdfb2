/*
 * Starts and stops Unity coroutines for callers without a MonoBehaviour by handing them to
 * SceneAttachment's AttachCoroutine and KillCoroutine.
 */
using System.Collections;
using UnityEngine;
using BrataRen.Framework.SceneAttach;

namespace BrataRen.Framework.CoroutineController
{
	public class CoroutineContollerImpl : ICoroutineController
	{
		public CoroutineContollerImpl ()
		{
		}
		public Coroutine Start(IEnumerator enumarator) {
			return SceneAttachment.AttachCoroutine(enumarator);
		}
		
		public void Stop(Coroutine coroutine) {
			SceneAttachment.KillCoroutine(coroutine);
		}
	}
}
