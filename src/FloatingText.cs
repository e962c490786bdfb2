using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Floating label that scales up from zero, rises, shrinks over the last k_fadeOverSeconds and then
/// destroys its own game object. Only the static Create helpers build it, adding and initializing
/// this component.
/// </summary>
public class FloatingText : MonoBehaviour
{
	private const float k_pointsScale = 0.85f;
	private const float k_secondsToLive = 2f;
	private const float k_fadeOverSeconds = 0.15f;
	
	/// <summary>
	/// log3(525000) is about 11.99. A full match of points grows by k_maxScaleIncreasePointsText,
	/// and 729 points (3^6) grows by about 6 / 11.99 * 2 = 1.0.
	/// </summary>
	private static readonly float k_log3MaxPoints = Mathf.Log(FloatingText.k_maxPointsPossible, 3f);

	private const float k_maxPointsPossible = 525000f; // Log base 3, this is all points possible in a single match, used for float text scale. Last upd 3.4.18

	/// <summary>
	/// Must stay declared above k_log3MaxDragonPower. Static readonly fields initialize in text
	/// order, and reading this one while still 0 would give Log(0), negative infinity.
	/// </summary>
	private static readonly float k_maxDragonPower = 4200f; // Last upd 3.25.17 - max amount of dragon power you'd ever get in one power up

	/// <summary>
	/// log3(4200) is about 7.59. An amount of 81 (3^4) adds 4 / 7.59 * 3, about 1.58, for a scale
	/// of 2.58.
	/// </summary>
	private static readonly float k_log3MaxDragonPower = Mathf.Log(FloatingText.k_maxDragonPower, 3f);

	private const float k_maxScaleIncreasePointsText = 2f;

	private static readonly float k_maxScaleIncreaseDragonPower = 3f;

	private Timer m_lifetime;

	private bool m_startedScaleOut;

	private bool m_initialized;

	public static void CreateOverheadSpeech(string text, GameObject textPrefab, Vector3 position, GameObject attachTo)
	{
		// Setting the parent after creation keeps the world position, and from then on the label
		// follows the speaker.
		FloatingText floatingText = FloatingText.Create(text, TextTypeID.Text, textPrefab, position, 0.25f, 0.1f, 2f, 1f);
		floatingText.transform.parent = attachTo.transform;
	}

	public static void CreateChainText(string textLocKey, int chainCount, Vector3 mostRecentMatchLeaderPosition)
	{
		int chainTextIndex = chainCount;
		// Chains longer than the prefab list reuse the last prefab. chainCount must not be
		// negative.
		if (chainTextIndex >= Singleton<FloatingTextManager>.Instance.ChainTextPrefabs.Length)
		{
			chainTextIndex = Singleton<FloatingTextManager>.Instance.ChainTextPrefabs.Length - 1;
		}
		FloatingText.Create(textLocKey, TextTypeID.LocKey, Singleton<FloatingTextManager>.Instance.ChainTextPrefabs[chainTextIndex], mostRecentMatchLeaderPosition, 1.5f, 0.2f, 22f, 1.2f);
	}

	public static void CreateDragonPowerUp(Monster dragon)
	{
		if (dragon == null || dragon.Verify() == false)
		{
			return;
		}
		FloatingText.CreateDragonPowerUp(dragon, dragon.MonsterDef.DragonPower);
	}

	public static void CreateDragonPowerUp(Monster dragon, int overrideAmount)
	{
		if (dragon == null || dragon.Verify() == false)
		{
			return;
		}
		// Expects an amount of at least 1: log3(1) is 0, which gives the base scale of 1.
		float log3Amount = Mathf.Log((float)overrideAmount, 3f);
		float scaleIncrease = log3Amount / FloatingText.k_log3MaxDragonPower * FloatingText.k_maxScaleIncreaseDragonPower;
		float growToScale = 1f + scaleIncrease;
		FloatingText.Create("+" + overrideAmount, TextTypeID.Text, PrefabDB.GetPrefab("FloatingTextPro_DragonPower_Up"), dragon.transform.position, 1f, 0.1f, 0f, growToScale);
	}

