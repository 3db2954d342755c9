/*
 * Sends requests through ConnectManager and handles their replies. Subclasses send a
 * NetMessageModel to the static serverIP, on serverPort or, for accessNew, on loginPort. Every
 * reply comes back through receive, which hides the login intercept panel and passes the message
 * to the overridable read. The static address fields are shared by all instances and must be set
 * before any send.
 */
using UnityEngine;
using System.Collections;

public class BaseFPort
{
    public static string serverIP;
    public static int serverPort;
    public static int loginPort;

    public Hashtable sendMessage;
    public void accessHeartbeat(NetMessageModel message)
    {
        // Unlike access and accessNew, this shows no login intercept panel before sending.
        ConnectManager.manager().sendMessage(serverIP, serverPort, message, new ReceiveFun(receive), null);
    }

    public static bool isNoConnected = false;

    
    public void access(NetMessageModel message , bool silent = false)
    {
        Debug.Log("access");
        // The panel is shown on both paths; silent only changes the flag passed to showLoginPanel.
        if (!silent)
        {
            LoginInterceptPanel.instance.showLoginPanel(true);
        }
        else
        {
            LoginInterceptPanel.instance.showLoginPanel(false);
        }



        ConnectManager.manager().sendMessage(serverIP, serverPort, message, new ReceiveFun(receive), null);
    }

    public void accessNew(NetMessageModel message)
    {
        LoginInterceptPanel.instance.showLoginPanel(true);
        ConnectManager.manager().sendMessage(serverIP, loginPort, message, new ReceiveFun(receive), null);
    }
    //网络回调

    public void receive(NetConnect c , object obj)
    {
        LoginInterceptPanel.instance.hideLoginPanel1();
        read(obj as NetMessageModel);
        
    }

    public virtual void read(NetMessageModel message)
    {

    }

    public static void showErrorPopup(int code)
    {
        PopupLayer returnValue = null;

        // Uses the popup layer of the first scene singleton that exists, in the order SanguoHome,
        // LoginPanel, Field. If none exists, no popup appears and the intercept panel is not
        // hidden.
        if (SanguoHome.instance != null)
        {
            returnValue = SanguoHome.instance.popupLayer.GetComponent<PopupLayer>();
        }
        else if (LoginPanel.instance != null)
        {
            returnValue = LoginPanel.instance.popupLayer.GetComponent<PopupLayer>();
        }
        else if (Field.instance != null)
        {
            returnValue = Field.instance.popupLayer;
        }


        if (returnValue != null)
        {
            string msg;
            bool isFound = SanguoPlayer.instance.errorDict.TryGetValue(code, out msg);
            if (SanguoPlayer.instance.errorDict.ContainsKey(code))
            {
                returnValue.initWidget(SanguoPlayer.instance.errorDict[code], null, null);
            }
            else
            {
                // Codes missing from errorDict still get a popup. For example, an unmapped 2000
                // shows 错误码：2000 with 未知错误 on the next line.
                returnValue.initWidget("错误码：" + code + "\n未知错误", null, null);
            }

            LoginInterceptPanel.instance.hideLoginPanel1();
        }
    }

    public virtual void handleErrorCode(int code)
    {
        showErrorPopup(code);

    }
}
