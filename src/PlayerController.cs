/*
 * Flies one player's craft with two thrusters. Each held key, looked up by PlayerIndex, pushes the
 * rigid body along its up direction from a point on one side, so a single key also turns it and
 * both keys push it straight. onIntroStart, onGameStart and onGameOver set the state, and input
 * and trails act only in Flying or GameOver. Every FixedUpdate wraps the body across the camera's
 * left and right edges. It also picks a body animation from how the collider's bottom point moved
 * since the previous step. Touching a Ball sends that ball this player's index.
 */
using UnityEngine;


public class PlayerController : MonoBehaviour
{
    private enum PlayerState
    {
        Inactive,
        Intro,
        Flying,
        GameOver
    }

    private enum PlayerAnimationState
    {
        Flying_Up,
        Flying_Down,
        Flying_Right,
        Flying_Left,
        Flying_Idle

    }

    public float Thrust;
    public float ThrustOffsetX;
    public float ThrustOffsetY;
    public GameObject flameEmitter;

    public GameObject leftThruster;
    public GameObject rightThruster;

    public GameObject trail;

    private LwfSprite m_sprite;
    private Rigidbody2D m_body;
    private CircleCollider2D m_shape;

    private PlayerState m_currentState;

    private float m_stateTime;
    private GameObject m_rightFlameEmitter;
    public int PlayerIndex;

    private Vector2 m_lastFootPosition;

    private PlayerAnimationState m_currentAnimationState;

    private LwfSprite m_leftThruster;
    private LwfSprite m_rightThruster;

    private float timeSinceTrail;
    private float rightBoostTime;
    private float leftBoostTime;

    // Use this for initialization
    void Start()
    {
        m_sprite = GetComponent<LwfSprite>();
        // Appends the player index and a slash to the image path, for example "2/" for PlayerIndex
        // 2. This affects loads made after this line, such as reloadImages.
        m_sprite.lwfImagePath += PlayerIndex.ToString() + "/";

        m_body = GetComponent<Rigidbody2D>();
        m_shape = GetComponent<CircleCollider2D>();

        if (m_sprite)
        {
            m_sprite.PlayAnimation("Idle", LwfSprite.AnimationType.Loop);
            m_currentAnimationState = PlayerAnimationState.Flying_Idle;
        }

        // Starts Inactive, so FixedUpdate applies no input until onGameStart, while screen
        // wrapping still runs.
        changeState(PlayerState.Inactive);

        // Seeds the previous bottom point, one radius along -up from the centre, which the first
        // animation check measures from.
        m_lastFootPosition = transform.position + transform.up * -m_shape.radius;

        // Each thruster prefab is spawned as a child and moved one unit along Z. Its sprite mode
        // is set to Stop, the state the flame logic needs to see before it starts StartFlame.
        GameObject lt = (GameObject)Instantiate(leftThruster, transform.position, transform.rotation);
        lt.transform.parent = transform;
        lt.transform.position = lt.transform.position + new Vector3(0, 0, 1);
        m_leftThruster = lt.GetComponent<LwfSprite>();
        m_leftThruster.currAnimationType = LwfSprite.AnimationType.Stop;

        GameObject rt = (GameObject)Instantiate(rightThruster, transform.position, transform.rotation);
        rt.transform.parent = transform;
        rt.transform.position = rt.transform.position + new Vector3(0, 0, 1);
        m_rightThruster = rt.GetComponent<LwfSprite>();
        m_rightThruster.currAnimationType = LwfSprite.AnimationType.Stop;

        timeSinceTrail = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Drops a trail whenever more than 0.1 s has built up in Flying or GameOver. The timer
        // also counts in other states, so the first trail appears right after entering Flying.
        timeSinceTrail += Time.deltaTime;
        if ((m_currentState == PlayerState.Flying || m_currentState == PlayerState.GameOver) && timeSinceTrail > 0.1f)
        {
            Instantiate(trail, transform.position, transform.rotation);
            timeSinceTrail = 0;
        }
    }

