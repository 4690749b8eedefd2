/*
 * Plays player sound effects through one AudioSource that Awake adds to this object, so only one
 * clip sounds at a time. GetClip maps each SFX value to an inspector clip and GetLoop gives its
 * looping flag. Play replaces the current sound unless that clip is already looping, and the Stop
 * overloads halt everything or only a matching clip. Every public method does nothing until Awake
 * finishes.
 */
using UnityEngine;

public class PlayerSFX: MonoBehaviour
{
    public enum SFX
    {
        Climbing,
        VerticalJump,
        VerticalJumpAttack,
        Steps,
        HorizontalJump,
        HorizontalJumpAttack,
        HorizontalAttack,
        Slide,
        OilSlide,
        ElectricDeath,
        ObstacleDeath,
        PlatformJump,
        EnterCheckpoint,
        RestartFromCheckpoint,
        MegaJump,
        ShieldActivation,
        ShieldDestroyed,
        Magnetism,
        Spinjitsu,
    }

    public AudioClip m_climbing;
    public AudioClip m_verticalJump;
    public AudioClip m_verticalJumpAttack;	
    public AudioClip m_steps;
    public AudioClip m_horizontalJump;
    public AudioClip m_horizontalJumpAttack;
    public AudioClip m_horizontalAttack;
    public AudioClip m_slide;
    public AudioClip m_oilSlide;
    public AudioClip m_electricDeath;
    public AudioClip m_obstacleDeath;
    public AudioClip m_platformJump;
    public AudioClip m_enterCheckpoint;
    public AudioClip m_restart;
    public AudioClip m_megaJump;
    public AudioClip m_shieldActivation;
    public AudioClip m_shieldDestroyed;
    public AudioClip m_magnetism;
    public AudioClip m_spinjitsu;
    public float m_defaultVolume = 1.0f;

    AudioSource m_sfxSource;
    bool m_initialized = false;

    void Awake()
    {
        m_sfxSource = gameObject.AddComponent<AudioSource>();

        // Requires an object tagged SceneController that carries a SceneController; the flag is
        // inverted, so m_sound false mutes the source.
        bool sound = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;

        m_sfxSource.volume = m_defaultVolume;

        // Set before calling Mute, because Mute ignores calls until initialization is done.
        m_initialized = true;

        Mute(sound);
    }

    public void Play(SFX sfx)
    {
        if (!m_initialized) 
            return;
        
        AudioClip clip = GetClip(sfx);

        // A looping clip requested again keeps running, so calling Steps every frame doesn't
        // restart it; a one-shot clip, even the same one, is stopped and replayed from the start.
        if (m_sfxSource.isPlaying)
        {
            if (m_sfxSource.clip == clip && m_sfxSource.loop)
                return;

            if (m_sfxSource.isPlaying)
                Stop();
        }
        
        // Loop and clip are both set before Play so the new clip starts with its own looping mode,
        // not the previous one's.
        m_sfxSource.loop = GetLoop(sfx);
        m_sfxSource.clip = clip;
        
        // An unassigned clip leaves the source stopped with no clip and only logs a warning.
        if(m_sfxSource.clip != null)
            m_sfxSource.Play();
        else
            Debug.LogWarning("SFX " + sfx + " not found");
    }

    public void Stop()
    {
        if (!m_initialized) 
            return;
        
        m_sfxSource.Stop();
    }

    public void Stop(SFX sfx)
    {
        if (!m_initialized) 
            return;
        
        // Stops only when this effect's clip is the one loaded, so stopping Steps leaves a jump
        // that replaced it playing.
        if (GetClip(sfx) == m_sfxSource.clip)
            m_sfxSource.Stop();
    }

    /// <summary>
    /// An out-of-range value returns null, which Play reports as a missing clip.
    /// </summary>
    AudioClip GetClip(SFX sfx)
    {
        switch (sfx)
        {
            case SFX.Climbing:
                return m_climbing;
            case SFX.HorizontalAttack:
                return m_horizontalAttack;
            case SFX.HorizontalJump:
                return m_horizontalJump;
            case SFX.HorizontalJumpAttack:
                return m_horizontalJumpAttack;
            case SFX.Slide:
                return m_slide;
            case SFX.Steps:
                return m_steps;
            case SFX.VerticalJump:
                return m_verticalJump;
            case SFX.VerticalJumpAttack:
                return m_verticalJumpAttack;
            case SFX.ElectricDeath:
                return m_electricDeath;
            case SFX.ObstacleDeath:
                return m_obstacleDeath;
            case SFX.OilSlide:
                return m_oilSlide;
			case SFX.PlatformJump:
				return m_platformJump;
			case SFX.EnterCheckpoint:
				return m_enterCheckpoint;
			case SFX.RestartFromCheckpoint:
				return m_restart;
            case SFX.MegaJump:
                return m_megaJump;
            case SFX.ShieldActivation:
                return m_shieldActivation;
            case SFX.ShieldDestroyed:
                return m_shieldDestroyed;
            case SFX.Magnetism:
                return m_magnetism;
            case SFX.Spinjitsu:
                return m_spinjitsu;
        }
        return null;
    }

    /// <summary>
    /// Only Climbing, Steps and OilSlide loop; every other value, including out-of-range ones,
    /// plays once.
    /// </summary>
    bool GetLoop(SFX sfx)
    {
        switch (sfx)
        {
            case SFX.Climbing:
                return true;
            case SFX.HorizontalAttack:
                return false;
            case SFX.HorizontalJump:
                return false;
            case SFX.HorizontalJumpAttack:
                return false;
            case SFX.Slide:
                return false;
            case SFX.Steps:
                return true;
            case SFX.VerticalJump:
                return false;
            case SFX.VerticalJumpAttack:
                return false;
            case SFX.ElectricDeath:
                return false;
            case SFX.ObstacleDeath:
                return false;
            case SFX.OilSlide:
                return true;
			case SFX.PlatformJump:
				return false;
			case SFX.EnterCheckpoint:
				return false;
			case SFX.RestartFromCheckpoint:
				return false;
            case SFX.MegaJump:
                return false;
            case SFX.ShieldActivation:
                return false;
            case SFX.ShieldDestroyed:
                return false;
            case SFX.Magnetism:
                return false;
            case SFX.Spinjitsu:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Muting silences the source without stopping it, so a looping clip keeps running underneath.
    /// </summary>
    public void Mute(bool mute)
    {
        if (!m_initialized) 
            return;
        
        m_sfxSource.mute = mute;
    }
}
