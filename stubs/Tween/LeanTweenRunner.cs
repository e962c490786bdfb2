// Part of the LeanTween stand-in (not a LeanTween type of its own): the hidden component on the
// "~LeanTween" object that holds the running tweens and advances them once a frame.
using System.Collections.Generic;
using UnityEngine;

internal class LeanTweenRunner : MonoBehaviour
{
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	void Update()
	{
		LeanTween.Step(tweens, Time.deltaTime);
	}
}
