using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks one clip out of a bundle (an array of variations of one sound) for the audio manager.
/// Random picks any clip; Sequential walks the bundle in order, wrapping at the end, and keeps
/// its place per bundle until ResetSequentialPlayIndicesForAllBundles; BasedOnItemLevel plays
/// clip itemLevel - 1, so level 1 plays the first clip and levels past the end play the last.
/// </summary>
public static class AudioBundle
{
	private static Dictionary<AudioClip[], int> s_sequentialPlayIndices = new Dictionary<AudioClip[], int>();

	public static AudioClip GetClip(AudioClip[] bundle, BundlePlayTypeID bundlePlayType)
	{
		return GetClip(bundle, bundlePlayType, 1);
	}

	/// <summary>
	/// Returns null for a null or empty bundle.
	/// </summary>
	public static AudioClip GetClip(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, int itemLevel)
	{
		if (bundle == null || bundle.Length == 0)
			return null;

		switch (bundlePlayType)
		{
		case BundlePlayTypeID.Sequential:
			int index = 0;
			if (s_sequentialPlayIndices.ContainsKey(bundle))
				index = s_sequentialPlayIndices[bundle];
			if (index >= bundle.Length)
				index = 0;
			s_sequentialPlayIndices[bundle] = index + 1;
			return bundle[index];

		case BundlePlayTypeID.BasedOnItemLevel:
			int levelIndex = Mathf.Clamp(itemLevel - 1, 0, bundle.Length - 1);
			return bundle[levelIndex];

		default:
			return Globals.RandomElement(bundle);
		}
	}

	/// <summary>
	/// Every sequential bundle starts again from its first clip.
	/// </summary>
	public static void ResetSequentialPlayIndicesForAllBundles()
	{
		s_sequentialPlayIndices.Clear();
	}
}
