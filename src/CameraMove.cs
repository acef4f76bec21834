/*
 * Moves the main camera through the arrow-shot states. Each frame LateUpdate reads
 * gameController.arrowState and places the camera for Prepare, Idle, Dead and CameraMoveBack. A
 * flight shot is set up by calling InitSlowEffect, which picks camera waypoints from the start and
 * end points given by playerAiming. SlowUpdate is then called with a progress value; it moves the
 * camera between those waypoints and sets Time.timeScale. lastCameraPosition and
 * lastCameraQuaternion carry the last flight or Dead pose into CameraMoveBack, which eases back to
 * initPosition and then switches the game to Idle. After the state step, the blur camera copies
 * this transform and AdjustCameraAngle clamps pitch and yaw.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

	public GameController gameController;
	public Transform arrowTransform;
	public Transform arrowTailTransform;
	public Transform targetTransform;
	public PlayerAiming playerAiming;
	public Camera blurCamera;
	
	private MotionBlur blurMotion;
	private Rotator arrowRotator;
	
	private Vector3 initZoomPosition;
	public ShakeEffect shakeEffect;
	
	private Quaternion initAimQuaternion;
	private Quaternion lastCameraQuaternion;
	private Vector3 lastCameraPosition;
	private Vector3 initAimPosition;

	/// <summary>
	/// Reset to 0 by InitSlowEffect; SlowUpdate branches only on the values 0 and 1.
	/// </summary>
	private int stateSlow = 0;

	/// <summary>
	/// Selects the flight camera style; value 4 also keeps the Dead state from drifting the camera
	/// toward the target.
	/// </summary>
	public int flyingEffect = 0;

	public AnimationCurve gameSpeedCurve0;
	public AnimationCurve gameSpeedCurve1;

	/// <summary>
	/// Non-null only while a blur ramp started by InitSlowEffect is running; LateUpdate advances it
	/// and drops it once complete.
	/// </summary>
	private Interpolator blurMotionInterpolator;
	private Interpolator cameraInterpolator;
	
	/// <summary>
	/// Ensures CameraMoveBack restarts its interpolator on its first frame only; the Flying and
	/// Dead states clear it so the next return starts fresh.
	/// </summary>
	private bool isCameraMoveBack = false;
	private Interpolator cameraMoveBackInterpolator;
	
	/// <summary>
	/// Holds the same value as initPosition by default; SpecialForFirstScene moves both for scene
	/// index 0.
	/// </summary>
	private Vector3 preparePosition = new Vector3(0.6f, 1.6f, -2.52f);
	private Vector3 prepareRotation = new Vector3(6.61132f, 343.6844f, 0f);
	
	private Vector3 initPosition = new Vector3(0.6f, 1.6f, -2.52f);
	/// <summary>
	/// Reference angles that both Awake and the pitch/yaw clamp in AdjustCameraAngle measure from.
	/// </summary>
	public static Vector3 initEulerAngles = new Vector3(-8, -4, 0);
	
	private Vector3 thirdPerspectivePosition = new Vector3(0.08491878f, 1.662328f, 0.1f);
	private Vector3 thirdPerspectiveRotation = new Vector3(0f, 0f, 0f);
	
	public float flyingViewPosX = 0.7f;
	public float flyingViewPosY = 1.25f;
	public float flyingViewPosZOffset = 1.9f;
	
	public Camera mCamera;
	
	public float cameraMoveBackSpeed = 0.5f;
	
	private Vector3 cameraDeadIdlePos = new Vector3();
	
	private float blurMaxAmount = 0.75f;

	/// <summary>
	/// Progress value recorded on the last hold frame of effects 0 and 3; it becomes the lower
	/// bound passed to ClampScale once the camera starts sliding.
	/// </summary>
	private float flyingEffect0Ratio;
	
	/// <summary>
	/// Filled only for effect 4 and the fallback branch of InitSlowEffect; UpdateCamera needs it
	/// and keyPoints.
	/// </summary>
	private Quaternion[] cameraQuaternions;
	
	private Vector3[] cameraPos;
	private float[] keyPoints;
	private float[] keyDurations;
	
	private float initFov = 60;
	
	void Awake() {
		// The child camera starts 0.1 units ahead of initPosition in z and looks straight along
		// +z.
		initAimQuaternion = Quaternion.LookRotation(new Vector3(0, 0, 1));
		initAimPosition = new Vector3(initPosition.x, initPosition.y, initPosition.z + 0.1f);
		
		blurMotion = GetComponent<MotionBlur>();
		blurMotion.enabled = false;
		
		arrowRotator = arrowTailTransform.GetComponent<Rotator>();
		arrowRotator.enabled = false;
		
		cameraInterpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, PlayerAnimation.TIME_LAGONG);
		// The duration is the inverse of the speed, so the default 0.5 gives a 2 second return.
		cameraMoveBackInterpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, 1f / cameraMoveBackSpeed);
		
	 	mCamera.transform.position = initAimPosition;
		mCamera.transform.rotation = initAimQuaternion;
		
		transform.position = initPosition;
		transform.eulerAngles = CameraMove.initEulerAngles;
		lastCameraPosition = preparePosition;
		
		SpecialForFirstScene();
		
		
	}
	
	/// <summary>
	/// Scene index 0 uses a 45 degree field of view and a start point 0.4 higher and 2 units lower
	/// in z. Because this runs after Awake has placed the transform, the new positions are first
	/// applied by LateUpdate in Prepare or Idle.
	/// </summary>
	void SpecialForFirstScene() {
		if (SceneManager.Instance().GetSceneIndex() == 0) {
			initFov = 45;
			preparePosition = new Vector3(0.6f, 2f, -4.52f);
			initPosition = new Vector3(0.6f, 2f, -4.52f);
		}
	}
	
	public void InitSlowEffect(int flyingEffect, float flyingTime) {
		
		this.flyingEffect = flyingEffect;
		// On phones that are not small, effects 1 and 2 ramp the blur from 0 to blurMaxAmount over
		// 5% of the flight time. For example, a flying time of 2 s gives a 0.1 s ramp. Other
		// effects start at full blur.
		if (!GlobalDefine.IsSmallPhone()) {
			if (flyingEffect == 1 || flyingEffect == 2) {
				blurMotion.blurAmount = 0;
				blurMotionInterpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, blurMaxAmount, flyingTime * 0.05f);
			}
			else {
				blurMotion.blurAmount = blurMaxAmount;
			}	
		}
		if (flyingEffect == 0) {
			Vector3 from = playerAiming.GetFlyingStartPosition();
			Vector3 to = playerAiming.GetFlyingEndPosition();
			// First waypoint: beside the flight midpoint, shifted 0.41 then 2.0 in z (net +1.59).
			// Second waypoint: 1.8 below the end point in z.
			Vector3 half = Vector3.Lerp(from, to, 0.5f);
			half.z -= 0.41f;
			Debug.Log("flying Effect 0: " + half);
			cameraPos = new Vector3[2] {
				new Vector3(half.x + 0.28f, half.y + 0.3f, half.z + 2.0f),
				new Vector3(to.x - 0.02f, to.y + 0.03f, to.z - 1.8f)
			};
			
		}
		else if (flyingEffect == 3) {
			Vector3 from = playerAiming.GetFlyingStartPosition();
			Vector3 to = playerAiming.GetFlyingEndPosition();
			Vector3 half = Vector3.Lerp(from, to, 0.5f);
			half.z -= 0.41f;
			// Same midpoint waypoint as effect 0 with smaller offsets; the second waypoint is 2
			// units below the target in z rather than the flight end.
			cameraPos = new Vector3[2] {
				new Vector3(half.x + 0.22f, half.y + 0.1f, half.z + 2.0f),
				new Vector3(targetTransform.position.x - 0.02f, targetTransform.position.y, targetTransform.position.z - 2f)
			};
		}
		else if (flyingEffect == 4) {
			Vector3 from = playerAiming.GetFlyingStartPosition();
			Vector3 to = playerAiming.GetFlyingEndPosition();
			// The end rotation looks at a point under the flight end at height 0.5, so the view
			// points down to the ground.
			Vector3 toGround = new Vector3(to.x, 0.5f, to.z);
			Vector3 half = Vector3.Lerp(from, to, 0.02f);
			
			cameraPos = new Vector3[2];
			cameraQuaternions = new Quaternion[2];
			cameraPos[0] = new Vector3(half.x, half.y + 0.5f, half.z - 2.2f);
			cameraPos[1] = new Vector3(to.x + 0.04f, 0.5f, to.z - 1.8f);
			cameraQuaternions[0] = Quaternion.LookRotation(half - cameraPos[0]);
			cameraQuaternions[1] = Quaternion.LookRotation(toGround - cameraPos[1]);
			
			keyPoints = new float[] { 0, 1 };
			
		}
		else {
			Vector3 from = playerAiming.GetFlyingStartPosition();
			Vector3 to = playerAiming.GetFlyingEndPosition();
			Vector3 half = Vector3.Lerp(from, to, 0.02f);
			cameraPos = new Vector3[2];
			cameraQuaternions = new Quaternion[2];
			// Random.value adds an x jitter of plus or minus 0.07 at the start. At the end it adds
			// plus or minus 0.04 in x and 0.01 to 0.03 in y, unless the arrow hit the ground; then
			// the camera sits a fixed 0.5 above the end point.
			cameraPos[0] = new Vector3(half.x + Random.value * 0.14f - 0.07f, half.y + 0.2f, half.z - 1.1f);
			if (!playerAiming.isArrowHitGround()) {
				cameraPos[1] = new Vector3(to.x + Random.value * 0.08f - 0.04f, to.y + Random.value * 0.02f + 0.01f, to.z - 1.6f);
			}
			else {
				cameraPos[1] = new Vector3(to.x + 0.04f, to.y + 0.5f, to.z - 1.6f);
			}
			
			cameraQuaternions[0] = Quaternion.LookRotation(half - cameraPos[0]);
			cameraQuaternions[1] = Quaternion.LookRotation(to - cameraPos[1]);
			keyPoints = new float[] { 0, 1 };
		}
		stateSlow = 0;
	}
	
	/// <summary>
	/// Runs after every Update, so it sees the arrow and target positions for this frame. Nothing
	/// in the switch runs while paused.
	/// </summary>
	void LateUpdate() {
		
		if (!gameController.paused) {
			switch (gameController.arrowState) {
			case GameState.Prepare:
				UnityEngine.Camera.main.fieldOfView = initFov;
				transform.position = preparePosition;
				lastCameraPosition = transform.position;
				
				// Re-initialising here means Idle starts its lerp from a fresh interpolator.
				cameraInterpolator.Init(0, 1, PlayerAnimation.TIME_LAGONG);
				arrowRotator.enabled = false;
				blurMotion.enabled = false;
				break;
			case GameState.Idle:
				UnityEngine.Camera.main.fieldOfView = initFov;
				// The interpolator is stepped by minus the frame time. At a value of 0 the camera
				// sits on initPosition, at 1 on lastCameraPosition.
				cameraInterpolator.Update(-Time.deltaTime);
				transform.position = Vector3.Lerp(initPosition, lastCameraPosition, cameraInterpolator.Get());
				arrowRotator.enabled = false;
				blurMotion.enabled = false;
				
				break;
			case GameState.StartTouching:
				if (GameVar.gameMode == GameMode.VsOnline && GameVar.isMyTurn) {
				
				}
				break;
			case GameState.Touching:
				break;
			case GameState.add_over:
				break;
			case GameState.Flying:
				isCameraMoveBack = false;
				break;
			case GameState.Dead:
				// Undoes the slowed time scale that SlowUpdate set during flight.
				Time.timeScale = 1.0f;
				if (blurMotion.enabled) {
					// Fades blur by 0.1 per frame; from 0.75 it reaches zero and switches off
					// after 8 frames.
					blurMotion.blurAmount -= 0.1f;
	                if (blurMotion.blurAmount < 0) {
	                    blurMotion.blurAmount = 0;
						blurMotion.enabled = false;
					}
				}
				arrowRotator.enabled = false;
				isCameraMoveBack = false;
				if (flyingEffect != 4) {
					// While a shake is playing, the drift is skipped so it does not override the
					// shake.
					if (!shakeEffect.IsShaking()) {
						
						if (GameVar.gameMode != GameMode.Reward) {
							// Reward mode watches the target from 0.5 higher and 6 units away in z
							// instead of 2.
							cameraDeadIdlePos.Set(targetTransform.position.x, targetTransform.position.y, targetTransform.position.z - 2f);
						} else {
							cameraDeadIdlePos.Set(targetTransform.position.x, targetTransform.position.y + 0.5f, targetTransform.position.z - 6f);
						}
							
						// Lerping by the frame time each frame closes a fixed share of the
						// remaining gap, so the camera approaches cameraDeadIdlePos and the target
						// view smoothly rather than linearly.
						transform.position = Vector3.Lerp(transform.position, cameraDeadIdlePos, Time.deltaTime);
						transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetTransform.position - transform.position), Time.deltaTime);
						
						// Saved so that CameraMoveBack starts from the Dead pose.
						lastCameraPosition = transform.position;
						lastCameraQuaternion = transform.rotation;
					}
					
				}
				
				break;
			case GameState.CameraMoveBack:
				Time.timeScale = 1.0f;
				if (!isCameraMoveBack) {
					cameraMoveBackInterpolator.Init(0, 1, 1f / cameraMoveBackSpeed);
					isCameraMoveBack = true;
				}
				
				
				cameraMoveBackInterpolator.Update(Time.deltaTime);
				// Each frame lerps from the previous frame's result with a growing fraction, so
				// the return compounds and speeds up near its end.
				lastCameraPosition = Vector3.Lerp(lastCameraPosition, initPosition, cameraMoveBackInterpolator.Get());
				lastCameraQuaternion = Quaternion.Lerp(lastCameraQuaternion, initAimQuaternion, cameraMoveBackInterpolator.Get());
				
				transform.position = lastCameraPosition;
				transform.rotation = lastCameraQuaternion;
				arrowRotator.enabled = false;
				// The return finishes once the camera is within 0.1 of initPosition. The game is
				// then put back into Idle and the air speed is reset.
				if (Vector3.Distance(lastCameraPosition, initPosition) < 0.1f) {
					gameController.ChangeState(GameState.Idle);
					gameController.ResetAirSpeed();
				}
				
				break;
				
			}
			
			// Runs for every state, keeping the blur camera aligned with this transform.
			blurCamera.transform.position = transform.position;
			blurCamera.transform.rotation = transform.rotation;
			
			
			if (blurMotionInterpolator != null) {
				// Advanced with no time argument, unlike the other interpolator calls here.
				blurMotionInterpolator.Update();
				blurMotion.blurAmount = blurMotionInterpolator.Get();
				if (blurMotionInterpolator.IsCompleted()) {
					blurMotionInterpolator = null;
				}
				
			}
		}

		// Called even while paused, so the angle limits always hold.
		AdjustCameraAngle();
		
	}
	
	/// <summary>
	/// Does nothing unless SceneTag.Instance exists. Unity reports angles between 0 and 360, so
	/// values above 270 are negative tilts and values below 90 are positive tilts; the 90 to 270
	/// band is untouched. For example, with x at -8 and a cameraRange.x of 20, high angles are kept
	/// at or above 332 and low angles at or below 12. Only x applies Mathf.Abs to the range.
	/// </summary>
	private void AdjustCameraAngle() {
		if (SceneTag.Instance != null) {
			Vector3 currentAngle = transform.eulerAngles;
			Vector3 orgAngle = initEulerAngles;
			Vector3 cameraRange = SceneTag.Instance.cameraRange;
			
			if (currentAngle.x > 270) {
				currentAngle.x = Mathf.Clamp(currentAngle.x, 360-Mathf.Abs(cameraRange.x)+orgAngle.x,360);
			}
			else if (currentAngle.x < 90) {
				currentAngle.x = Mathf.Clamp(currentAngle.x, 0, Mathf.Abs(cameraRange.x)+orgAngle.x);
			}
			if (currentAngle.y > 270) {
				currentAngle.y = Mathf.Clamp(currentAngle.y, 360-cameraRange.y+orgAngle.y, 360);		
			}
			else if (currentAngle.y < 90) {
				currentAngle.y = Mathf.Clamp(currentAngle.y, 0, cameraRange.y+orgAngle.y);		
			}
			transform.eulerAngles = currentAngle;
		}
	}
	
	void OnEnable() {
		// Runs after Awake, so cameraInterpolator already exists here.
		cameraInterpolator.Init(0, 1, PlayerAnimation.TIME_LAGONG);
	}
	
	public void SlowUpdate(float value) {	
		// Flight always uses a 60 degree view, regardless of initFov.
		UnityEngine.Camera.main.fieldOfView = 60;
		// Blur is shown only on phones that are not small, count as good, and report at least
		// Var.DISABLE_MEMORY of memory.
		if (GlobalDefine.IsSmallPhone() || !GlobalDefine.IsGoodPhone() || Platform.GetMemoryInfo() < Var.DISABLE_MEMORY) {
			blurMotion.enabled = false;
		}
		else {
			blurMotion.enabled = true;
		}
		
		if (flyingEffect == 0) {
			arrowRotator.enabled = true;
			arrowRotator.speed = 1000;
			if (stateSlow == 0) {
				// The camera holds at cameraPos[0] until progress exceeds 0.9, or until it passes
				// half the target's z and the arrow is at least 1.4 ahead of it; it then slides
				// toward cameraPos[1].
				if (value > 0.9f || (transform.position.z > targetTransform.position.z / 2f && transform.position.z + 1.4f <= arrowTransform.position.z)) {
				
					float simulatedValue = MathUtil.ClampScale(value, flyingEffect0Ratio, 1f, 0, 1);
					transform.position = Vector3.Lerp(cameraPos[0], cameraPos[1], simulatedValue);
					transform.LookAt(playerAiming.getLastAimPosition());
					// The time scale comes from gameSpeedCurve0 at the arrow's z distance from the
					// target plus 0.4, divided by 4. An arrow 2 units away evaluates the curve at
					// 0.5.
					float simulatorValue2 = Mathf.Abs(targetTransform.position.z + 0.4f - arrowTransform.position.z) / 4;
					Time.timeScale = gameSpeedCurve0.Evaluate(simulatorValue2);
				}
				else {
					transform.position = cameraPos[0];
					transform.LookAt(playerAiming.getLastAimPosition());
					float simulatorValue2 = Mathf.Abs(transform.position.z - 0.22f - arrowTransform.position.z) / 4;
					Time.timeScale = gameSpeedCurve0.Evaluate(simulatorValue2);
					flyingEffect0Ratio = value;
				}
			}
			else if (stateSlow == 1) {
				
			}
			
		}
		else if (flyingEffect == 2) {
			arrowRotator.enabled = true;
			arrowRotator.speed = 100;
			if (stateSlow == 0) {
				Time.timeScale = 0.4f;
				UpdateCamera(value);
			}
			else if (stateSlow == 1) {
				// In state 1 the camera stays pinned on the final keyframe.
				UpdateCamera(1);
			}
		}
		else if (flyingEffect == 3) {
			Time.timeScale = 0.25f;
			arrowRotator.enabled = true;
			arrowRotator.speed = 100;
			if (stateSlow == 0) {
				if (value > 0.9f || (transform.position.z > targetTransform.position.z / 2f && transform.position.z + 1.4f <= arrowTransform.position.z)) {
					float simulatedValue = MathUtil.ClampScale(value, flyingEffect0Ratio, 1f, 0, 1);
					transform.position = Vector3.Lerp(cameraPos[0], cameraPos[1], simulatedValue);
					// Turning only 20% of the way per call keeps the view from snapping while the
					// camera slides.
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(playerAiming.getLastAimPosition() - transform.position), 0.2f);
				}
				else {
					flyingEffect0Ratio = value;
					transform.position = cameraPos[0];
					transform.LookAt(playerAiming.getLastAimPosition());
				}
			}
			else if (stateSlow == 1) {
			}
			
		}
		else if (flyingEffect == 4) {
			// Effect 4 rides 0.1 above and 0.5 behind the arrow tail, copying the arrow's
			// rotation. Effect 1 has no branch here, so it only gets the field of view and blur
			// settings.
			arrowRotator.enabled = true;
			arrowRotator.speed = 100;
			Time.timeScale = 0.4f;
			transform.position = new Vector3(arrowTailTransform.position.x, arrowTailTransform.position.y + 0.1f, arrowTailTransform.position.z - 0.5f);
			transform.rotation = arrowTransform.rotation;
		}
		
		
		// This saved pose is where the Dead and CameraMoveBack states start.
		lastCameraPosition = transform.position;
		lastCameraQuaternion = transform.rotation;
		
	}

	/// <summary>
	/// Uses the first segment whose end key is at or above ratio. With keys {0, 1} there is one
	/// segment; a ratio of 1.2 matches no key and leaves the camera where it is.
	/// </summary>
	void UpdateCamera(float ratio) {
		for (int i = 1; i < keyPoints.Length; i ++) {
			if (ratio <= keyPoints[i]) {
				float r = MathUtil.ClampScale(ratio, keyPoints[i-1], keyPoints[i], 0, 1);
				transform.position = Vector3.Lerp(cameraPos[i-1], cameraPos[i], r);
				transform.rotation = Quaternion.Lerp(cameraQuaternions[i-1], cameraQuaternions[i], r);
				return;
			}
		}
	}
}					