	// Same as above but without being attached to a monster instance since that's what we want for powerup tallying where the instance was already removed
	public static void CreateDragonPowerUpAtLocation(Vector3 locationToShow, int deltaToShow)
	{
		float log3Amount = Mathf.Log((float)deltaToShow, 3f);
		float scaleIncrease = log3Amount / FloatingText.k_log3MaxDragonPower * FloatingText.k_maxScaleIncreaseDragonPower;
		float growToScale = 1f + scaleIncrease;
		FloatingText.Create("+" + deltaToShow, TextTypeID.Text, PrefabDB.GetPrefab("FloatingTextPro_DragonPower_Up"), locationToShow, 1f, 0.1f, 0f, growToScale);
	}

	public static void CreateCurrencyFloatingText(string text, CurrencyID currencyID, Vector3 position, int itemLevelForScale)
	{
		// Level 1 gives scale 1 and each further level adds 0.2, so level 3 gives 1.4.
		float growToScale = 1f + (itemLevelForScale - 1f) * 0.2f;
		FloatingText.Create(text, TextTypeID.Text, FloatingTextManager.GetCurrencyFloatingText(currencyID), position, 0.5f, 0.1f, 6f, growToScale);
	}

	public static void CreateBonusPointsText(string text, int points, GameObject prefab, Vector3 position, int pointsItemLevel)
	{
		// Font/mesh size ratio
		float log3Points = Mathf.Log((float)points, 3f);
		float scaleIncrease = log3Points / FloatingText.k_log3MaxPoints * FloatingText.k_maxScaleIncreasePointsText;
		float growToScale = 1f + scaleIncrease;

		FloatingText.Create(text, TextTypeID.Text, prefab, position, 0.5f, 0.1f, 6f, growToScale);
	}

	public static void CreateObjectMatchedPointsText(int points, GameObject prefab, DrawnObject overObject)
	{
		// Font/mesh size ratio
		float log3Points = Mathf.Log((float)points, 3f);
		float scaleIncrease = log3Points / FloatingText.k_log3MaxPoints * FloatingText.k_maxScaleIncreasePointsText;
		float growToScale = 1f + scaleIncrease; // log base 3 for points out of 525,000 max in one match

		// Applied after the log scaling, so the largest match tops out at 3 * 0.85 = 2.55.
		growToScale *= k_pointsScale;

		// Rise and drift grow with the scale. At 729 points growToScale is about 1.7, so the rise
		// is picked between 0.5 and 0.85 and the drift is up to 0.85 either way.
		FloatingText floatingText = FloatingText.Create("+" + points, TextTypeID.Text, prefab, overObject.PositionTopCenter, Globals.Random(0.5f, 0.5f * growToScale), 0.5f * growToScale, 6f, growToScale);
	}

	public static void CreateDeathHealedPointsText(int points, GameObject prefab, Vector3 position)
	{
		float growToScale = 1f;
		FloatingText floatingText = FloatingText.Create("+" + points, TextTypeID.Text, prefab, position, Globals.Random(0.5f, 1f), 0.5f, 6f, growToScale);
	}

	public static FloatingText CreateInfoText(string text, InfoTextColorID infoColor, DrawnObject showOver)
	{
		return FloatingText.CreateInfoText(text, infoColor, showOver, false, false, false, false, TextAppearLocationID.Above);
	}

	public static FloatingText CreateInfoText(string text, InfoTextColorID infoColor, DrawnObject showOver, TextAppearLocationID textAppearLocation)
	{
		return FloatingText.CreateInfoText(text, infoColor, showOver, false, false, false, false, textAppearLocation);
	}

	public static FloatingText CreateInfoText(string text, InfoTextColorID infoColor, DrawnObject showOver, bool parentToObject, bool moveX, bool moveY, bool rotate, TextAppearLocationID textAppearLocation)
	{
		// Get from the db
		GameObject gameObject = Globals.CreateFromPrefab("FloatingTextPro_InfoNormal_" + infoColor.ToString());
		if (gameObject == null)
		{
			GuiManager.ErrorMessage("Could not instantiate EasyText from FloatingText::CreateInfoText(): " + text);
			return null;
		}

		// Get the text object and set the text in it
		Localization_TextObjectToggler localization_TextObjectToggler = gameObject.GetComponentInChildren<Localization_TextObjectToggler>();
		if (localization_TextObjectToggler != null)
		{
			// The text must be set before placement, because GetPositionForText measures the
			// bounds of the active text object.
			localization_TextObjectToggler.SetText(text, string.Empty, string.Empty);
		}
		else
		{
			GuiManager.ErrorMessage("Could not get a Localization_TextObjectToggler in FloatingText::CreateInfoText(): " + text + ". It needs one.");
			UnityEngine.Object.Destroy(gameObject);
			return null;
		}

		// Set the position
		Vector3 positionForText = FloatingText.GetPositionForText(localization_TextObjectToggler, showOver, textAppearLocation);

		// For special text
		if (parentToObject)
		{
			// Setting the parent keeps the world position, so the label stays where it is and then
			// follows the animation target.
			gameObject.transform.parent = showOver.LocalPositionAnimTarget.transform;
		}
		float randomXMovement = (!moveX) ? 0f : 0.5f;
		float riseYDistance = (!moveY) ? 0.2f : Globals.Random(0.5f, 1f);
		float rotationRandomDegrees = (!rotate) ? 0f : 6f;
		// Passes false because GetPositionForText already offset the label by half its own size.
		return FloatingText.FinishCreation(gameObject, text, TextTypeID.Text, positionForText, riseYDistance, randomXMovement, rotationRandomDegrees, 1f, false);
	}

