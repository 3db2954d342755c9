/*
 * Tracks a stack of open screen identifiers and notifies registered callbacks whenever it changes.
 * Pushes add to the top, pops remove the top, and TopUIID reads it. Each push and pop ends by
 * calling every callback in uiChangeCall. When UIIDDebug is true, pushes are also logged to a
 * history list that is printed when the stack is found empty.
 */
using System.Collections.Generic;
using UnityEngine;
public class WQPUIManage {
    static WQPUIManage instance = null;
    //界面管理
    public static WQPUIManage Instance
    {
        get
        {
            if (instance == null)
            {
                // Created lazily on first access; both lists are allocated here rather than in
                // field initializers.
                instance = new WQPUIManage();
                instance.UIIDList = new List<WQPUIID>();
                instance.UIIDDebugList = new List<WQPUIID>();
            }
            return instance;
        }
    }
    bool UIIDDebug = false;//是否记录debug列表
    List<WQPUIID> UIIDDebugList;//debug列表
    List<WQPUIID> UIIDList;//当前界面列表
    //清除数据
    public void ClearUIID()
    {
        UIIDList.Clear();
        UIIDDebugList.Clear();
        uiChangeCall.Clear();
    }
    //加载
    public void PushUIID(WQPUIID uiid)
    {
        // Pushing UIIDZhucheng resets the stack, so that id becomes the only entry and the new
        // bottom.
        if (uiid == WQPUIID.UIIDZhucheng)
        {
            UIIDList.Clear();
        }
        UIIDList.Add(uiid);
        ShowUIID();

        if (UIIDDebug)
        {
            UIIDDebugList.Add(uiid);
            // When the 128th entry is added the whole history is discarded, not trimmed, so it
            // holds at most 127 entries between wipes.
            if (UIIDDebugList.Count > 127)
            {
                UIIDDebugList.Clear();
            }
        }

        ChangeUIID();
    }
    /// <summary>
    /// 移除回退
    /// </summary>
    public void PopUIID()
    {
        if (UIIDList.Count > 0)
        {
            UIIDList.RemoveAt(UIIDList.Count - 1);
            ShowUIID();
        }
        else
        {
            SanguoPlayer.RENRELIODebug("UIID列表为空");
            ShowUIIDDebug();
        }
        // Callbacks run even when the pop found the stack empty.
        ChangeUIID();
    }
    //是否界面发生了变化,一般用于功能开启提示
    public List<Callback>  uiChangeCall = new List<Callback>();
    void ChangeUIID() { 
        if(uiChangeCall != null){
            for (int i = 0; i < uiChangeCall.Count; i++)
            {
                uiChangeCall[i]();
            }
        }
    }
    //窗口示当前	
    public WQPUIID TopUIID()
    {
        if (UIIDList.Count > 0)
        {
            return UIIDList[(UIIDList.Count - 1)];
        }
        else
        {
            SanguoPlayer.RENRELIODebug("UIID列表为空");
            ShowUIIDDebug();
            // An empty stack yields the enum value whose number is 0 instead of throwing.
            return 0;
        }
    }
   private void ShowUIIDDebug()
    {
        Debug.Log("*********************");
        for (int i = 0; i < UIIDDebugList.Count; i++)
        {
            Debug.Log(UIIDDebugList[i]);
        }
        Debug.Log("*********************");
    }
    /// <summary>
    /// Shows the user interface.
    /// </summary>
   private void ShowUIID()
    {
        if (UIIDDebug)
        {
            Debug.Log("*********************");
            for (int i = 0; i < UIIDList.Count; i++)
            {
                Debug.Log(UIIDList[i]);
            }
            Debug.Log("*********************");
        }
    }
}
