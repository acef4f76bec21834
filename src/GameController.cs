using UnityEngine;

/// <summary>
/// Runs the game scene: the stage's arrows, wind, target and equipment, the state that every script
/// of the scene switches on, the score, and the end (saved, then back to the stage list). In
/// VsOnline mode the rounds come from GameVar's online state and the end from the win answer.
/// Button ids: 0 rematch, 1 leave, 2 accept the opponent's rematch, 3 refuse it.
/// </summary>
public class GameController : MonoBehaviour, OnButtonClickListener
{
	private static GameController _instance;

	public GameState arrowState = GameState.Idle;
	public bool paused;
	public SoundManager soundManager;
	public TargetSetPosition targetSetPositionTarget;
	public PlayerAiming playerAiming;
	public UILabel textScore;
	public UILabel textArrows;
	public UILabel textWind;
	public UILabel textTurn;
	public GameObject panelGameBegin;
	public UILabel textGameBegin;
	public GameObject tutorial;
	public UILabel textTutorial;
	public GameObject panelGameOver;
	public UILabel textResult;
	public GameObject panelVsOnline;
	public Scoreboard scoreboard;
	public GameObject panelRematch;
	public UIButton buttonRematch, buttonLeave, buttonAccept, buttonRefuse;

	private int score;
	private int arrowCount;
	private bool gameOver;
	private float touchingTime;
	private Vector3 onlineMoveDir;
	private float onlineMoveAngle;

