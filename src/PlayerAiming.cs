/*
 * Drives the player's aiming and shooting. Mouse or touch drags become an eased aim velocity that
 * turns the main camera, and StartFire casts a ray through the focus sprite, scores what it hits
 * and starts an Interpolator-driven arrow flight. Update branches on gameController.arrowState
 * each frame. StartFire writes score, targetAimAdjustPosition and arrowInterpolator; UpdateFiring,
 * ShowResult and the Dead and add_over branches later read them, and isShooting blocks another
 * shot until ResetShooting clears it. In versus modes the class replays the opponent's aim and
 * shot (SetVsTarget, UpdateVSAiming, the online branch of Update) and moves online rounds forward
 * through GameVar. Two chat queues, one per side, feed labels that fade in and out through
 * name-based Invoke calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAiming : MonoBehaviour {

	/// <summary>
	/// Sizes both the per-side chat queues and the per-finger touch arrays; touches whose fingerId
	/// is this value or higher are ignored.
	/// </summary>
	private const int LENGTH_PENDING = 10;
	/// <summary>
	/// How far, in the aim UI parent's local units, SetShootLogic slides the aim overlay down after
	/// a shot and back up again.
	/// </summary>
	private const float offsetAim = 600f;

	/// <summary>
	/// Upper limit on the length of aimTargetVelocity; UpdateAimVelocityDelta caps drags to it and
	/// IdleAimVelocity derives its random sway range from it.
	/// </summary>
	private float aimVelocityLength = 10f;
	public PlayerChangeEquiptment playerchangeequiptment;
	public UILabel[] textChat;
	public UILabel shoot_result;

	public UILabel textTimeCountingDown;
	public UILabel textTimeCountingDownVs;
	public UISprite spriteTimeCountingDown;
	public UISprite spriteTimeCountingDown_add;
	public UISprite spriteTimeCountingDownVs;
	public UISprite spriteTimeCountingDownVs_add;

    /// <summary>
    /// Distance ahead of the main camera where UpdateArrowDirection places the look-at point before
    /// adding the aim offset.
    /// </summary>
    private float arrowLength = 0.82f;
    public GameObject textConnectionIsSlow;
    public GameController gameController;
    public Transform arrowTransform;
    private Transform arrowTail;
    public Transform targetTransform;
    public ArrowFollow arrowFollowSecond;
    public Transform ShootAimPos;

    private PlayerAnimation playerAnimation;
    public CameraMove cameraSlowMoveEffect;
    private ShakeEffect targetShakeEffect;
    private TargetSetPosition targetSetPosition;
    
    /// <summary>
    /// Screen position where the current mouse press began; UpdateAimVelocity measures the drag
    /// from this point.
    /// </summary>
    private Vector3 touchInitPos = new Vector3();
    /// <summary>
    /// Smoothed aim velocity; UpdateArrowDirection eases it toward aimTargetVelocity each frame and
    /// uses it to move the camera's look point.
    /// </summary>
    private Vector3 aimVelocity = new Vector3();
    private Vector3 aimTargetVelocity = new Vector3();
    public float aimTargetSpeed = 1f;
    public float aimTouchScale = 250f;
    public float velocityMax = 40f;
    /// <summary>
    /// Written by UpdateArrowDirection while aiming and by UpdateFiring during flight; returned by
    /// getLastAimPosition.
    /// </summary>
    private Vector3 lastAimPosition;
    /// <summary>
    /// World point the shot ray hit; StartFire sets it, and UpdateFiring pulls it toward
    /// targetAimAdjustPosition during flight.
    /// </summary>
    private Vector3 targetAimPosition;
    /// <summary>
    /// Final landing point after navigator snapping, wind shift, ground clipping or an online
    /// replay; GetFlyingEndPosition returns it.
    /// </summary>
    private Vector3 targetAimAdjustPosition;
    /// <summary>
    /// Per-second drift given to a missed arrow in the Dead state; it is also passed to arrow
    /// copies through SetOffset.
    /// </summary>
    private Vector3 missArrowVelocity;
    
    public float flyingSpeed = 1.2f;
    public float speedRange = 20f;
    public float maxSpeedRange = 80f;
    public float touchScaleRange = 400f;
    private Vector3 startArrowPosition;
    /// <summary>
    /// Seconds spent aiming in the current turn; TimeCountingDown advances and resets it, and
    /// Update fires automatically once it passes TIME_TOTAL.
    /// </summary>
    private float timer;
    private float timerVsOnlineTotal;
    private float arrowYOffset;
    /// <summary>
    /// False from StartFire until ShowResult runs; the Dead and add_over branches check it so the
    /// clone-and-show step runs only once per shot.
    /// </summary>
    private bool showResulted = false;
    private bool isHitGround;
    /// <summary>
    /// Overwritten in Init with Var.TIME_VS_ONLINE or Var.TIME_NORMAL, depending on the game mode.
    /// </summary>
    public float TIME_TOTAL = 10f;
    
    private Vector3 targetOffset = new Vector3(0.01f, 0.03f, 1f);

    private Interpolator arrowInterpolator = null;
    private SphereCollider mSphereCollider;

    /// <summary>
    /// Two FIFO chat queues: row 0 is the left side and row 1 the right; pending_chat_top holds how
    /// many entries each row has.
    /// </summary>
    private string[,] pending_chat = new string [2, LENGTH_PENDING];
    private int[] pending_chat_top = new int[2];

    public GameObject[] arrowMaterials;
    public Rotator arrowFollowSecondRotator;
    private int equipArrowIndex;
    private int equipBowIndex;
    public GameObject playerMale;
    public GameObject playerFemale;
    public GameObject playerBody;
    public GameObject playerArrowPackage;
    public Material[] handMaterials;

    public List<ArrowTypeChanger> arrowTypeChangerList = new List<ArrowTypeChanger>();
    public Camera cameraaim;
    public UISprite focusSprite;
    /// <summary>
    /// Indexed by fingerId: the screen position each finger's drag is measured from, and whether
    /// that finger is being tracked.
    /// </summary>
    private Vector2[] preTouchPosList = new Vector2[LENGTH_PENDING];
    private bool[] isTouchUseFlags = new bool[LENGTH_PENDING];

    private SkinnedMeshRenderer handRenderer;

    private Transform aimingSignTransform;

    static private PlayerAiming _instance;

    private bool hasEquipNavigator;
    private bool hasEquipStabilizer;
    /// <summary>
    /// Set to 2.5 seconds when a shot's result is first handled; the online round advance in Update
    /// waits until it drops below zero.
    /// </summary>
    private float timeDeadFloating = 0f;

    /// <summary>
    /// Set by SetVsTarget; enables UpdateVSAiming and the opponent path in StartFire, and is
    /// cleared again by Init.
    /// </summary>
    private bool isOpponentTurn;
    private Vector3 opponentAimTargetOriginal;
    private Vector3 opponentAimScreen;

    private Vector3 opponentTargetPos;
    /// <summary>
    /// Signed sideways wind shift for the opponent's shot, on the same scale as air_effect in
    /// StartFire.
    /// </summary>
    private float opponentAirEffect;
    public Camera mCamera;
    public GameObject arrowObject;
    private Vector3 opponentTargetStartEulerAngle = new Vector3();

    private Vector3 opponentTargetEulerAngle;
    private Interpolator opponentTargetInterpolater;
    public AnimationCurve opponentCurve;
    /// <summary>
    /// DateTime ticks of the last aim upload, used to limit how often aim parameters are sent.
    /// </summary>
    private long lastUploadAimingTime = 0L;
    private float timer_vsonline = 0f;
    private List<GameObject> arrows = new List<GameObject>();

    /// <summary>
    /// 2 for hits and ordinary misses, 4 for misses with isDistanceNotEnough; 4 adds an arc in
    /// UpdateFiring, and any value other than 0 and 2 shows the trailing second arrow in flight.
    /// </summary>
    public int flyingEffect = 0;

    public Vector3 adjustPos;
    public bool noAdjust;

    /// <summary>
    /// Blocks StartFire from running again until the ResetShooting coroutine clears it.
    /// </summary>
    private bool isShooting = false;
    private bool isTargetCenterShoot = false;
    private bool isDistanceNotEnough;
    private Vector3 arrowLastPosition;
    /// <summary>
    /// Shot score, where -1 means a miss; ProcessHit, BalloonShoot or ResultCalc set it before
    /// ShowResult and UpdateFiring read it.
    /// </summary>
    private int score;
    private int balloonCount;
    private ShakeEffect shakeEffectCamera;
    public GameObject aimObj;
    public GameObject focusObj;
    public GameObject effectPhoto;

    private TweenPosition twPosAim;

    /// <summary>
    /// Realtime at which the state became add_fire; the add_fire branch of Update uses it to decide
    /// when to leave that state.
    /// </summary>
    private float last_change_addFire_time = 0f;
    private float last_debug_time = 0f;

    /// <summary>
    /// Invoke target called by name from DismissChat0; shows the next queued left message, or hides
    /// the label when none is left.
    /// </summary>
    public void CheckChat0()
    {
        _ShowChatX(0);
    }

    public void CheckChat1()
    {
        _ShowChatX(1);
    }

    /// <summary>
    /// Fades the label out over 0.1 s, then calls CheckChat0 after the same delay; Invoke looks the
    /// method up by string, so renaming it breaks the loop.
    /// </summary>
    public void DismissChat0()
    {
        StartTweenAlpha(1f, 0f, 0.1f, textChat[0].GetComponent<TweenAlpha>());
        Invoke("CheckChat0", 0.1f);
    }

    public void DismissChat1()
    {
        StartTweenAlpha(1f, 0f, 0.1f, textChat[1].GetComponent<TweenAlpha>());
        Invoke("CheckChat1", 0.1f);
    }

    /// <summary>
    /// Pops the oldest message of side j, shows it with a 0.2 s fade-in and schedules DismissChat0
    /// or DismissChat1 after 1.5 s. The Invoke name is built from j, so only 0 and 1 work. Example:
    /// queue [a, b, c] with top 3 shows a and leaves [b, c] with top 2.
    /// </summary>
    private void _ShowChatX(int j)
    {
        // An empty queue hides the label, which ends the show-dismiss cycle until ShowChatByText
        // queues another message.
        if (pending_chat_top[j] <= 0)
        {
            textChat[j].gameObject.SetActiveRecursively(false);
            return;
        }

        string msg = pending_chat[j, 0];
        // The count drops before the shift so the loop copies exactly the entries that remain; the
        // old last slot keeps a stale value that is never read.
        -- pending_chat_top[j];

        for (int i = 0; i < pending_chat_top[j]; ++i)
        {
            pending_chat[j, i] = pending_chat[j, i + 1];
        }
        textChat[j].gameObject.SetActiveRecursively(true);
        textChat[j].text = msg;
        textChat[j].MakePixelPerfect();
        StartTweenAlpha(0f, 1f, 0.2f, textChat[j].GetComponent<TweenAlpha>());
        Invoke("DismissChat"+j, 1.5f);
    }

    public Vector3 GetTargetAimPos()
    {
        return targetAimPosition;
    }

    /// <summary>
    /// Starts a shot when a ray from the UI camera through the touch point hits an object named
    /// BtFire or BtFireVS.
    /// </summary>
    private void ProcessStartFireKey(Vector3 touchPos)
    {
        Ray ray = UICamera.mainCamera.ScreenPointToRay(touchPos);
        RaycastHit hit;
        int maxBowDistance = 1000000;
        if (Physics.Raycast(ray, out hit, maxBowDistance, 0))
        {
            GameObject _hit = hit.transform.gameObject;
            if (_hit.name.Equals("BtFire") || _hit.name.Equals("BtFireVS"))
            {
                StartFire();
            }
        }
    }

    /// <summary>
    /// Tracks each finger's drag by fingerId. Began records the start point; Moved or Stationary
    /// feed the offset from that start into the aim velocity; Ended or Canceled apply one last
    /// offset and stop tracking. A finger first seen mid-drag is adopted at its current position,
    /// so its first offset is zero.
    /// </summary>
    private void ProcessTouchLogic()
    {
        if (Input.touchCount > 0)
        {
            int count = 0;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                // Keeps array indices valid; fingers with ids outside 0 to LENGTH_PENDING - 1
                // never affect aiming.
                if (t.fingerId < LENGTH_PENDING && t.fingerId >= 0)
                {
                    if (t.phase == TouchPhase.Began)
                    {
                        preTouchPosList[t.fingerId] = t.position;
                        isTouchUseFlags[t.fingerId] = true;
                    }
                    else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    {
                        if (isTouchUseFlags[t.fingerId])
                        {
                            isTouchUseFlags[t.fingerId] = false;
                            UpdateAimVelocityDelta(t.position - preTouchPosList[t.fingerId]);
                        }
                    }
                    else
                    {
                        if (!isTouchUseFlags[t.fingerId])
                        {
                            preTouchPosList[t.fingerId] = t.position;
                            isTouchUseFlags[t.fingerId] = true;
                        }
                        else
                        {
                            UpdateAimVelocityDelta(t.position - preTouchPosList[t.fingerId]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaves a copy of the flown arrow at the live arrow's pose so it stays in the scene after the
    /// live arrow is hidden, and records it in arrows so DestroyArrows can remove it. Reward and
    /// Gift modes pass -1 to SetOffset instead of the score.
    /// </summary>
    private void ArrowClone()
    {
        GameObject arrow = Instantiate(arrowObject) as GameObject;
        // The copy, its tail and its default mesh are all moved to layer 0, the default layer.
        arrow.layer = 0;
        arrow.transform.position = arrowTransform.position;
        arrow.transform.rotation = arrowTransform.rotation;
        ArrowTypeChanger changer = arrow.GetComponent<ArrowTypeChanger>();
        changer.arrows = arrowMaterials;
        changer.ChangeArrow(equipArrowIndex, false);
        ArrowAuto arrowAuto = arrow.GetComponent<ArrowAuto>();
        arrowAuto.targetTransform = targetTransform;
        arrowAuto.gameController = gameController;
        if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
        {
            arrowAuto.SetOffset(-1, missArrowVelocity);
        }
        else
        {
            arrowAuto.SetOffset(score, missArrowVelocity);
        }
        // The tail child is posed separately to match the live arrow's tail, because copying the
        // root's pose alone need not place it the same way.
        Transform arrow_tail = arrow.transform.Find("arrowTail");
        arrow_tail.gameObject.layer = 0;
        arrow_tail.position = arrowTail.position;
        arrow_tail.rotation = arrowTail.rotation;
        if (changer.arrowDefault != null)
            changer.arrowDefault.gameObject.layer = 0;
        arrows.Add(arrow);
    }

    /// <summary>
    /// Start, end and hit point of the last successful ray cast in CalculateVSTargetAngles.
    /// </summary>
    private Vector3 posStart = new Vector3(0f, 0f, 0f);
    private Vector3 posEnd = new Vector3(0f, 0f, 1f);
    private Vector3 posHit = new Vector3(0f, 0f, 1f);

    /// <summary>
    /// Called from Awake; it needs a ShakeEffect on the main camera and a TweenPosition on aimObj's
    /// parent, and it leaves the tween disabled until a shot.
    /// </summary>
    private void InitShootLogic()
    {
        shakeEffectCamera = Camera.main.gameObject.GetComponent<ShakeEffect>();

        twPosAim = aimObj.transform.parent.gameObject.GetComponent<TweenPosition>();
        twPosAim.enabled = false;
        isShooting = false;
    }

    /// <summary>
    /// Runs after a non-reward shot: it shakes the camera, slides the aim overlay down by offsetAim
    /// after 1 s, then slides it back after 1.5 s (2.5 s in VsOnline) and restores the camera to
    /// CameraMove.initEulerAngles.
    /// </summary>
    private IEnumerator SetShootLogic()
    {
        shakeEffectCamera.Shake();
        yield return new WaitForSeconds(1.0f);
        twPosAim.from = new Vector3(0, 0, 0);
        twPosAim.to = new Vector3(0, -offsetAim, 0);
        twPosAim.enabled = true;
        twPosAim.ResetToBeginning();
        twPosAim.PlayForward();

        float _wait_time = 1.5f;
        if (GameVar.gameMode == GameMode.VsOnline)
            _wait_time = 2.5f;
        yield return new WaitForSeconds(_wait_time);
        twPosAim.from = new Vector3(0, -offsetAim, 0);
        twPosAim.to = new Vector3(0, 0, 0);
        twPosAim.enabled = true;
        twPosAim.ResetToBeginning();
        twPosAim.PlayForward();
        Camera.main.transform.eulerAngles = CameraMove.initEulerAngles;
    }

    /// <summary>
    /// Advances the camera shake by one step; the add_fire branch of Update calls it every frame.
    /// </summary>
    private void UpdateShootLogic()
    {
        shakeEffectCamera.Act();
    }

    /// <summary>
    /// Caches components and the singleton instance. The arrow must have a child named "arrowTail".
    /// Aim speed, maximum speed and touch scale come from PlayerPrefs, with defaults when they are
    /// missing.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        InitShootLogic();

        targetShakeEffect = targetTransform.GetComponent<ShakeEffect>();
        targetSetPosition = targetTransform.GetComponent<TargetSetPosition>();
        arrowTail = arrowTransform.Find("arrowTail");
        timer = 0f;

        shoot_result.text = string.Empty;
        // Captured once here; Reset and StartFire return the arrow to this point, and every flight
        // starts from it.
        startArrowPosition = arrowTransform.position;
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            gameController.ChangeState(GameState.Idle);
        }
        else
        {
            gameController.ChangeState(GameState.Idle);
        }
        // May be overwritten later by ChangeBowIndex or SetHasEquipStabilizer.
        aimTargetSpeed = PlayerPrefs.GetFloat("speed", 10f);
        velocityMax = PlayerPrefs.GetFloat("maxSpeed", 40f);
        aimTouchScale = PlayerPrefs.GetFloat("touchScale", 250f);

        ShowArrowAndJoyStick(false);

        mSphereCollider = GetComponent<SphereCollider>();

        foreach (var changer in arrowTypeChangerList)
        {
            if (changer != null)
            {
                changer.arrows = arrowMaterials;
            }
        }

        playerAnimation = playerMale.GetComponent<PlayerAnimation>();
        online_angle_move_time = 0f;
    }

    /// <summary>
    /// Scores a balloon hit and decrements balloonCount for every color. In Gift mode red, green
    /// and yellow score 8 × scale; in other modes red, yellow and green score 5, 2 and 1 × scale;
    /// any other color gives -1. Example: scale 2 with a yellow balloon outside Gift gives 4.
    /// </summary>
    public void BalloonShoot(int color)
    {
        --balloonCount;
        int scale = gameController.GetRewardCoinScale();
        if (GameVar.gameMode == GameMode.Gift)
        {
            if (color == DestroyByContract.COLOR_RED || color == DestroyByContract.COLOR_GREEN || color == DestroyByContract.COLOR_YELLOW)
            {
                score = 8 * scale;
            }
            else
            {
                score = -1;
            }
        }
        else
        {
            if (color == DestroyByContract.COLOR_RED)
            {
                score = 5 * scale;
            }
            else if (color == DestroyByContract.COLOR_YELLOW)
            {
                score = 2 * scale;
            }
            else if (color == DestroyByContract.COLOR_GREEN)
            {
                score = 1 * scale;
            }
            else
            {
                score = -1;
            }
        }
    }

    /// <summary>
    /// Works out the Euler angles that turn this transform so the aiming sign points at
    /// targetAimPos. The wind shift is applied first and the rotation is zeroed so the local matrix
    /// is unrotated. The yaw and pitch come from the angles between the horizontal (x, z) and
    /// vertical (y, z) projections of the sign and the ray's hit point in local space.
    /// </summary>
    private void CalculateVSTargetAngles(Vector3 targetAimPos)
    {
        // Sideways wind shift: each unit of air effect moves the target by 0.061, the same width
        // ResultCalc uses for one ring band.
        targetAimPos.x += opponentAirEffect * 0.061f;

        transform.localEulerAngles = new Vector3(0, 0, 0);

        RaycastHit hit;
        Vector3 screenPos2 = mCamera.WorldToScreenPoint(targetAimPos);
        screenPos2.z = 0f;
        // The screen point at depth 0 is turned back into world space, and the ray runs from the
        // target toward that point.
        screenPos2 = mCamera.ScreenToWorldPoint(screenPos2);
        float dist2 = Vector3.Distance(transform.position, aimingSignTransform.position);
        // The sphere collider's radius is set to the current distance from this transform to the
        // aiming sign before the ray cast.
        mSphereCollider.radius = dist2;
        if (Physics.Raycast(targetAimPos, screenPos2 - targetAimPos, out hit, 1000f))
        {
            posStart = targetAimPos;
            posEnd = screenPos2;
            posHit = hit.point;
        }
        Vector3 point0 = transform.worldToLocalMatrix.MultiplyPoint3x4(aimingSignTransform.position);
        Vector3 point1 = transform.worldToLocalMatrix.MultiplyPoint3x4(hit.point);
        Vector3 horizontal0 = new Vector3(point0.x, 0f, point0.z);
        Vector3 horizontal1 = new Vector3(point1.x, 0f, point1.z);
        Vector3 vertical0 = new Vector3(0f, point0.y, point0.z);
        Vector3 vertical1 = new Vector3(0f, point1.y, point1.z);
        // The dot product is clamped because float error can push it slightly past ±1, where Acos
        // would return NaN.
        float cosYaw = Mathf.Clamp(Vector3.Dot(horizontal0.normalized, horizontal1.normalized), -1f, 1f);
        float cosPitch = Mathf.Clamp(Vector3.Dot(vertical0.normalized, vertical1.normalized), -1f, 1f);
        // 57.29578 converts radians to degrees. Acos gives an unsigned angle from 0 to 180, so yaw
        // is never negative and the negated pitch is never positive.
        float yaw = Mathf.Acos(cosYaw) * 57.29578f;
        float pitch = Mathf.Acos(cosPitch) * 57.29578f;
        this.opponentTargetEulerAngle = new Vector3(MathUtil.ClampAngle(-pitch, -180f, 180f), MathUtil.ClampAngle(yaw, -180f, 180f), 0f);
    }

    /// <summary>
    /// Stores the index and applies it to every non-null changer; ArrowClone and SetVsTarget read
    /// equipArrowIndex for arrow copies and for Var.arrowStability.
    /// </summary>
    public void ChangeArrowIndex(int arrowIndex)
    {
        equipArrowIndex = arrowIndex;
        foreach (var changer in arrowTypeChangerList)
        {
            if (changer != null)
                changer.ChangeArrow(arrowIndex, false);
        }
    }

    /// <summary>
    /// Aim easing speed is the bow's ratio times 10; bowIndex must be a valid index into
    /// Var.bowAimSpeedRatio.
    /// </summary>
    public void ChangeBowIndex(int bowIndex)
    {
        equipBowIndex = bowIndex;
        aimTargetSpeed = Var.bowAimSpeedRatio[equipBowIndex] * 10f;
    }

    /// <summary>
    /// Destroys every arrow copy left by earlier shots and empties the list; Init calls this when a
    /// game starts.
    /// </summary>
    public void DestroyArrows()
    {
        foreach (var a in arrows)
        {
            Destroy(a);
        }
        arrows.Clear();
    }

    /// <summary>
    /// Trims the message and keeps at most three lines, each trimmed, adding "\n..." when more
    /// lines exist. Example: "a\nb\nc\nd" becomes "a\nb\nc\n...". A message with exactly three
    /// lines is returned with only the outer trim.
    /// </summary>
    private string FixString(string msg)
    {
        msg = msg.Trim();
        string[] lines = msg.Split('\n');
        if (lines.Length > 3)
        {
            string[] r = {lines[0].Trim(), "\n", lines[1].Trim(), "\n", lines[2].Trim(), "\n..."};
            return string.Concat(r);
        }
        return msg;
    }
    
    public int GetBalloonCount()
    {
        return balloonCount;
    }

    public Vector3 GetFlyingEndPosition()
    {
        return targetAimAdjustPosition;
    }

    public Vector3 GetFlyingStartPosition()
    {
        return startArrowPosition;
    }

    public Vector3 getLastAimPosition()
    {
        return lastAimPosition;
    }
    
    /// <summary>
    /// Handles mouse input by state. In Prepare a click goes to Idle. In Idle a click records the
    /// start point and goes to Touching. In StartTouching a held button drives aiming from the
    /// drag. In Touching, touches feed aiming. In Dead, once the result is shown outside VsOnline,
    /// releasing the button goes to CameraMoveBack.
    /// </summary>
    public void HandleTouchEvent()
    {
        switch (gameController.arrowState)
        {
            case GameState.Prepare:
                if (Input.GetMouseButtonDown(0))
                {
                    gameController.ChangeState(GameState.Idle);
                }
                break;
            
            case GameState.Idle:
                if (Input.GetMouseButtonDown(0))
                {
                    RecordTouchStartPosition();
                    gameController.ChangeState(GameState.Touching);
                }
                break;
            case GameState.StartTouching:
                if (Input.GetMouseButtonUp(0))
                {
                    gameController.ChangeState(GameState.Idle);
                }
                if (Input.GetMouseButtonDown(0))
                {
                    RecordTouchStartPosition();
                }
                if (Input.GetMouseButton(0))
                {
                    // Holding the button clears isShooting, so a shot can be fired again while
                    // dragging.
                    isShooting = false;
                    UpdateAimVelocity(Input.mousePosition);
                    IdleAimVelocity(0.5f);
                    UpdateArrowDirection(1f);

                    if (GameVar.gameMode == GameMode.VsOnline && GameVar.isMyTurn)
                    {
                        // DateTime ticks are 100-nanosecond units, so 1,000,000 ticks is 0.1 s and
                        // the aim is uploaded at most ten times a second; the round sent is
                        // roundIndex + 1.
                        long now = System.DateTime.Now.Ticks;
                        if (now - lastUploadAimingTime > 1000000L)
                        {
                            lastUploadAimingTime = now;
                            GameVar.SetPvpOpponentPara(transform.localEulerAngles, targetTransform.position, (GameVar.roundIndex + 1));
                        }
                    }
                }
                break;
            case GameState.Touching:
                if (Input.GetMouseButtonDown(0))
                {
                    RecordTouchStartPosition();
                }
                if (Input.touchCount > 0)
                {
                    ProcessTouchLogic();
                    if (GameVar.gameMode == GameMode.VsOnline && GameVar.isMyTurn)
                    {
                        long now2 = System.DateTime.Now.Ticks;
                        if (now2 - lastUploadAimingTime > 1000000L)
                        {
                            lastUploadAimingTime = now2;
                            GameVar.SetPvpOpponentPara(transform.localEulerAngles, targetTransform.position, (GameVar.roundIndex + 1));
                        }
                    }
                }
                break;
            case GameState.Dead:
                // VsOnline never takes this path; its rounds move on through the timed logic in
                // Update.
                if (GameVar.gameMode != GameMode.VsOnline && showResulted)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        shoot_result.text = string.Empty;
                        gameController.ChangeState(GameState.CameraMoveBack);
                    }
                }
                break;
        }
    }

    public bool HasEquipNavigator()
    {
        return hasEquipNavigator;
    }

    public bool HasEquipStabilizer()
    {
        return hasEquipStabilizer;
    }

    /// <summary>
    /// Makes the aim sway while idle. Once the smoothed velocity is within 0.01 of its target, a
    /// new random target is picked in a square of half-width aimVelocityLength × ratio / 20.
    /// Example: length 10 and ratio 0.5 give a range of ±0.25.
    /// </summary>
    private void IdleAimVelocity(float ratio)
    {
        if (Vector3.Distance(aimTargetVelocity, aimVelocity) < 0.01f)
        {
            float range = aimVelocityLength * ratio / 20f;
            aimTargetVelocity = new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
        }
    }

    /// <summary>
    /// Prepares a new game: clears timers and opponent mode, hides the slow-connection notice,
    /// resets the arrow, destroys old arrow copies and picks the turn time for the mode.
    /// </summary>
    public void Init()
    {
        isOpponentTurn = false;
        timer_vsonline = 0f;
        timer = 0f;
        timerVsOnlineTotal = 0f;
        textConnectionIsSlow.SetActiveRecursively(false);
        Reset();
        DestroyArrows();
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            TIME_TOTAL = Var.TIME_VS_ONLINE;
        }
        else
        {
            TIME_TOTAL = Var.TIME_NORMAL;
        }
    }

    public static PlayerAiming Instance()
    {
        return _instance;
    }

    public bool isArrowHitGround()
    {
        return isHitGround;
    }

    public bool IsDistanceNotEnough()
    {
        return isDistanceNotEnough;
    }

    /// <summary>
    /// A center shot lands within 0.031 of the target center, about half the 0.061 width of
    /// ResultCalc's innermost ring.
    /// </summary>
    private bool IsTargetCenter(Vector3 aimPos)
    {
        return Vector3.Distance(targetTransform.position, aimPos) < 0.031;
    }

    public bool IsTargetCenterShoot()
    {
        return isTargetCenterShoot;
    }
    
    /// <summary>
    /// Projects the focus sprite from the UI camera to the screen, then casts a ray from the main
    /// camera through that screen point.
    /// </summary>
    private GameObject ProcessShoot()
    {
        Vector3 _screenPos = UICamera.mainCamera.WorldToScreenPoint(focusObj.transform.position);
        Ray ray = Camera.main.ScreenPointToRay(_screenPos);
        RaycastHit hit;
        int maxDistance = 1000000;
        if (Physics.Raycast(ray, out hit, maxDistance, 0))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    public void OnDrawGizmos()
    {
        Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(focusObj.transform.position);
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * 100f, Color.red);
    }

    /// <summary>
    /// Applies the saved arrow type each time the component is enabled, and hides both player
    /// models.
    /// </summary>
    private void OnEnable()
    {
        ChangeArrowIndex(GameVar.GetArrowIndex());
        playerMale.SetActiveRecursively(false);
        playerFemale.SetActiveRecursively(false);
    }

    /// <summary>
    /// Zeroes both velocities so a new drag starts from rest instead of carrying over the last
    /// movement.
    /// </summary>
    private void RecordTouchStartPosition()
    {
        Vector3 mousePosition = Input.mousePosition;
        touchInitPos.Set(mousePosition.x, mousePosition.y, 0f);
        aimTargetVelocity.Set(0f, 0f, 0f);
        aimVelocity.Set(0f, 0f, 0f);
    }

    /// <summary>
    /// Hides the arrow, puts it back at the start facing the target center, hides the follower
    /// arrow and zeroes the aim velocities.
    /// </summary>
    public void Reset()
    {
        arrowTransform.gameObject.SetActiveRecursively(false);
        arrowTransform.position = startArrowPosition;
        arrowTransform.rotation = Quaternion.LookRotation(targetTransform.position - arrowTransform.position);
        arrowFollowSecond.gameObject.SetActiveRecursively(false);
        ResetPlayerAiming();
    }

    private void ResetPlayerAiming()
    {
        aimVelocity = new Vector3(0, 0, 0);
        aimTargetVelocity = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Turns distance from the target center into a ring score using bands 0.061 wide: under 0.061
    /// gives 10, under 0.122 gives 9, down to under 0.61 giving 1. Anything farther, or any
    /// distance in Reward and Gift modes, gives -1. Example: d = 0.1 fails i = 1 and passes i = 2,
    /// so the score is 9.
    /// </summary>
    private int ResultCalc(Vector3 aimPos)
    {
        if (GameVar.gameMode != GameMode.Reward && GameVar.gameMode != GameMode.Gift)
        {
            float d = Vector3.Distance(targetTransform.position, aimPos);
            for (int i = 1; i < 11; i++)
            {
                if (d < i * 0.061f)
                {
                    return 11 - i;
                }
            }
        }
        return -1;
    }

    public void SetAimingSignTransform(Transform aimSign)
    {
        aimingSignTransform = aimSign;
    }

    public void SetBalloonCount(int count)
    {
        balloonCount = count;
    }

    public void SetHasEquipNavigator(bool use)
    {
        hasEquipNavigator = use;
    }

    /// <summary>
    /// Turning the stabilizer on uses the bow index one above the equipped bow; index 7 and higher
    /// use a fixed ratio of 1.5 instead of the table. Example: equipped bow 2 gives index 3 and a
    /// speed of Var.bowAimSpeedRatio[3] × 10. ShowResult turns it off again after one shot.
    /// </summary>
    public void SetHasEquipStabilizer(bool use)
    {
        hasEquipStabilizer = use;
        if (use)
        {
            equipBowIndex = GameVar.GetBowEquipIndex() + 1;
            float speedRatio = equipBowIndex >= 7 ? 1.5f : Var.bowAimSpeedRatio[equipBowIndex];
            aimTargetSpeed = speedRatio * 10f;
        }
    }

    /// <summary>
    /// Sets up an opponent's shot in versus play; aimPos is an offset from the target center. On
    /// the first shot it works out the swing angles, starts a swing interpolator and moves to
    /// StartTouching. On later shots it launches a self-flying arrow whose finish calls VSAddScore.
    /// </summary>
    public void SetVsTarget(bool isOpponentFirstShoot, Vector3 aimPos)
    {
        isOpponentTurn = true;
        opponentAimTargetOriginal = aimPos;

        // Saved because CalculateVSTargetAngles zeroes the rotation; it is restored at the end,
        // and the swing in UpdateVSAiming starts from it.
        Vector3 oriEuler = transform.localEulerAngles;

        Vector3 aimTarget = targetTransform.position + aimPos;
        opponentTargetPos = aimTarget;

        // Wind is |airSpeed| minus the arrow's stability, floored at 0, with the sign opposite to
        // airSpeed. Example: airSpeed 3 and stability 1 give -2; airSpeed 0.5 and stability 1 give
        // 0.
        opponentAirEffect = Mathf.Abs(GameVar.airSpeed) - Var.arrowStability[equipArrowIndex];
        if (opponentAirEffect < 0f)
        {
            opponentAirEffect = 0f;
        }
        else
        {
            opponentAirEffect *= (GameVar.airSpeed >= 0f ? -1f : 1f);
        }

        if (isOpponentFirstShoot)
        {
            CalculateVSTargetAngles(aimTarget);

            if (opponentTargetInterpolater == null)
                opponentTargetInterpolater = Interpolator.CREATE(Interpolator.EaseType.Linear, 0f, 1f, 1f);
            // Random.value lies between 0 and 1, so the swing lasts between 2 and 5 seconds.
            opponentTargetInterpolater.Init(0f, 1f, (Random.value * 3f + 2f));

            gameController.ChangeState(GameState.StartTouching);
        }
        else
        {
            GameObject arrow = Instantiate(arrowObject) as GameObject;
            posStart = aimTarget;
            arrow.layer = 0;
            arrow.GetComponent<TrailRenderer>().time = 0.5f;
            ArrowTypeChanger changer = arrow.GetComponent<ArrowTypeChanger>();
            changer.arrows = arrowMaterials;
            changer.ChangeArrow(equipArrowIndex, false);
            ArrowAuto arrowAuto = arrow.GetComponent<ArrowAuto>();
            // The finish callback is bound by method name, so VSAddScore must keep that name.
            arrowAuto.SetOnFinished(new EventDelegate(this, "VSAddScore"));
            // The arrow starts on the line from startArrowPosition to the target, 10 units short
            // of the target in z. Example: start z 0 and target z 40 give a fraction of 0.75, so
            // it starts at z 30. Lerp clamps the fraction, so targets closer than 10 units in z
            // start at startArrowPosition.
            arrowAuto.Init(gameController, targetTransform, Vector3.Lerp(startArrowPosition, aimTarget, 1f - 10f / (aimTarget.z - startArrowPosition.z)), aimTarget, 0.3f);
            arrow.transform.LookAt(aimTarget);
            arrows.Add(arrow);
        }
        transform.localEulerAngles = oriEuler;
        // Start and goal angles both pass through MathUtil.ClampAngle with the same -180 to 180
        // bounds, so UpdateVSAiming interpolates between values on one scale.
        opponentTargetStartEulerAngle.x = MathUtil.ClampAngle(oriEuler.x, -180f, 180f);
        opponentTargetStartEulerAngle.y = MathUtil.ClampAngle(oriEuler.y, -180f, 180f);
        opponentTargetStartEulerAngle.z = oriEuler.z;
    }

    /// <summary>
    /// The arrow is toggled only when its active flag differs from the request, while the follower
    /// arrow is set on every call.
    /// </summary>
    private void ShowArrowAndJoyStick(bool arrowShow)
    {
        if (arrowTransform.gameObject.active != arrowShow)
        {
            arrowTransform.gameObject.SetActiveRecursively(arrowShow);
        }
        arrowFollowSecond.gameObject.SetActiveRecursively(arrowShow);
    }

    /// <summary>
    /// Queues a chat message: left goes to row 0, right to row 1. After game over it empties both
    /// queues and drops the message; null messages are dropped. A full queue (10 entries) drops new
    /// messages. The message shows at once if the label is hidden; otherwise it waits for the
    /// dismiss cycle.
    /// </summary>
    public void ShowChatByText(string msg, bool is_left)
    {
        if (gameController.IsGameOver())
        {
            pending_chat_top[0] = 0;
            pending_chat_top[1] = 0;
            return ;
        }

        if (Utils.isNull(msg))
        {
            return ;
        }

        msg = FixString(msg);

        int id = 1;
        if (is_left)
        {
            id = 0;
        }

        // The duplicate check compares only with the most recently queued entry, so repeated
        // identical messages collapse but repeats separated by another message are kept.
        if (pending_chat_top[id] <= 0 || !pending_chat[id, pending_chat_top[id]-1].Equals(msg))
        {
            if (pending_chat_top[id] < LENGTH_PENDING)
            {
                if (pending_chat_top[id] < 0)
                {
                    pending_chat_top[id] = 0;
                }
                pending_chat[id, pending_chat_top[id] ++] = msg;	
                if (!textChat[id].gameObject.active)
                {
                    _ShowChatX(id);
                }
            }
        }
    }

    /// <summary>
    /// Shows the shot result and records it. Reward and Gift show "+score" with an icon, or MISS. A
    /// VsOnline center 10 shows "12" and adds a 2-point bonus only to the recorded round score;
    /// AddScore gets the plain score. One-shot stabilizer and navigator equipment is used up here.
    /// The label is placed at aimPos and its tweens replayed.
    /// </summary>
    private void ShowResult(Vector3 aimPos)
    {
        showResulted = true;
        int centerShotBonus = 0;
        if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
        {
            if (score <= 0)
            {
                shoot_result.transform.FindChild("icon").gameObject.SetActive(false);
                shoot_result.text = "MISS";
            }
            else
            {
                shoot_result.text = "+" + score;
                shoot_result.transform.FindChild("icon").gameObject.SetActive(true);
            }
        }
        else if (score == -1)
        {
            shoot_result.transform.FindChild("icon").gameObject.SetActive(false);
            shoot_result.text = "MISS";
        }
        else if (GameVar.gameMode == GameMode.VsOnline && isTargetCenterShoot && score == 10)
        {
            shoot_result.text = "12";
            shoot_result.transform.FindChild("icon").gameObject.SetActive(false);
            centerShotBonus = 2;
        }
        else
        {
            shoot_result.text = string.Empty + score;
            shoot_result.transform.FindChild("icon").gameObject.SetActive(false);
        }
        gameController.AddScore(score);

        // Using up the stabilizer clears its equip status and restores the aim speed from the
        // equipped bow's own index, without the +1 used while it was active.
        if (hasEquipStabilizer)
        {
            hasEquipStabilizer = false;
            GameVar.SetEquipStatus(2, Var.EQUIP_STABILITY_INDEX, 0);
            ChangeBowIndex(GameVar.GetBowEquipIndex());
        }

        if (hasEquipNavigator)
        {
            hasEquipNavigator = false;
            GameVar.SetEquipStatus(2, Var.EQUIP_NAVIGATOR_INDEX, 0);
        }

        shoot_result.gameObject.active = true;
        shoot_result.transform.localPosition = aimPos;
        TweenPosition tweenPosition = shoot_result.GetComponent<TweenPosition>();
        TweenAlpha tweenAlpha = shoot_result.GetComponent<TweenAlpha>();
        TweenScale tweenScale = shoot_result.GetComponent<TweenScale>();
        tweenPosition.ResetToBeginning();
        tweenAlpha.ResetToBeginning();
        tweenScale.ResetToBeginning();

        tweenPosition.PlayForward();
        tweenAlpha.PlayForward();
        tweenScale.PlayForward();

        // The round score is stored for whichever side's turn it is, including the center-shot
        // bonus.
        GameVar.SetTwoScoreArray(gameController.IsMyTurn(), GameVar.roundIndex, score + centerShotBonus);
    }

    /// <summary>
    /// Returns the position of the object's transform rather than the exact hit point, or
    /// Vector3.zero when the ray hits nothing.
    /// </summary>
    private Vector3 GetWorldPos()
    {
        Vector3 mousePosition = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        int maxDistance = 1000000;
        if (Physics.Raycast(ray, out hit, maxDistance, 0))
        {
            return hit.transform.position;
        }
        return Vector3.zero;
    }

    private void UpdateAim()
    {
       Vector3 _screenPos = UICamera.mainCamera.WorldToScreenPoint(aimObj.transform.position);
       Debug.Log("_screenPos===="+_screenPos);
    }

    /// <summary>
    /// Picks the shot sound from the equipped bow index: 0, 1 to 3 and 4 to 5 each have a sound;
    /// any other index plays none.
    /// </summary>
    private void PlayShotSound()
    {
        if (GameVar.GetBowEquipIndex() == 0)
        {
            gameController.soundManager.PlaySound(SoundIds.SOUND_SHOOT_PISTOL);
        }
        else if (GameVar.GetBowEquipIndex() == 4 || GameVar.GetBowEquipIndex() == 5)
        {
            gameController.soundManager.PlaySound(SoundIds.SOUND_SHOOT_SHOTGUN);
        }
        else if (GameVar.GetBowEquipIndex() == 1 ||  GameVar.GetBowEquipIndex() == 2 || GameVar.GetBowEquipIndex() == 3)
        {
            gameController.soundManager.PlaySound(SoundIds.SOUND_SHOOT_RIFLE);
        }
    }

    /// <summary>
    /// Sets score from the object the shot ray hit. No object gives -1. In Gift or Reward mode an
    /// object with DestroyByContract gets ShootReward, and any other object gives -1. In other
    /// modes the name must contain "neikuang" and end in a digit d, giving 11 - d. Example:
    /// "neikuang3" scores 8, and a final "0" would score 11.
    /// </summary>
    private void ProcessHit(GameObject hitObject)
    {
        if (hitObject != null)
        {
            if (GameVar.gameMode == GameMode.Gift || GameVar.gameMode == GameMode.Reward)
            {
                DestroyByContract contract = hitObject.GetComponent<DestroyByContract>();
                if (contract != null)
                {
                    contract.ShootReward();
                }
                else
                {
                    score = -1;
                }
            }
            else
            {
                 string _name = hitObject.name;
                 Debug.Log("_name==============="+_name);
                 if (!_name.Contains("neikuang"))
                 {
                     score = -1;
                 }
                 else
                 {
                     int _hitTargetIndex = 0;
                     if (int.TryParse(_name.Substring(_name.Length-1, 1), out _hitTargetIndex))
                         score = 11 - _hitTargetIndex;
                     else
                         score = -1;
                 }
            }
        }
        else
        {
            score = -1;
        }
    }

    /// <summary>
    /// Fires one shot unless one is already in progress. It finds the landing point, applies the
    /// navigator or wind, uses up an arrow, syncs online aim, points the arrow, and sets up flight
    /// timing by hit or miss. It then enters add_fire and starts the result and reset coroutines.
    /// </summary>
    public void StartFire()
    {
        if (isShooting == false)
        {
            isShooting = true;
            gameController.SetTutorialEnd();
            
            isDistanceNotEnough = false;
            // An opponent's shot in offline Vs lands at the target center plus the stored offset;
            // it skips the ray cast and leaves score as it was.
            if (GameVar.gameMode == GameMode.Vs && isOpponentTurn)
            {
                targetAimAdjustPosition = opponentAimTargetOriginal + targetTransform.position;
                isDistanceNotEnough = false;
            }
            else 
            {
                Vector3 _screenPos = UICamera.mainCamera.WorldToScreenPoint(focusObj.transform.position);
                Ray ray = Camera.main.ScreenPointToRay(_screenPos);
                RaycastHit hit;
                // The ray is limited to 100 units, so anything farther away counts as a miss.
                int shootDistance = 100;
                if (Physics.Raycast(ray, out hit, shootDistance))
                {
                    targetAimPosition = hit.point;
                    ProcessHit(hit.transform.gameObject);
                }
                else
                {
                    targetAimPosition = Vector3.zero;
                    ProcessHit(null);
                }
                
                if (GameVar.gameMode == GameMode.Gift || GameVar.gameMode == GameMode.Reward)
                {
                }
                else
                {
                    StartTweenPhoto();
                    // Outside Reward and Gift, the hit point is handed to the target object
                    // through SetDanKongPos and a photo effect starts.
                    gameController.targetSetPositionTarget.SetDanKongPos(targetAimPosition);
                }

                if (GameVar.gameMode != GameMode.Reward && GameVar.gameMode != GameMode.Gift && hasEquipNavigator && !isDistanceNotEnough)
                {
                    // The navigator snaps the shot to the exact center, so ResultCalc sees
                    // distance 0 and scores 10.
                    targetAimPosition = targetTransform.position;
                    score = ResultCalc(targetAimPosition);
                    targetAimAdjustPosition.Set(targetAimPosition.x, targetAimPosition.y, targetAimPosition.z);
                }
                else
                {
                    // Same wind rule as SetVsTarget. Example: airSpeed -2.5 and stability 1 give
                    // +1.5, so the landing moves 1.5 × 0.061 = 0.0915 along x.
                    float air_effect = Mathf.Abs(GameVar.airSpeed) - Var.arrowStability[equipArrowIndex];
                    if (air_effect < 0f)
                    {
                        air_effect = 0f;
                    }
                    else
                    {
                        air_effect *= (GameVar.airSpeed >= 0f ? -1f : 1f);
                    }
                    targetAimAdjustPosition.Set(targetAimPosition.x + air_effect * 0.061f, targetAimPosition.y, targetAimPosition.z);
                }
                
                gameController.AddArrow(-1);
                if (GameVar.gameMode == GameMode.VsOnline)
                {
                    // On the local turn the landing point is uploaded; on the opponent's turn it
                    // is replaced by the received GameVar.pvpAimPos, and targetAimPosition is
                    // projected to the screen and back at the target's depth.
                    if (GameVar.isMyTurn)
                    {
                        GameVar.SetPvpOpponentPara(targetAimAdjustPosition, targetTransform.position, (GameVar.roundIndex + 1));
                    }
                    else
                    {
                        targetAimAdjustPosition = GameVar.pvpAimPos;
                        Vector3 screenPos2 = Camera.main.WorldToScreenPoint(GameVar.pvpAimPos);
                        screenPos2.z = targetTransform.position.z;
                        targetAimPosition = Camera.main.ScreenToWorldPoint(screenPos2);
                    }
                }
            }
            
            showResulted = false;
            arrowTransform.position = startArrowPosition;
            arrowTransform.rotation = Quaternion.LookRotation(targetAimAdjustPosition - startArrowPosition);
            // Uses the target's z so the center test measures distance in the target's plane.
            Vector3 hitTargetPosition = new Vector3(targetAimAdjustPosition.x, targetAimAdjustPosition.y, targetTransform.position.z);
            isHitGround = false;

            PlayShotSound();
            
            if (score != -1)
            {
                isTargetCenterShoot = IsTargetCenter(hitTargetPosition);
                if (GameVar.gameMode == GameMode.VsOnline && gameController.IsMyTurn())
                {
                    GameVar.SetRingCount(isTargetCenterShoot ? 11 : score);
                }
                flyingEffect = 2;
                // Flight time grows with target distance: 0.4 s per 20 units of z. Example: a
                // target at z 40 gives 0.8 s. The interpolator then gets an initial step of 2% of
                // that time before the first frame.
                float flySpeed = 0.4f * targetTransform.position.z / 20f;
                arrowInterpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0f, 1f, flySpeed);
                cameraSlowMoveEffect.InitSlowEffect(flyingEffect, flySpeed);
                if (flyingEffect == 0)
                {
                    arrowInterpolator.Update(flySpeed * 0.4f);
                }
                else if (flyingEffect == 2)
                {
                    arrowInterpolator.Update(flySpeed * 0.02f);
                }
            }
            else
            {
                float flySpeed2 = 0.5f;
                if (isDistanceNotEnough)
                {
                    flyingEffect = 4;
                }
                else
                {
                    flyingEffect = 2;
                }
                // A miss always flies for 0.5 s. missArrowVelocity is 0.3 of the average velocity
                // over that flight, and it drives the drift in the Dead state.
                missArrowVelocity = 0.3f * (targetAimAdjustPosition - startArrowPosition) / flySpeed2;
                if (targetAimAdjustPosition.y < 0f)
                {
                    // Fraction of the way from the start at which the straight path reaches y = 0.
                    // Example: start y 2 and landing y -2 give t = 0.5, and the landing point is
                    // moved there.
                    float t = startArrowPosition.y / (startArrowPosition.y - targetAimAdjustPosition.y);
                    targetAimAdjustPosition = MathUtil.LerpX(startArrowPosition, targetAimAdjustPosition, t);
                    isHitGround = true;
                }
                else
                {
                    isHitGround = false;
                }
                arrowInterpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0f, 1f, flySpeed2);
                cameraSlowMoveEffect.InitSlowEffect(flyingEffect, flySpeed2);
                arrowInterpolator.Update(flySpeed2 * 0.02f);
            }

            // In add_fire, Update moves to StartTouching after 0.5 s in Reward and Gift, or after
            // 3 s to add_over in VsOnline and to Idle in other modes.
            gameController.ChangeState(GameState.add_fire);
            last_change_addFire_time = Time.realtimeSinceStartup;
            if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
            {
                ShootRewardLv();
            }
            else
            {
                StartCoroutine(SetShootLogic());
                StartCoroutine(showShotResult());
            }
            // isShooting stays set until this coroutine clears it, so StartFire calls in the
            // meantime do nothing.
            StartCoroutine(ResetShooting());           
        }
    }

    /// <summary>
    /// Allows a new shot after 1 s in Reward and Gift, or after 3.6 s in other modes.
    /// </summary>
    private IEnumerator ResetShooting()
    {
        if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForSeconds(3.6f);
        }
        isShooting = false;
    }

    /// <summary>
    /// Reward and Gift show the result at once; score is then reset to -1, so the next shot counts
    /// as a miss unless a hit sets it again.
    /// </summary>
    private void ShootRewardLv()
    {
        shakeEffectCamera.Shake();
        // Screen center horizontally, 100 pixels above center, at the camera's z; Screen.width / 2
        // is integer division.
        ShowResult(new Vector3(Screen.width / 2, Screen.height / 2 + 100, Camera.main.transform.position.z));
        score = -1;
    }

    /// <summary>
    /// Shows the result one second after the shot, outside Reward and Gift.
    /// </summary>
    private IEnumerator showShotResult()
    {
        yield return new WaitForSeconds(1.0f);
        ShowResult(new Vector3(Screen.width / 2, Screen.height / 2 + 100, Camera.main.transform.position.z));
    }

    private void StartTweenPhoto()
    {
        StartCoroutine(PhotoGraphShoot());
    }

    /// <summary>
    /// Captures a photo of the current target type, then 0.5 s later shows it on effectPhoto and
    /// replays its position and alpha tweens.
    /// </summary>
    private IEnumerator PhotoGraphShoot()
    {
        PhotographObj.GetInstance().PhotoObject(targetSetPosition.GetTargetType());
        yield return new WaitForSeconds(0.5f);
        effectPhoto.SetActive(true);
        UITexture _photo = effectPhoto.GetComponent<UITexture>();
        if (_photo != null)
        {
             _photo.mainTexture = PhotographObj.GetInstance().curPhoto;
        }
        TweenPosition _pos = effectPhoto.GetComponent<TweenPosition>();
        _pos.ResetToBeginning();
        _pos.PlayForward();
        TweenAlpha _alpha = effectPhoto.GetComponent<TweenAlpha>();
        _alpha.ResetToBeginning();
        _alpha.PlayForward();
    }

    /// <summary>
    /// Sets a TweenAlpha's range and duration and restarts it from the beginning.
    /// </summary>
    private void StartTweenAlpha(float a, float b, float duration, TweenAlpha action)
    {
        action.enabled = true;
        action.from = a;
        action.to=b;
        action.duration = duration;
        action.ResetToBeginning();
        action.PlayForward();
    }

    /// <summary>
    /// VsOnline counts down during Idle, StartTouching and Touching on both turns: the local turn
    /// fills the _add sprite, the opponent's turn shows the Vs sprite and text, and add_over resets
    /// the timer. Other modes count down only in Touching and reset in Prepare, Idle, StartTouching
    /// and CameraMoveBack.
    /// </summary>
    private void TimeCountingDown()
    {
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            if (gameController.arrowState == GameState.Idle || gameController.arrowState == GameState.StartTouching || gameController.arrowState == GameState.Touching)
            {
                timer += Time.deltaTime;
                float _time = TIME_TOTAL - timer;
                // Clamped so the remaining time and the fill stay between 0 and TIME_TOTAL after
                // the time runs out.
                _time = Mathf.Clamp(_time, 0f, TIME_TOTAL);
                if (GameVar.isMyTurn)
                {
                    spriteTimeCountingDownVs_add.gameObject.SetActive(true);
                    spriteTimeCountingDownVs.transform.parent.gameObject.SetActive(false);
                    SetTimeCirclePos();
                    spriteTimeCountingDownVs_add.fillAmount = _time / TIME_TOTAL;
                }
                else
                {
                    spriteTimeCountingDownVs_add.gameObject.SetActive(false);
                    spriteTimeCountingDownVs.transform.parent.gameObject.SetActive(true);
                    spriteTimeCountingDownVs.fillAmount = _time / TIME_TOTAL;
                    if (_time < 1.0f)
                    {
                        // The "#.0" format drops the leading zero below 1 (0.5 becomes ".5"), so
                        // '0' is put in front; adding a char to a string concatenates.
                        textTimeCountingDownVs.text = '0' + string.Format("{0:#.0}", _time);
                    }
                    else
                    {
                        textTimeCountingDownVs.text = string.Format("{0:#.0}", _time);
                    }
                }
            }
            if (gameController.arrowState == GameState.Flying)
            {
                spriteTimeCountingDownVs_add.gameObject.SetActive(false);
            }
            if (gameController.arrowState == GameState.add_over)
            {
                timer = 0;
            }
            // Total VsOnline time keeps growing in every state and is reset only by Init.
            timerVsOnlineTotal += Time.deltaTime;
        }
        else
        {
            switch (gameController.arrowState)
            {
                case GameState.Flying:
                    spriteTimeCountingDown_add.transform.parent.gameObject.SetActive(false);
                    spriteTimeCountingDown.gameObject.SetActive(false);
                    break;
                case GameState.Prepare:
                case GameState.Idle:
                case GameState.StartTouching:
                case GameState.CameraMoveBack:
                spriteTimeCountingDown_add.transform.parent.gameObject.SetActive(false);
                timer = 0f;
                textTimeCountingDown.text = string.Format("{0:#.0}", TIME_TOTAL);
                spriteTimeCountingDown.fillAmount = 1f;
                spriteTimeCountingDown.gameObject.SetActive(false);
                    break;
                case GameState.Touching:

                    timer += Time.deltaTime;
                    float _time2 = TIME_TOTAL - timer;
                    _time2 = Mathf.Clamp(_time2, 0f, TIME_TOTAL);
                    spriteTimeCountingDown.fillAmount = _time2 / TIME_TOTAL;
                    SetTimeCirclePos();
                    spriteTimeCountingDown_add.transform.parent.gameObject.SetActive(true);
                    spriteTimeCountingDown_add.fillAmount = _time2 / TIME_TOTAL;
                    if (_time2 >= 1.0f)
                    {
                        textTimeCountingDown.text = string.Format("{0:#.0}", _time2);
                    }
                    else
                    {
                        textTimeCountingDown.text = '0' + string.Format("{0:#.0}", _time2);
                        spriteTimeCountingDown.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    private void SetTimeCirclePos()
    {
    }

    /// <summary>
    /// Switches to add_over two seconds after it starts.
    /// </summary>
    private IEnumerator ChangeToAddOver()
    {
        yield return new WaitForSeconds(2.0f);
        gameController.ChangeState(GameState.add_over);
    }

    

    /// <summary>
    /// Advances the camera shake once, then switches to Idle two seconds later.
    /// </summary>
    private IEnumerator ChangeToIdle()
    {
        UpdateShootLogic();
        yield return new WaitForSeconds(2.0f);
        gameController.ChangeState(GameState.Idle);
    }

    /// <summary>
    /// Time spent in StartTouching; after one second the state moves to Touching and this resets.
    /// </summary>
    private float online_angle_move_time = 0f;
    // When the opponent's replayed shot goes off, drawn once as its touching starts.
    private float online_fire_time = 3f;

    /// <summary>
    /// Does nothing while paused. Otherwise it updates the countdown, runs the branch for the
    /// current arrowState, then applies opponent aiming: offline Vs returns after UpdateVSAiming,
    /// and VsOnline applies received opponent actions on the opponent's turn.
    /// </summary>
    private void Update()
    {
        if (gameController.paused)
        {
            return;
        }
        TimeCountingDown();
        switch (gameController.arrowState)
        {
            case GameState.Prepare:
                ShowArrowAndJoyStick(false);
                IdleAimVelocity(1f);
                break;
            case GameState.Idle:
                timer_vsonline += Time.deltaTime;
                
                ShowArrowAndJoyStick(false);
                if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
                {
                    // On the opponent's online turn, after 1.5 s in Idle, the received landing
                    // point is loaded and the replay starts. timer_vsonline is reset only by Init.
                    if (timer_vsonline > 1.5f && !gameController.IsGameOver())
                    {
                        targetAimAdjustPosition = GameVar.pvpAimPos;
                        Vector3 screenPos2 = Camera.main.WorldToScreenPoint(GameVar.pvpAimPos);
                        screenPos2.z = targetTransform.position.z;
                        targetAimPosition = Camera.main.ScreenToWorldPoint(screenPos2);

                        gameController.ChangeState(GameState.StartTouching);
                    }
                }
                else
                {
                    // On the local online turn, the shot fires automatically once the turn time
                    // runs out.
                    if (GameVar.gameMode == GameMode.VsOnline && GameVar.isMyTurn && timer > TIME_TOTAL && !isShooting)
                    {
                        StartFire();
                    }
                    UpdateArrowDirection(0.5f);
                }
                IdleAimVelocity(1f);
                break;

            case GameState.StartTouching:
                Vector3 _dir = gameController.GetOnlineMoveDir();
                float _angle = gameController.GetOnlineMoveAngle();

                online_angle_move_time += Time.deltaTime;
                if (online_angle_move_time >= 1f)
                {
                    // 转到一定时间之后自动结束 =。=
                    online_angle_move_time = 0;
                    online_fire_time = Random.Range(3f, TIME_TOTAL);
                    gameController.ChangeState(GameState.Touching);
                }
                else
                {
                    // Turns the camera by direction × angle per second for up to one second.
                    Camera.main.transform.Rotate(_dir * _angle * Time.deltaTime, Space.Self);
                }
                IdleAimVelocity(1f);
                break;

            case GameState.add_fire:
                UpdateShootLogic();
                if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
                {
                    if (Time.realtimeSinceStartup - last_change_addFire_time > 0.5f)
                    {
                        gameController.ChangeState(GameState.StartTouching);
                    }
                }
                else
                {
                    if (Time.realtimeSinceStartup - last_change_addFire_time > 3.0f)
                    {
                        if (GameVar.gameMode == GameMode.VsOnline)
                        {
                            gameController.ChangeState(GameState.add_over);
                        }
                        else
                        {
                            gameController.ChangeState(GameState.Idle);
                        }
                    }
                }
                break;

            case GameState.Touching:
                ShowArrowAndJoyStick(false);
                IdleAimVelocity(0.5f);
                UpdateArrowDirection(1f);
                
                // Running out of time fires the local shot. On the opponent's online turn the
                // replayed shot fires at online_fire_time instead.
                if (timer > TIME_TOTAL && (GameVar.gameMode != GameMode.VsOnline || gameController.IsMyTurn()))
                {
                    StartFire();
                }
                else if (timer > online_fire_time && GameVar.gameMode == GameMode.VsOnline && !gameController.IsMyTurn())
                {
                    StartFire();
                }
                // After the time runs out on the local online turn, the current orientation is
                // uploaded every frame.
                if (GameVar.gameMode == GameMode.VsOnline && GameVar.isMyTurn && timer > TIME_TOTAL)
                {
                    GameVar.SetPvpOpponentPara(transform.localEulerAngles, targetTransform.position, (GameVar.roundIndex + 1));
                }
                break;
            case GameState.Flying:
                // The arrow appears and moves only after the player's fire animation reports it
                // has played.
                if (playerAnimation.IsFireAnimationPlayed())
                {
                    arrowTransform.gameObject.SetActiveRecursively(true);
                    if (flyingEffect == 0 || flyingEffect == 2)
                    {
                        arrowFollowSecond.gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        arrowFollowSecond.gameObject.SetActiveRecursively(true);
                        arrowFollowSecond.GetComponent<TrailRenderer>().time = 0.05f;
                    }
                    UpdateFiring();
                }
                break;
            case GameState.Dead:
                // A hit hides both arrows. A miss moves the live arrow by missArrowVelocity each
                // frame until it reaches y ≤ 0, where the follower's rotator stops. The live arrow
                // is hidden and the follower is shown with a 0.5 s trail.
                if (score != -1)
                {
                    arrowFollowSecond.gameObject.SetActiveRecursively(false);
                    arrowTransform.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    if (arrowTransform.position.y <= 0f)
                    {
                        arrowFollowSecondRotator.enabled = false;
                    }
                    else
                    {
                        arrowTransform.position = arrowTransform.position + Time.deltaTime * missArrowVelocity;
                        arrowFollowSecondRotator.enabled = true;
                    }
                    arrowTransform.gameObject.SetActiveRecursively(false);
                    arrowFollowSecond.gameObject.SetActiveRecursively(true);
                    arrowFollowSecond.GetComponent<TrailRenderer>().time = 0.5f;
                }
                // First frame in Dead: starts the 2.5 s countdown, leaves an arrow copy and shows
                // the result 50 pixels above center; ShowResult sets showResulted, so this runs
                // once per shot.
                if (!showResulted)
                {
                    timeDeadFloating = 2.5f;
                    ArrowClone();
                    ShowResult(new Vector3(Screen.width / 2, Screen.height / 2 + 50, Camera.main.transform.position.z));
                }

                timeDeadFloating -= Time.deltaTime;
                // In VsOnline, once the countdown ends: a decided game goes to CheckGameEnd;
                // otherwise a newer queued round brings in its turn, index, data and wind. Failing
                // that, on the opponent's turn the next round becomes the local turn. On the local
                // turn with nothing queued, the check repeats every frame.
                if (GameVar.gameMode == GameMode.VsOnline && timeDeadFloating < 0f)
                {
                    GameVar.gameResult = GameVar.CalcuGameResult();

                    if (GameVar.gameResult != -1)
                    {
                        gameController.CheckGameEnd();
                    }
                    else if (GameVar.pvpNextRoundIndex != -1 && GameVar.pvpNextRoundIndex > GameVar.roundIndex)
                    {
                        GameVar.isMyTurn = GameVar.pvpNextIsMyTurn;
                        GameVar.roundIndex = GameVar.pvpNextRoundIndex;
                        GameVar.vsOnlineData = GameVar.pvpNextRoundData;
                        if (GameVar.pvpNextRoundData != null)
                        {
                            GameVar.airSpeed = GameVar.pvpNextRoundData.WindSpeed;
                        }
                        else
                        {
                            GameVar.airSpeed = 0f;
                        }
                        gameController.StartVsOnlineRound();
                        GameVar.pvpNextRoundIndex = -1;
                    }
                    else
                    {
                        if (GameVar.isMyTurn == false)
                        {
                            GameVar.pvpType = -1;
                            GameVar.pvpNextRoundIndex = -1;
                            GameVar.isMyTurn = true;
                            GameVar.roundIndex++;
                            GameVar.SetVSOnlineData();
                            if (GameController.Instance() != null)
                            {
                                GameController.Instance().StartVsOnlineRound();
                            }
                        }
                    }
                }
                break;
            case GameState.add_over:
                // Runs the same clone-once step and online round advance as Dead, without showing
                // the result here.
                if (!showResulted)
                {
                    timeDeadFloating = 2.5f;
                    ArrowClone();
                }
                timeDeadFloating -= Time.deltaTime;
                if (GameVar.gameMode == GameMode.VsOnline && timeDeadFloating < 0f)
                {
                    GameVar.gameResult = GameVar.CalcuGameResult();

                    if (GameVar.gameResult != -1)
                    {
                        gameController.CheckGameEnd();
                    }
                    else if (GameVar.pvpNextRoundIndex != -1 && GameVar.pvpNextRoundIndex > GameVar.roundIndex)
                    {
                        GameVar.isMyTurn = GameVar.pvpNextIsMyTurn;
                        GameVar.roundIndex = GameVar.pvpNextRoundIndex;
                        GameVar.vsOnlineData = GameVar.pvpNextRoundData;
                        if (GameVar.pvpNextRoundData != null)
                        {
                            GameVar.airSpeed = GameVar.pvpNextRoundData.WindSpeed;
                        }
                        else
                        {
                            GameVar.airSpeed = 0f;
                        }
                        gameController.StartVsOnlineRound();
                        GameVar.pvpNextRoundIndex = -1;
                    }
                    else
                    {
                        if (GameVar.isMyTurn == false)
                        {
                            GameVar.pvpType = -1;
                            GameVar.pvpNextRoundIndex = -1;
                            GameVar.isMyTurn = true;
                            GameVar.roundIndex++;
                            GameVar.SetVSOnlineData();
                            if (GameController.Instance() != null)
                            {
                                GameController.Instance().StartVsOnlineRound();
                            }
                        }
                    }
                }
                break;
            case GameState.CameraMoveBack:
                ResetPlayerAiming();
                break;
        }

        // pvpType -1 means no opponent message is waiting; PVP_TYPE_SHOOT is not cleared here, and
        // StartFire's isShooting check ignores further calls until ResetShooting runs.
        if (GameVar.gameMode == GameMode.Vs)
        {
            UpdateVSAiming();
            return;
        }
        else if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
        {
            if (GameVar.pvpType == -1)
            {
                float _range = aimVelocityLength * 0.5f / 20f;
                aimTargetVelocity = new Vector3(Random.Range(-_range, _range), Random.Range(-_range, _range), 0f);
                UpdateArrowDirection(0.5f);
            }
            else if (GameVar.pvpType == Var.PVP_TYPE_AIMING)
            {
                ChangeArrowIndex(GameVar.pvpArrowIndex);
                // pvpType is cleared right after this lerp, so the rotation moves only one
                // Time.deltaTime fraction of the way toward the received angles per message.
                transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, GameVar.pvpAimPos, Time.deltaTime);
                GameVar.pvpType = -1;
            }
            else if (GameVar.pvpType == Var.PVP_TYPE_SHOOT)
            {
                ChangeArrowIndex(GameVar.pvpArrowIndex);
                StartFire();
            }
        }
    }
    
    /// <summary>
    /// Waits two seconds, then runs the clone-once step and the online round advance once.
    /// timeDeadFloating drops by just one frame's delta, so the advance happens only if the
    /// countdown had already nearly run out.
    /// </summary>
    private IEnumerator CheckResult()
    {
        yield return new WaitForSeconds(2.0f);
        if (!showResulted)
        {
            timeDeadFloating = 2.5f;
            ArrowClone();
        }
        timeDeadFloating -= Time.deltaTime;
        if (GameVar.gameMode == GameMode.VsOnline && timeDeadFloating < 0f)
        {
            GameVar.gameResult = GameVar.CalcuGameResult();

            if (GameVar.gameResult != -1)
            {
                gameController.CheckGameEnd();
            }
            else if (GameVar.pvpNextRoundIndex != -1 && GameVar.pvpNextRoundIndex > GameVar.roundIndex)
            {
                GameVar.isMyTurn = GameVar.pvpNextIsMyTurn;
                GameVar.roundIndex = GameVar.pvpNextRoundIndex;
                GameVar.vsOnlineData = GameVar.pvpNextRoundData;
                if (GameVar.pvpNextRoundData != null)
                {
                    GameVar.airSpeed = GameVar.pvpNextRoundData.WindSpeed;
                }
                else
                {
                    GameVar.airSpeed = 0f;
                }
                gameController.StartVsOnlineRound();
                GameVar.pvpNextRoundIndex = -1;
            }
            else
            {
                if (GameVar.isMyTurn == false)
                {
                    GameVar.pvpType = -1;
                    GameVar.pvpNextRoundIndex = -1;
                    GameVar.isMyTurn = true;
                    GameVar.roundIndex++;
                    GameVar.SetVSOnlineData();
                    if (GameController.Instance() != null)
                    {
                        GameController.Instance().StartVsOnlineRound();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits two seconds, then runs the online round advance once, without the countdown or an
    /// arrow copy.
    /// </summary>
    private IEnumerator CheckPvpDeadResult()
    {
        yield return new WaitForSeconds(2.0f);
        GameVar.gameResult = GameVar.CalcuGameResult();
        if (GameVar.gameResult != -1)
        {
            gameController.CheckGameEnd();
        }
        else if (GameVar.pvpNextRoundIndex != -1 && GameVar.pvpNextRoundIndex > GameVar.roundIndex)
        {
            GameVar.isMyTurn = GameVar.pvpNextIsMyTurn;
            GameVar.roundIndex = GameVar.pvpNextRoundIndex;
            GameVar.vsOnlineData = GameVar.pvpNextRoundData;
            if (GameVar.pvpNextRoundData != null)
            {
                GameVar.airSpeed = GameVar.pvpNextRoundData.WindSpeed;
            }
            else
            {
                GameVar.airSpeed = 0f;
            }
            gameController.StartVsOnlineRound();
            GameVar.pvpNextRoundIndex = -1;
        }
        else if (GameVar.isMyTurn == false)
        {
            GameVar.pvpType = -1;
            GameVar.pvpNextRoundIndex = -1;
            GameVar.isMyTurn = true;
            GameVar.roundIndex++;
            GameVar.SetVSOnlineData();
            if (GameController.Instance() != null)
            {
                GameController.Instance().StartVsOnlineRound();
            }
        }
    }

    /// <summary>
    /// Measures the drag from the recorded press point to the current mouse position.
    /// </summary>
    private void UpdateAimVelocity(Vector3 touchNowPos)
    {
        Vector3 delta = touchNowPos - touchInitPos;
        UpdateAimVelocityDelta(delta);
    }

    /// <summary>
    /// Sets the aim target from a drag offset. The result is delta × aimVelocityLength /
    /// aimTouchScale with z zeroed, capped at length aimVelocityLength. Example: length 10 and
    /// scale 250 give (4, 0) for a drag of (100, 0), and (500, 0) gives (20, 0), capped to (10, 0).
    /// </summary>
    private void UpdateAimVelocityDelta(Vector3 delta)
    {
        aimTargetVelocity = delta;
        aimTargetVelocity = aimTargetVelocity.normalized * 2f;
        aimTargetVelocity.z = 0f;
        aimTargetVelocity = aimVelocityLength * (delta / aimTouchScale);
        aimTargetVelocity.z = 0f;
        float ratio = 0f;
        if (aimTargetVelocity.magnitude > aimVelocityLength)
        {
            aimTargetVelocity = aimTargetVelocity.normalized * aimVelocityLength;
            ratio = 1f;
        }
        else
        {
            ratio = aimTargetVelocity.magnitude / aimVelocityLength;
        }
        ratio = Mathf.Clamp(ratio, 0f, 1f);
        aimTargetVelocity = aimTargetVelocity.normalized * aimVelocityLength * ratio;
    }

    /// <summary>
    /// Eases aimVelocity toward its target by ratio × aimTargetSpeed × deltaTime (Lerp clamps this
    /// at 1). It then offsets a point ahead of the camera by velocityMax × 0.00001 × aimVelocity
    /// and clamps it to x between -0.35 and 1.35 and y between 1.22 and 3.5. The point is built
    /// from the camera's current forward, so the camera keeps turning while the velocity is not
    /// zero.
    /// </summary>
    private void UpdateArrowDirection(float ratio)
    {
        Vector3 point = Camera.main.transform.position + Camera.main.transform.forward * arrowLength;
        aimVelocity = Vector3.Lerp(aimVelocity, aimTargetVelocity, ratio * aimTargetSpeed * Time.deltaTime);
        point.x += velocityMax * 0.00001f * aimVelocity.x;
        point.y += velocityMax * 0.00001f * aimVelocity.y;
        point.x = Mathf.Clamp(point.x, -0.35f, 1.35f);
        point.y = Mathf.Clamp(point.y, 1.22f, 3.5f);
        Camera.main.transform.LookAt(point);
        lastAimPosition = ShootAimPos.position;
    }

    /// <summary>
    /// Logs only when more than a second has passed since the previous call; the timestamp updates
    /// on every call, so calls less than a second apart are never logged.
    /// </summary>
    private void DebugInfo(string _info)
    {
        if (Time.time - last_debug_time > 1.0f)
            Debug.Log(_info);
        last_debug_time = Time.time;
    }

    /// <summary>
    /// Moves the arrow along its flight. The interpolator value t runs from 0 to 1.
    /// targetAimPosition is pulled toward the adjusted landing point, and the arrow is placed
    /// between the start and that point, facing its direction of travel. When the flight completes
    /// it plays the hit sounds, enters Dead and shakes the target on a hit.
    /// </summary>
    private void UpdateFiring()
    {
        if (arrowInterpolator != null)
        {
            arrowInterpolator.Update();
            float t = arrowInterpolator.Get();

            targetAimPosition = Vector3.Lerp(targetAimPosition, targetAimAdjustPosition, t);
            Vector3 _pos = Vector3.Lerp(startArrowPosition, targetAimPosition, t);
            if (flyingEffect == 4)
            {
                // Arc for short shots: the height 2(t - t²) peaks at 0.5 when t = 0.5 while the
                // start height fades out. Example: t = 0.5 gives y = 0.5 + half the straight-line
                // y.
                float g = 2f * ((t - t * t));
                Vector3 _pos2 = new Vector3(_pos.x, g + _pos.y * (1f - t), _pos.z);
                arrowTransform.rotation = Quaternion.LookRotation(_pos2 - arrowTransform.position);
                arrowTransform.position = _pos2;
                lastAimPosition = _pos2;
            }
            else
            {
                arrowTransform.rotation = Quaternion.LookRotation(_pos - arrowTransform.position);
                arrowTransform.position = _pos;
                lastAimPosition = _pos;
            }
            cameraSlowMoveEffect.SlowUpdate(t); 
            // The interpolator is cleared on completion, so later frames in Flying do nothing
            // until StartFire creates a new one.
            if (arrowInterpolator.IsCompleted())
            {
                arrowInterpolator = null;
                if (GameVar.gameMode != GameMode.Reward && GameVar.gameMode != GameMode.Gift)
                {
                    if (score != -1)
                    {
                        gameController.soundManager.PlaySound(SoundIds.SOUND_TARGET);
                    }
                    if (score == 10 && isTargetCenterShoot)
                    {
                        gameController.soundManager.PlaySound(SoundIds.SOUND_PREFECT);
                    }
                }
                gameController.ChangeState(GameState.Dead);
                if (score != -1)
                {
                    targetShakeEffect.Shake();
                }
            }
        }
    }

    /// <summary>
    /// Swings this transform from its start angles toward the opponent's angles along
    /// opponentCurve, then fires when the swing interpolator completes. It runs only outside VsNpc,
    /// on the opponent's turn and when no shot is in progress. For target type 1 the angles are
    /// worked out again every frame.
    /// </summary>
    public void UpdateVSAiming()
    {
        if (GameVar.gameMode != GameMode.VsNpc && isOpponentTurn && !isShooting)
        {
            opponentTargetInterpolater.Update();
            float t = opponentTargetInterpolater.Get();
            if (targetSetPosition.GetTargetType() == 1)
            {
                Vector3 aimTarget = targetTransform.position + opponentAimTargetOriginal;
                CalculateVSTargetAngles(aimTarget);
            }
            transform.localEulerAngles = MathUtil.LerpX(opponentTargetStartEulerAngle, opponentTargetEulerAngle, opponentCurve.Evaluate(t));
            if (opponentTargetInterpolater.IsCompleted())
            {
                StartFire();
            }
        }
    }

    /// <summary>
    /// Callback of the opponent's self-flying arrow: it scores the opponent's landing point by
    /// distance, passes the score to every arrow copy, shakes the target on a hit and shows the
    /// result.
    /// </summary>
    public void VSAddScore()
    {
        score = ResultCalc(opponentTargetPos);
        if (score != -1)
        {
            gameController.soundManager.PlaySound(SoundIds.SOUND_TARGET);
        }
        foreach (var arrow in arrows)
        {
            if (arrow != null)
            {
                arrow.GetComponent<ArrowAuto>().SetOffset(score, missArrowVelocity);
            }
        }
        if (score != -1)
        {
            targetShakeEffect.Shake();
        }
        ShowResult(new Vector3(Screen.width / 2, Screen.height / 2 + 50, Camera.main.transform.position.z));
    }
}
