/*
 * Sends account verification and token login requests, then dispatches their replies. Both request
 * methods store a success callback and a no-role callback in fields that read and the overridden
 * handleErrorCode use later, so the latest request decides who receives the reply. read starts
 * with a status int. A status of 0 forwards the message, 49 shows a server notice and closes all
 * connections, and other codes go to handleErrorCode. handleErrorCode runs the no-role callback
 * for code 11 and defers to the base class otherwise.
 */
using System;
using UnityEngine;

/// <summary>
/// 这个类是主要接口交互类
/// </summary>
public class SanguoUserLogin : BaseFPort
{
    private Callback<NetMessageModel> _function;
    private Callback _function2;

    public SanguoUserLogin()
    {
    }

   /// <summary>
   /// 用户验证
   /// </summary>
    public void userYanzheng(string accountName, string token, string channelID, Callback<NetMessageModel> callback, Callback noroleCallback = null, bool isReconnect = false)
    {
        _function = callback;
        _function2 = noroleCallback;
        NetMessageModel msg = new NetMessageModel();
       
        // A reconnect uses port 214 and a first login uses port 1996; the payload is the same for
        // both.
        if (isReconnect)
        {
            msg.portId = 214;
        }
        else
        {
            msg.portId = 1996;
        }

        // Thirteen strings follow in a fixed order, so adding or dropping one shifts every later
        // position.
        String openid = "";

        //0渠道账号
        msg.AddValue(new NetString(accountName));
        //1
        msg.AddValue(new NetString(token));
        //2 channelId
        msg.AddValue(new NetString(string.Empty));
        //3 
        msg.AddValue(new NetString(channelID));
        //4 sdkId
        msg.AddValue(new NetString(string.Empty));
        //5uuId
        msg.AddValue(new NetString(SystemInfo.deviceUniqueIdentifier));

        //6 imieId
        msg.AddValue(new NetString(openid));
        //7 电话类型
        msg.AddValue(new NetString(SystemInfo.deviceType.ToString()));
        //8 系统类型
        msg.AddValue(new NetString(string.Empty));
        //9 系统版本
        msg.AddValue(new NetString(string.Empty));
        //10 ip地址
        msg.AddValue(new NetString(string.Empty));
        //11 分辨率
        msg.AddValue(new NetString(string.Empty));
        //12 渠道号
        msg.AddValue(new NetString(string.Empty));
        access(msg, false);
    }

    /// <summary>
    /// Sends only the token, to port 1997.
    /// </summary>
    public void userLogin(string token, Callback<NetMessageModel> callback,Callback noroleCallback)
    {

        _function = callback;
        _function2 = noroleCallback;
        NetMessageModel msg = new NetMessageModel();
        msg.portId = 1997;
        msg.AddValue(new NetString(token));
        
        access(msg, false);
    }

    public override void read(NetMessageModel message)
    {
        int code = message.ReadInt();
        if (code == 0)
        {
            if (_function != null) _function(message);

        }
        else if(code == 49)
        {
            // For code 49, the string after the status is passed through GuideManage before
            // display, and the popup is shown with its two-button mode turned off.
            string content = message.ReadString();
            content = GuideManage.getNoticeAnalysisToString(content);
            PopupLayer.instance.initWidget(content, null, null);
            PopupLayer.instance.setShow2Button(false);
            ConnectManager._manager.CloseAllConnections();
        }
        else
        {
            this.handleErrorCode(code);
        }
    }
    public override void handleErrorCode(int code)
    {
        // Code 11 runs the stored no-role callback instead of the base handling.
        if (code == 11)
        {
            Debug.Log("NO ROLE");
            _function2();
        }
        else
        {
            base.handleErrorCode(code);
        }
    }
}
