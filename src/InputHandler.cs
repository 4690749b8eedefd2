/*
 * Turns each frame's touch, tilt and keyboard input into actions on the PlayerController attached
 * to the same GameObject. Update first drops touches that begin or move above a screen-height
 * deadzone. Outside the editor and web player it then records touch begin, move and end and
 * low-pass filters tilt. A released touch that travelled far enough is classed as a swipe in one
 * of four directions. The m_expectedInput field picks which gestures count, and the resulting
 * flags are sent to the controller in a fixed order, with per-move timestamps throttling the
 * horizontal actions.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Each value names the gesture set that Update's switch reads; None makes every gesture do
    /// nothing.
    /// </summary>
    public enum ExpectedInput
    {
        JumpClimb, Attack, Sling, Skip, Steer, JumpAttackSlide, GrabJump, None
    }

    /// <summary>
    /// Equals 1/6, used as the lerp factor for tilt smoothing, so each frame covers a sixth of the
    /// remaining gap.
    /// </summary>
    private const float ACC_UPDATE_INTERVAL = 60.0f / 360.0f;
    private const float LOWPASS_KERNEL_WIDTH = 1.0f;
    public bool m_cheats;
    public bool m_emulateTouchscreen;
    /// <summary>
    /// Viewport units, where the screen spans 0 to 1 on each axis; a released touch that moved at
    /// least this far is a swipe, and anything shorter is a tap.
    /// </summary>
    public float m_minSlideDistance;
    /// <summary>
    /// Seconds a touch must be held on the player's own side before it starts a climb.
    /// </summary>
    public float m_minClimbTime;
    public float m_horizontalCooldown;
    /// <summary>
    /// Viewport height fraction; touches that begin or move with y above it end the frame early.
    /// </summary>
    public float m_deadzone;
    /// <summary>
    /// The acceleration.x value that gives full steer; tilt is divided by it and clamped to -1..1.
    /// </summary>
    public float maxSteerAngle;
    /// <summary>
    /// This class never assigns it, so it starts at JumpClimb, the enum's first value.
    /// </summary>
    [System.NonSerialized]
    public ExpectedInput m_expectedInput;

    private PlayerController m_playerController;
    private float m_lowPassFilterFactor;
    private Vector2 m_steer;
    private Vector2 m_touchBeginPosition;
    private float m_touchBeginTime;
    /// <summary>
    /// Time.time of the last accepted run attack; together with the two fields below it offsets the
    /// cooldown check for its move.
    /// </summary>
    private float m_lastHorizontalAttackTime;
    private float m_lastHorizontalJumpAttackTime;
    private float m_lastHorizontalJumpTime;
    private bool m_down;
    private bool m_initialized;


    // Use this for initialization
    void Awake()
    {
        m_lowPassFilterFactor = ACC_UPDATE_INTERVAL;

        // Update returns at once until this flag is set, so it never uses the controller before it
        // has been fetched.
        m_playerController = GetComponent<PlayerController>();
        m_initialized = true;

    }

    void Update()
    {
        if (!m_initialized)
        {
            return;
        }
        HandleCheats();
        // Only a touch that begins or moves inside the deadzone is filtered. An Ended touch always
        // gets through, so a touch released above the line can still end a gesture.
        if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Began))
        {
            if (Camera.main.ScreenToViewportPoint(Input.touches[0].position).y > m_deadzone)
            {
                return;
            }
        }
        // Both early returns also skip the steer resets below, so the player keeps its last
        // m_steer for that frame.
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary)
            {
                if (Camera.main.ScreenToViewportPoint(Input.touches[0].position).y > m_deadzone)
                {
                    return;
                }
            }
        }
        // Tilt steering is carried over, as a low-pass filter, only while steering.
        if (m_expectedInput != ExpectedInput.Steer)
            m_steer = Vector2.zero;
        // Stays at zero when there is no touch, which the keyboard paths in the switch overwrite
        // with a screen corner where they need a target.
        Vector2 currentTouch = Vector2.zero;
        bool move = false;
        bool begin = false;
        bool end = false;

        // In the editor or web player no touch flags are set, so only the keyboard paths in the
        // switch can fire.
        if (Application.isWebPlayer || Application.isEditor)
        {

        }
        else
        {
            if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Began))
            {
                begin = true;
            }
            if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Ended))
            {
                end = true;
            }
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary)
                {
                    move = true;
                }
            }
            if (move || begin || end)
            {
                // Touch positions are kept in viewport space (0..1), so the slide and side tests
                // do not depend on screen resolution.
                currentTouch = Camera.main.ScreenToViewportPoint(Input.touches[0].position);

                if (begin)
                {
                    m_touchBeginPosition = currentTouch;
                    m_touchBeginTime = Time.time;
                }
            }
            // Each frame moves the steer a sixth of the way to the clamped tilt. For example,
            // acceleration.x 0.3 with maxSteerAngle 0.6 clamps to 0.5, which gives a first
            // steer of about 0.083.
            m_steer.x = Mathf.Lerp(m_steer.x, Mathf.Clamp(Input.acceleration.x / maxSteerAngle, -1.0f, 1.0f), m_lowPassFilterFactor);

        }

        bool moveUp = false;
        bool moveDown = false;
        bool moveLeft = false;
        bool moveRight = false;
        // Needs both end and a long enough move. With the touch begin at (0.5, 0.2) and the
        // release at (0.8, 0.25), the delta is (0.3, 0.05), so moveRight is set. If |x| equals
        // |y|, no direction is set.
        if (end && Vector2.Distance(m_touchBeginPosition, currentTouch) >= m_minSlideDistance)
        {
            Vector2 delta = currentTouch - m_touchBeginPosition;
            if (delta.x > 0.0f && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                moveRight = true;
            }
            if (delta.x < 0.0f && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                moveLeft = true;
            }
            if (delta.y > 0.0f && Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
            {
                moveUp = true;
            }
            if (delta.y < 0.0f && Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
            {
                moveDown = true;
            }
        }
        // While paused the touch begin is still recorded, so a swipe that started during the pause
        // still measures from its start.
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        // Decides whether the climb hold time and the tap/swipe distance are enforced in
        // JumpClimb; the emulation flag turns them on in the editor too.
        bool touchscreen = m_emulateTouchscreen || !(Application.isWebPlayer || Application.isEditor);

        bool attack = false;
        bool jump = false;
        bool climb = false;
        bool StopClimb = false;
        bool charge = false;
        bool jumpSling = false;
        bool standJump = false;
        bool skip = false;
        bool horizontalRun = false;
        bool horizontalJump = false;
        bool horizontalJumpAttack = false;
        bool horizontalSlide = false;

        // Cleared each frame so that only the Steer case leaves a non-zero steer on the player.
        m_playerController.m_steer = Vector2.zero;
        switch (m_expectedInput)
        {
            case ExpectedInput.JumpClimb:
                // Holding a touch on the player's own side for longer than m_minClimbTime starts a
                // climb, unless the player is already climbing.
                if (move && !m_playerController.IsClimbing())
                {
                    if (!touchscreen || m_touchBeginTime + m_minClimbTime < Time.time)
                    {
                        if (IsTouchOnSide(currentTouch.x, m_playerController.m_side))
                        {
                            climb = true;
                        }
                    }
                }
                if (end)
                {
                    // A tap either jumps across or, near the player's own wall, falls through to
                    // the swipe tests. With touchscreen false, every release goes this way.
                    if (!touchscreen || Vector2.Distance(m_touchBeginPosition, currentTouch) < m_minSlideDistance)
                    {
                        // A player at exactly x = 0 jumps wherever the tap lands.
                        if (IsTouchOnOppositeSide(currentTouch.x, m_playerController.m_side) || m_playerController.gameObject.transform.position.x == 0.0f)
                        {
                            jump = true;
                        }
                        else
                        {
                            if (m_playerController.m_side == PlayerController.Side.Left && moveRight)
                            {
                                attack = true;
                            }
                            else if (m_playerController.m_side == PlayerController.Side.Right && moveLeft)
                            {
                                attack = true;
                            }
                            else
                            {
                                StopClimb = true;
                            }
                        }
                    }
                    else
                    {
                        // A swipe toward the opposite side attacks; any other swipe or tap stops
                        // the climb.
                        if (m_playerController.m_side == PlayerController.Side.Left && moveRight)
                        {
                            attack = true;
                        }
                        else if (m_playerController.m_side == PlayerController.Side.Right && moveLeft)
                        {
                            attack = true;
                        }
                        else
                        {
                            StopClimb = true;
                        }
                    }
                }
                // Keyboard jumps target the top corner of the far side, so the jump's target
                // height comes from the top of the view.
                if (Input.GetKeyDown(KeyCode.LeftArrow) && m_playerController.m_side == PlayerController.Side.Right)
                {
                    jump = true;
                    currentTouch = new Vector2(0.0f, 1.0f);
                }
                if (Input.GetKeyDown(KeyCode.RightArrow) && m_playerController.m_side == PlayerController.Side.Left)
                {
                    jump = true;
                    currentTouch = new Vector2(1.0f, 1.0f);
                }
                // Control attacks only if an arrow key has not already made this frame a jump.
                if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                {
                    if (!jump)
                    {
                        attack = true;
                        if (m_playerController.m_side == PlayerController.Side.Right)
                        {
                            currentTouch = new Vector2(0.0f, 1.0f);
                        }
                        else
                        {
                            currentTouch = new Vector2(1.0f, 1.0f);
                        }
                    }
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    climb = true;
                }
                if (Input.GetKeyUp(KeyCode.UpArrow))
                {
                    if (m_playerController.IsClimbing())
                    {
                        StopClimb = true;
                    }
                }
                break;
            case ExpectedInput.Sling:
                // In the editor or web player, jumpSling is raised every frame while slinging, so
                // the charge direction follows the arrow keys live.
                if (Application.isWebPlayer || Application.isEditor)
                {
                    jumpSling = true;
                }
                else
                {
                    if (move)
                    {
                        charge = true;
                    }
                }
                if (Application.isWebPlayer || Application.isEditor)
                {
                    if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                    {
                        standJump = true;
                    }
                }
                // On a device, dragging charges toward the touch and releasing launches. In the
                // editor, Control launches, after that frame's charge has been sent.
                if (end)
                {
                    standJump = true;
                }
                break;
            case ExpectedInput.Skip:
                // Any touch start or any key press skips.
                if (begin || Input.anyKeyDown)
                {
                    skip = true;
                }
                break;
            case ExpectedInput.Steer:
                // Devices use the filtered tilt. The keyboard gives a fixed 0.2 steer, and Left
                // wins if both arrows are held.
                if (!Application.isWebPlayer && !Application.isEditor)
                {
                    m_playerController.m_steer = m_steer;
                }
                else
                {
                    if (Input.GetKey(KeyCode.LeftArrow))
                    {
                        m_playerController.m_steer = new Vector2(-0.2f, 0.0f);
                    }
                    else if (Input.GetKey(KeyCode.RightArrow))
                    {
                        m_playerController.m_steer = new Vector2(0.2f, 0.0f);
                    }
                    else
                    {
                        m_playerController.m_steer = Vector2.zero;
                    }
                }
                break;
            case ExpectedInput.JumpAttackSlide:
                // A short tap counts as a jump here, just like an upward swipe.
                if (moveUp || (end && Vector2.Distance(m_touchBeginPosition, currentTouch) < m_minSlideDistance))
                {
                    horizontalJump = true;
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    horizontalJump = true;
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    horizontalRun = true;
                }
                if (moveRight)
                {
                    horizontalRun = true;
                }
                if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                {
                    horizontalJumpAttack = true;
                }
                if (moveLeft)
                {
                    horizontalJumpAttack = true;
                }
                if (moveDown)
                {
                    horizontalSlide = true;
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    horizontalSlide = true;
                }
                break;
            case ExpectedInput.GrabJump:
                // Same as JumpAttackSlide without the run attack and slide.
                if (moveUp || (end && Vector2.Distance(m_touchBeginPosition, currentTouch) < m_minSlideDistance))
                {
                    horizontalJump = true;
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    horizontalJump = true;
                }
                if (moveLeft)
                {
                    horizontalJumpAttack = true;
                }
                if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                {
                    horizontalJumpAttack = true;
                }
                break;
            case ExpectedInput.None:
                break;
        }

        // Flags are sent in this fixed order. If several are set in one frame, each ChangeState
        // runs and the later calls come last.
        if (attack)
        {
            PlayerController.StateArgument arg = new PlayerController.StateArgument();
            // Subtracting forward times the camera z sets the viewport depth to minus that z, so a
            // camera at z = -10 gives a depth of 10. The y of the resulting world point is passed
            // as the target height.
            arg.floatArg = (Camera.main.ViewportToWorldPoint((Vector3)currentTouch - Vector3.forward * Camera.main.gameObject.transform.position.z)).y;
            m_playerController.ChangeState(PlayerController.State.Attacking, arg);
        }
        if (jump)
        {
            PlayerController.StateArgument arg = new PlayerController.StateArgument();
            arg.floatArg = (Camera.main.ViewportToWorldPoint((Vector3)currentTouch - Vector3.forward * Camera.main.gameObject.transform.position.z)).y;
            arg.boolArg = true;
            m_playerController.ChangeState(PlayerController.State.Jumping, arg);
        }
        if (climb)
        {
            m_playerController.ChangeState(PlayerController.State.Climbing);
        }
        if (StopClimb)
        {
            m_playerController.ChangeState(PlayerController.State.Idle);
        }
        if (charge)
        {
            PlayerController.StateArgument arg = new PlayerController.StateArgument();
            arg.vector2Arg = currentTouch;
            m_playerController.ChangeState(PlayerController.State.StandCharging, arg);
        }
        if (jumpSling)
        {
            PlayerController.StateArgument arg = new PlayerController.StateArgument();
            // Each axis is the sum of its two arrow keys. Up and Right together give (1, 1); Up
            // and Down together cancel to 0.
            arg.vector2Arg = Vector2.up * ((Input.GetKey(KeyCode.DownArrow) ? -1 : 0) + (Input.GetKey(KeyCode.UpArrow) ? 1 : 0));
            arg.vector2Arg += Vector2.right * ((Input.GetKey(KeyCode.LeftArrow) ? -1 : 0) + (Input.GetKey(KeyCode.RightArrow) ? 1 : 0));
            m_playerController.ChangeState(PlayerController.State.StandCharging, arg);
        }
        if (standJump)
        {
            m_playerController.ChangeState(PlayerController.State.StandJumping);
        }
        if (skip)
        {
            m_playerController.Skip();
        }
        // The wait is the player's m_horizontalAttackTime plus m_horizontalCooldown, counted from
        // the last accepted jump. With 0.5, 0.2 and a last jump at 10 s, the next jump is accepted
        // only after 10.7 s.
        if (horizontalJump && Time.time > m_playerController.m_horizontalAttackTime + m_horizontalCooldown + m_lastHorizontalJumpTime)
        {
            m_lastHorizontalJumpTime = Time.time;
            m_playerController.ChangeState(PlayerController.State.HorizontalJumping);
        }
        if (horizontalRun && Time.time > m_playerController.m_horizontalAttackTime + m_horizontalCooldown + m_lastHorizontalAttackTime)
        {
            m_lastHorizontalAttackTime = Time.time;
            m_playerController.ChangeState(PlayerController.State.RunAttacking);
        }
        // This check uses the player's m_horizontalJumpTime instead of m_horizontalAttackTime.
        if (horizontalJumpAttack && Time.time > m_playerController.m_horizontalJumpTime + m_horizontalCooldown + m_lastHorizontalJumpAttackTime)
        {
            m_lastHorizontalJumpAttackTime = Time.time;
            m_playerController.ChangeState(PlayerController.State.HorizontalJumpAttacking);
        }
        // Slides have no cooldown and fire on every request.
        if (horizontalSlide)
        {
            m_playerController.ChangeState(PlayerController.State.HorizontalSliding);
        }
    }

    /// <summary>
    /// Runs before the deadzone and pause checks, so the P key works even while paused.
    /// </summary>
    private void HandleCheats()
    {
        if (!m_cheats)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            m_playerController.GetPowerUp();
        }
    }

    /// <summary>
    /// A touch at exactly x = 0.5 counts for neither side, here or in the opposite-side test.
    /// </summary>
    private bool IsTouchOnSide(float x, PlayerController.Side side)
    {
        return (side == PlayerController.Side.Left && x < 0.5f) || (side == PlayerController.Side.Right && x > 0.5f);
    }

    private bool IsTouchOnOppositeSide(float x, PlayerController.Side side)
    {
        return (side == PlayerController.Side.Left && x > 0.5f) || (side == PlayerController.Side.Right && x < 0.5f);
    }
}
