using UnityEngine;

/// <summary>
/// Settings of the HSV sprite material: a hue shift in degrees, a saturation multiplier and a
/// value (brightness) multiplier. (0, 1, 1) draws a sprite unchanged; a value of 10 flashes it
/// white, a hue of 180 swaps its colours and a saturation of 0 greys it out.
/// </summary>
public class HSV
{
	private const string k_HSV_MaterialName = "Resource_Material_HSV_0-1-1";
	private const string k_propertyHue = "_HueShift";
	private const string k_propertySaturation = "_Sat";
	private const string k_propertyValue = "_Val";

	private static Material s_HSV_Material = null;

	public float H;
	public float S;
	public float V;

	public HSV(float h, float s, float v)
	{
		H = h;
		S = s;
		V = v;
	}

	/// <summary>
	/// The HSV material that per-object copies are made from, loaded from the resources on first
	/// use.
	/// </summary>
	public static Material HSV_Material
	{
		get
		{
			if (s_HSV_Material == null)
				s_HSV_Material = Resources.Load(k_HSV_MaterialName, typeof(Material)) as Material;
			return s_HSV_Material;
		}
	}

	public void ApplyTo(Material material)
	{
		material.SetFloat(k_propertyHue, H);
		material.SetFloat(k_propertySaturation, S);
		material.SetFloat(k_propertyValue, V);
	}

	/// <summary>
	/// The HSV settings the object is drawn with now, read from the material of its first sprite.
	/// A sprite without HSV settings counts as drawn unchanged, (0, 1, 1). Null when the object
	/// has no sprite. This HSV has no T (tint) part, so doT changes nothing.
	/// </summary>
	public static HSV ExtractFrom(GameObject root, bool doT)
	{
		SpriteRenderer[] sprites = root.GetComponentsInChildren<SpriteRenderer>(true);
		if (sprites == null || sprites.Length == 0)
			return null;

		Material material = sprites[0].sharedMaterial;
		if (material == null || !material.HasProperty(k_propertyHue))
			return new HSV(0f, 1f, 1f);

		return new HSV(material.GetFloat(k_propertyHue), material.GetFloat(k_propertySaturation), material.GetFloat(k_propertyValue));
	}

	/// <summary>
	/// The settings part way from start to end, by the share of the time elapsed (kept within
	/// 0..1). With no duration the end is returned.
	/// </summary>
	public static HSV GetLerpSnapshot(HSV start, HSV end, float secondsElapsed, float totalSeconds)
	{
		float t = totalSeconds > 0f ? Mathf.Clamp01(secondsElapsed / totalSeconds) : 1f;
		return new HSV(Mathf.Lerp(start.H, end.H, t), Mathf.Lerp(start.S, end.S, t), Mathf.Lerp(start.V, end.V, t));
	}
}