	public static GameController Instance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
		GameHelper.InitButtonClickListener(buttonRematch, 0, this);
		GameHelper.InitButtonClickListener(buttonLeave, 1, this);
		GameHelper.InitButtonClickListener(buttonAccept, 2, this);
		GameHelper.InitButtonClickListener(buttonRefuse, 3, this);
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private void Start()
	{
		bool online = GameVar.gameMode == GameMode.VsOnline;
		panelVsOnline.SetActive(online);
		buttonRematch.gameObject.SetActive(online);
		panelGameOver.SetActive(false);
		panelRematch.SetActive(false);
		int bow = GameVar.GetBowEquipIndex();
		playerAiming.ChangeBowIndex(bow);
		playerAiming.playerchangeequiptment.ChangeBow(bow);
		ChangeArrowState();
		bool female = GameVar.GetCharacterIndex() == 1;
		playerAiming.playerFemale.SetActiveRecursively(female);
		playerAiming.playerMale.SetActiveRecursively(!female);
		if (online)
		{
			tutorial.SetActive(false);
			panelGameBegin.SetActive(false);
			StartVsOnlineRound();
			return;
		}
		GameVar.dataLevel = LevelLoader.getLevel(GameVar.levelBig, GameVar.levelSmall);
		arrowCount = GameVar.dataLevel.arrowCount + GameVar.GetPartsStatus(Var.EQUIP_ARROW_PACKAGE_INDEX);
		playerAiming.Init();
		playerAiming.SetBalloonCount(targetSetPositionTarget.InitPositions());
		playerAiming.SetHasEquipNavigator(GameVar.GetPartsStatus(Var.EQUIP_NAVIGATOR_INDEX) == 2);
		playerAiming.SetHasEquipStabilizer(GameVar.GetPartsStatus(Var.EQUIP_STABILITY_INDEX) == 2);
		tutorial.SetActive(GameHelper.isTutorialFromHelpButton || (!GameHelper.isTutorialShowed && GameVar.levelBig == 0 && GameVar.levelSmall == 0));
		textGameBegin.text = "Stage " + (GameVar.levelBig + 1) + "-" + (GameVar.levelSmall + 1) + "  Target " + GameVar.dataLevel.scoreTarget;
		ShowPanel(Panels.PANEL_GAME_BEGIN, true);
		ChangeState(GameState.Idle);
		ResetAirSpeed();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnButtonClick(1);
			return;
		}
		if (paused || gameOver)
		{
			return;
		}
		playerAiming.HandleTouchEvent();
		if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn && GameVar.pvpType == Var.PVP_TYPE_SHOOT && arrowState <= GameState.Touching)
		{
			AimAtOpponentShot();
		}
		if (arrowState != GameState.Idle && panelGameBegin.activeSelf)
		{
			panelGameBegin.SetActive(false);
		}
		if (tutorial.activeSelf)
		{
			touchingTime = (arrowState == GameState.Touching) ? touchingTime + Time.deltaTime : 0f;
			textTutorial.text = Var.tutorialText[arrowState != GameState.Touching ? 0 : (touchingTime < 1f ? 1 : 2)];
		}
	}

	private void OnApplicationPause(bool pause)
	{
		paused = pause;
	}

	/// <summary>
	/// Back in Idle after a shot, the next shot gets its own wind.
	/// </summary>
	public void ChangeState(GameState state)
	{
		if (state == GameState.Idle && arrowState == GameState.add_fire)
		{
			ResetAirSpeed();
		}
		if (state == GameState.StartTouching)
		{
			// On the opponent's turn the view turns, within a second, to where it shoots (or to the target).
			onlineMoveAngle = 0f;
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				Transform cam = Camera.main.transform;
				Vector3 to = ((GameVar.pvpType == Var.PVP_TYPE_SHOOT) ? GameVar.pvpAimPos : targetSetPositionTarget.transform.position) - cam.position;
				onlineMoveDir = Quaternion.Inverse(cam.rotation) * Vector3.Cross(cam.forward, to).normalized;
				onlineMoveAngle = Vector3.Angle(cam.forward, to);
			}
		}
		arrowState = state;
	}

	/// <summary>
	/// Before the opponent's shot is replayed, the view turns so that the sight's ray meets the point it
	/// shot at (moved from the round's reference position to the target's): the replay scores that ring.
	/// </summary>
	private void AimAtOpponentShot()
	{
		Transform cam = Camera.main.transform;
		Vector3 at = GameVar.pvpAimPos + targetSetPositionTarget.transform.position;
		if (GameVar.vsOnlineData != null)
		{
			at -= new Vector3(GameVar.vsOnlineData.Posx, GameVar.vsOnlineData.Posy, GameVar.vsOnlineData.Posz);
		}
		Vector3 ray = Camera.main.ScreenPointToRay(UICamera.mainCamera.WorldToScreenPoint(playerAiming.focusObj.transform.position)).direction;
		cam.rotation = Quaternion.AngleAxis(Vector3.Angle(ray, at - cam.position), Vector3.Cross(ray, at - cam.position)) * cam.rotation;
	}

	public bool IsInState(GameState state)
	{
		return arrowState == state;
	}

	public Vector3 GetOnlineMoveDir()
	{
		return onlineMoveDir;
	}

	public float GetOnlineMoveAngle()
	{
		return onlineMoveAngle;
	}

	public bool IsGameOver()
	{
		return gameOver;
	}

	public bool IsMyTurn()
	{
		return GameVar.gameMode != GameMode.VsOnline || GameVar.isMyTurn;
	}

	/// <summary>
	/// A balloon or bottle is worth more coins in later worlds.
	/// </summary>
	public int GetRewardCoinScale()
	{
		return GameVar.levelBig + 1;
	}

	public void ResetAirSpeed()
	{
		if (GameVar.gameMode != GameMode.VsOnline && GameVar.dataLevel != null)
		{
			GameVar.airSpeed = Random.Range(GameVar.dataLevel.airSpeedMin, GameVar.dataLevel.airSpeedMax) * (Random.value < 0.5f ? -1f : 1f);
		}
		UpdateLabels();
	}

	/// <summary>
	/// The arrow in use: the equipped one, or the trial arrow from the ready dialog.
	/// </summary>
	public void ChangeArrowState()
	{
		playerAiming.ChangeArrowIndex(DialogReady.useingame ? DialogReady.Try_ArrowId : GameVar.GetArrowIndex());
	}

	public void SetTutorialEnd()
	{
		if (tutorial.activeSelf)
		{
			tutorial.SetActive(false);
			GameHelper.isTutorialShowed = true;
			GameHelper.isTutorialFromHelpButton = false;
		}
	}

	public void ShowPanel(Panels panel, bool visible)
	{
		if (panel == Panels.PANEL_GAME_BEGIN)
		{
			panelGameBegin.SetActive(visible);
		}
		else
		{
			panelRematch.SetActive(visible);
		}
	}

	public void AddArrow(int count)
	{
		arrowCount += count;
		UpdateLabels();
	}

	/// <summary>
	/// A score of -1 is a miss. The stage ends 2 s after the last arrow's (or balloon's) score.
	/// </summary>
	public void AddScore(int score)
	{
		if (GameVar.gameMode == GameMode.VsOnline)
		{
			RefreshScoreboard();
			return;
		}
		if (score > 0)
		{
			this.score += score;
			if (GameVar.gameMode == GameMode.Single)
			{
				GameVar.SetRingCount((playerAiming.IsTargetCenterShoot() && score == 10) ? 11 : score);
			}
		}
		UpdateLabels();
		if (!gameOver && (arrowCount <= 0 || (GameVar.gameMode != GameMode.Single && playerAiming.GetBalloonCount() <= 0)))
		{
			gameOver = true;
			StopShooting();
			Invoke("CheckGameEnd", 2f);
		}
	}

	/// <summary>
	/// Online: shows the result (GameVar.gameResult, from the win answer or the scores). Otherwise
	/// the score gives the stars (scoreTarget, halfway to scoreTargetMax, scoreTargetMax), the best
	/// score and stars are kept, a passed stage opens the next, the coins are paid (the stage's
	/// coinReward, or the balloons' and bottles' coins), and the stage list follows after 3 s.
	/// </summary>
	public void CheckGameEnd()
	{
		if (panelGameOver.activeSelf)
		{
			return;
		}
		gameOver = true;
		StopShooting();
		panelGameOver.SetActive(true);
		DialogReady.useingame = false;
		if (GameVar.gameMode == GameMode.VsOnline)
		{
			if (GameVar.gameResult == -1)
			{
				GameVar.gameResult = GameVar.CalcuGameResult();
			}
			textResult.text = (GameVar.gameResult == Var.PVP_RESULT_WIN) ? "WIN" : ((GameVar.gameResult == Var.PVP_RESULT_LOSE) ? "LOSE" : "DRAW");
			GameVar.SetScenePlayCount(GameVar.GetVsOnlineSceneIndex());
			RefreshScoreboard();
			return;
		}
		DataLevel data = GameVar.dataLevel;
		bool single = GameVar.gameMode == GameMode.Single;
		int stars = !single ? 0 : ((score >= data.scoreTargetMax) ? 3 : ((score >= (data.scoreTarget + data.scoreTargetMax) / 2) ? 2 : ((score >= data.scoreTarget) ? 1 : 0)));
		int coins = !single ? score : ((stars > 0) ? data.coinReward : 0);
		GameVar.SetLevelHighestScore(GameVar.levelBig, GameVar.levelSmall, score);
		GameVar.SetLevelSmallStarCount(GameVar.levelBig, GameVar.levelSmall, stars);
		if (stars > 0 || !single)
		{
			GameVar.SetLevelSmallUnlockCount(GameVar.levelBig, GameVar.levelSmall + 1);
		}
		GameVar.SaveCoins(coins);
		GameVar.SetScenePlayCount(GameVar.levelBig);
		PlayerPrefs.Save();
		textResult.text = "Score " + score + "  Stars " + stars + "  Coins +" + coins;
		Invoke("BackToList", 3f);
	}

	public void StartVsOnlineRound()
	{
		if (GameVar.vsOnlineData == null)
		{
			return;
		}
		GameVar.airSpeed = GameVar.vsOnlineData.WindSpeed;
		playerAiming.Init();
		targetSetPositionTarget.InitPositions();
		if (GameVar.isMyTurn)
		{
			ChangeArrowState();
		}
		ChangeState(GameState.Idle);
		RefreshScoreboard();
		UpdateLabels();
	}

	/// <summary>
	/// The opponent left or refused: no rematch with it.
	/// </summary>
	public void RejectRematch()
	{
		panelRematch.SetActive(false);
		buttonRematch.isEnabled = false;
	}

	/// <summary>
	/// With restart (a new match was made) the game scene starts again, else the stage list shows.
	/// </summary>
	public void LoadLevel(bool restart)
	{
		if (restart)
		{
			GameHelper.GotoGameScene(GameVar.gameMode);
		}
		else
		{
			BackToList();
		}
	}

	public void OnButtonClick(int buttonId)
	{
		NetManager net = NetManager.Instance();
		switch (buttonId)
		{
		case 0:
			if (net != null)
			{
				net.Rematch();
			}
			break;
		case 1:
			if (GameVar.gameMode == GameMode.VsOnline && net != null)
			{
				net.Leave(panelGameOver.activeSelf ? Var.PVP_LEAVE_AFTER_GAME : Var.PVP_LEAVE_IN_GAME);
			}
			LoadLevel(false);
			break;
		case 2:
		case 3:
			if (net != null)
			{
				net.Accept(buttonId == 2);
			}
			panelRematch.SetActive(false);
			break;
		}
	}

	private void BackToList()
	{
		DialogReady.useingame = false;
		GameHelper.menuButtonClickId = (GameVar.gameMode == GameMode.VsOnline) ? 7 : 0;
		GameHelper.NEXTSCENE = 2;
		Application.LoadLevel(0);
	}

	/// <summary>
	/// A game that is over takes no more shots: the bow stops aiming and firing by itself, and the
	/// fire buttons hide.
	/// </summary>
	private void StopShooting()
	{
		playerAiming.enabled = false;
		ProcessFireKey fire = FindObjectOfType(typeof(ProcessFireKey)) as ProcessFireKey;
		fire.btnFire.SetActive(false);
		fire.btnFireVS.SetActive(false);
	}

	private void RefreshScoreboard()
	{
		scoreboard.gameObject.SetActive(false);
		scoreboard.gameObject.SetActive(GameVar.gameMode == GameMode.VsOnline);
	}

	private void UpdateLabels()
	{
		bool online = GameVar.gameMode == GameMode.VsOnline;
		textScore.text = string.Empty + score;
		textArrows.text = string.Empty + (online ? Var.SCORE_COUNT - GameVar.roundIndex / 2 : arrowCount);
		textWind.text = GameVar.airSpeed.ToString("0.0");
		textTurn.text = !online ? string.Empty : (GameVar.isMyTurn ? "Your turn" : "Opponent's turn");
	}
}