	public static Vector3 GetPositionForText(Localization_TextObjectToggler textObjectToggler, DrawnObject relativeToObj, TextAppearLocationID appearLocation)
	{
		// Make sure we have a valid text mesh object
		GameObject activeTextGameObject = textObjectToggler.GetActiveTextGameObject();
		if (activeTextGameObject == null)
		{
			GuiManager.ErrorMessage("Found null text mesh object in TextObjectToggler in FloatingText::GetPositionForText()");
			return Vector3.one;
		}

		// Calculate overall bounds of the owning object and the text object
		Bounds totalBounds = Globals.GetTotalBounds(relativeToObj.Root);
		Bounds totalBounds2 = Globals.GetTotalBounds(activeTextGameObject);

		// Choose a position relative the object based on the passed in info
		if (appearLocation == TextAppearLocationID.Above)
		{
			// Centers the text half its height above the object's top. With the object's top at 2
			// and a text height of 0.4, the center lands at 2.2 and the text's bottom sits on the
			// top edge.
			float textCenterY = totalBounds.max.y + totalBounds2.size.y / 2f; // Hmm, not sure about this... Might be best to increase offset with text mesh size
			return new Vector3(relativeToObj.X, textCenterY, relativeToObj.Z);
		}

		if (appearLocation == TextAppearLocationID.Below)
		{
			float textCenterY = totalBounds.min.y - totalBounds2.size.y / 2f; // Hmm, not sure about this... Might be best to increase offset with text mesh size
			return new Vector3(relativeToObj.X, textCenterY, relativeToObj.Z);
		}

		if (appearLocation == TextAppearLocationID.Right)
		{
			float textCenterX = totalBounds.max.x + totalBounds2.size.x / 2f;
			return new Vector3(textCenterX, relativeToObj.Y, relativeToObj.Z);
		}

		if (appearLocation == TextAppearLocationID.Left)
		{
			float textCenterX = totalBounds.min.x - totalBounds2.size.x / 2f;
			return new Vector3(textCenterX, relativeToObj.Y, relativeToObj.Z);
		}

		// Any other location centers the label on the object.
		return new Vector3(relativeToObj.X, relativeToObj.Y, relativeToObj.Z);
	}

	public static FloatingText Create(string textOrLocKey, TextTypeID textType, GameObject textPrefab, Vector3 position, float riseYDistance, float randomXMovement, float rotationRandomDegrees, float growToScale)
	{
		GameObject textObj = Globals.CreateFromPrefabAt(textPrefab, position);
		return FloatingText.FinishCreation(textObj, textOrLocKey, textType, position, riseYDistance, randomXMovement, rotationRandomDegrees, growToScale, true);
	}

