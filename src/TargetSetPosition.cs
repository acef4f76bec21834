/*
 * Places the target at the start of each round and then drives its sideways motion. InitPositions
 * reads the position, speed and variant from the online match data, the reward or gift pattern, or
 * the level data. It then calls SetTargetDynamic, which shows the matching visual object and
 * records the target type. Each frame while the player aims, Update moves x back and forth within
 * ±moveMaxX of startXX, and in the Dead state it shakes instead. SetDanKongPos shows a free object
 * from the list_dankong pool at a given point, and InitPositions hides them all again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/*
 * 设置目标的位置
 */
public class TargetSetPosition : MonoBehaviour {
    public float speedX=0;  //左右移动速度
	/// <summary>
	/// Update adds this offset to startXX every frame. For a static target startXX is 0, so this
	/// field alone holds its x.
	/// </summary>
	private float moveOffsetX; //左右移动当前偏移
	/// <summary>
	/// Bounds the offset to [-2.5, 2.5]. With speedX 1 the offset reaches 2.5 after 2.5 s, flips to
	/// -1, and reaches -2.5 five seconds later.
	/// </summary>
	private float moveMaxX = 2.5f;
	
	public GameController gameController;
    private ShakeEffect shakeEffect;
    public float targetPositionZ = 30;  //气球目标位置z
    public GameObject targetDynamic;
    public GameObject targetDynamicFrame;
    public GameObject targetStatic;
    public GameObject targetReward;//跑马灯型关卡
    public GameObject targetGift;//赠送目标型关卡
    /// <summary>
    /// Pooled marker objects; an inactive entry counts as free for SetDanKongPos.
    /// </summary>
    public List<GameObject> list_dankong = new List<GameObject>();
    /// <summary>
    /// 0 static, 1 moving, 2 reward, 3 gift, as set by SetTargetDynamic.
    /// </summary>
    private int targetType = 0;
    /// <summary>
    /// Base x a moving target swings around. InitPositions resets it to 0 for every other variant.
    /// </summary>
    private float startXX;
    void Awake() {
        shakeEffect = GetComponent<ShakeEffect>();
    }

	
	//判断目标类型
	//0--表示静止不动类型的目标
	//1--表示移动类型的目标
	public int GetTargetType()
	{
		// Reward and gift levels also return 2 and 3. The value stays 0 until InitPositions
		// selects a variant.
		return targetType;
	}
	private void InitDanKong()
	{
		// Hiding every marker makes the whole pool free again for the new round.
		for(int i = 0; i < list_dankong.Count; i++)
		{
			list_dankong[i].SetActive(false);
		}
	}

	public void SetDanKongPos(Vector3 _pos)
	{

		int pick = 0;
		List<int> freeIndexes = new List<int>();
		// Gathers the indexes of inactive markers, so an active one is never moved.
		for(int i = 0; i < list_dankong.Count; i++)
		{
			if(list_dankong[i].activeSelf == false)
			{
				freeIndexes.Add(i);
			}

		}

		// Every hole in use (or none at all): no new one.
		if(freeIndexes.Count == 0)
			return;
		// The integer Random.Range excludes its upper bound. With markers 1 and 3 active, free is
		// {0,2,4}, and a pick of 1 reuses marker 2.
		pick = UnityEngine.Random.Range(0, freeIndexes.Count);
		if(pick >= freeIndexes.Count)
			pick = freeIndexes.Count - 1;
		

		int holeIndex = freeIndexes[pick];
		if(holeIndex < 0)
			holeIndex = 0;
		if(holeIndex >= list_dankong.Count)
			holeIndex = list_dankong.Count - 1;


		list_dankong[holeIndex].SetActive(true);

		// Only x and y come from _pos; the marker keeps its own depth.
		float fz = list_dankong[holeIndex].transform.position.z;
		list_dankong[holeIndex].transform.position = new Vector3(_pos.x, _pos.y, fz);
		Debug.Log("_idx2==============" + holeIndex);
	}

