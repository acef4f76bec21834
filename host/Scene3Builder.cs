// Host: builds scene 3 (the game), the objects the scene's scripts use, wired as the scene would.
// Art is left blank. The target's rings are sphere colliders (the physics stand-in's kind):
// neikuang1 (10 points) is the smallest, neikuang9 (2 points) the largest; each lies just behind
// the smaller ones so that the nearest hit is the innermost ring the shot is in.
using UnityEngine;

public static class Scene3Builder
{
	/// <summary>
	/// Radius step of the rings: ring k has radius k times this, so neikuang9 has radius 0.549.
	/// </summary>
	private const float RING = 0.061f;

	public static void Build()
	{
		// Where CameraMove rests the main camera: in the first world's background scene at
		// (0.6, 2, -4.52) with a field of view of 45, in the others at (0.6, 1.6, -2.52) with 60.
		// The target's height and the sight are placed for that view.
		bool firstScene = SceneManager.Instance().GetSceneIndex() == 0;
		Vector3 cameraPos = firstScene ? new Vector3(0.6f, 2f, -4.52f) : new Vector3(0.6f, 1.6f, -2.52f);
		GameController gc = Add<GameController>("game", null);
		GameObject game = gc.gameObject;

		SoundManager sound = Add<SoundManager>("sound", game);
		// Eight ids, each with its own child source (source0..source7), sized from soundIds.Length
		// so the two arrays always match.
		sound.soundIds = new SoundIds[] { SoundIds.SOUND_SHOOT_PISTOL, SoundIds.SOUND_SHOOT_SHOTGUN, SoundIds.SOUND_SHOOT_RIFLE,
			SoundIds.SOUND_LAGONG, SoundIds.SOUND_TARGET, SoundIds.SOUND_PREFECT, SoundIds.SOUND_CRASH_BOTTLE, SoundIds.SOUND_BALLOON };
		sound.audioSources = new AudioSource[sound.soundIds.Length];
		for (int i = 0; i < sound.soundIds.Length; i++) sound.audioSources[i] = Add<AudioSource>("source" + i, sound.gameObject);
		gc.soundManager = sound;

		// Cameras: the main one (CameraMove, shake, blur and image effects), the blur camera, the photo camera.
		Camera main = Add<Camera>("camera", game);
		main.gameObject.tag = "MainCamera";
		ShakeEffect cameraShake = main.gameObject.AddComponent<ShakeEffect>();
		main.gameObject.AddComponent<MotionBlur>();
		main.gameObject.AddComponent<ColorCorrectionEffect>();
		// The sepia effect is added switched off.
		main.gameObject.AddComponent<SepiaToneEffect>().enabled = false;
		CameraMove cm = main.gameObject.AddComponent<CameraMove>();
		cm.gameController = gc;
		cm.mCamera = main;
		cm.shakeEffect = cameraShake;
		cm.blurCamera = Add<Camera>("blurCamera", game);
		// The curve rises from 0.3 at time 0 to 1 at time 1. Both fields refer to the same curve
		// object, so a change made through one is seen through the other.
		cm.gameSpeedCurve0 = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(1f, 1f));
		cm.gameSpeedCurve1 = cm.gameSpeedCurve0;
		PhotographObj photo = Add<PhotographObj>("photoCamera", game);
		photo.gameObject.AddComponent<Camera>();
		Obj("Child", photo.gameObject);
		// The photo camera follows the main camera's transform.
		photo.gameObject.AddComponent<CameraFollow>().follower = main.transform;