    void FixedUpdate()
    {

        switch (m_currentState)
        {

            case PlayerState.Flying:
            case PlayerState.GameOver:

                // The number of held keys picks the damping. Exactly one key gets higher linear
                // drag but lower angular drag than zero or two keys.
                int controlsPressed = 0;
                bool rightDown = InputManager.IsRightDown(PlayerIndex);
                bool leftDown = InputManager.IsLeftDown(PlayerIndex);
                if (rightDown) { controlsPressed++; }
                if (leftDown) { controlsPressed++; }

                //if only one thrust control is pressed
                if (controlsPressed == 1 )
                {
                    m_body.drag = 4f;
                    m_body.angularDrag = 20f;

                }
                else
                {//Increase drag to kill horizontal movement in favor of vertical movement
                    m_body.drag = 2f;
                    m_body.angularDrag = 25f;
                }

                bool leftBoost = InputManager.IsLeftPressed(PlayerIndex);
                bool rightBoost = InputManager.IsRightPressed(PlayerIndex);

                Vector2 targetPos = m_body.transform.position;

                // Both keys apply the same force along up. The right key pushes at (ThrustOffsetX,
                // ThrustOffsetY) and the left key at (-ThrustOffsetX, ThrustOffsetY). Each offset
                // is passed with the current Z angle to WelvavelMath.Rotate and added to the body
                // position. Because the push is off-centre, it also creates torque.
                Vector2 force = m_body.transform.up.normalized * Thrust;

                float currentRotationZ = m_body.transform.eulerAngles.z;

                if (rightDown)
                {
                    int sign = 1;

                    Vector2 cpos = new Vector2(ThrustOffsetX, ThrustOffsetY);
                    cpos = WelvavelMath.Rotate(cpos, currentRotationZ);
                    m_body.AddForceAtPosition(force * sign, targetPos + cpos);

                    // The flame starts only from Stop, so holding the key does not restart
                    // StartFlame every step. After StartFlame ends, LoopFlame loops. Releasing the
                    // key sets Blank in Stop mode, which readies the flame to start again.
                    if (m_rightThruster.currAnimationType == LwfSprite.AnimationType.Stop)
                    {
                        m_rightThruster.PlayAnimation("StartFlame", LwfSprite.AnimationType.PlayOnce, "LoopFlame", LwfSprite.AnimationType.Loop);
                    }
                }
                else
                {
                    m_rightThruster.PlayAnimation("Blank", LwfSprite.AnimationType.Stop);
                }

                if (leftDown)
                {
                    int sign = 1;

                    Vector2 cpos = new Vector2(-ThrustOffsetX, ThrustOffsetY);
                    cpos = WelvavelMath.Rotate(cpos, currentRotationZ);
                    m_body.AddForceAtPosition(force * sign, targetPos + cpos);

                    if (m_leftThruster.currAnimationType == LwfSprite.AnimationType.Stop)
                    {
                        m_leftThruster.PlayAnimation("StartFlame", LwfSprite.AnimationType.PlayOnce, "LoopFlame", LwfSprite.AnimationType.Loop);
                    }
                }
                else
                {
                    
                    m_leftThruster.PlayAnimation("Blank", LwfSprite.AnimationType.Stop);
                }

                // Runs before m_lastFootPosition is refreshed below, so it measures this step's
                // movement.
                processFlyingAnimationState();
                break;
            case PlayerState.Intro:

                break;
            case PlayerState.Inactive:
                break;



        }
        // Wrapping and the bottom-point snapshot run in every state. The snapshot becomes the
        // previous position for the next step's animation check.
        doScreenWrap();
        m_lastFootPosition = transform.position + transform.up * -m_shape.radius;

        // Inside FixedUpdate, Time.deltaTime is the fixed timestep.
        m_stateTime += Time.deltaTime;
    }


    public void onIntroStart()
    {
        changeState(PlayerState.Intro);
        // The clip number is 1-based, so PlayerIndex 0 plays "Ready1" and then loops Idle.
        string introFlag = "Ready" + (PlayerIndex + 1).ToString();
        m_sprite.PlayAnimation(introFlag, LwfSprite.AnimationType.PlayOnce, "Idle", LwfSprite.AnimationType.Loop);
    }

    public void onGameStart()
    {
        changeState(PlayerState.Flying);

    }

    public void onGameOver()
    {
        changeState(PlayerState.GameOver);

    }

    private void changeState(PlayerState nextState)
    {

        m_currentState = nextState;
        m_stateTime = 0.0f;

    }

