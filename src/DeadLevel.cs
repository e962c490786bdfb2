using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One degree of death of the land, as the tileset sheet gives it (the "Dead Level", "Dead HP",
/// "Dead Saturation", "Dead Brightness" and "Revival Score" columns): how much healing the land
/// needs, how washed out it looks and how many points reviving it is worth. Sprites of dead things
/// are drawn with one shared HSV material per dead level and original material.
/// </summary>
public class DeadLevel
{
	public int Level;
	/// <summary>
	/// Healing a piece of land at this level needs before it drops a level (or revives at the
	/// lowest); 0 or less means healing hits do nothing.
	/// </summary>
	public int HP;
	public float Saturation;
	public float BrightnessAdd;
	public int RevivalScore;

	// Shared dead-looking materials, keyed by the material the sprite had when alive.
	Dictionary<Material, Material> m_sharedMaterials = new Dictionary<Material, Material>();
	Material m_sharedMaterialForNone;

	public DeadLevel( int level, int hp, float saturation, float brightnessAdd, int revivalScore )
	{
		Level = level;
		HP = hp;
		Saturation = saturation;
		BrightnessAdd = brightnessAdd;
		RevivalScore = revivalScore;
	}

	/// <summary>
	/// The material that draws the sprite at this dead level; made on first request and then shared
	/// by every sprite that had the same material.
	/// </summary>
	public static Material GetSharedMaterialForSpriteAtDeadLevel( SpriteRenderer sprite, DeadLevel deadLevel )
	{
		if( deadLevel == null )
			return sprite != null ? sprite.sharedMaterial : null;

		Material alive = sprite != null ? sprite.sharedMaterial : null;
		return deadLevel.GetSharedMaterial( alive );
	}

	Material GetSharedMaterial( Material alive )
	{
		if( alive == null )
		{
			if( m_sharedMaterialForNone == null )
				m_sharedMaterialForNone = CreateDeadMaterial( null );
			return m_sharedMaterialForNone;
		}

		Material dead;
		if( !m_sharedMaterials.TryGetValue( alive, out dead ) || dead == null )
		{
			dead = CreateDeadMaterial( alive );
			m_sharedMaterials[alive] = dead;

			if( DEBUG.PrintSharedDeadMaterialCounts )
				Globals.LogUnityMessage( "Dead level " + Level + " now shares " + m_sharedMaterials.Count + " dead materials." );
		}
		return dead;
	}

	Material CreateDeadMaterial( Material alive )
	{
		Material dead = new Material( HSV.HSV_Material );
		dead.name = ( alive != null ? alive.name : "Sprite" ) + " (Dead " + Level + ")";
		new HSV( 0f, Saturation, 1f + BrightnessAdd ).ApplyTo( dead );
		return dead;
	}
}
