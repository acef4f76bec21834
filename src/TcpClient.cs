/*
 * Provides one shared synchronous TCP connection. Connect tears down any previous socket and
 * receiving thread, then opens a new socket, either to a parsed address or to a random entry from
 * a DNS lookup. It then starts a TcpThreadReceiving on its own thread with the callback from
 * SetCallBack, which must be set first. Send writes a length prefix and the payload in one call.
 * Close and Dispose both release the socket; Dispose also aborts the receiving thread.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Threading;
using System;

/// <summary>
/// 
/// 
/// 单线程 synchronous Socket
/// </summary>
public class TcpClient
{
    static TcpClient _instance;
    public static string address = "203.0.113.117";
    static string addressDns = "game-server.example";
    static int port = 5678;

    TcpThreadReceiving receiver;
    /// <summary>
    /// While true, Connect resolves addressDns; address is used only when this is false.
    /// </summary>
    bool isUseDns = true;  //使用dns 还是地址，2012/07/01

    Socket mSocket;
    public Thread receivingThread;
    //a thread to handle receiving messages from server
    TcpCallBack callback;
    /// <summary>
    /// Staging buffer where Send places the length prefix before the payload.
    /// </summary>
    byte[] bytes_temp = new byte[65536];

    /// <summary>
    /// A private constructor, so instances come only from getInstance.
    /// </summary>
    TcpClient()
    {

    }


    /// <summary>
    /// Asks the receiver to stop and closes the socket, which makes its blocked Receive throw. Each
    /// step is caught on its own so the fields are still cleared.
    /// </summary>
    public void Close()
    {
        try
        {
            if (receiver != null)
                receiver.quit();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        try
        {
            if (mSocket!=null)
                mSocket.Close();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        receiver = null;
        receivingThread = null;
        mSocket = null;
    }
        

    public bool Connect()
    {
        try
        {

			Debug.Log("tcpclient connect!");
            // The exception is caught below, so a missing callback makes Connect return false.
            if (callback == null)
            {
                throw new Exception("Please set TcpCallBack before making connection!");
            }
            // Stops the old receiver before it can read from a socket that is about to be closed.
            try
            {
                if (receiver != null)
                    receiver.quit();
                if (receivingThread != null)
                    receivingThread.Abort();

            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
            try
            {
                if (mSocket != null)
                    mSocket.Close();
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
            mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			if (!isUseDns)
            {
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(address), port);
                mSocket.Connect(remoteEP);
            }
            else
            {

                // Picks one resolved address at random. An empty list throws here, and Connect
                // returns false.
                IPAddress[] addresses = Dns.GetHostEntry(addressDns).AddressList;
                System.Random random = new System.Random();
                IPEndPoint remoteEP = new IPEndPoint(addresses[random.Next(0, addresses.Length)], port); 
                mSocket.Connect(remoteEP);
            }

            // The receiver shares this socket and callback; incoming messages are handled on
            // receivingThread.
            receiver = new TcpThreadReceiving(mSocket, callback);
			receivingThread = new Thread(receiver.run);
            receivingThread.Start();
            return true;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return false;
    }

    /// <summary>
    /// Unlike Close, also aborts the receiving thread instead of only asking it to quit.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (receiver != null)
                receiver.quit();
            if (receivingThread != null)
                receivingThread.Abort();
            
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        try
        {
            if (mSocket != null)
                mSocket.Close();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        receiver = null;
        receivingThread = null;
        mSocket = null;
        
    }

    public static TcpClient getInstance()
    {
        if (_instance == null)
        {
            _instance = new TcpClient();
        }
        return _instance;
    }

    /// <summary>
    /// Frame: prefix holding len, then the payload. len+4 bytes are sent, so the prefix is taken as
    /// four bytes, e.g. len 20 sends 24. A connected socket is required.
    /// </summary>
    public void Send(byte[] bytes_data, int len)
    {
        byte[] len_bytes = Utils.getBytes(len,true);
        System.Array.Copy(len_bytes, 0, bytes_temp, 0, len_bytes.Length); 
        System.Array.Copy(bytes_data, 0, bytes_temp, len_bytes.Length, bytes_data.Length); 
        mSocket.Send(bytes_temp, len+4, SocketFlags.None);
    }

    public void SetCallBack(TcpCallBack callback)
    {
        this.callback = callback;
    }

}