	private static FloatingText FinishCreation(GameObject textObj, string textOrLocKey, TextTypeID textType, Vector3 position, float riseYDistance, float randomXMovement, float rotationRandomDegrees, float growToScale, bool putBottomAtSpecifiedPosition)
	{
		if (textObj == null)
		{
			GuiManager.ErrorMessage("Could not instantiate Text from FloatingText::Create(): " + textOrLocKey);
			return null;
		}
		textObj.transform.position = position;

		// Since we set the 'center' position from mesh bounds, we need to adjust to make the bottom line up
		float halfTextHeight = 0f;
		if (putBottomAtSpecifiedPosition)
		{
			// Measured before Init zeroes the scale, which would make the height 0. The prefab
			// needs a Renderer on its root.
			halfTextHeight = textObj.GetComponent<Renderer>().bounds.size.y / 2f;
		}
		textObj.transform.position = new Vector3(textObj.transform.position.x, textObj.transform.position.y + halfTextHeight, textObj.transform.position.z);

		// Try to get the text component
		if (textType == TextTypeID.LocKey)
		{
			Localization_TextObjectToggler localization_TextObjectToggler = textObj.GetComponentInChildren<Localization_TextObjectToggler>();
			if (localization_TextObjectToggler == null)
			{
				GuiManager.ErrorMessage("Could not get a Localization_TextObjectToggler component in FloatingText::Create(): " + textOrLocKey + ". It needs one.");
				// Each failure path destroys the object, so no label is left without a
				// FloatingText to remove it.
				UnityEngine.Object.Destroy(textObj);
				return null;
			}
			localization_TextObjectToggler.SetText_ByLocKey(textOrLocKey, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			// Check for a TextMeshPro itself
			TextMeshPro textMeshPro = textObj.GetComponent<TextMeshPro>();
			if (textMeshPro != null)
			{
				textMeshPro.text = textOrLocKey;
			}
			else
			{
				// We may have a Localization_TextObjectToggler instead...
				Localization_TextObjectToggler localization_TextObjectToggler = textObj.GetComponentInChildren<Localization_TextObjectToggler>();
				if (localization_TextObjectToggler != null)
				{
					localization_TextObjectToggler.SetText(textOrLocKey, string.Empty, string.Empty);
				}
				else
				{
					GuiManager.ErrorMessage("Could not get a TextMeshPro component or  Localization_TextObjectToggler in FloatingText::Create(): " + textOrLocKey + ". It needs one.");
					UnityEngine.Object.Destroy(textObj);
					return null;
				}
			}
		}
		// Added only after the text is set, so a failed creation never starts a lifetime.
		FloatingText floatingText = textObj.AddComponent<FloatingText>();
		floatingText.Init(riseYDistance, randomXMovement, rotationRandomDegrees, growToScale);
		return floatingText;
	}

	private void Init(float riseYDistance, float randomXMovement, float rotationRandomDegrees, float growToScale)
	{
		// The lifetime and the rise tween both run k_secondsToLive (2 seconds).
		this.m_lifetime = new Timer(k_secondsToLive);
		base.transform.Rotate(0f, 0f, Globals.Random(-rotationRandomDegrees, rotationRandomDegrees));
		// Starts at zero width and height with z left at 1, then grows to growToScale over 0.5
		// seconds.
		base.transform.localScale = new Vector3(0f, 0f, 1f);
		Tween.ScaleTo(base.gameObject, "Floating Text - Scale Up", 0.5f, growToScale, growToScale, iTween.LoopType.none);
		Tween.MoveBy(base.gameObject, "Floating Text - Rise", k_secondsToLive, Globals.Random(-randomXMovement, randomXMovement), riseYDistance, iTween.LoopType.none, iTween.EaseType.easeOutQuint);
		this.m_initialized = true;
	}

	private void Update()
	{
		if (!this.m_initialized)
		{
			GuiManager.ErrorMessage("Somehow floating text was made without being initialized.");
			// Removes only this component; the game object remains.
			UnityEngine.Object.Destroy(this);
			return;
		}
		this.m_lifetime.Update(Time.deltaTime);
		// This runs on every frame of the last 0.15 seconds, from 1.85 seconds on.
		if (this.m_lifetime.TimeLeft <= k_fadeOverSeconds) // Just before hand, initiate floating text scale down
		{
			this.Update_ScaleOut();
		}
		if (this.m_lifetime.Done) // Are we done?
		{
			this.DestroyFloatingText();
			return;
		}
	}

	private void Update_ScaleOut()
	{
		// Start the scale out if we haven't already
		if (!this.m_startedScaleOut)
		{
			// Set first so the following frames do not start a second scale-out tween.
			this.m_startedScaleOut = true;
			Tween.ScaleTo(base.gameObject, "Floating Text - Scale Out", k_fadeOverSeconds, 1f, 0f, iTween.LoopType.none);
		}
	}

	private void DestroyFloatingText()
	{
		if (DEBUG.PrintObjectDestruction)
		{
			Globals.LogUnityMessage("Destroying Floating Text: " + base.name);
		}
		// Stops the tweens so iTween no longer drives an object that is being destroyed.
		iTween.Stop(base.gameObject);

		UnityEngine.Object.Destroy(base.gameObject);
		// Destroy waits until the end of the frame, so deactivating hides the label at once.
		base.gameObject.SetActive(false);
	}
}
