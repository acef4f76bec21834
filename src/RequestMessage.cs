/*
 * Holds one request: its api id, transaction id, timeout, quiet flag, payload bytes and a
 * listener. callBack hands a response to the listener on the main thread through Loom, but only
 * for apis the listener accepts. resend counts retries.
 */
using UnityEngine;

public class RequestMessage{
	public int api;
	public long transaction_id;
	public static int TIME_OUT_DEFAULT = 1000;
	public int time_time_out = TIME_OUT_DEFAULT;
	public bool handle_time_out;
	public bool quiet;//不干扰的请求，发请求前不清空已有请求；
	
	public byte[] request;
	
	public void callBack(ResponseMessage msg){
		if(call_back_listener != null)
		{
			RequestMessage msgx = this;
			
			if(call_back_listener.accept(msg.api))
			{
				Loom.QueueOnMainThread( () => {
					try
					{
						// An exception thrown by the listener is caught here, and only its message
						// is logged.
						call_back_listener.socketCallBack(msgx, msg);
					}
					catch(System.Exception e)
					{
						Debug.Log(e.Message);
					}
				} );
			}
		}
	}
	
	private int resend_count; //重发次数
	public SocketCallBack call_back_listener;
	
	public bool resend()
	{
		resend_count++;
		try
		{
		
			// The count is incremented first, so the first three calls return true and the fourth
			// returns false.
			if(resend_count <= 3)
				return true;
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}
			
		return false;
		
	}
}