    private void changeAnimationState(PlayerAnimationState nextState)
    {

        // A clip starts only when the state changes, so calling this every physics step with the
        // same state leaves the running clip alone.
        if (m_currentAnimationState == nextState)
        {
            return;
        }

        switch (nextState)
        {
            case PlayerAnimationState.Flying_Down:
                m_sprite.PlayAnimation("DownStart", LwfSprite.AnimationType.PlayOnce, "DownLoop", LwfSprite.AnimationType.Loop);
                break;

            case PlayerAnimationState.Flying_Up:
                m_sprite.PlayAnimation("UpStart", LwfSprite.AnimationType.PlayOnce, "UpLoop", LwfSprite.AnimationType.Loop);
                break;

            case PlayerAnimationState.Flying_Left:
                m_sprite.PlayAnimation("LeftStart", LwfSprite.AnimationType.PlayOnce, "LeftLoop", LwfSprite.AnimationType.Loop);
                break;

            case PlayerAnimationState.Flying_Right:
                m_sprite.PlayAnimation("RightStart", LwfSprite.AnimationType.PlayOnce, "RightLoop", LwfSprite.AnimationType.Loop);
                break;

            case PlayerAnimationState.Flying_Idle:

                string restIdleFlag = "Idle";

                // An End clip plays only if the direction reached its Loop part or more than a
                // quarter of its Start clip has elapsed. Releasing Up 10% into UpStart goes
                // straight to Idle. Coming from Idle, the clip stays Idle.
                if (m_sprite.currAnimationType == LwfSprite.AnimationType.Loop || m_sprite.getCurrentAnimationPerc() > .25)
                {
                    if (m_currentAnimationState == PlayerAnimationState.Flying_Down)
                    {
                        restIdleFlag = "DownEnd";

                    }
                    else if (m_currentAnimationState == PlayerAnimationState.Flying_Left)
                    {
                        restIdleFlag = "LeftEnd";
                    }
                    else if (m_currentAnimationState == PlayerAnimationState.Flying_Right)
                    {
                        restIdleFlag = "RightEnd";

                    }
                    else if (m_currentAnimationState == PlayerAnimationState.Flying_Up)
                    {
                        restIdleFlag = "UpEnd";

                    }

                }
                m_sprite.PlayAnimation(restIdleFlag, LwfSprite.AnimationType.PlayOnce, "Idle", LwfSprite.AnimationType.Loop);
                break;

        }

        m_currentAnimationState = nextState;

    }

    private void processFlyingAnimationState()
    {

        // These are distances the collider's bottom point moves in one physics step. Below 0.06
        // the state stays Idle, and Down and Up need more than 0.18.
        float rangeSensitivity = 0.06f;
        float animationSensitivity = rangeSensitivity * 3;

        PlayerAnimationState nextState = PlayerAnimationState.Flying_Idle;


        Vector2 currentBottomPosition = transform.position + transform.up * -m_shape.radius;

        // This vector points from the current bottom point back to the previous one, so opposite
        // to the motion. The angle is its direction relative to the body's up, brought into [0,
        // 360).
        Vector2 directionVector = m_lastFootPosition - currentBottomPosition;

        float angle = Mathf.Atan2(directionVector.y, directionVector.x) - Mathf.Atan2(transform.up.y, transform.up.x);
        angle *= Mathf.Rad2Deg;

        if (angle < 0)
        {

            angle += 360.0f;
        }


        // Later checks override earlier ones: Down above 0.18, then Right for 45 to 135 degrees,
        // Up for 135 to 225 degrees above 0.18, and Left for 225 to 315 degrees. With up = (0, 1),
        // rising 0.2 gives (0, -0.2), so -90 - 90 = -180, which becomes 180 and selects Up.
        // Sinking gives 0 degrees and stays Down. Moving right gives 180 - 90 = 90, which selects
        // Right.
        if (directionVector.magnitude > rangeSensitivity)
        {
            if (directionVector.magnitude > animationSensitivity)
            {
                nextState = PlayerAnimationState.Flying_Down;
            }

            if (angle > 45 && angle <= 135)
            {
                nextState = PlayerAnimationState.Flying_Right;
            }

            if (angle > 135 && angle < 225 && directionVector.magnitude > animationSensitivity)
            {
                nextState = PlayerAnimationState.Flying_Up;
            }

            if (angle > 225 && angle < 315)
            {
                nextState = PlayerAnimationState.Flying_Left;
            }

        }

        changeAnimationState(nextState);

    }
    private void doScreenWrap()
    {

        // The visible half-width is orthographicSize times aspect, and the limits sit one radius
        // beyond each edge. Camera x 0, size 5, aspect 1.6 and radius 0.5 give limits of ±8.5.
        float orthoH = Camera.main.orthographicSize;
        float orthoW = orthoH * Camera.main.aspect;

        float rightMax = Camera.main.transform.position.x + orthoW + m_shape.radius;
        float leftMax = Camera.main.transform.position.x - orthoW - m_shape.radius;

        Vector3 bottomLeft = new Vector3(Camera.main.transform.position.x - orthoW, Camera.main.transform.position.y - orthoH, 0);
        Vector3 topLeft = bottomLeft; topLeft.y += orthoH * 2.0f;

        // Because of the velocity checks, a body beyond a limit that is heading back toward the
        // screen is left in place.
        if (this.transform.position.x > rightMax && m_body.velocity.x > 0)
        {
            Vector3 newPos = transform.position;
            newPos.x = leftMax;
            transform.position = newPos;

        }
        else if (this.transform.position.x < leftMax)
        {

            if (m_body.velocity.x < 0)
            {
                Vector3 newPos = transform.position;
                newPos.x = rightMax;
                transform.position = newPos;
            }


        }
    }

    /// <summary>
    /// The ball's onPlayerTouch stores this index and passes it to the tiles it hits afterwards.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {

        if (coll.gameObject.tag == "Ball")
        {
            coll.gameObject.SendMessage("onPlayerTouch", PlayerIndex);

        }
    }

}