		// The target: its models, the rings, the balloons and bottles, the arrow holes.
		TargetSetPosition target = Add<TargetSetPosition>("target", game);
		// The target's centre is level with the camera: at height 2 in the first world and 1.6
		// otherwise, 15 units down the z axis.
		target.transform.position = new Vector3(0f, cameraPos.y, 15f);
		target.gameObject.AddComponent<ShakeEffect>();
		target.gameController = gc;
		gc.targetSetPositionTarget = target;
		// The static and dynamic models each get their own set of nine rings, centred on the
		// target because Obj zeroes the local position.
		target.targetStatic = Rings(Obj("targetStatic", target.gameObject));
		target.targetDynamic = Rings(Obj("targetDynamic", target.gameObject));
		target.targetDynamicFrame = Obj("targetFrame", game);
		BalloonPatternManager balloons = Add<BalloonPatternManager>("targetReward", target.gameObject);
		target.targetReward = balloons.gameObject;
		balloons.soundManager = sound;
		// table is only a prefab, and the balloon and bottle prefabs come from Targets, three of
		// each.
		balloons.table = EngineHost.MakePrefab(new GameObject("table"));
		balloons.balloonPrefabs = Targets("balloon", true);
		GiftPatternManager bottles = Add<GiftPatternManager>("targetGift", target.gameObject);
		target.targetGift = bottles.gameObject;
		bottles.soundManager = sound;
		bottles.bottlePrefabs = Targets("bottle", false);
		// Twenty hole objects, dankong0..dankong19, are added to the target's list, all at its
		// centre.
		for (int i = 0; i < 20; i++) target.list_dankong.Add(Obj("dankong" + i, target.gameObject));

