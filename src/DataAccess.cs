/*
 * Matches server replies to the requests that caused them. access records a pending entry keyed by
 * the request's port id with an absolute deadline, then encodes the message with a sequence number
 * and sends it. receive reads the reply header, takes the oldest pending entry with the same port
 * id and calls its callback. Messages with port id 4444 skip the pending list and go to the
 * player's broadcast handler. A timer created on the first access discards entries whose deadline
 * has passed.
 */
using UnityEngine;
using System.Net;
using System.Collections.Generic;
using System;


public class DataAccess : PortHandler
{
    /// <summary>
    /// 超时10秒
    /// </summary>
    public const int TIMEOUT = 10000;
    /// <summary>
    /// 循环延时20秒
    /// </summary>
    public const int DELAY = 20000;
    static DataAccess _dataAccess;
    public RadioReceviveFun defaultHandle;
    public Timer timeout = null;
    private int socketCount = 0;
    private List<int> portCounts;
    /// <summary>
    /// 消息队列
    /// </summary>
    private List<EntryModel> _list = new List<EntryModel>();

    public DataAccess()
    {
        portCounts = new List<int>();
    }

    public static DataAccess getInstance()
    {
        if (_dataAccess == null)
        {
            _dataAccess = new DataAccess();
        }
        return _dataAccess;
    }

    public void access(NetConnect connect, NetMessageModel message, ReceiveFun receiveFun, List<object> argus, long timeOut)
    {
        // The deadline is absolute: a 10000 ms timeout issued at clock 5000 expires at 15000.
        _list.Add(new EntryModel(connect, message.portId.ToString(), receiveFun, argus, timeOut + TimeKit.getMillisTime()));
        // The first request uses -1, the next -2, and so on. Once the counter has reached
        // int.MinValue, the next request uses 0 instead of overflowing.
        if (socketCount <= int.MinValue)
        {
            socketCount = 0;
        }
        else
            socketCount--;
        portCounts.Add(socketCount);
        connect.SendMeeage(message.GetMessageByte(socketCount));
        // Only the first call creates the sweep timer, with the 20000 ms DELAY period.
        if (timeout == null)
        {
            Debug.Log("TimeOUt");
            timeout = TimerManager.manager().getTimer(DELAY);
            timeout.addOnTimer(onTimer);
            timeout.start();
        }
    }


    public override void receive(NetConnect connect, ByteBuffer data)
    {
        // Header fields are converted from network byte order. They are a 16-bit port id and, for
        // ordinary replies, a 32-bit count and a 16-bit result, leaving the rest of the buffer as
        // the message.
        int port = IPAddress.NetworkToHostOrder((short)data.ReadInt16());
        if (port != 4444)
        {
            int count = IPAddress.NetworkToHostOrder(data.ReadInt32());
            // The pending entry is removed even when its callback is null, so such a reply is
            // dropped and its entry is gone.
            EntryModel model = removeReciveFun(port);
            int result = IPAddress.NetworkToHostOrder((short)data.ReadInt16());
            NetMessageModel message = new NetMessageModel();
            message.buffer = data;
            if (model == null || model.receiveFun == null)
            {
                return;
            }
            // Heartbeat replies still need a matching pending entry with a callback before they
            // reach heartbeatRead.
            if (port == 212)
            {
                HeartbeatFPort.heartbeatRead(connect, message);
            }              
            else
            {
                model.receiveFun(connect, message);
            }
        }
        else
        {
            NetMessageModel message = new NetMessageModel();
            message.buffer = data;
            SanguoPlayer.instance.boardcastHandler(message);
            

        }

    }

    bool IsHasThisCount(int count)
    {
        foreach (int c in portCounts)
        {
            if (c == count)
            {
                portCounts.Remove(c);
                return true;
            }
        }
        return false;
    }

    public void removeAllReciveFuns()
    {
        _list.Clear();

    }

    private EntryModel removeReciveFun(int port)
    {
            foreach (EntryModel item in _list)
            {
                // With duplicate port ids, the earliest queued entry wins. Returning straight
                // after Remove means the enumerator is never advanced over the changed list.
                if (item.number.Equals(port.ToString()))
                {
                    _list.Remove(item);
                    return item;
                }
            }
        return null;
    }

    /// <summary>
    /// 交易超时
    /// </summary>
    public void onTimer()
    {
        EntryModel model = null;
        lock (_list)
        {
            EntryModel[] tmpModels = this._list.ToArray();
            for (int i = 0; i < tmpModels.Length; i++)
            {
                model = tmpModels[i];
                // Expired entries are removed without their callbacks being called; only entries
                // that have a callback log a timeout.
                if (model.timeOut <= TimeKit.getMillisTime())
                {
                    _list.Remove(model);
                    if (model.receiveFun == null)
                    {
                        continue;
                    }
                    UnityEngine.Debug.Log("access timeout!!!!!!");
                }
            }
        }
    }


}


public class AudioModel : GameBaseModel
{
    /// <summary>
    /// 资源地址
    /// </summary>
    public string assetPath = string.Empty;
    /// <summary>
    /// 是否循环
    /// </summary>
    public bool isLoop;
    /// <summary>
    /// 播放时间
    /// </summary>
    public float time;
}

/// <summary>
/// One pending request: number holds the port id as a string, and timeOut holds the absolute
/// deadline in milliseconds from TimeKit.getMillisTime.
/// </summary>
public class EntryModel
{
    //连接
    public NetConnect connect;
    public string number;
    public ReceiveFun receiveFun;
    //回调参数
    public List<object> argus;
    /// <summary>
    /// 超时间隔 时间记录
    /// </summary>
    public long timeOut;

    /// <summary>
    /// 实体
    /// </summary>
    /// <param name="connect">连接对象</param>
    /// <param name="number">实体编码</param>
    /// <param name="receiveFun">回调函数</param>
    public EntryModel(NetConnect connect, string number, ReceiveFun receiveFun, List<object> argus, long timeOut)
    {
        this.connect = connect;
        this.number = number;
        this.receiveFun = receiveFun;
        this.argus = argus;
        this.timeOut = timeOut;

    }
}
