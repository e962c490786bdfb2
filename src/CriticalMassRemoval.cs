/*
 * Caps how many of three kinds of decorative objects stay alive per scene. In Start, each
 * component registers its configured object or component into a static list for its removal type.
 * Once a list grows past K_REMOVE_AT_COUNT, later registrations of that type destroy their target
 * at once. The lists and limit flags are static and shared by every instance, so
 * SceneChangeCleanup must run on scene change for counting to start afresh.
 */
using UnityEngine;
using System.Collections.Generic;


public class CriticalMassRemoval : MonoBehaviour
{
	static List<GameObject> MiscParticles	= new List<GameObject>();
	static List<GameObject> ChestParticles	= new List<GameObject>();
	static List<Component>  OrbFloatingAnims= new List<Component>();
	
	static bool m_miscParticleLimitHit = false;
	static bool m_chestParticleLimitHit = false;
	static bool m_orbAnimLimitHit = false;
	
	public Component m_componentToRemoveForOptimization;
	public GameObject m_objectToRemoveForOptimization;
	public MassRemovalTypeID m_removalType;

	/// <summary>
	/// The limit is reached at the sixteenth registration, since every check uses Count &gt; 15.
	/// </summary>
	public const int K_REMOVE_AT_COUNT = 15;

	public static void SceneChangeCleanup()
	{
		MiscParticles.Clear();
		ChestParticles.Clear();
		OrbFloatingAnims.Clear();

		m_miscParticleLimitHit = false;
		m_chestParticleLimitHit = false;
		m_orbAnimLimitHit = false;
	}

	void Start()
	{
		Register();
	}

	void Register()
	{
		if( m_removalType == MassRemovalTypeID.ChestParticles )
			Register_ChestParticles();
		else if( m_removalType == MassRemovalTypeID.OrbFloatingAnim )
			Register_OrbFloatingAnims();
		else if( m_removalType == MassRemovalTypeID.MiscParticles )
			Register_MiscParticles();
		else if( m_removalType == MassRemovalTypeID.None )
			GuiManager.ErrorMessage("Found a CriticalMassRemoval component on " + gameObject.name + " without having a removal type set on it.");
	}
	
	void Register_ChestParticles()
	{
		if( !VerifyObject() )
			return;

		if( m_chestParticleLimitHit )
			GameObject.Destroy( m_objectToRemoveForOptimization );
		else
		{
			// When the chest limit is hit, the chest particles already registered stay alive and
			// only later ones are destroyed, unlike the other two types.
			ChestParticles.Add( m_objectToRemoveForOptimization );

			if( ChestParticles.Count > K_REMOVE_AT_COUNT )
				m_chestParticleLimitHit = true;
		}
	}

	void Register_OrbFloatingAnims()
	{
		if( !VerifyComponent() )
			return;

		if( m_orbAnimLimitHit )
			GameObject.Destroy( m_componentToRemoveForOptimization );
		else
		{
			OrbFloatingAnims.Add( m_componentToRemoveForOptimization );

			// Example: with 15 entries in the list, the 16th registration sets the flag, destroys
			// all 16 registered components and empties the list. From then on every later orb
			// floating animation is destroyed as it registers.
			if( OrbFloatingAnims.Count > K_REMOVE_AT_COUNT )
			{
				m_orbAnimLimitHit = true;
				foreach( Component obj in OrbFloatingAnims )
					GameObject.Destroy( obj );

				OrbFloatingAnims.Clear();
			}
		}
	}

	void Register_MiscParticles()
	{
		if( !VerifyObject() )
			return;

		if( m_miscParticleLimitHit )
			GameObject.Destroy( m_objectToRemoveForOptimization );
		else
		{
			MiscParticles.Add( m_objectToRemoveForOptimization );

			if( MiscParticles.Count > K_REMOVE_AT_COUNT )
			{
				m_miscParticleLimitHit = true;
				foreach( GameObject obj in MiscParticles )
					GameObject.Destroy( obj );
				
				MiscParticles.Clear();
			}
		}
	}

	bool VerifyObject()
	{
		if( m_objectToRemoveForOptimization == null )
		{
			GuiManager.ErrorMessage("Needed m_objectToRemoveForOptimization to be set for the CriticalMassRemoval component on " + gameObject.name);
			// Destroys only this component, and the false result stops the caller before anything
			// is registered.
			GameObject.Destroy( this );
			return false;
		}

		return true;
	}
	
	bool VerifyComponent()
	{
		if( m_componentToRemoveForOptimization == null )
		{
			GuiManager.ErrorMessage("Needed m_componentToRemoveForOptimization to be set for the CriticalMassRemoval component on " + gameObject.name);
			GameObject.Destroy( this );
			return false;
		}
		
		return true;
	}
}
