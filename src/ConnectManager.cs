/*
 * Holds the client's socket connections and routes outgoing requests through them.
 * ConnectManager.sendMessage stores the request and asks ConnectFactory for a connection to the
 * address and port. The ConnectNet callback then hands the request to DataAccess once that
 * connection is active. ConnectFactory is a MonoBehaviour added by init. It keeps the connection
 * list, polls each connection from FixedUpdate and sends an echo with port id 212 from a timer.
 * The startConnect and connectError flags are shared by sendMessage, ConnectNet and the
 * CheckConnect coroutine, and they decide whether a connect-failure popup appears. init must run
 * before sendMessage, because factory is created there.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;


public class ConnectFactory : MonoBehaviour
{
    private Timer pingTimer;
    private Timer collateTimer;
    protected List<NetConnect> connectArray = new List<NetConnect>();
    /// <summary>
    /// Ping interval in milliseconds, handed to TimerManager in startTime.
    /// </summary>
    private long pingDelay = 10000;
    public bool startConnect = true;
    public bool connectError = false;

    public NetConnect CheckInstance(string localAddress , int localPort)
    {
        // Iterates a copy, newest entry first, because inactive connections are removed from the
        // live list during the search. The first active match for the address and port is
        // returned, and inactive entries are pruned as a side effect.
        NetConnect[] tmpConnects = connectArray.ToArray();
        for (int i = tmpConnects.Length - 1; i >= 0; i--)
        {
            NetConnect netConnect = tmpConnects[i];
            if (!netConnect.isActieve)
            {
                connectArray.Remove(netConnect);
                continue;
            }
            if (netConnect.IsSameNetConnect(localAddress, localPort))
            {
                return netConnect;
            }
        }
        return null;
    }

    public NetConnect GetNetConnect(string localAddress, int localPort, Callback<NetConnect> function)
    {
        NetConnect connect = CheckInstance(localAddress, localPort);
        if (connect != null)
        {
            // When a connection already exists, the callback runs at once, inside this call.
            if (function != null)
                function(connect);
            return connect;
        }
        connect = OpenNetConnect(localAddress, localPort);
        // A newly opened connection does not call the callback here; the callback is kept in
        // openFunction on the connection instead.
        connect.openFunction = function; ;
        connectArray.Add(connect);
        return connect;
    }

    /// <summary>
    /// 删除连接
    /// </summary>
    public void removeNetConnect(NetConnect connect)
    {
        connectArray.Remove(connect);
    }

    public virtual NetConnect OpenNetConnect(string localAddress, int localPort)
    {
        NetConnect returnValue = new NetConnect();
        returnValue.OpenConnect(localAddress, localPort);
        // Incoming data on every connection opened here is parsed by the DataAccess singleton's
        // receive override.
        returnValue.portHandler = DataAccess.getInstance();
        return returnValue;
    }

    //异步Connection
    IEnumerator OpentNetConnect2(NetConnect c, string localAddress, int localPort)
    {
        c.OpenConnect(localAddress, localPort);
        yield return null;
    }
    /// <summary>
    /// 开始启用所有SOCKET
    /// </summary>
    public void run()
    {
        StartCoroutine(receive());
    }


    IEnumerator receive()
    {
        // Polls connections from last to first, one per frame. FixedUpdate starts a new pass every
        // physics step, so several passes can run at the same time.
        NetConnect[] tmpConnects = connectArray.ToArray();
        for (int i = tmpConnects.Length - 1; i >= 0; i--)
        {
            NetConnect curConnect = tmpConnects[i];
            curConnect.receive();
            yield return null;
        }
    }

    /// <summary>
    /// 开始时间管理器
    /// </summary>
    public void startTime()
    {
        pingTimer = TimerManager.manager().getTimer(pingDelay);
        pingTimer.addOnTimer(ping);
        pingTimer.start();

    }

    void FixedUpdate()
    {
        run();
    }

    public void ReConnectAllSocket()
    {
        // The isReconnecting flag blocks re-entry until returnUserReLogin clears it after a
        // successful login.
        if (BlyCallBack.isReconnecting)
            return;
        BlyCallBack.isReconnecting = true;

        // Heartbeat is switched off before the sockets close and is switched back on only in
        // returnUserReLogin.
        HeartbeatFPort.disable();

        ConnectManager._manager.CloseAllConnections();

        SanguoUserLogin uLogin = new SanguoUserLogin();
        // Logs in again with the account id and SDK token stored on SanguoPlayer and the current
        // channel id.
        uLogin.userYanzheng(SanguoPlayer.instance.accountID , SanguoPlayer.instance.sdkToken , ChannelSdkManager.getChannelID(), returnUserReLogin, null, true);
    }


    void returnUserReLogin(NetMessageModel message)
    {
        Debug.Log("login success");
        SanguoPlayer.instance.setState(message);
        HeartbeatFPort.enable();

        BlyCallBack.isReconnecting = false;
        
    }

    protected virtual void ping()
    {

        long timer = TimeKit.getMillisTime();
        NetConnect netConnect;
        NetConnect[] tmpConnects = connectArray.ToArray();
        for (int i = tmpConnects.Length - 1; i >= 0; i--)
        {
            netConnect = tmpConnects[i];
            if (netConnect.isActieve)
            {
                // PingTime is set here only while it is still 0.
                if (netConnect.PingTime == 0)
                {
                    netConnect.PingTime = timer;
                }

                NetMessageModel message = new NetMessageModel();
                // Replies with port id 212 are routed by DataAccess.receive to
                // HeartbeatFPort.heartbeatRead, so pingHandle does nothing. A non-null callback is
                // still needed, because DataAccess.receive drops replies whose pending entry has
                // no callback.
                message.portId = 212;
                message.AddValue(new NetString("echo"));
                DataAccess.getInstance().access(netConnect, message, pingHandle, null, (long)(10000));
            }
        }
    }

    protected virtual void pingHandle(NetConnect connect, object erlMessage) { }

    /// <summary>
    /// 关闭某个连接
    /// </summary>
    public void CloseNetConnect(string localAddress, int localPort)
    {
        NetConnect netConnect;
        NetConnect[] tmpConnects = connectArray.ToArray();
        // Unlike CheckInstance, this does not stop at the first match: every active connection to
        // the address and port is disposed and removed.
        for (int i = tmpConnects.Length - 1; i >= 0; i--)
        {
            netConnect = tmpConnects[i];
            if (!netConnect.isActieve)
            {
                connectArray.Remove(netConnect);
                continue;
            }
            if (netConnect.IsSameNetConnect(localAddress, localPort))
            {
                netConnect.Dispose(); connectArray.Remove(netConnect);
            }
        }
    }
    /// <summary>
    /// 关闭所有连接
    /// </summary>
    public void closeAllNetConnects()
    {
        NetConnect netConnect;
        NetConnect[] tmpConnects = connectArray.ToArray();
        for (int i = tmpConnects.Length - 1; i >= 0; i--)
        {
            netConnect = tmpConnects[i];
            // Inactive connections are not disposed; they are only dropped by the Clear below.
            if (!netConnect.isActieve) continue;
            netConnect.Dispose();
        }
        connectArray.Clear();
        Debug.Log("all connections are closed");
    }

    //=============================================
    public void StartCheckConnect()
    {
        StartCoroutine("CheckConnect");
    }

    IEnumerator CheckConnect()
    {
        // Waits one frame at a time until ConnectNet sets startConnect to false. A popup for code
        // 2000 follows only if that call also set connectError.
        while (startConnect)
        {
            yield return null;
        }
        if (connectError)
        {
            BaseFPort.showErrorPopup(2000);  //连接服务器失败
        }
    }
}



public class ConnectManager
{
    public static ConnectFactory factory;
    private ReceiveFun _handle;
    private NetMessageModel _message;
    private List<object> _argus;
    public static ConnectManager _manager = null;
    public ConnectManager()
    {

    }

    public static ConnectManager manager()
    {
        if (_manager == null)
        {
            _manager = new ConnectManager();
        }
        return _manager;
    }

    public void init(GameObject go)
    {
        // startTime runs on every init call, including when the component already exists.
        if (factory == null)
        {
            factory = go.AddComponent<ConnectFactory>();
            factory.startTime();
        }
        else
        {
            factory.startTime();
        }
    }

    /// <summary>
    /// 获取连接状态
    /// </summary>
    /// <returns>0 网络连接正常 , 1 网络未连接 , 2 网络连接失效</returns>
    public int GetConnectStatus(string address, int port)
    {
        NetConnect connect = factory.CheckInstance(address, port);
        if (connect == null)
            return 1;
        if (!connect.isActieve)
            return 2;
        return 0;
    }

    public void CloseNectConnection(string address, int port)
    {
        factory.CloseNetConnect(address, port);
    }

    /// <summary>
    /// 断开所有连接
    /// </summary>
    public void CloseAllConnections()
    {
        if (factory != null)
        {
            factory.closeAllNetConnects();
        }
    }

    /// <summary>
    /// 发送消息到相应的服务器
    /// </summary>
    public void sendMessage(string address, int port, NetMessageModel message, ReceiveFun handle, List<object> argus)
    {
        // The request is kept in fields because ConnectNet receives only the connection.
        // ConnectNet sends whatever the latest sendMessage stored.
        _handle = handle;
        _message = message;
        _argus = argus;
        // The flags are reset before StartCheckConnect so the new wait loop does not end on the
        // result of an earlier request.
        factory.connectError = false;
        factory.startConnect = true;
        factory.StartCheckConnect();
        factory.GetNetConnect(address, port, ConnectNet);
        
    }

    /// <summary>
    /// 判断连接是否正常
    /// </summary>
    private void ConnectNet(NetConnect connect)
    {
        if (connect == null)
        {
            UnityEngine.Debug.Log("连接不存在");
            return;
        }
        // An active connection ends the wait and queues the request in DataAccess with a 10000 ms
        // reply deadline. An inactive one shows code 2000 and marks the wait as failed.
        if (connect.isActieve)
        {
            factory.connectError = false;
            factory.startConnect = false;
            if(_handle!=null)
                DataAccess.getInstance().access(connect, _message, _handle, _argus, (long)(10000)); 
            else
                DataAccess.getInstance().access(connect, _message, null, _argus, (long)(10000)); 
        }
        else
        {
            BaseFPort.showErrorPopup(2000);  //连接服务器失败
            factory.connectError = true;
            factory.startConnect = false;
            
        }
    }
}
