using System.Threading;
using UnityEngine;

public class NetConnect : TcpCallBack
{
	private static NetConnect _instance;

	private ConCurrentQueue<ResponseMessage> response_queue = new ConCurrentQueue<ResponseMessage>();

	private ResponseMessage call_responsemessage;

	public ConCurrentQueue<RequestMessage> request_queue = new ConCurrentQueue<RequestMessage>();

	private TcpClient client;

	public int call_filter = -1;

	private TcpThreadSending sending_x;

	private Thread sending_thread;

	private bool connect_status;

	private TcpCallBack call_back_listener;

	/// <summary>
	/// Reached only through Instance(), which creates it lazily with no locking.
	/// </summary>
	private NetConnect()
	{
	}

	/// <summary>
	/// Both call overloads only log. Nothing is queued and the listener is never invoked.
	/// </summary>
	public void call(bool handle_time_out, long transaction_id, int api, byte[] request, SocketCallBack call_back_listener)
	{
		Debug.Log("add request to queue:  " + api + "  " + transaction_id);
	}

	public void call(bool handle_time_out, bool quiet, long transaction_id, int api, byte[] request, SocketCallBack call_back_listener, int time_out)
	{
		Debug.Log("add request to queue:  " + api);
	}

	/// <summary>
	/// Always reports the network as available.
	/// </summary>
	public bool checkNetwork()
	{
		return true;
	}

	public void Close_Connection(bool quiet)
	{
	}

	/// <summary>
	/// Always reports failure, and connect_status is never set, so GetStatus stays false.
	/// </summary>
	public bool Connect()
	{
		return false;
	}

	public static void Dispose()
	{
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

	/// <summary>
	/// Nothing in this class fills response_queue.
	/// </summary>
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
	}

	public void send(RequestMessage request)
	{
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
