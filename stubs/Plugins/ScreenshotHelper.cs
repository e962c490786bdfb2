// Stands in for the ScreenshotHelper store-screenshot plug-in (ScreenshotHelper, a MonoBehaviour reached through
// ScreenshotHelper.instance). A plain stand-in: nothing is drawn here, so there is nothing to capture;
// GetScreenShots finishes at once and IsTakingShots is never true.
using UnityEngine;

public class ScreenshotHelper : MonoBehaviour
{
	private static ScreenshotHelper s_instance;

	/// <summary>
	/// The plug-in's object, created on first use.
	/// </summary>
	public static ScreenshotHelper instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<ScreenshotHelper>();
				if (s_instance == null)
					s_instance = new GameObject("ScreenshotHelper").AddComponent<ScreenshotHelper>();
			}
			return s_instance;
		}
	}

	public bool IsTakingShots
	{
		get { return false; }
	}

	public void GetScreenShots()
	{
	}
}
