/*
 * Tracks looped particle objects in a static dictionary keyed by string so they can be found and
 * destroyed later. The object-based Add and Remove overloads build the key from the unique ID
 * followed by the prefab name, while AddLoopedParticlesAt and the key-based Remove use the key
 * exactly as given, so removal must use the same key scheme as the add. Adding under an existing
 * key logs an error and returns the stored object without creating a new one. SceneChangeCleanup
 * only clears the dictionary.
 */
using UnityEngine;

public class ParticleManager :  Singleton<ParticleManager>
{
	// ======================================================= Add
	public static GameObject AddLoopedParticlesTo( string particlePrefab, DrawnObject target ) { return AddLoopedParticlesTo( particlePrefab, target.LocalPositionAnimTarget, target.DrawnObjectPosition, target.GUID_String ); }
	public static GameObject AddLoopedParticlesTo( string particlePrefab, GameObject target, string uniqueObjectID ) { return AddLoopedParticlesTo( particlePrefab, target, target.transform.position, uniqueObjectID ); }
	public static GameObject AddLoopedParticlesTo( string particlePrefab, GameObject target, Vector3 position, string uniqueObjectID )
	{
		string compoundKey = GetKey( particlePrefab, uniqueObjectID );

		if( AttachedParticles.ContainsKey( compoundKey ) )
		{
			GuiManager.ErrorMessage("Trying to add duplicate particle system " + particlePrefab + " to " + target );
			return AttachedParticles[ compoundKey ];
		}

		GameObject newParticles = Globals.CreateFromPrefabAt( particlePrefab, position );
		// The new particles are parented to the target's parent, not to the target itself, so they
		// sit beside it at the given position.
		newParticles.transform.parent = target.transform.parent;

		AttachedParticles.Add( compoundKey, newParticles );
		return newParticles;
	}
	public static GameObject AddLoopedParticlesAt( string particlePrefab, Vector3 position, string key )
	{
		if( AttachedParticles.ContainsKey( key ) )
		{
			GuiManager.ErrorMessage("Trying to add duplicate particle system " + particlePrefab + " with key " + key);
			return AttachedParticles[ key ];
		}

		GameObject newParticles = Globals.CreateFromPrefabAt( particlePrefab, position );
		AttachedParticles.Add( key, newParticles );
		return newParticles;
	}

	// ======================================================= Remove
	public static void RemoveLoopedParticlesFrom( string particlePrefab, string key, bool showErrorsIfParticlesNotThere )
	{
		if( !AttachedParticles.ContainsKey( key ) )
		{
			if( showErrorsIfParticlesNotThere )
				GuiManager.ErrorMessage("Trying to remove particle system " + particlePrefab + " with key: " + key + ", but none was found." );

			return;
		}

		GameObject particles = AttachedParticles[ key ];
		// The entry is removed before the object is destroyed, so the key can be reused for a new
		// system straight away.
		AttachedParticles.Remove( key );
		GameObject.Destroy( particles.gameObject );
	}
	/// <summary>
	/// Uses LocalPositionAnimTarget and GUID_String just like the DrawnObject Add overload, so the
	/// two resolve to the same entry.
	/// </summary>
	public static void RemoveLoopedParticlesFrom( string particlePrefab, DrawnObject fromTarget, bool showErrorsIfParticlesNotThere ) { RemoveLoopedParticlesFrom( particlePrefab, fromTarget.LocalPositionAnimTarget, fromTarget.GUID_String, showErrorsIfParticlesNotThere ); }
	public static void RemoveLoopedParticlesFrom( string particlePrefab, GameObject fromTarget, string uniqueObjectID, bool showErrorsIfParticlesNotThere )
	{
		string compoundKey = GetKey( particlePrefab, uniqueObjectID );

		if( !AttachedParticles.ContainsKey( compoundKey ) )
		{
			if( showErrorsIfParticlesNotThere )
				GuiManager.ErrorMessage("Trying to remove particle system " + particlePrefab + " from " + fromTarget + ", but none was found." );

			return;
		}

		GameObject particles = AttachedParticles[ compoundKey ];
		AttachedParticles.Remove( compoundKey );
		GameObject.Destroy( particles.gameObject );
	}
	// ======================================================= Helpers
	private static UberDictionary<string, GameObject> AttachedParticles = new UberDictionary<string, GameObject>("AttachedParticles", "ParticleManager.cs");
	/// <summary>
	/// The two strings are joined with no separator; for example, ID "42" and prefab "Sparkle" give
	/// the key "42Sparkle".
	/// </summary>
	private static string GetKey( string particlePrefabName, string uniqueObjectID ) { return uniqueObjectID + particlePrefabName; }

	// =================================================================================================================================
	public static void SceneChangeCleanup()
	{
		AttachedParticles.Clear();
	}
}
