using UnityEngine;

/// <summary>
/// Tints every sprite under a root with one temporary HSV material, blends it from a start value to
/// a target value, then puts the original material back.
/// </summary>
public class Flasher : MonoBehaviour
{
	public const float k_FLASH_FAST	= 0.15f;
	
	GameObject m_root;
	Material m_originalSharedMaterial;
	Material[] m_originalSharedMaterials;
	SpriteRenderer[] m_spriteRenderers;
	Material m_sharedHSVMaterial;
	
	float m_totalTargetDuration;
	float m_secondsElapsed;
	
	HSV m_start;
	HSV m_current;
	HSV m_end;
	
	bool m_done;
	
	
	void Start(){}
	
	
	public static void FlashWhite(DrawnObject rootOfTargetObj)
		{ FlashWhite(rootOfTargetObj.gameObject); }
	
	/// <summary>
	/// Flashes are skipped when one is already running, because a second one would store the flash
	/// material as the "original".
	/// </summary>
	public static void FlashWhite(GameObject rootOfTargetObj)
	{
		// verify this object isn't null or already being flashed
		if( rootOfTargetObj == null || IsFlashing(rootOfTargetObj) )
			return;
		
		// get the object's original HSV values
		HSV originalHSV	= HSV.ExtractFrom(rootOfTargetObj, doT:false);
		if( originalHSV == null )
			return;
		
		// flash from max v to original v
		//	hsv = StartingAll - MaxValue
		//	hsv = EndingAll- OriginalValue
		Flash(rootOfTargetObj, new HSV(originalHSV.H,originalHSV.S,10),
			originalHSV,k_FLASH_FAST);
	}
	
	public static void NudgeHue(DrawnObject rootOfTargetObj,bool flashAlso=false)
		{ NudgeHue(rootOfTargetObj.gameObject, flashAlso); }
	
	public static void NudgeHue(GameObject rootOfTargetObj,bool flashAlso=false)
	{
		// verify this object isn't null or already being flashed
		if( rootOfTargetObj == null || IsFlashing(rootOfTargetObj) )
			return;
		
		// get the object's original HSV values
		HSV originalHSV	= HSV.ExtractFrom(rootOfTargetObj, doT:false);
		if( originalHSV == null )
			return;
		
		// With the flash, the start brightness is the original V + 0.5.
		float hsv_v	= flashAlso ? originalHSV.V + 0.5f : originalHSV.V;
		
		// flash from shifted hue to original hue
		//	hsv = StartingAll - ShiftedHue
		//	hsv = EndingAll- OriginalValue
		Flash(rootOfTargetObj, new HSV(originalHSV.H+180,originalHSV.S,hsv_v),
			originalHSV,k_FLASH_FAST);
	}
	
	public static void Flash(GameObject rootOfTargetObj,
		HSV startingHSV,HSV targetHSV,float seconds)
	{
		// verify the object isn't null
		if( rootOfTargetObj == null )
			return;
		
		// create new flasher
		Flasher flasher	= rootOfTargetObj.AddComponent<Flasher>();
		flasher.Init(rootOfTargetObj, startingHSV, targetHSV, seconds);
	}
	
	
	public static bool IsFlashing(GameObject obj)
	{
		if( obj == null )
			return false;
		
		Flasher flasher	= obj.GetComponent<Flasher>();
		return (flasher != null);
	}
	
	
	// flash from starting hsv to target hsv
	void Init(GameObject rootOfObjToFlash,
		HSV startingHSV,HSV targetHSV,
		float seconds)
	{
		// store data
		m_root	= rootOfObjToFlash;
		m_start	= startingHSV;
		m_end	= targetHSV;
		m_totalTargetDuration	= seconds;
		
		
		// create and assign shared material w/ hsv values
		m_sharedHSVMaterial	= new Material(HSV.HSV_Material);
		startingHSV.ApplyTo(m_sharedHSVMaterial);
		
		// get all the sprite renderers in the hierarchy
		m_spriteRenderers	= m_root.GetComponentsInChildren<SpriteRenderer>(true);
		m_originalSharedMaterials	= new Material[m_spriteRenderers.Length];
		for( int i = 0; i < m_spriteRenderers.Length; i++ )
			m_originalSharedMaterials[i]	= m_spriteRenderers[i].sharedMaterial;
		
		foreach( SpriteRenderer spriteRenderer in m_spriteRenderers )
		{
			// store original sprite renderer shared materials
			if( m_originalSharedMaterial == null )
				m_originalSharedMaterial	= spriteRenderer.sharedMaterial;
			
			// apply new shared material
			spriteRenderer.sharedMaterial	= m_sharedHSVMaterial;
		}
	}
	
	void Update()
	{
		if( !VerifyTarget() || m_done ) {
			Remove();
			return;
		}
		
		// elapse anim
		m_secondsElapsed	+= Time.deltaTime;
		
		// The final frame applies the exact target value instead of a lerp that may fall short of
		// it.
		if( m_secondsElapsed >= m_totalTargetDuration ) {
			// end
			m_end.ApplyTo(m_sharedHSVMaterial);
			m_done	= true;
		}
		else {
			// snapshot in the anim
			m_current	= HSV.GetLerpSnapshot(m_start,m_end,
				m_secondsElapsed,m_totalTargetDuration);
			m_current.ApplyTo(m_sharedHSVMaterial);
		}
	}
	
	bool VerifyTarget()
		{ return m_root != null; }
	
	public void Remove()
	{
		enabled	= false;
		Destroy(this);
	}
	
	/// <summary>
	/// Restores the materials and frees the material this instance created, whether it finished or
	/// was removed early.
	/// </summary>
	void OnDestroy()
	{
		Globals.SetMaterialOnAll(m_root, m_originalSharedMaterial,
			MaterialTypeID.SharedMaterial, MaterialTypeID.SharedMaterial);
		
		if( m_spriteRenderers != null && m_originalSharedMaterials != null )
			for( int i = 0; i < m_spriteRenderers.Length; i++ )
				if( m_spriteRenderers[i] != null )
					m_spriteRenderers[i].sharedMaterial	= m_originalSharedMaterials[i];
		
		Destroy(m_sharedHSVMaterial);
	}
}
