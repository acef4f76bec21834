/*
 * Singleton link between the game and the TCP client. call wraps a request in a RequestMessage and
 * queues it, and send wakes a background TcpThreadSending thread, started by Connect, to drain
 * request_queue. Incoming messages arrive through the TcpCallBack methods. A message whose api
 * matches call_filter goes into a single response slot; all others go into response_queue, which
 * is polled with On_Message. Close_Connection stops the thread and, unless quiet, reports the drop
 * to NetManager.
 */
using System.Threading;
using UnityEngine;

public class NetConnect : TcpCallBack
{
	private static NetConnect _instance;

	private ConCurrentQueue<ResponseMessage> response_queue = new ConCurrentQueue<ResponseMessage>();

	private ResponseMessage call_responsemessage;

	public ConCurrentQueue<RequestMessage> request_queue = new ConCurrentQueue<RequestMessage>();

	private TcpClient client;

	/// <summary>
	/// One-shot filter: the next message with this api fills call_responsemessage instead of the
	/// queue, and the filter then resets to -1.
	/// </summary>
	public int call_filter = -1;

	private TcpThreadSending sending_x;

	private Thread sending_thread;

	private bool connect_status;

	private TcpCallBack call_back_listener;

	private NetConnect()
	{
	}

	public void call(bool handle_time_out, long transaction_id, int api, byte[] request, SocketCallBack call_back_listener)
	{
		// Short form: not quiet, with the default timeout.
		call(handle_time_out, false, transaction_id, api, request, call_back_listener, RequestMessage.TIME_OUT_DEFAULT);
	}

	public void call(bool handle_time_out, bool quiet, long transaction_id, int api, byte[] request, SocketCallBack call_back_listener, int time_out)
	{
		Debug.Log("add request to queue:  " + api + "  " + transaction_id);
		RequestMessage msg = new RequestMessage();
		msg.api = api;
		msg.transaction_id = transaction_id;
		msg.request = request;
		msg.handle_time_out = handle_time_out;
		msg.quiet = quiet;
		msg.call_back_listener = call_back_listener;
		msg.time_time_out = time_out;
		send(msg);
	}

	public bool checkNetwork()
	{
		return true;
	}

	public void Close_Connection(bool quiet)
	{
		connect_status = false;
		if (sending_x != null)
			sending_x.quit();
		sending_x = null;
		sending_thread = null;
		if (client != null)
			client.Close();
		// onConnectionLost passes false here, so NetManager is told of the drop; Dispose passes
		// true, so it is not.
		if (!quiet && NetManager.Instance() != null)
			NetManager.Instance().Connect(false);
	}

	public bool Connect()
	{
		client = TcpClient.getInstance();
		client.SetCallBack(this);
		connect_status = client.Connect();
		if (connect_status)
		{
			sending_x = new TcpThreadSending(this);
			sending_thread = new Thread(sending_x.run);
			// Marked as background so the sender thread does not keep the process alive on exit.
			sending_thread.IsBackground = true;
			sending_thread.Start();
			// A successful connect at once pushes a login request event to NetManager.
			if (NetManager.Instance() != null)
				NetManager.Instance().PushEvent(ApiCode.API_LOGIN_REQUEST);
		}
		return connect_status;
	}

	public static void Dispose()
	{
		if (_instance != null)
		{
			// The shared client is disposed first, then the connection closes quietly, so
			// NetManager is not notified.
			TcpClient.getInstance().Dispose();
			_instance.Close_Connection(true);
		}
	}

	public void DisposeX()
	{
	}

	public ResponseMessage getResponseMessage()
	{
		return call_responsemessage;
	}

	public bool GetStatus()
	{
		return connect_status;
	}

	public TcpClient getTcpClient()
	{
		return client;
	}

	public static NetConnect Instance()
	{
		if (_instance == null)
		{
			_instance = new NetConnect();
		}
		return _instance;
	}

	public ResponseMessage On_Message()
	{
		return response_queue.Dequeue();
	}

	public void onConnectionLost()
	{
		Close_Connection(false);
	}

	public void onMessageReceived(int api, byte[] msg)
	{
		if (api == call_filter)
		{
			call_filter = -1;
			setResponseMessage(new ResponseMessage(api, msg));
		}
		else
		{
			response_queue.Enqueue(new ResponseMessage(api, msg));
		}
	}

	public void send(RequestMessage request)
	{
		request_queue.Enqueue(request);
		// Before Connect there is no sender, so requests wait in the queue without a notification.
		if (sending_x != null)
			sending_x.notifyMessage();
	}

	public void setCallBackListener(TcpCallBack call_back_listener)
	{
		this.call_back_listener = call_back_listener;
	}

	public void setCallFilters(int call_filter)
	{
		this.call_filter = call_filter;
	}

	public void setResponseMessage(ResponseMessage msg)
	{
		call_responsemessage = msg;
	}
}
