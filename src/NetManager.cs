using UnityEngine;
using System;
using System.Threading;

public class NetManager : MonoBehaviour, SocketCallBack
{
    private static NetManager _instance;

    private const int EVENT_CONNECT_SUCCESS = 10001;
    private const int EVENT_CONNECT_FAILED = 10002;
    private const int EVENT_CONNECT_OVER = 10003; //连接线程已经执行完毕

    private const float HEART_BEAT_TIME_GAP = 30f;
    private float time_heart_beat = HEART_BEAT_TIME_GAP; //心跳时间段

    private ConnectThread connectclass = new ConnectThread();
    private Thread connectThread;
    private bool isShowConnectingDialog = false;

    private zenradex.CCHeartbeatRequest heart_beat_request = null;

    private float time_heart_beat_response_last = 0; //最后心跳请求响应的时间
    private bool is_heart_beating = false; //是否正在心跳状态

    // Use this for initialization
    void Awake() {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject);
            return;
        }

        Connect(false);
    }

    private class ConnectThread {

        public void run() {
            try {
                int number = 0;
                while (!NetConnect.Instance().GetStatus() && number < 50) {
                    try {
                        NetConnect.Instance().Close_Connection(true);
                    } catch (Exception e1) {
                        Debug.Log(e1.Message);
                    }
                    if (NetConnect.Instance().Connect()) {
                        break;
                    }
                    number++;
                    try {
                        Thread.Sleep(100 * number);
                    } catch (Exception e1) {
                        Debug.Log(e1.Message);
                    }

                }
            } catch (Exception e) {
                Debug.Log(e.Message);
            } finally {
                try {
                    NetManager.Instance().PushEvent(EVENT_CONNECT_OVER);
                } catch (Exception e) {
                    Debug.Log(e.Message);
                }
            }
        }

    }

    // Update is called once per frame
    void Update() {
        float deltaTime = RealTime.deltaTime;

        ResponseMessage response = null;
        while ((response = NetConnect.Instance().On_Message()) != null) {
            if (response.api == 401) {
                //服务器主动踢下线
                NetConnect.Instance().Close_Connection(true);
                kickOff();
            } else if (response.api == 123) {
                time_heart_beat_response_last = 0;
            } else {
                socketCallBack(null, response);
            }
        }

        //检测是否超时
        if (is_heart_beating) {
            time_heart_beat_response_last += deltaTime;
            if (time_heart_beat_response_last > 15 + 30) {
                time_heart_beat_response_last = 0;
                is_heart_beating = false;

                NetConnect.Instance().Close_Connection(true);
                Connect(false);
            }
        }

        if (NetConnect.Instance().GetStatus() && ItemManager.Instance().GetUniqueId() != null) {
            time_heart_beat -= deltaTime;
            if (time_heart_beat < 0) { //发送心跳请求
                try {
                    heartBeatRequest(null);
                } catch (Exception e) {
                    Debug.Log(e.Message);
                    connectFailed();
                }
                time_heart_beat = HEART_BEAT_TIME_GAP;
                is_heart_beating = true;
            }
        }

        int eventId;
        while ((eventId = pending_event.Dequeue()) != 0) {
            switch (eventId) {
                case EVENT_CONNECT_SUCCESS:
                    connectSuccess();
                    break;
                case EVENT_CONNECT_FAILED:
                    connectFailed();
                    break;
                case EVENT_CONNECT_OVER:
                    connectOver();
                    break;
                case 1:
                    _login(null);
                    break;
                case 18: //获取自己的排名
                    string user_id = ItemManager.Instance().GetUniqueId();
                    if (!Utils.isNull(user_id)) {
                        Rank(user_id);
                    }
                    break;
                case 18000: //获取对手的排名
                    string oppo_id = ItemManager.Instance().GetUserId(1);
                    if (!Utils.isNull(oppo_id)) {
                        Rank(oppo_id);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public static void Dispose() {
        NetConnect.Dispose();
        _instance = null;
    }

    public void _login(SocketCallBack listener) {
        if (NetConnect.Instance().GetStatus()) {
            int type = 1;
            String uuid = GameVar.GetFacebookId();
            if (Utils.isNull(uuid)) {
                type = 0;
                uuid = GameVar.GetUUID();
                if (Utils.isNull(uuid)) {
                    uuid = System.Guid.NewGuid().ToString();
                }
                GameVar.SetUUID(uuid);
            }

            String ringCount = GameVar.GetRingCount(8) + "#" + GameVar.GetRingCount(9) + "#" +
                                GameVar.GetRingCount(10) + "#" + GameVar.GetRingCount(11);
            NetConnect.Instance().call(false, now(), 1, zenradex.CCLoginRequest.CreateBuilder().SetUserId(uuid)
                                                                    .SetRingCount(ringCount)
                                                                    .SetType(type)
                                                                    .SetLoginDays(GameVar.GetMaxLoginDays())
																	.Build().ToByteArray(), listener);
        }
    }

    public static NetManager Instance() {
        return _instance;
    }

    public void Connect(bool isShowDialog) {
        Debug.Log(" try to connect to server: " + connectThread);
        isShowConnectingDialog = isShowDialog;

        if (isShowDialog) {
            Platform.checkNetwork = true;
        }

        Platform.event_id = 6001;

        if (connectThread != null) {
            if (isShowDialog) {
                GameHelper.getInstance().showDialog(1);
            }
        } else {
            if (isShowDialog) {
                GameHelper.getInstance().showDialog(1);
            }
            connectThread = new Thread(connectclass.run);
            connectThread.Start();
        }
    }

    private void connectFailed() {
        Platform.event_id = 6003;
        if (isShowConnectingDialog) {
            Platform.toast_id = 110;
        }
    }

    private void connectOver() {
        connectThread = null;
    }

    private void connectSuccess() {
        Platform.event_id = 6002;
    }

    #region SocketCallBack implementation
    /// <summary>
    /// Sockets the call back.
    /// </summary>
    /// <param name='request'>
    /// Request.
    /// </param>
    /// <param name='response'>
    /// Response.
    /// </param>
    public void socketCallBack(RequestMessage request, ResponseMessage response) {
        if (response.api == 103) {
            // pvp
            zenradex.CCPVPResponse ccResponse = zenradex.CCPVPResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0 || ccResponse.Type == -1)
                return;
            GameVar.SetPVPResponse(ccResponse);
        }
        else if (response.api == 117) {
            // 聊天
            zenradex.CCChatResponse ccResponse = zenradex.CCChatResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            if (ccResponse.HasMessage && PlayerAiming.Instance() != null) {
                PlayerAiming.Instance().ShowChatByText(ccResponse.Message, false);
            }
        }
        else if (response.api == 110) {
            // 发射
            zenradex.CCShootResponse ccResponse = zenradex.CCShootResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            GameVar.SetShootResponse(ccResponse);
        }
        else if (response.api == 106) {
            // 在线匹配成功，开始系统发球
            zenradex.CCExchangeTurnResponse ccResponse = zenradex.CCExchangeTurnResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            GameVar.pvpType = -1;
            GameVar.pvpNextRoundIndex = -1;
            GameVar.isMyTurn = ccResponse.IsTurn;
            GameVar.roundIndex = ccResponse.Round;
            GameVar.vsOnlineData = ccResponse.Data;
            GameVar.SetScoreArray(0, ccResponse.ScoreA);
            GameVar.SetScoreArray(1, ccResponse.ScoreB);
            if (GameController.Instance() != null) {
                GameController.Instance().StartVsOnlineRound();
            }
        }
        else if (response.api == 105) {
            // 本局游戏结束
            zenradex.CCWinResponse ccResponse = zenradex.CCWinResponse.ParseFrom(response.content);
            ItemManager.Instance().UpdatePlayerInfo(5, ccResponse.Player, -1);
            ItemManager.Instance().SetReward(ccResponse.CoinAdd, ccResponse.ExprAdd);
            GameVar.gameResult = ccResponse.GameResult;
            GameVar.SetScoreArray(0, ccResponse.ScoreA);
            GameVar.SetScoreArray(1, ccResponse.ScoreB);
            GameVar.SaveCoins(ccResponse.CoinAdd);
            if (GameController.Instance() != null && GameVar.pvpType == -1 && !GameController.Instance().IsInState(GameState.Flying) && !GameController.Instance().IsInState(GameState.Dead)) {
                GameController.Instance().CheckGameEnd();
            }
        }
        else if (response.api == 104) {
            // 对方断线
            zenradex.CCLeaveRoomResponse ccResponse = zenradex.CCLeaveRoomResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            int leaveType = ccResponse.Type;

            ItemManager.is_oppo_left = true;
            switch (leaveType) {
                case 1:
                case 3:
                    ItemManager.Instance().UpdatePlayerInfo(4, ccResponse.Player, -1);
                    ItemManager.Instance().SetReward(ccResponse.CoinAdd, ccResponse.ExprAdd);
                    GameVar.SaveCoins(ccResponse.CoinAdd);
                    GameVar.gameResult = 1;
                    if (GameController.Instance() != null) {
                        GameController.Instance().CheckGameEnd();
                    }
                    Platform.ShowToast(101);
                    break;
                default:
                    if (GameController.Instance() != null) {
                        GameController.Instance().RejectRematch();
                    }
                    Platform.ShowToast(102);
                    break;
            }
        }
        else if (response.api == 108) {
            //对方拒绝再来一局
            if (GameController.Instance() != null) {
                GameController.Instance().RejectRematch();
            }
            Platform.ShowToast(111);
        }
        else if (response.api == 101) {
            zenradex.CCLoginResponse ccResponse = zenradex.CCLoginResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;

            GameHelper.getInstance().dismissDialog(1);

            ItemManager.Instance().UpdatePlayerInfo(1, ccResponse.Player, ccResponse.CurrTimestamp);
            ItemManager.is_using_online_player = ccResponse.IsShowOnlinePlayer;
            ItemManager.is_show_rank = ccResponse.IsShowRank;
            ItemManager.Instance().SetMapList(ccResponse.MapsList);
            if (isShowConnectingDialog) {
                //登陆服务器成功。
                Platform.ShowToast(109);
            }

            //显示个人排名
            if (ItemManager.is_show_rank) {
                PushEvent(18);
            }
 
            int onSaleType = ccResponse.OnsaleType;
            if (onSaleType != -1 && GameVar.GetOnSaleType() != onSaleType) {
                int onSaleBowIndex = ccResponse.OnsaleBowIndex;
                if (0 <= onSaleBowIndex && onSaleBowIndex < 7 && !GameVar.GetBowsBuyStatus(onSaleBowIndex)) {
                    if (GameVar.GetOnSaleBuyCount() >= 1 ||
                        GameVar.GetTimeOnSaleLeft() < 0 ||
                        GameVar.GetBowsBuyStatus(GameVar.GetOnSaleBowIndex())) {
                        GameVar.SetOnSaleType(onSaleType);
                        GameVar.SetOnSaleBowIndex(onSaleBowIndex);
                        GameVar.SetTimeOnSale(ccResponse.OnsaleTime);
                    }
                }
            }
        }
        else if (response.api == 102) {
            zenradex.CCMatchResponse ccResponse = zenradex.CCMatchResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;

            ItemManager.is_oppo_left = false;
            GameVar.gameResult = -1;
            GameVar.SetMatchResponse(ccResponse);
            GameVar.gameMode = GameMode.VsOnline;
            if (ccResponse.IsNewGame) {
                GameVar.SaveCoins(-GameVar.EntryFee);
            }

            if (Application.loadedLevel == 3) {
                GameController.Instance().LoadLevel(true);
            } else if (Application.loadedLevel == 2) {
                if (LevelScene.Instance() != null) {
                    LevelScene.Instance().OnMatchResultReceived();
                } else {
                    Resources.UnloadUnusedAssets();
                    GameHelper.menuButtonClickId = 7;
                    GameHelper.GotoGameScene(GameMode.VsOnline);
                }
            } else {
                Resources.UnloadUnusedAssets();
                GameHelper.menuButtonClickId = 7;
                GameHelper.GotoGameScene(GameMode.VsOnline);
            }
        }
        else if (response.api == 107) {
            //对方要求再战一局
            zenradex.CCReMatchResponse ccResponse = zenradex.CCReMatchResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;

            //金币不够
            if (GameVar.GetUserCoins() >= GameVar.EntryFee && Application.loadedLevel == 3) {
                GameController.Instance().ShowPanel(Panels.PANEL_VS_ONLINE_REMATCH, true);
            } else {
                NetManager.Instance().Accept(false);
            }
        }
        else if (response.api == 109) {
            //请求领取勋章并竞技币 对方哪去了返回 在PLAYER的mess 中包含对应的数据
            zenradex.CCUpdatePlayerResponse ccResponse = zenradex.CCUpdatePlayerResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0 || !ccResponse.HasPlayer)
                return;
            ItemManager.Instance().UpdatePlayerInfo(9, ccResponse.Player, -1);
            DialogAchievements.Instance().OnCollectSuccess();
        }
        else if (response.api == 118) {
            //积分排名
            zenradex.CCPVPRankByIdResponse ccResponse = zenradex.CCPVPRankByIdResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0) {
                return;
            }
            ItemManager.Instance().SetRank(ccResponse.UserId, ccResponse.Rank);
        }
        else if (response.api == 115) {
            //修改用户昵称 verify成功或者失败
			zenradex.CCXResponse ccResponse = zenradex.CCXResponse.ParseFrom(response.content);
			if (ccResponse.Status.Status == 0) {
				Platform.ShowToast(106);
			} else {
                Platform.ShowToast(105);
                ItemManager.Instance().SetUserName(Platform.user_name);
			}
        }
        else if (response.api == 116) {
			zenradex.CCUpdatePlayerResponse ccResponse = zenradex.CCUpdatePlayerResponse.ParseFrom(response.content);
			if (ccResponse.Status.Status != 0 && ccResponse.HasPlayer) {
                //充值
               Debug.Log(ccResponse.Player.Coin);
               GameVar.SaveCoins(ccResponse.Player.Coin);
			}
        }
    }
    #endregion

    #region external interface
    public void ChangeIconIndex(int index) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 13, zenradex.CCUpdatePlayerRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetIndex(index)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Pvp(Vector3 aimSignPos, int round, int type, int arr_index) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(true, now(), 3, zenradex.CCPVPRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetArrowIndex(arr_index)
                                                                        .SetAimPx(aimSignPos.x)
                                                                        .SetAimPy(aimSignPos.y)
                                                                        .SetAimPz(aimSignPos.z)
                                                                        .SetRound(round)
                                                                        .SetType(type)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Leave(int type) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 4, zenradex.CCLeaveRoomRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetType(type)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void Rematch() {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                Platform.ShowToast(103);
                NetConnect.Instance().call(false, now(), 7, zenradex.CCReMatchRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetOppoId(ItemManager.Instance().GetOppoId())
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void Accept(bool isAccept) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 8, zenradex.CCAcceptRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetIsAccept(isAccept)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void CollectAchievement(int item_id) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 9, zenradex.CCUpdatePlayerRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetIndex(item_id)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

	public void ChangeUserName(string user_name) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 15, zenradex.CCChangeUserNameRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetUserName(user_name)
                                                                            .Build().ToByteArray(), null);
            }
        }
	}

    public void Chat(int chat_id, string message) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 17, zenradex.CCChatRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetChatId(chat_id)
                                                                            .SetMessage(message)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void MatchQuit(int contest_type) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), 11, zenradex.CCMatchQuitRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetContestType(contest_type)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Match(int type, int bow_index) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(true, now(), 2, zenradex.CCMatchRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetBowIndex(bow_index)
                                                                        .SetContestType(type)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Rank(string user_id) {
        if (NetConnect.Instance().GetStatus()) {
            string my_user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(my_user_id)) {
                NetConnect.Instance().call(false, now(), 18, zenradex.CCPVPRankByIdRequest.CreateBuilder().SetUserId(my_user_id)
                                                                        .SetQueryId(user_id)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    private long now() {
        return DateTime.Now.Ticks;
    }

    #endregion

    public void heartBeatRequest(SocketCallBack call_back_listener) {
        if (NetConnect.Instance().GetStatus()) {
            if (heart_beat_request == null) {
                heart_beat_request = zenradex.CCHeartbeatRequest.CreateBuilder().SetUserId(ItemManager.Instance().GetUniqueId())
                                                                                .Build();
            }
            NetConnect.Instance().call(false, now(), 23, heart_beat_request.ToByteArray(), call_back_listener);
        }
    }

    public void kickOff() {
        Platform.FlurryLogEvent(4000);
    }

    private ConCurrentQueue<int> pending_event = new ConCurrentQueue<int>();

    public void PushEvent(int eventId) {
        pending_event.Enqueue(eventId);
    }

    public void OnApplicationQuit() {
        Dispose();
        Destroy(this.gameObject);
        _instance = null;
    }

    public bool accept(int response_apicode) {
        if (response_apicode == 101 || response_apicode == 103 || response_apicode == 110 ||
            response_apicode == 102 || response_apicode == 107 || response_apicode == 109 || 
			response_apicode == 118 || response_apicode == 106 || response_apicode == 105 ||
            response_apicode == 104 || response_apicode == 108 || response_apicode == 117 ||
            response_apicode == 116 || response_apicode == 115) {
            return true;
        }
        return false;
    }
}
