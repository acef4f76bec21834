/*
 * Keeps one persistent network hub that connects to the game server on a background thread, polls
 * incoming responses every frame and turns them into game state, UI and scene changes. The connect
 * worker and other callers hand work to the main thread through pending_event. Update drains that
 * queue only after it has drained NetConnect's message queue and run the heartbeat checks. A
 * heartbeat goes out every 30 seconds while connected with a known user id, and if no response
 * comes within Var.TIME_HEART_BEAT_NOT_RESPONSE the link is closed and reconnected. The public
 * request methods each build a protobuf message and send it only when the connection is up and a
 * user id exists; otherwise they drop it silently.
 */
using UnityEngine;
using System;
using System.Threading;

public class NetManager : MonoBehaviour, SocketCallBack
{
    /// <summary>
    /// Set by the first Awake and cleared by Dispose and OnApplicationQuit. Instance() returns it,
    /// so it is null before the first Awake and after shutdown.
    /// </summary>
    private static NetManager _instance;

    /// <summary>
    /// These local event ids go through PushEvent and are matched in Update's switch next to
    /// ApiCode request codes, which use the same queue.
    /// </summary>
    private const int EVENT_CONNECT_SUCCESS = 10001;
    private const int EVENT_CONNECT_FAILED = 10002;
    /// <summary>
    /// The connect worker pushes this in its finally block whatever the outcome. Handling it clears
    /// connectThread so that Connect can start a new worker.
    /// </summary>
    private const int EVENT_CONNECT_OVER = 10003; //连接线程已经执行完毕

    private const float HEART_BEAT_TIME_GAP = 30f;
    /// <summary>
    /// Countdown in seconds to the next heartbeat. It starts at the full 30 s gap, so the first
    /// heartbeat goes out after 30 s of connected time with a known user id.
    /// </summary>
    private float time_heart_beat = HEART_BEAT_TIME_GAP; //心跳时间段

    /// <summary>
    /// connectclass is one shared worker object. connectThread is non-null while a worker runs, and
    /// it is also the guard that stops Connect from starting a second one.
    /// </summary>
    private ConnectThread connectclass = new ConnectThread();
    private Thread connectThread;
    /// <summary>
    /// Remembers whether the latest Connect asked for a dialog. connectFailed and the login
    /// response handler read it to decide whether to show toasts.
    /// </summary>
    private bool isShowConnectingDialog = false;

    /// <summary>
    /// Built once on the first heartbeat and reused afterwards, so it keeps the user id that was
    /// current at that moment.
    /// </summary>
    private zenradex.CCHeartbeatRequest heart_beat_request = null;

    /// <summary>
    /// Counts seconds since the last heartbeat response or the last timeout reset, not since the
    /// last request.
    /// </summary>
    private float time_heart_beat_response_last = 0; //最后心跳请求响应的时间
    /// <summary>
    /// Set on every heartbeat send and cleared only by a timeout. While it is true, Update advances
    /// the counter above.
    /// </summary>
    private bool is_heart_beating = false; //是否正在心跳状态

