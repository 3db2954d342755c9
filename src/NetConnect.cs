/*
 * Manages one TCP client connection. OpenConnect picks an address family from the DNS results,
 * creates a socket and starts an asynchronous connect. ConnectSuccess later marks the connection
 * active and calls openFunction. Sending is a blocking write that is skipped while the connection
 * is inactive. Nothing reads on its own: the owner must call receive() repeatedly, which appends
 * pending bytes to cacheData. DistributeConnect then cuts length-prefixed frames out of that cache
 * and hands each body to the PortHandler through NetConnectThreadManager. The connect callback can
 * run on a different thread from the callers, and all of these paths share _isActive and _socket.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;
using System.Collections.Generic;

//每个连接对象
public class NetConnect : IDisposable
{
    /// <summary>
    /// SendMessage only checks the size when this is above zero, so at 0 a message of any length is
    /// sent.
    /// </summary>
    private const int MESSAGE_MAX_NUM = 0;
    private const int CONNECT_OVERTIME = 0;
    private string _localAddress;
    private int _localPort;
    /// <summary>
    /// Set only once the socket reports Connected, and cleared by Dispose; both send methods and
    /// receive() do nothing while it is false.
    /// </summary>
    private bool _isActive;
    private Socket _socket;
    /// <summary>
    /// Receives the frames decoded by DistributeConnect; while it is null, complete frames are
    /// parsed and then dropped.
    /// </summary>
    private PortHandler _portHandler;
    //缓存数据
    public List<byte> cacheData;
    //头长度
    private int _headLen;
    //连接成功回调
    public Callback<NetConnect> openFunction;

    public long PingTime;

    public NetConnect()
    {
        // Only the cache is created here; _socket stays null until OpenConnect runs.
        cacheData = new List<byte>();
    }

    public string localAddress
    {
        get
        {
            return _localAddress;
        }
    }

    public int localPort
    {
        get
        {
            return _localPort;
        }
    }

    public bool isActieve
    {
        get
        {
            return _isActive;
        }
    }

    public PortHandler portHandler
    {
        get
        {
            return _portHandler;
        }
        set
        {
            _portHandler = value;
        }
    }

    private void initConnect(string ipAddress, int port)
    {
        // Kept so IsSameNetConnect can compare later targets with this connection's target.
        _localAddress = ipAddress;
        _localPort = port;
    }

    public bool IsSameNetConnect(string ipAddress, int port)
    {
        // Plain string comparison of the address as given, so a host name and the IP it resolves
        // to count as different connections.
        return this.localAddress.Equals(ipAddress) && this.localPort == port;
    }

    //连接服务器
    public void OpenConnect(string address, int port)
    {
        initConnect(address, port);
        // Default used when DNS returns neither IPv4 nor IPv6 addresses.
        AddressFamily addFam = AddressFamily.InterNetwork;
        IPAddress[] hostAddress = System.Net.Dns.GetHostAddresses(address);
        // The loop keeps the family of the last IPv4 or IPv6 entry: results ordered [IPv4, IPv6]
        // give an IPv6 socket, and [IPv6, IPv4] give an IPv4 socket.
        foreach (IPAddress ipaddr in hostAddress)
        {
            if (AddressFamily.InterNetwork.Equals(ipaddr.AddressFamily))
            {
                addFam = AddressFamily.InterNetwork;
            }
            else if (AddressFamily.InterNetworkV6.Equals(ipaddr.AddressFamily))
            {
                addFam = AddressFamily.InterNetworkV6;
            }
        }
        _socket = new Socket(addFam, SocketType.Stream, ProtocolType.Tcp);
        //开始连接
        Debug.Log("OpenConnect");
        try
        {
            // The connect runs asynchronously, and ConnectSuccess is called on completion whether
            // it succeeded or not; the host name is passed again rather than the addresses
            // resolved above.
            _socket.BeginConnect(address, port, new AsyncCallback(ConnectSuccess), _socket);
        }
        catch
        {
            // A failure to start the connect is shown through BaseFPort's error popup instead of
            // reaching the caller.
            BaseFPort.showErrorPopup(2000);
        }
        // Right after BeginConnect the socket is normally still connecting, so the flag is usually
        // set in ConnectSuccess instead.
        if (_socket.Connected)
        {
            _isActive = true;
        }
    }

    void ConnectSuccess(IAsyncResult a)
    {
        Debug.Log("ConnectSuccess");
        if (_socket.Connected)
        {
            _isActive = true;
        }
        else
        {
            Debug.Log("socket 未开启");
        }
        //回调
        if (_isActive && openFunction != null)
        {
            openFunction.Invoke(this);
        }
        else
        {
            // Set both when the socket did not connect and when it connected but no openFunction
            // was assigned.
            BaseFPort.isNoConnected = true;
            UnityEngine.Debug.Log("openfunction 为空");
        }
    }

    //发送消息
    public void SendMeeage(byte[] data)
    {
        // Sends made before the connect completes or after Dispose are logged and dropped.
        if (!_isActive)
        {
            UnityEngine.Debug.Log("发送失败, connect is not active");
            return;
        }
        try
        {
            // Locking the socket keeps two concurrent calls of this method from interleaving their
            // bytes.
            lock (_socket)
            {
                int i = _socket.Send(data, 0, data.Length, 0);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("socket exception " + e.Message);
            // Any send error here restarts the login flow, while SendMessage only logs its errors.
            LoginInterceptPanel.instance.restartLogin();
        }
    }
    void SendCallback(IAsyncResult ar)
    {
        UnityEngine.Debug.Log("SendCallback");
    }

    //发送数据
    public void SendMessage(string data)
    {
        // Encoding.Default depends on the platform, so non-ASCII text may produce different bytes
        // on different devices.
        byte[] byteBuffer = System.Text.Encoding.Default.GetBytes(data);
        SendMessage(byteBuffer, byteBuffer.Length);
    }

    //发送数据
    public void SendMessage(byte[] data, int len)
    {
        if (!_isActive)
        {
            UnityEngine.Debug.Log("发送失败, connect is not active");
            return;
        }
        // With a limit of 1024, a 2000-byte message would only be logged and not sent; at the
        // current 0 the check is skipped.
        if (MESSAGE_MAX_NUM > 0 && len > MESSAGE_MAX_NUM)
        {
            UnityEngine.Debug.Log("发送失败, 消息太长");
        }
        else
        {
            try
            {
                // Only the first len bytes of data are written.
                _socket.Send(data, 0, len, SocketFlags.None);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// 网络监听
    /// </summary>
    public void receive()
    {
        // Polls without blocking: it reads only when the socket already holds bytes.
        if (_isActive && _socket.Connected && _socket.Available > 0)
        {
            // The buffer is sized to exactly what is pending now; bytes that arrive later wait for
            // the next call.
            int size = _socket.Available;
            byte[] dataBytes = new byte[size];
            _socket.Receive(dataBytes);
            DistributeConnect(dataBytes);
        }
    }
    /// <summary>
    /// 处理协议
    /// </summary>
    public void DistributeConnect(byte[] data)
    {
        // Appending first joins this chunk to any partial frame left over from earlier calls.
        for (int i = 0; i < data.Length; i++)
        {
            this.cacheData.Add(data[i]);
        }

        // ReadLength parses the header at the start of a snapshot of the whole cache; the cache
        // itself is not consumed here.
        ByteBuffer cache = new ByteBuffer(cacheData.ToArray());
        int length = ReadLength(cache);

        // A header that has not fully arrived yields -1, so the bytes stay cached until more data
        // comes.
        if (length <= 0)
        {
            return;
        }
        // The declared frame is longer than the cached bytes, so the method waits for the rest.
        if (cacheData.Count < length)
        {
            UnityEngine.Debug.Log(cacheData.Count + "数据没读完" + length);
            return;
        }

        // The body skips the header whose size ReadLength stored in _headLen. For example, a
        // 2-byte header declaring 10 gives length 12 and a 10-byte body taken from cache positions
        // 2 to 11.
        byte[] datas = new byte[length - _headLen];
        for (int i = 0; i < datas.Length; i++)
        {
            datas[i] = cacheData[i + _headLen];
        }

        // Bytes after this frame, which start the next frame.
        int leftLength = cacheData.Count - length;

        ByteBuffer buffer = new ByteBuffer(datas);
        // The body goes to the handler before the cache is cleared.
        receive(buffer);

        if (leftLength <= 0)
        {
            cacheData.Clear();
            return;
        }
        byte[] leftData = new byte[leftLength];
        // The leftover is copied out, the cache is cleared, and the leftover is fed back in so it
        // is parsed as the next frame; this adds one recursion level per complete frame.
        cacheData.CopyTo(length, leftData, 0, leftLength);
        cacheData.Clear();
        DistributeConnect(leftData);
    }
    /// <summary>
    /// 读取长度
    /// </summary>
    public int ReadLength(ByteBuffer buffer)
    {
        // The header is at most four bytes.
        byte[] store = new byte[4];
        int index = 0;
        // An empty buffer has no header to read yet.
        if (buffer.Position == buffer.Capacity)
        {
            return -1;
        }
        store[index++] = buffer.ReadByte();
        // The first byte tells ByteKit how many header bytes there are in total, counting itself.
        int needSize = ByteKit.getReadLength(store[0]);
        // If the buffer ends before the header does, -1 tells DistributeConnect to wait.
        while (index < needSize)
        {
            if (buffer.Position == buffer.Capacity)
            { return -1; }
            store[index++] = buffer.ReadByte();
        }
        int length = ByteKit.readLength(store, 0);

        // DistributeConnect depends on this side effect, the header size of the frame just
        // measured.
        _headLen = index;

        // Total frame size, header plus body.
        return length + index;
    }
    /// <summary>
    /// 监听
    /// </summary>
    public void receive(ByteBuffer byteData)
    {
        // Without a handler the frame is discarded.
        if (_portHandler == null)
        {
            return;
        }

        // The frame is passed on together with this connection and the handler.
        NetConnectThreadManager.Instance.StartThread(this, _portHandler, byteData);
    }

    //销毁连接
    public virtual void Dispose()
    {
        lock (this)
        {
            _socket.Close();
            _socket = null;
            // When the connection was never active the flag is already false, so it is left as it
            // is.
            if (!isActieve)
            {
                return;
            }
            _isActive = false;
        }
    }
}
