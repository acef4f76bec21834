/*
 * Runs on its own thread and reads framed messages from the socket until quit is called. Each
 * frame is a 4-byte length, a 4-byte api id, and then length-4 payload bytes. The api id and
 * payload go to the callback on this thread. A remote close or read error triggers a reconnect
 * through NetConnect if the thread was still meant to run, and then the thread aborts itself.
 */
using System;
using System.Net.Sockets;

/// <summary>
/// 
/// thread used to handle the incoming responses
/// 
/// 单线程，负责接收tcp返回的消息
/// 
/// </summary>
public class TcpThreadReceiving
{
    TcpCallBack callback;
    Socket socket;

	/// <summary>
	/// Cleared by quit and checked after every Receive, so a stop takes effect at the next read
	/// boundary.
	/// </summary>
	bool is_running = true;
    
    public TcpThreadReceiving (Socket socket,TcpCallBack callback)
    {
        this.socket = socket;
        this.callback = callback;
    }

    public void quit()
    {
		is_running = false;
    }

    public void run()
    {
        while(is_running)
		{
			try
			{
		        byte[] data_len = new byte[4];
				int length_received_now = 0;
				int num_receive;
				
		        while (length_received_now < 4)
        		{
					// Receive can return fewer bytes than asked, so it loops until all 4 arrive. A
					// return of 0 means the peer closed and is turned into an exception.
					if ((num_receive = socket.Receive(data_len, length_received_now, 4-length_received_now, SocketFlags.None)) == 0)
						throw new SocketException();
					if(!is_running)
						break;
					else
						length_received_now += num_receive;
				}
				if(!is_running)
					break;
				
		        // The length covers the api id and the payload, e.g. 10 means a 4-byte id and 6
		        // data bytes. A value below 4 ends the thread without reconnecting.
		        int length = Utils.getInt(data_len, true);
				if(length < 4)
					break;
				length -= 4;

				for(int i=0; i<4; i++)
				{
					data_len[i] = 0;
				}
				
				length_received_now = 0;
				
		        while (length_received_now < 4)
        		{
					if ((num_receive = socket.Receive(data_len, length_received_now, 4-length_received_now, SocketFlags.None)) == 0)
						throw new SocketException();
					if(!is_running)
						break;
					else
						length_received_now += num_receive;
				}
				if(!is_running)
					break;

				int api_id=Utils.getInt(data_len,true);
				
				UnityEngine.Debug.Log("thread received api: " + api_id);
				
				// A message outside the accepted range is read to its end and dropped.
				bool is_api_accepted = api_id < 10000 && api_id >= 0;
				
		        // A zero-length payload reaches the callback as null data, not an empty array.
		        if (length > 0)
		        {
					byte[] data = new byte[length];
					length_received_now = 0;
					
					while (length_received_now < length)
					{
						if ((num_receive = socket.Receive(data, length_received_now, length-length_received_now, SocketFlags.None)) == 0)
							throw new SocketException();
						if(!is_running)
							break;
						else
							length_received_now += num_receive;
					}
					if(!is_running)
						break;

		            // The payload is read in full even when the id is rejected, so the next frame
		            // starts at the right byte.
		            if (is_api_accepted)
		                callback.onMessageReceived(api_id, data);
		        }
		        else
		        {
		            if (is_api_accepted)
		                callback.onMessageReceived(api_id, null);
		        }				
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
				try
				{
			        // Skipped after quit, so closing the socket on purpose does not cause a
			        // reconnect.
			        if(is_running)
					{
						NetConnect.Instance().Close_Connection(true);
						if(!NetConnect.Instance().Connect())
						{
							NetConnect.Instance().Close_Connection(false);
						}						
					}
				}
				catch(System.Exception e2)
				{
					UnityEngine.Debug.Log(e2.Message);
				}
				
				// Ends the thread after any error, whether or not a reconnect was tried.
				System.Threading.Thread.CurrentThread.Abort();
			}

		}
    }


}
