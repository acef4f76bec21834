/***
 * 
 * 
 * 单线程，负责发送tcp消息
 * 
 * 
 * ***/


using System;
using System.Net.Sockets;
using System.Threading;

public class TcpThreadSending
{

    /// <summary>
    /// Reused for every request to hold the encoded api id (4 bytes) and transaction id (8 bytes).
    /// </summary>
    byte[] bytes_apix = new byte[4];
    /// <summary>
    /// Outgoing layout: api id at 0, transaction id at 4, request body from 12.
    /// </summary>
    byte[] bytes_send = new byte[65532];
    byte[] bytes_tran = new byte[8];

    // To synchronize the notification of the sending data queue
    object lockx = new object();
    
    NetConnect communication;
    bool running = true;

    /// <summary>
    /// Static count of consecutive reconnects caused by timeouts, shared by all senders. It is
    /// reset after any request finishes without leaving run.
    /// </summary>
    private static int SOCKET_RESTART_TIME;

    public TcpThreadSending(NetConnect communication)
    {
        this.communication = communication;
    }

    //for notification of the sending queue
    public void notifyMessage()
    {
        // Wakes run when it is waiting on an empty queue.
        lock (lockx)
        {
            Monitor.PulseAll(lockx);
        }
    }

    /// <summary>
    /// Clears the flag before pulsing, so a woken run sees running false and leaves the loop.
    /// </summary>
    public void quit()
    {
        running = false;
        lock (lockx)
        {
            Monitor.PulseAll(lockx);
        }
    }

	/// <summary>
	/// Handles one request at a time. When the queue is empty it waits. Otherwise it sends the
	/// request and, if it has a listener, polls for the response. The local communication fetched
	/// each pass hides the field, and tryReconnect and the give-up path use the field.
	/// </summary>
	public void run()
    {
		

        try
        {
            while (running)
            {
                //network communication object
                NetConnect communication = NetConnect.Instance();
                if (communication != null)
                {
                    TcpClient tcp_client = communication.getTcpClient();
                    // Without a client the loop stops and the thread ends.
                    if (tcp_client == null)
                    {
                        running = false;
                        continue;
                    }
					// Dequeue gives null when the queue is empty, which leads to the wait below.
					RequestMessage request = communication.request_queue.Dequeue();
					if (request == null)
                    {
                        lock (lockx)
                        {
                            // A request queued (or a quit) since the dequeue has already pulsed: no wait then.
                            if (running && communication.request_queue.Peek() == null)
                                Monitor.Wait(lockx);
                        }
                    }
                    else
                    {
						//清除回调监听
						if(request.call_back_listener != null)
						{
							// Sets the expected response api and clears any stored response, so
							// the poll below cannot pick up an older reply.
							communication.setCallFilters(request.api + ApiCode.REQUEST_RESPONSE);
							communication.setResponseMessage(null);
						}
                        Utils.getBytes(request.api, true,bytes_apix); //转为byte数据
                        Utils.getBytes(request.transaction_id, true,bytes_tran); //转为byte数据
                        Array.Copy(bytes_apix, 0, bytes_send, 0, 4);
                        Array.Copy(bytes_tran, 0, bytes_send, 4,8);
                        Array.Copy(request.request, 0, bytes_send, 12, request.request.Length);
						UnityEngine.Debug.Log("send thread to socket: " + request.api + "  " + request.transaction_id);
                        
						try
                        {
							// 12 header bytes plus the body; TcpClient.Send adds its length prefix
							// in front.
							int len = 12 + request.request.Length;
                            tcp_client.Send(bytes_send, len);
                        }
                        catch (System.Exception e)
                        {
                            UnityEngine.Debug.Log(e.Message);
                            // The thread ends here, and the dequeued request gets no callback.
                            tryReconnect();
                            return;
                        }
                        //是否需要回调
                        if (request.call_back_listener != null)
                        {
                            //for response
                            ResponseMessage response = null;
                            //循环侦听该request的响应
                            int i = 0;
                            // Polls every 100 ms, so the limit is about time_time_out tenths of a
                            // second. With 50, the 51st empty check after 51 sleeps ends the wait.
                            while ((response = communication.getResponseMessage()) == null)
                            {
                                //time out. set receive thread null, and create a new one.
                                if (i > request.time_time_out)
                                {
                                    //time out handling is processed..
                                    if (request.handle_time_out)
                                        break;
                                    //reconnecting ...
                                    SOCKET_RESTART_TIME++;
                                    // On the fifth consecutive timeout the connection is closed
                                    // and lost-connection handling runs instead of another
                                    // reconnect.
                                    if (SOCKET_RESTART_TIME > 4)
                                    {
                                        this.communication.Close_Connection(true);
                                        GameHelper.getInstance().lostConnection();                                    
                                    }
                                    else
                                    {
                                        tryReconnect();
                                    }
                                    return;
                                }
                                try
                                {
                                    Thread.Sleep(100);
                                }
                                catch (System.Exception e)
                                {
                                    UnityEngine.Debug.Log(e.Message);
                                }
                                i++;

                            }
                            if (response != null) //有返回的响应
                            {
                                request.callBack(response);

                            }
                            else //如果超时是否需要重连处理已经在前面处理了，此处回调要通知客户已超时/没有返回！
                            {
                                // A -2 response tells the listener the wait timed out, used only
                                // when handle_time_out is set.
                                request.callBack(new ResponseMessage(-2, null));
                            }
                        }
                        SOCKET_RESTART_TIME = 0;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Closes and reopens the shared connection; a failed Connect leaves it closed. Errors are only
    /// logged.
    /// </summary>
    private void tryReconnect()
    {
        try
        {
            communication.Close_Connection(true);
            if (!communication.Connect())
            {
                communication.Close_Connection(true);


            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
        }
        
    }
}