    //初始化Target的位置
    //并实时更新相应的gameObject
    //返回值表示 奖励类关卡中的目标物钩子数
    public int InitPositions() {
		// Every call hides all markers and clears both offsets, so nothing from the previous round
		// carries over.
		InitDanKong();
		// Each level or round places the target anew: no offset of the last one stays.
		this.startXX = 0;
		this.moveOffsetX = 0;
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            // Online match data overrides the level data. For Type 0, Posx becomes the offset;
            // otherwise it becomes the swing centre with a zero offset.
            this.speedX = GameVar.vsOnlineData.Speedx;
            this.targetPositionZ = GameVar.vsOnlineData.Posz;
            if (GameVar.vsOnlineData.Type == 0)
            {
                this.moveOffsetX = GameVar.vsOnlineData.Posx;
                this.transform.position = new Vector3(moveOffsetX, GameVar.vsOnlineData.Posy, targetPositionZ);
                //静止的target
                SetTargetDynamic(0);
            }
            else
            {
                this.startXX = GameVar.vsOnlineData.Posx;
                this.transform.position = new Vector3(startXX, GameVar.vsOnlineData.Posy, targetPositionZ);
                //运动的target
                SetTargetDynamic(1);
            }

            //Set target to a special position, used in advanced mode ,magnifer function
            if (SceneTag.Instance != null)
            {
                SceneTag.Instance.SetTargetPos(this.transform.gameObject,targetPositionZ);
            }
            // -1 tells the caller this is not a pattern level and has no hook count.
            return -1;
        }
        else if (GameVar.gameMode == GameMode.Reward)
        {
            this.moveOffsetX = 0;
            this.speedX = 0;
            //普通目标的固定位置
            this.transform.position = new Vector3(0, this.transform.position.y, GameVar.dataLevel.targetPosY);
            SetTargetDynamic(2);
            // The pattern manager builds the layout and returns the hook count, which becomes this
            // method's result.
            return this.targetReward.GetComponent<BalloonPatternManager>().InitPattern();
        }
        else if (GameVar.gameMode == GameMode.Gift)
        {
            this.moveOffsetX = 0;
            this.speedX = 0;
            //普通目标的固定位置
            this.transform.position = new Vector3(0, this.transform.position.y, GameVar.dataLevel.targetPosY);
            SetTargetDynamic(3);
            return this.targetGift.GetComponent<GiftPatternManager>().InitPattern();
        }
        
        // With no level data, the transform, variant and speed keep their previous values.
        if (GameVar.dataLevel != null)
        {
		    this.speedX = GameVar.dataLevel.targetMoveSpeedX;
		    this.targetPositionZ = GameVar.dataLevel.targetPosY;
            if (GameVar.dataLevel.targetType == 0)
            {
                this.moveOffsetX = GameVar.dataLevel.targetPosX;
                this.transform.position = new Vector3(moveOffsetX, this.transform.position.y, targetPositionZ);
                //静止的target
                SetTargetDynamic(0);
            }
            else
            {
                this.startXX = GameVar.dataLevel.targetPosX;
                this.transform.position = new Vector3(startXX, this.transform.position.y, targetPositionZ);
                //运动的target
                SetTargetDynamic(1);
            }
        }

        //Set target to a special position, used in advanced mode ,magnifer function
        if (SceneTag.Instance != null)
        {
            SceneTag.Instance.SetTargetPos(this.transform.gameObject, targetPositionZ);
        }
        return -1;
    }

    /// <summary>
    /// Type 1 shows both the frame and the moving object; types 0, 2 and 3 each show one object.
    /// Any other value only changes targetType.
    /// </summary>
    private void SetTargetDynamic(int type) {
		targetType = type;
        if (type == 1)
        {
            targetDynamicFrame.SetActiveRecursively(true);
            targetDynamic.SetActiveRecursively(true);
            targetStatic.SetActiveRecursively(false);
            targetReward.SetActiveRecursively(false);
            targetGift.SetActiveRecursively(false);
            // The frame copies the current position, so callers set the transform before calling
            // this.
            targetDynamicFrame.transform.position = this.transform.position;
        }
        else if (type==0)
        {
            
            targetDynamicFrame.SetActiveRecursively(false);
            targetDynamic.SetActiveRecursively(false);
            targetReward.SetActiveRecursively(false);
            targetGift.SetActiveRecursively(false);
            targetStatic.SetActiveRecursively(true);
           
        }
        else if (type == 2)
        {

            targetDynamicFrame.SetActiveRecursively(false);
            targetDynamic.SetActiveRecursively(false);
            targetStatic.SetActiveRecursively(false);
            targetGift.SetActiveRecursively(false);
            targetReward.SetActiveRecursively(true);

        }
        else if (type == 3)
        {

            targetDynamicFrame.SetActiveRecursively(false);
            targetDynamic.SetActiveRecursively(false);
            targetStatic.SetActiveRecursively(false);
            targetReward.SetActiveRecursively(false);
            targetGift.SetActiveRecursively(true);

        }
    }

    void Update() {
        // While paused the target stays frozen, and the Dead state does not shake either.
        if (!gameController.paused) {
            switch (gameController.arrowState) {
                case GameState.Prepare:
                case GameState.Idle:
                case GameState.StartTouching:
                case GameState.Touching:
						// The offset is clamped to the bound and the speed sign flips, so the
						// target bounces without overshooting.
						moveOffsetX += Time.deltaTime * speedX;

					if(speedX > 0.0f)
					{
						if(moveOffsetX > moveMaxX)
						{
							speedX = -speedX;
							moveOffsetX = moveMaxX;
						}
					}
					else if(speedX < 0.0f)
					{
						if(moveOffsetX < -moveMaxX)
						{
							speedX = -speedX;
							moveOffsetX = -moveMaxX;
						}
					}
					
                    break;
                // The target holds still while the arrow flies.
                case GameState.Flying:
                    return;
                case GameState.Dead:
                    // The shake restarts every frame for as long as the state stays Dead.
                    shakeEffect.Act();
                    return;
                default:
                    return;
            }


            // The final x is the swing centre plus the offset; y and z are kept.
            this.transform.position = new Vector3(startXX + moveOffsetX, this.transform.position.y, this.transform.position.z);
        }
    }
}
