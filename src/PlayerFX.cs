/*
 * Spawns and removes visual effect objects attached to the player's spine bone. Awake checks for
 * the PlayerController and all four effect prefabs, finds the spine, and only then sets
 * m_initialized; every Show and Hide method returns early while that flag is false. Show methods
 * instantiate a prefab at the spine's pose and parent it there so it follows the character.
 * Magnet, shield and mega-jump instances are remembered so the matching Hide can destroy them,
 * while cloak instances are not kept.
 */
using UnityEngine;

public class PlayerFX: MonoBehaviour
{
    public GameObject m_cloakFX;
    public GameObject m_magnetFX;
    public GameObject m_shieldFX;
    public GameObject m_megaJumpFX;
    
    PlayerController m_playerController;
    GameObject m_lastShield;
    GameObject m_lastMegaJump;
    GameObject m_lastMagnet;
    GameObject m_spine;
    bool m_initialized;
    
    void Awake()
    {
        m_playerController = GetComponent<PlayerController>();
        
        // Any missing reference stops initialization here, which turns every effect call on this
        // object into a no-op.
        if (m_playerController == null)
        {
            Debug.LogError("PlayerController not found");
            return;
        }

        if (m_cloakFX == null) 
        {
            Debug.LogError("Cloak FX not found");
            return;
        }
        
        if (m_magnetFX == null) 
        {
            Debug.LogError("Magnet FX not found");
            return;
        }
        
        if (m_shieldFX == null) 
        {
            Debug.LogError("Shield FX not found");
            return;
        }
        
        if (m_megaJumpFX == null) 
        {
            Debug.LogError("Mega Jump FX not found");
            return;
        }

        GetSpine();
        m_initialized = true;
    }

    public void GetSpine()
    {
        // Tries two rig paths in turn, falling back to this object's own transform, so m_spine is
        // never null once this has run.
        Transform tmp = transform.Find("Model/Armature/base/root/Spine_01/Spine_02");
        if (tmp == null)
            tmp = transform.Find("Model/nindroid/Armature_001/base/root/Spine_01/Spine_02");
		
		if (tmp == null)
			tmp = transform;
		
        m_spine = tmp.gameObject;
    }

    public void ShowCloakFX()
    {
        if(!m_initialized)
            return;
        
        GameObject go = (GameObject) Instantiate(m_cloakFX, m_spine.transform.position, m_spine.transform.rotation);
		
		// Parenting after instantiation keeps the spawned world pose and then moves the effect
		// with the spine; no reference is kept, so nothing here removes it later.
		go.transform.parent = m_spine.transform;
    }
    
    public void ShowMagnetFX()
    {
        if(!m_initialized)
            return;
        
        m_lastMagnet = (GameObject) Instantiate(m_magnetFX, m_spine.transform.position, m_spine.transform.rotation);
        
        m_lastMagnet.transform.parent = m_spine.transform;
    }
    
    public void HideMagnetFX()
    {
        if(!m_initialized)
            return;
        
        if(m_lastMagnet == null)
            return;
        
        // Clearing the field after Destroy makes a repeated Hide call stop at the null check.
        Destroy(m_lastMagnet);
        m_lastMagnet = null;
    }
    
    public void ShowShieldFX()
    {
        if(!m_initialized)
            return;

        m_lastShield = (GameObject) Instantiate(m_shieldFX, m_spine.transform.position, m_spine.transform.rotation);
        
        m_lastShield.transform.parent = m_spine.transform;
    }
    
    public void HideShieldFX()
    {
        if(!m_initialized)
            return;
        
        if(m_lastShield == null)
            return;
        
        Destroy(m_lastShield);
        m_lastShield = null;
    }

    public void ShowMegaJumpFX()
    {
        if(!m_initialized)
            return;
        
        m_lastMegaJump = (GameObject)Instantiate(m_megaJumpFX, m_spine.transform.position, m_spine.transform.rotation);
        
        m_lastMegaJump.transform.parent = m_spine.transform;
    }

    public void HideMegaJumpFX()
    {
        if(!m_initialized)
            return;
        
        if(m_lastMegaJump == null)
            return;
        
        Destroy(m_lastMegaJump);
        m_lastMegaJump = null;
    }
}
