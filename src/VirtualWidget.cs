/*
 * Implements a ten-digit keypad with a reset key that calls a callback once the typed digits equal
 * a given code. initWidget stores the code and callback, empties the typed buffer and binds every
 * key to one handler. The handler tells keys apart by GameObject name, appends the digit and
 * checks the whole buffer after each press. The code is compared as a string, so any sequence of
 * the digits 0 to 9 can serve as the code.
 */
using System.Collections.Generic;
using UnityEngine;

public class VirtualWidget : MonoBehaviour {

    public VirtualWidget()
    {
        
    }

    private GameObject VirtualReset;
    private GameObject VirtualButton0;
    private GameObject VirtualButton1;
    private GameObject VirtualButton2;
    private GameObject VirtualButton3;
    private GameObject VirtualButton4;
    private GameObject VirtualButton5;
    private GameObject VirtualButton6;
    private GameObject VirtualButton7;
    private GameObject VirtualButton8;
    private GameObject VirtualButton9;


    /// <summary>
    /// Digits typed since the last reset or match. It only grows between resets, so once a wrong
    /// digit is in it no further key can make it equal the code until VirtualReset is pressed.
    /// Example: with code "123", pressing 1, 5, 2, 3 gives "1523", which never matches.
    /// </summary>
    private string input = string.Empty;
    private string m_Pass;
    private Callback m_Call;

    private static Dictionary<string, int> ix;
    /// <summary>
    /// 支持自定义各种合法规则密码输入
    /// </summary>
    /// <param name="pass"></param>
    /// <param name="ca"></param>
    public void initWidget(string pass, Callback ca) {
        m_Pass = pass;
        m_Call = ca;
        //格式化数据
        input = string.Empty;
        // initUI runs again on each call, but the onClick assignments replace the earlier handler
        // rather than adding to it, so a key never fires twice.
        initUI();
    }
    /// <summary>
    /// Inits the user interface.
    /// </summary>
    private void initUI()
    {
        VirtualReset = SanguoPlayer.getObjByName(this.gameObject, "VirtualReset");
        VirtualButton0 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton0");
        VirtualButton1 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton1");
        VirtualButton2 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton2");
        VirtualButton3 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton3");
        VirtualButton4 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton4");
        VirtualButton5 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton5");
        VirtualButton6 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton6");
        VirtualButton7 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton7");
        VirtualButton8 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton8");
        VirtualButton9 = SanguoPlayer.getObjByName(this.gameObject, "VirtualButton9");

        UIEventListener.Get(VirtualReset).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton0).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton1).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton2).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton3).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton4).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton5).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton6).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton7).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton8).onClick = FunButton;//按钮
        UIEventListener.Get(VirtualButton9).onClick = FunButton;//按钮

   
    }

    private void FunButton(GameObject obj)
    {
        // Dispatch depends on the child objects keeping exactly these names; a key with any other
        // name falls through the switch and is ignored.
        switch (obj.name)
        {
            case "VirtualReset":
                // Reset clears the buffer without checking it against the code.
                input = string.Empty;
                break;
            case "VirtualButton0":
                input += "0";
                this.Verify();
                break;
            case "VirtualButton1":
                input += "1";
                this.Verify();
                break;
            case "VirtualButton2":
                input += "2";
                this.Verify();
                break;
            case "VirtualButton3":
                input += "3";
                this.Verify();
                break;
            case "VirtualButton4":
                input += "4";
                this.Verify();
                break;
            case "VirtualButton5":
                input += "5";
                this.Verify();
                break;
            case "VirtualButton6":
                input += "6";
                this.Verify();
                break;
            case "VirtualButton7":
                input += "7";
                this.Verify();
                break;
            case "VirtualButton8":
                input += "8";
                this.Verify();
                break;
            case "VirtualButton9":
                input += "9";
                this.Verify();
                break;
        }
    }

    /// <summary>
    /// 密码检测,以及调用回调函数.当密码正确时检测返回
    /// </summary>
    private void Verify()
    {
        // A match needs full equality, not a prefix. The buffer is cleared only on a match with a
        // callback set; with a null callback a matching buffer just keeps growing.
        if (m_Pass == input && m_Call != null)
        {
            input = string.Empty;
            m_Call();
        }
    }
}