    // Use this for initialization
    void Awake() {
        // Only the first instance survives scene loads. Later copies destroy themselves and return
        // before reaching Connect, so Awake starts only one connection.
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject);
            return;
        }

        // Starts the first connection silently, without a dialog.
        Connect(false);
    }

    /// <summary>
    /// Runs on a worker thread and reports back only by queuing an event, which the main thread
    /// handles in Update.
    /// </summary>
    private class ConnectThread {

        public void run() {
            try {
                int attempts = 0;
                // Retries until the link is up or Var.MAX_CONNECT_TIMES attempts have failed. If
                // the link is already connected, the loop is skipped and only the over event is
                // sent.
                while (!NetConnect.Instance().GetStatus() && attempts < Var.MAX_CONNECT_TIMES) {
                    try {
                        // Each attempt first forces any half-open connection closed, logging
                        // errors instead of aborting.
                        NetConnect.Instance().Close_Connection(true);
                    } catch (Exception e1) {
                        Debug.Log(e1.Message);
                    }
                    if (NetConnect.Instance().Connect()) {
                        break;
                    }
                    attempts++;
                    try {
                        // Linear backoff: the worker waits 100 ms after the first failure, 200 ms
                        // after the second, 300 ms after the third, and so on.
                        Thread.Sleep(100 * attempts);
                    } catch (Exception e1) {
                        Debug.Log(e1.Message);
                    }

                }
            } catch (Exception e) {
                Debug.Log(e.Message);
            } finally {
                try {
                    // This runs on success, failure or exception alike, so the main thread can
                    // clear connectThread whatever happened during the attempts.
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
        // Every queued response is handled this frame before the heartbeat and event steps below.
        while ((response = NetConnect.Instance().On_Message()) != null) {
            if (response.api == ApiCode.API_KICKOFF_RESPONSE) {
                //服务器主动踢下线
                NetConnect.Instance().Close_Connection(true);
                kickOff();
            } else if (response.api == ApiCode.API_HEART_BEAT_RESPONSE) {
                // A heartbeat response restarts the timeout count but leaves is_heart_beating set.
                time_heart_beat_response_last = 0;
            } else {
                // All other responses go to socketCallBack with a null request.
                socketCallBack(null, response);
            }
        }

        //检测是否超时
        if (is_heart_beating) {
            // Example: with a limit of 10 s, the link is dropped in the first frame in which more
            // than 10 s have passed since the last heartbeat response.
            time_heart_beat_response_last += deltaTime;
            if (time_heart_beat_response_last > Var.TIME_HEART_BEAT_NOT_RESPONSE) {
                time_heart_beat_response_last = 0;
                is_heart_beating = false;

                // The link is closed before Connect(false). If a worker is still running, Connect
                // starts nothing new and that worker's loop keeps retrying.
                NetConnect.Instance().Close_Connection(true);
                Connect(false);
            }
        }

        // Heartbeats go out only while connected and after a user id is known; otherwise the
        // countdown pauses.
        if (NetConnect.Instance().GetStatus() && ItemManager.Instance().GetUniqueId() != null) {
            time_heart_beat -= deltaTime;
            if (time_heart_beat < 0) { //发送心跳请求
                try {
                    heartBeatRequest(null);
                } catch (Exception e) {
                    Debug.Log(e.Message);
                    // A failed send is reported like a failed connect, but the countdown and the
                    // waiting flag are still reset below.
                    connectFailed();
                }
                time_heart_beat = HEART_BEAT_TIME_GAP;
                is_heart_beating = true;
            }
        }

        int eventId;
        // The drain stops at the first 0 returned by Dequeue, so 0 cannot serve as an event id.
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
                case ApiCode.API_LOGIN_REQUEST:
                    // A login queued through PushEvent is sent with no listener, so its reply
                    // reaches socketCallBack through Update.
                    _login(null);
                    break;
                case ApiCode.API_RANK_REQUEST: //获取自己的排名
                    string user_id = ItemManager.Instance().GetUniqueId();
                    // A rank is requested only for a non-empty id, and the answer comes back as
                    // API_RANK_RESPONSE.
                    if (!Utils.isNull(user_id)) {
                        Rank(user_id);
                    }
                    break;
                case ApiCode.API_RANKX_REQUEST: //获取对手的排名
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

    /// <summary>
    /// Static teardown: it shuts NetConnect down and forgets the instance but leaves the GameObject
    /// alone. OnApplicationQuit also destroys the object.
    /// </summary>
    public static void Dispose() {
        NetConnect.Dispose();
        _instance = null;
    }

    public void _login(SocketCallBack listener) {
        // Does nothing unless connected. A non-empty GameVar.GetFacebookId logs in as type 1.
        // Otherwise it logs in as type 0 with the stored UUID, and if none is stored it creates
        // and saves a new GUID so that later logins reuse it.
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

            // Joins the ring counts for indices 8 to 11 with '#'; for example, counts 3, 0, 5 and
            // 1 give "3#0#5#1".
            String ringCount = GameVar.GetRingCount(8) + "#" + GameVar.GetRingCount(9) + "#" +
                                GameVar.GetRingCount(10) + "#" + GameVar.GetRingCount(11);
            NetConnect.Instance().call(false, now(), ApiCode.API_LOGIN_REQUEST, zenradex.CCLoginRequest.CreateBuilder().SetUserId(uuid)
                                                                    .SetRingCount(ringCount)
                                                                    .SetType(type)
                                                                    .SetLoginDays(GameVar.GetMaxLoginDays())
																	.Build().ToByteArray(), listener);
        }
    }

    /// <summary>
    /// Returns null before the first Awake and after Dispose or quit.
    /// </summary>
    public static NetManager Instance() {
        return _instance;
    }

    /// <summary>
    /// Never runs two workers at once. If connectThread is set, this only shows the dialog and the
    /// running worker's result is awaited.
    /// </summary>
    public void Connect(bool isShowDialog) {
        Debug.Log(" try to connect to server: " + connectThread);
        isShowConnectingDialog = isShowDialog;

        if (isShowDialog) {
            Platform.checkNetwork = true;
        }

        // The login event id is set on every call, with or without a dialog.
        Platform.event_id = Var.EVENT_PVP_BUTTON_LOGIN;

        if (connectThread != null) {
            if (isShowDialog) {
                GameHelper.getInstance().showDialog(1);
            }
        } else {
            if (isShowDialog) {
                GameHelper.getInstance().showDialog(1);
            }
            // The worker is created and started here, and only connectOver, on the main thread,
            // clears it.
            connectThread = new Thread(connectclass.run);
            connectThread.Start();
        }
    }

    /// <summary>
    /// Shows the failure toast only when the latest Connect asked for a dialog; silent reconnects
    /// only set the event id.
    /// </summary>
    private void connectFailed() {
        Platform.event_id = Var.EVENT_PVP_LOGIN_FAILED;
        if (isShowConnectingDialog) {
            Platform.toast_id = Var.TOAST_ID_CONNECT_FAILED;
        }
    }

    private void connectOver() {
        // Clearing this lets the next Connect start a fresh worker.
        connectThread = null;
    }

    private void connectSuccess() {
        Platform.event_id = Var.EVENT_PVP_LOGIN_SUCCESS;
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
        // Dispatches on response.api, and each branch parses response.content as the matching
        // protobuf message. In most branches a Status of 0 makes the handler return with no
        // effect.
        if (response.api == ApiCode.API_PVP_RESPONSE) {
            // pvp
            zenradex.CCPVPResponse ccResponse = zenradex.CCPVPResponse.ParseFrom(response.content);
            // PVP updates are also dropped when Type is -1.
            if (ccResponse.Status.Status == 0 || ccResponse.Type == -1)
                return;
            GameVar.SetPVPResponse(ccResponse);
        }
        else if (response.api == ApiCode.API_CHAT_RESPONSE) {
            // 聊天
            zenradex.CCChatResponse ccResponse = zenradex.CCChatResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            // Chat text is shown only if the message is present and the aiming view exists;
            // otherwise it is discarded.
            if (ccResponse.HasMessage && PlayerAiming.Instance() != null) {
                PlayerAiming.Instance().ShowChatByText(ccResponse.Message, false);
            }
        }
        else if (response.api == ApiCode.API_SHOOT_RESPONSE) {
            // 发射
            zenradex.CCShootResponse ccResponse = zenradex.CCShootResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            GameVar.SetShootResponse(ccResponse);
        }
        else if (response.api == ApiCode.API_EXCHANGE_TURN_RESPONSE) {
            // 在线匹配成功，开始系统发球
            zenradex.CCExchangeTurnResponse ccResponse = zenradex.CCExchangeTurnResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            // pvpType is reset to -1 here, and the win branch checks for -1 before calling
            // CheckGameEnd.
            GameVar.pvpType = -1;
            GameVar.pvpNextRoundIndex = -1;
            GameVar.isMyTurn = ccResponse.IsTurn;
            GameVar.roundIndex = ccResponse.Round;
            GameVar.vsOnlineData = ccResponse.Data;
            GameVar.SetScoreArray(0, ccResponse.ScoreA);
            GameVar.SetScoreArray(1, ccResponse.ScoreB);
            // The round starts only if a GameController exists; otherwise the state is only
            // stored.
            if (GameController.Instance() != null) {
                GameController.Instance().StartVsOnlineRound();
            }
        }
        else if (response.api == ApiCode.API_WIN_RESPONSE) {
            // 本局游戏结束
            zenradex.CCWinResponse ccResponse = zenradex.CCWinResponse.ParseFrom(response.content);
            // Win responses have no status check, and player info, reward, result, scores and
            // coins are applied unconditionally.
            ItemManager.Instance().UpdatePlayerInfo(5, ccResponse.Player, -1);
            ItemManager.Instance().SetReward(ccResponse.CoinAdd, ccResponse.ExprAdd);
            GameVar.gameResult = ccResponse.GameResult;
            GameVar.SetScoreArray(0, ccResponse.ScoreA);
            GameVar.SetScoreArray(1, ccResponse.ScoreB);
            GameVar.SaveCoins(ccResponse.CoinAdd);
            // CheckGameEnd is skipped in the Flying or Dead state and whenever pvpType is not -1.
            if (GameController.Instance() != null && GameVar.pvpType == -1 && !GameController.Instance().IsInState(GameState.Flying) && !GameController.Instance().IsInState(GameState.Dead)) {
                GameController.Instance().CheckGameEnd();
            }
        }
        else if (response.api == ApiCode.API_LEAVE_ROOM_RESPONSE) {
            // 对方断线
            zenradex.CCLeaveRoomResponse ccResponse = zenradex.CCLeaveRoomResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;
            int leaveType = ccResponse.Type;

            // This is set before the type check, so both branches mark the opponent as gone.
            ItemManager.is_oppo_left = true;
            switch (leaveType) {
                // Types 1 and 3 end the current game with gameResult 1 and apply rewards. Any
                // other type cancels a rematch and shows the after-game toast.
                case 1:
                case 3:
                    ItemManager.Instance().UpdatePlayerInfo(4, ccResponse.Player, -1);
                    ItemManager.Instance().SetReward(ccResponse.CoinAdd, ccResponse.ExprAdd);
                    GameVar.SaveCoins(ccResponse.CoinAdd);
                    GameVar.gameResult = 1;
                    if (GameController.Instance() != null) {
                        GameController.Instance().CheckGameEnd();
                    }
                    Platform.ShowToast(Var.TOAST_ID_LEAVE_IN_GAME);
                    break;
                default:
                    if (GameController.Instance() != null) {
                        GameController.Instance().RejectRematch();
                    }
                    Platform.ShowToast(Var.TOAST_ID_LEAVE_AFTER_GAME);
                    break;
            }
        }
        else if (response.api == ApiCode.API_ACCEPT_RESPONSE) {
            //对方拒绝再来一局
            if (GameController.Instance() != null) {
                GameController.Instance().RejectRematch();
            }
            Platform.ShowToast(Var.TOAST_ID_REMATCH_REJECT);
        }
        else if (response.api == ApiCode.API_LOGIN_RESPONSE) {
            zenradex.CCLoginResponse ccResponse = zenradex.CCLoginResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;

            // Dismisses dialog 1, the same one Connect shows for dialog connects.
            GameHelper.getInstance().dismissDialog(1);

            // Passes the server's current timestamp along with the player data.
            ItemManager.Instance().UpdatePlayerInfo(1, ccResponse.Player, ccResponse.CurrTimestamp);
            ItemManager.is_using_online_player = ccResponse.IsShowOnlinePlayer;
            ItemManager.is_show_rank = ccResponse.IsShowRank;
            ItemManager.Instance().SetMapList(ccResponse.MapsList);
            if (isShowConnectingDialog) {
                //登陆服务器成功。
                Platform.ShowToast(Var.TOAST_ID_LOGIN_SUCCESS);
            }

            //显示个人排名
            if (ItemManager.is_show_rank) {
                // Queues a rank request instead of sending it. When this is reached from Update,
                // the event loop sends it later in the same frame.
                PushEvent(ApiCode.API_RANK_REQUEST);
            }
 
            int onSaleType = ccResponse.OnsaleType;
            // A new offer replaces the stored one only if its type differs, its bow index is in
            // range and not yet bought, and the current offer is spent: bought at least once,
            // expired, or its bow already owned. Example: a stored offer with time left, no
            // purchase and its bow still unbought blocks a new offer of another type.
            if (onSaleType != -1 && GameVar.GetOnSaleType() != onSaleType) {
                int onSaleBowIndex = ccResponse.OnsaleBowIndex;
                if (0 <= onSaleBowIndex && onSaleBowIndex < Var.MAX_BOWTYPE_COUNT && !GameVar.GetBowsBuyStatus(onSaleBowIndex)) {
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
        else if (response.api == ApiCode.API_MATCH_RESPONSE) {
            zenradex.CCMatchResponse ccResponse = zenradex.CCMatchResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0)
                return;

            // Per-game flags are reset before the match is stored, so results from an earlier game
            // do not carry over.
            ItemManager.is_oppo_left = false;
            GameVar.gameResult = -1;
            GameVar.SetMatchResponse(ccResponse);
            GameVar.gameMode = GameMode.VsOnline;
            if (ccResponse.IsNewGame) {
                // The entry fee is deducted locally only for new games.
                GameVar.SaveCoins(-GameVar.EntryFee);
            }

            // The loaded scene index picks the route. Scene 3 reloads through GameController, and
            // scene 2 lets LevelScene handle it if one exists. Anything else unloads unused assets
            // and opens the game scene in VsOnline mode.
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
        else if (response.api == ApiCode.API_REMATCH_RESPONSE) {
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
        else if (response.api == ApiCode.API_COLLECT_ACHIEVEMENT_RESPONSE) {
            //请求领取勋章并竞技币 对方哪去了返回 在PLAYER的mess 中包含对应的数据
            zenradex.CCUpdatePlayerResponse ccResponse = zenradex.CCUpdatePlayerResponse.ParseFrom(response.content);
            // Both a success status and player data are required.
            if (ccResponse.Status.Status == 0 || !ccResponse.HasPlayer)
                return;
            ItemManager.Instance().UpdatePlayerInfo(9, ccResponse.Player, -1);
            DialogAchievements.Instance().OnCollectSuccess();
        }
        else if (response.api == ApiCode.API_RANK_RESPONSE) {
            //积分排名
            zenradex.CCPVPRankByIdResponse ccResponse = zenradex.CCPVPRankByIdResponse.ParseFrom(response.content);
            if (ccResponse.Status.Status == 0) {
                return;
            }
            // Stores the rank under the user id named in the response, so one handler serves both
            // own and opponent queries.
            ItemManager.Instance().SetRank(ccResponse.UserId, ccResponse.Rank);
        }
        else if (response.api == ApiCode.API_CHANGE_USER_NAME_RESPONSE) {
            //修改用户昵称 verify成功或者失败
			zenradex.CCXResponse ccResponse = zenradex.CCXResponse.ParseFrom(response.content);
			if (ccResponse.Status.Status == 0) {
				Platform.ShowToast(Var.TOAST_ID_CHANGE_NAME_FAILED);
			} else {
                Platform.ShowToast(Var.TOAST_ID_CHANGE_NAME_SUCCESS);
                // The new name is read from Platform.user_name, not from the response.
                ItemManager.Instance().SetUserName(Platform.user_name);
			}
        }
        else if (response.api == ApiCode.API_COLLECT_MONEY_RESPONSE) {
			zenradex.CCUpdatePlayerResponse ccResponse = zenradex.CCUpdatePlayerResponse.ParseFrom(response.content);
			// Only a successful response that carries player data changes coins, and the player's
			// Coin value is what goes to SaveCoins.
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
                // No listener is passed, so any reply arrives through Update's polling.
                NetConnect.Instance().call(false, now(), ApiCode.API_ICON_INDEX_REQUEST, zenradex.CCUpdatePlayerRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetIndex(index)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Pvp(Vector3 aimSignPos, int round, int type, int arr_index) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                // Pvp and Match pass true as call's first argument; the other requests pass false.
                NetConnect.Instance().call(true, now(), ApiCode.API_PVP_REQUEST, zenradex.CCPVPRequest.CreateBuilder().SetUserId(user_id)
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
                NetConnect.Instance().call(false, now(), ApiCode.API_LEAVE_ROOM_REQUEST, zenradex.CCLeaveRoomRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetType(type)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void Rematch() {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                // The toast appears before the send, once connected and a user id is known.
                Platform.ShowToast(Var.TOAST_ID_REMATCH_SEND_SUCCESS);
                NetConnect.Instance().call(false, now(), ApiCode.API_REMATCH_REQUEST, zenradex.CCReMatchRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetOppoId(ItemManager.Instance().GetOppoId())
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void Accept(bool isAccept) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                // The rematch handler calls this with false to decline automatically.
                NetConnect.Instance().call(false, now(), ApiCode.API_ACCEPT_REQUEST, zenradex.CCAcceptRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetIsAccept(isAccept)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

    public void CollectAchievement(int item_id) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), ApiCode.API_COLLECT_ACHIEVEMENT_REQUEST, zenradex.CCUpdatePlayerRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetIndex(item_id)
                                                                            .Build().ToByteArray(), null);
            }
        }
    }

	public void ChangeUserName(string user_name) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), ApiCode.API_CHANGE_USER_NAME_REQUEST, zenradex.CCChangeUserNameRequest.CreateBuilder().SetUserId(user_id)
                                                                            .SetUserName(user_name)
                                                                            .Build().ToByteArray(), null);
            }
        }
	}

    public void Chat(int chat_id, string message) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(false, now(), ApiCode.API_CHAT_REQUEST, zenradex.CCChatRequest.CreateBuilder().SetUserId(user_id)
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
                NetConnect.Instance().call(false, now(), ApiCode.API_MATCH_QUIT_REQUEST, zenradex.CCMatchQuitRequest.CreateBuilder().SetUserId(user_id)
                                                                        .SetContestType(contest_type)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    public void Match(int type, int bow_index) {
        if (NetConnect.Instance().GetStatus()) {
            string user_id = ItemManager.Instance().GetUniqueId();
            if (!Utils.isNull(user_id)) {
                NetConnect.Instance().call(true, now(), ApiCode.API_MATCH_REQUEST, zenradex.CCMatchRequest.CreateBuilder().SetUserId(user_id)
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
                // The sender is the local user's id, and user_id is only the id being queried.
                NetConnect.Instance().call(false, now(), ApiCode.API_RANK_REQUEST, zenradex.CCPVPRankByIdRequest.CreateBuilder().SetUserId(my_user_id)
                                                                        .SetQueryId(user_id)
                                                                        .Build().ToByteArray(), null);
            }
        }
    }

    private long now() {
        // Local time in 100-nanosecond ticks, passed as each request's timestamp.
        return DateTime.Now.Ticks;
    }

    #endregion

    public void heartBeatRequest(SocketCallBack call_back_listener) {
        // Sends nothing when disconnected. The request is built once and its bytes are reused for
        // every later heartbeat, even if the unique id changes.
        if (NetConnect.Instance().GetStatus()) {
            if (heart_beat_request == null) {
                heart_beat_request = zenradex.CCHeartbeatRequest.CreateBuilder().SetUserId(ItemManager.Instance().GetUniqueId())
                                                                                .Build();
            }
            NetConnect.Instance().call(false, now(), ApiCode.API_HEART_BEAT_REQUEST, heart_beat_request.ToByteArray(), call_back_listener);
        }
    }

    public void kickOff() {
        // Only reports event 4000 through Platform; Update has already closed the connection
        // before calling this.
        Platform.FlurryLogEvent(4000);
    }

    /// <summary>
    /// Shared between the connect worker thread and main-thread callers, and Update is its only
    /// reader here.
    /// </summary>
    private ConCurrentQueue<int> pending_event = new ConCurrentQueue<int>();

    public void PushEvent(int eventId) {
        pending_event.Enqueue(eventId);
    }

    public void OnApplicationQuit() {
        // On quit, tears down NetConnect, destroys this object and clears the singleton.
        Dispose();
        Destroy(this.gameObject);
        _instance = null;
    }

    public bool accept(int response_apicode) {
        // Returns true for exactly the fourteen response codes that socketCallBack has branches
        // for. Heartbeat and kick-off codes are not in the list.
        if (response_apicode == ApiCode.API_LOGIN_RESPONSE || response_apicode == ApiCode.API_PVP_RESPONSE || response_apicode == ApiCode.API_SHOOT_RESPONSE ||
            response_apicode == ApiCode.API_MATCH_RESPONSE || response_apicode == ApiCode.API_REMATCH_RESPONSE || response_apicode == ApiCode.API_COLLECT_ACHIEVEMENT_RESPONSE || 
			response_apicode == ApiCode.API_RANK_RESPONSE || response_apicode == ApiCode.API_EXCHANGE_TURN_RESPONSE || response_apicode == ApiCode.API_WIN_RESPONSE ||
            response_apicode == ApiCode.API_LEAVE_ROOM_RESPONSE || response_apicode == ApiCode.API_ACCEPT_RESPONSE || response_apicode == ApiCode.API_CHAT_RESPONSE ||
            response_apicode == ApiCode.API_COLLECT_MONEY_RESPONSE || response_apicode == ApiCode.API_CHANGE_USER_NAME_RESPONSE) {
            return true;
        }
        return false;
    }
}
