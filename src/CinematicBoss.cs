/*
 * Scripts a cutscene boss. It runs left to a fixed x, plays a scare clip and sound, then idles and
 * sets the player controller to CinematicBoom. It then waits in Idling until Escape is called,
 * runs right back past its starting x, destroys itself and sets the player to WaitingCheckpoint.
 * After each state step, a finished one-shot sound is replaced by the looping run sound.
 */
using UnityEngine;

public class CinematicBoss : MonoBehaviour {

    enum State { RunningLeft, Scaring, Idling, RuningRight };
    const string RUN_ANIM = "run";
    const string RUNLEFT_ANIM = "run_left";
    const string SCARED_ANIM = "scared";
    const string IDLE_ANIM = "idle_right";
    /// <summary>
    /// World x where the leftward run stops; the boss is snapped to exactly this x.
    /// </summary>
    const float SPOT_DISTANCE = 3.8f;

    public float m_sideSpeed;

    public AudioClip m_scareSound;
    public AudioClip m_runSound;

    Animation m_animation;
    PlayerController m_playerController;
    AudioSource m_sound;
    State m_state;
    /// <summary>
    /// Start x recorded in Awake; the escape run ends once the boss is back past it.
    /// </summary>
    float m_initialX;
    bool m_initialized;

    void Awake()
    {
        m_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        if (m_playerController == null)
        {
            Debug.LogError("PlayerController not found");
            return;
        }

        m_animation = GetComponentInChildren<Animation>();
        if (m_animation.GetClip(RUN_ANIM) != null)
            m_animation[RUN_ANIM].wrapMode = WrapMode.Loop;
        if (m_animation.GetClip(RUNLEFT_ANIM) != null)
            m_animation[RUNLEFT_ANIM].wrapMode = WrapMode.Loop;
        if (m_animation.GetClip(SCARED_ANIM) != null)
            m_animation[SCARED_ANIM].wrapMode = WrapMode.ClampForever;
        if (m_animation.GetClip(IDLE_ANIM) != null)
            m_animation[IDLE_ANIM].wrapMode = WrapMode.Loop;

        if (m_animation.GetClip(RUNLEFT_ANIM) != null)
            m_animation.Play(RUNLEFT_ANIM);

        m_state = State.RunningLeft;
        m_initialX = transform.position.x;

        m_sound = gameObject.AddComponent<AudioSource>();
        m_sound.clip = m_runSound;
        m_sound.loop =  true;
        m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;
        m_sound.Play();

        m_initialized = true;
    }

    void Update()
    {
        if (!m_initialized)
            return;

        switch (m_state)
        {
            case State.RunningLeft:
                transform.position = transform.position + Vector3.left * m_sideSpeed * Time.deltaTime;
                if (transform.position.x < SPOT_DISTANCE)
                {
                    // Clamping removes the overshoot from the last frame's step.
                    transform.position = new Vector3(SPOT_DISTANCE, transform.position.y, transform.position.z);
                    m_sound.clip = m_scareSound;
                    m_sound.loop = false;
                    m_sound.Play();
                    m_animation.CrossFade(SCARED_ANIM);
                    m_state = State.Scaring;
                }
                break;
            case State.Scaring:
                // ClampForever lets the scared clip's time exceed its length, so this cross-fades
                // to idle once the clip has finished.
                if (m_animation[SCARED_ANIM].time > m_animation[SCARED_ANIM].length)
                {
                    m_animation.CrossFade(IDLE_ANIM);               
                }
                // The state advances once the idle state's time exceeds its clip length. This
                // fires only once, because the state leaves Scaring right after.
                if (m_animation[IDLE_ANIM].time > m_animation[IDLE_ANIM].length)
                {
                    m_playerController.ChangeState(PlayerController.State.CinematicBoom);
                    m_state = State.Idling;
                }
                break;
            case State.Idling:
                break;
            case State.RuningRight:
                transform.position = transform.position + Vector3.right * m_sideSpeed * Time.deltaTime;
                if (transform.position.x > m_initialX)
                {
                    // Destroy takes effect at the end of the frame, so the player call below and
                    // the sound check after the switch still run.
                    Destroy(gameObject);
                    m_playerController.ChangeState(PlayerController.State.WaitingCheckpoint);                    
                }
                break;

        }
        // Because the scare sound does not loop, this brings back the run loop as soon as it
        // finishes, in every state including Idling.
        if (!m_sound.isPlaying)
        {
            m_sound.clip = m_runSound;
            m_sound.loop = true;
            m_sound.Play();
        }
    }

    public void Escape()
    {
        // Switches at once from whatever the current state is.
        m_state = State.RuningRight;
        m_animation.CrossFade(RUN_ANIM);
    }

    void Mute(bool mute)
    {
        m_sound.mute = mute;
    }
}