		// The player: PlayerAiming, the arrow and its follower, the characters, the bow, the particles.
		PlayerAiming pa = Add<PlayerAiming>("player", game);
		GameObject player = pa.gameObject;
		// The player stands at (0.6, 1.5, -4), and its sphere collider starts disabled.
		player.transform.position = new Vector3(0.6f, 1.5f, -4f);
		player.AddComponent<SphereCollider>().enabled = false;
		gc.playerAiming = pa;
		cm.playerAiming = pa;
		pa.gameController = gc;
		pa.targetTransform = target.transform;
		cm.targetTransform = target.transform;
		pa.cameraSlowMoveEffect = cm;
		pa.mCamera = main;
		pa.cameraaim = main;
		pa.arrowMaterials = Models("arrowModel", 10);
		ArrowTypeChanger arrowChanger = Changer("arrow", player);
		pa.arrowTransform = arrowChanger.transform;
		// With the player unrotated at (0.6, 1.5, -4), this places the arrow at (0.6, 1.7, -3.5)
		// in the world, overriding the zero that Obj set.
		pa.arrowTransform.localPosition = new Vector3(0f, 0.2f, 0.5f);
		cm.arrowTransform = pa.arrowTransform;
		// arrowTail, with a Rotator, sits under the arrow. arrowFollow is the arrow's sibling
		// under player and tracks it with a trail and its own Rotator.
		cm.arrowTailTransform = Add<Rotator>("arrowTail", arrowChanger.gameObject).transform;
		pa.arrowFollowSecond = Add<ArrowFollow>("arrowFollow", player);
		pa.arrowFollowSecond.targetToFollow = pa.arrowTransform;
		pa.arrowFollowSecond.gameObject.AddComponent<TrailRenderer>();
		pa.arrowFollowSecondRotator = pa.arrowFollowSecond.gameObject.AddComponent<Rotator>();
		pa.arrowTypeChangerList.Add(arrowChanger);
		pa.ShootAimPos = Obj("ShootAimPos", player).transform;
		pa.playerMale = Character("playerMale", player, gc);
		pa.playerFemale = Character("playerFemale", player, gc);
		// The male body is the one in use at the start.
		pa.playerBody = pa.playerMale;
		pa.playerArrowPackage = Obj("arrowPackage", player);
		PlayerChangeEquiptment bow = player.AddComponent<PlayerChangeEquiptment>();
		bow.playerAiming = pa;
		bow.bowDefault = Obj("bow", player);
		bow.bows = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject b = new GameObject("bowModel" + i);
			// Bow model i carries a renderer child sign(i+1), so bowModel0 has sign1 and bowModel6
			// has sign7.
			Obj("sign" + (i + 1), b).AddComponent<Renderer>();
			bow.bows[i] = EngineHost.MakePrefab(b);
		}
		pa.playerchangeequiptment = bow;
		ParticleManager particles = Add<ParticleManager>("particles", player);
		particles.gameController = gc;
		particles.particleA = Add<ParticleSystem>("particleA", particles.gameObject);
		particles.particleB = Add<ParticleSystem>("particleB", particles.gameObject);
		particles.particleC = Add<ParticleSystem>("particleC", particles.gameObject);
		// These are the PlayerAnimation components that Character added to each body.
		particles.playerMaleAnimation = pa.playerMale.GetComponent<PlayerAnimation>();
		particles.playerFemaleAnimation = pa.playerFemale.GetComponent<PlayerAnimation>();
		balloons.playerAiming = pa;
		bottles.playerAiming = pa;

		// The arrow that stays in the target (cloned per shot).
		ArrowTypeChanger shot = Changer("arrowShot", null);
		shot.gameObject.AddComponent<ArrowAuto>();
		shot.gameObject.AddComponent<TrailRenderer>();
		Obj("arrowTail", shot.gameObject);
		pa.arrowObject = EngineHost.MakePrefab(shot.gameObject);

		// The UI, seen by its own camera at the origin (the main camera's field of view there).
		GameObject ui = Obj("ui", game);
		ui.AddComponent<Camera>().fieldOfView = firstScene ? 45f : 60f;
		ui.AddComponent<UICamera>();
		gc.textScore = Add<UILabel>("score", ui);
		gc.textArrows = Add<UILabel>("arrows", ui);
		gc.textWind = Add<UILabel>("wind", ui);
		pa.shoot_result = Add<UILabel>("shootResult", ui);
		Tweens(pa.shoot_result.gameObject).AddComponent<TweenScale>();
		Obj("icon", pa.shoot_result.gameObject);
		// The sight: where the default view (CameraMove's resting angles) shows the nearest target.
		GameObject aim = Add<TweenPosition>("aim", ui).gameObject;
		aim.GetComponent<TweenPosition>().duration = 0.3f;
		pa.aimObj = Obj("sign", aim);
		pa.focusObj = Obj("focus", aim);
		// v is the target's offset from the camera's resting position, turned into the frame of
		// the resting angles, and dividing x and y by z projects it onto the plane one unit ahead.
		// With zero angles in the first world, v is (-0.6, 0, 19.52), and the sight is at about
		// (-0.0307, 0, 1).
		Vector3 v = Quaternion.Inverse(Quaternion.Euler(CameraMove.initEulerAngles)) * (target.transform.position - cameraPos);
		pa.focusObj.transform.localPosition = new Vector3(v.x / v.z, v.y / v.z, 1f);
		// The sign starts at the same point as the focus.
		pa.aimObj.transform.localPosition = pa.focusObj.transform.localPosition;
		GameObject time = Obj("time", ui);
		pa.textTimeCountingDown = Add<UILabel>("text", time);
		pa.spriteTimeCountingDown = Add<UISprite>("clock", time);
		pa.spriteTimeCountingDown_add = Add<UISprite>("fill", Obj("ring", time));
		GameObject timeVs = Obj("timeVs", ui);
		pa.textTimeCountingDownVs = Add<UILabel>("text", timeVs);
		pa.spriteTimeCountingDownVs = Add<UISprite>("fill", Obj("clock", timeVs));
		pa.spriteTimeCountingDownVs_add = Add<UISprite>("add", timeVs);
		// Two chat labels, each with a fade tween, both starting hidden.
		pa.textChat = new UILabel[] { Chat("chat0", ui), Chat("chat1", ui) };
		pa.textConnectionIsSlow = Obj("connectionSlow", ui);
		pa.effectPhoto = Tweens(Add<UITexture>("photo", ui).gameObject);
		pa.effectPhoto.SetActive(false);
		ProcessFireKey fire = game.AddComponent<ProcessFireKey>();
		fire.btnFire = Add<UIButton>("BtFire", ui).gameObject;
		fire.btnFireVS = Add<UIButton>("BtFireVS", ui).gameObject;
		// Both fire buttons lead to the same StartFire.
		ProcessFireKey.AddBtnDelegateEvent(fire.btnFire, fire.StartFire);
		ProcessFireKey.AddBtnDelegateEvent(fire.btnFireVS, fire.StartFire);

		// Tutorial, stage start, game over.
		TutorialArrowMove tutorial = Add<TutorialArrowMove>("tutorial", ui);
		tutorial.arrows = new GameObject[] { Obj("arrow0", tutorial.gameObject), Obj("arrow1", tutorial.gameObject) };
		gc.tutorial = tutorial.gameObject;
		gc.textTutorial = Add<UILabel>("text", gc.tutorial);
		gc.panelGameBegin = Obj("begin", ui);
		gc.textGameBegin = Add<UILabel>("text", gc.panelGameBegin);
		gc.panelGameOver = Obj("gameOver", ui);
		gc.textResult = Add<UILabel>("result", gc.panelGameOver);
		gc.buttonRematch = Add<UIButton>("BtRematch", gc.panelGameOver);

		// Online: scoreboard, players, turn, leave, and the opponent's rematch request.
		gc.panelVsOnline = Obj("vsOnline", ui);
		gc.scoreboard = Add<Scoreboard>("scoreboard", gc.panelVsOnline);
		// Each board holds a head, a bg with a fade, a totalScore with a position tween, and five
		// labels, score0..score4.
		Board("boardMe", gc.scoreboard.gameObject);
		Board("boardOppo", gc.scoreboard.gameObject);
		UIGameVsOnline players = Add<UIGameVsOnline>("players", gc.panelVsOnline);
		players.playerMine = Player("playerMine", players.gameObject);
		players.playerOppo = Player("playerOppo", players.gameObject);
		gc.textTurn = Add<UILabel>("turn", gc.panelVsOnline);
		gc.buttonLeave = Add<UIButton>("BtLeave", gc.panelVsOnline);
		gc.panelRematch = Obj("rematch", ui);
		gc.buttonAccept = Add<UIButton>("BtAccept", gc.panelRematch);
		gc.buttonRefuse = Add<UIButton>("BtRefuse", gc.panelRematch);

		// Scenery effects: clouds, snow, drifting balloons, lightmaps, combined meshes.
		GameObject scenery = Obj("scenery", game);
		Add<Renderer>("sky", scenery).gameObject.AddComponent<EffectCloud>();
		Snow snow = Add<Snow>("snow", scenery);
		snow.Blizzard = Obj("Blizzard", snow.gameObject);
		snow.FastSnow = Obj("FastSnow", snow.gameObject);
		snow.FluffySnow = Obj("FluffySnow", snow.gameObject);
		Add<BalloonEffect1>("balloons", scenery);
		SetLightMap lightmap = Add<SetLightMap>("lightmap", scenery);
		lightmap._lightmap = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		lightmap.gameObject.AddComponent<LightingMappingAdd>();
		GameObject combined = Add<CombineChildren>("buildings", scenery).gameObject;
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Obj("part" + i, combined);
			// Each part gets exactly one submesh and one material, so the two counts agree.
			part.AddComponent<MeshFilter>().sharedMesh = new Mesh { subMeshCount = 1 };
			part.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material() };
		}
	}

	/// <summary>
	/// Rings neikuang1..9 (score 11 - k) of radius k * 0.061; ring k's front lies at the target's
	/// plane plus a depth that grows just enough for every smaller ring to be hit before it.
	/// </summary>
	private static GameObject Rings(GameObject model)
	{
		// Worked case: ring 1 has radius 0.061, centre z 0.061 and front at 0. depth then grows by
		// 1.2·0.061·(√3−1) ≈ 0.0536, so ring 2 (radius 0.122) has its front at 0.0536 and its
		// centre at 0.1756.
		float depth = 0f;
		for (int k = 1; k <= 9; k++)
		{
			SphereCollider ring = Add<SphereCollider>("neikuang" + k, model);
			ring.radius = RING * k;
			ring.center = new Vector3(0f, 0f, depth + ring.radius);
			// A ray parallel to the axis at distance r meets a sphere R − √(R²−r²) behind its
			// front. Inside ring k, the margin over ring k+1 is smallest at r = 0.061k, which
			// requires the fronts to differ by at least 0.061(√(2k+1) − 1). The factor 1.2 adds a
			// fifth on top of that.
			depth += 1.2f * RING * ((float)System.Math.Sqrt(2 * k + 1) - 1f);
		}
		return model;
	}

	/// <summary>
	/// Balloons (BalloonEffect) or bottles of the three colours: red (id 0), yellow (1), green (2).
	/// </summary>
	private static GameObject[] Targets(string name, bool balloon)
	{
		// Balloons and bottles share the same three tags, ids 0..2 and colour order. Balloons get
		// radius 0.12 and a BalloonEffect; bottles get radius 0.4.
		string[] tags = { "bottlePink", "bottleYellow", "bottleGreen" };
		GameObject[] list = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = new GameObject(name + i);
			go.tag = tags[i];
			go.AddComponent<UniqueIds>().id = i;
			go.AddComponent<SphereCollider>().radius = balloon ? 0.12f : 0.4f;
			if (balloon) go.AddComponent<BalloonEffect>();
			DestroyByContract contract = go.AddComponent<DestroyByContract>();
			// Every target gets its own three pop prefabs.
			contract.particalsRed = EngineHost.MakePrefab(new GameObject("popRed"));
			contract.particalsYellow = EngineHost.MakePrefab(new GameObject("popYellow"));
			contract.particalsGreen = EngineHost.MakePrefab(new GameObject("popGreen"));
			list[i] = EngineHost.MakePrefab(go);
		}
		return list;
	}

	private static ArrowTypeChanger Changer(string name, GameObject parent)
	{
		ArrowTypeChanger changer = Add<ArrowTypeChanger>(name, parent);
		changer.arrowDefault = Obj("arrowModel", changer.gameObject);
		return changer;
	}

	private static GameObject[] Models(string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = EngineHost.MakePrefab(new GameObject(name + i));
		return list;
	}

	private static GameObject Character(string name, GameObject parent, GameController gc)
	{
		Animation anim = Add<Animation>(name, parent);
		anim.AddClip(PlayerAnimation.animation_idle, 1f);
		anim.AddClip(PlayerAnimation.animation_lagong, 0.4f);
		anim.AddClip(PlayerAnimation.animation_fire, 0.3f);
		// Each body's PlayerAnimation links back to the game controller.
		anim.gameObject.AddComponent<PlayerAnimation>().gameController = gc;
		return anim.gameObject;
	}

	private static UILabel Chat(string name, GameObject parent)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.gameObject.AddComponent<TweenAlpha>();
		label.gameObject.SetActive(false);
		return label;
	}

	private static void Board(string name, GameObject parent)
	{
		GameObject board = Obj(name, parent);
		Add<UISprite>("head", board);
		Add<UISprite>("bg", board).gameObject.AddComponent<TweenAlpha>();
		Add<UILabel>("totalScore", board).gameObject.AddComponent<TweenPosition>();
		for (int i = 0; i < 5; i++) Add<UILabel>("score" + i, board);
	}

	private static GameObject Player(string name, GameObject parent)
	{
		GameObject p = Obj(name, parent);
		Add<UISprite>("head", Obj("player", p));
		Add<UILabel>("level", p);
		Add<UILabel>("name", p);
		return p;
	}

	private static GameObject Tweens(GameObject go)
	{
		go.AddComponent<TweenPosition>();
		go.AddComponent<TweenAlpha>();
		return go;
	}

	private static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			// Setting a parent keeps the world position, so the local position is reset to put
			// each child exactly at its parent. Without this, rings made under the target at z 15
			// would stay at the world origin.
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	private static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}
}
