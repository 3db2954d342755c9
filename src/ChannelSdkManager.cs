/*
 * Routes the game's login, logout, user-center and purchase requests to the Android bridge
 * TorteLioAndroidCallBack, and handles the results it reports back. login stores the caller's
 * callback. loginSuccess later clears the charge list, shows the login panel and passes the user
 * name and token to that callback. CallBackInitWhenLogout gives the same callback to the bridge as
 * well. logoutSuccess clears the charge list and reloads the "gameouter" scene.
 */
using UnityEngine;

public class ChargePlatform
{
    public static int AH_IOS_AppStore = 1;
    public static int AH_Android_GooglePlay = 2; //Google
    public static int Ixrorix = 0;
}

public class ChannelSdkManager : MonoBehaviour
{
    /// <summary>
    /// Defaults to the Google Play value 2; the other ChargePlatform values are 1 and 0.
    /// </summary>
    public static int CurChargePlatForm = ChargePlatform.AH_Android_GooglePlay;
    public static string packageVersion = "1.0.5";
    static Callback<string, string> loginCallback = null;


    public static string getChannelID()
    {
        return "tortelio";
    }

    public static void InitSDK()
    {
    }

    public static void CallBackInitWhenLogout(Callback<string, string> _loginCallback)
    {
        loginCallback = _loginCallback;
        TorteLioAndroidCallBack.loginCallback = _loginCallback;
    }

    public static void login(Callback<string, string> _loginCallback)
    {
        // Kept so that loginSuccess can hand the user name and token back to this caller.
        loginCallback = _loginCallback;

        //android 平台
        #region Android
        TorteLioAndroidCallBack.ClickLogin();
        #endregion
    }

    public static void logout()
    {
        //android 平台
        #region Android
        TorteLioAndroidCallBack.ClickLogout();
        #endregion
    }

    public static void showCenter()
    {
        //android 平台
        #region Android
         TorteLioAndroidCallBack.ClickOpenUserCenter();
        #endregion
    }

    public static bool isHaveCenter()
    {
        // Returns true in every case, so SystemSetPanel always shows both the logout and
        // user-center buttons.
        return true;
    }

    public static void BuyBuProductId(string _productID)
    {
        //android 平台
        #region Android
        TorteLioAndroidCallBack.BuyThingsFromGoogle(_productID);
        #endregion
    }

    public static void logoutSuccess()
    {
        SanguoPlayer.m_chargeList.Clear();
        Application.LoadLevel("gameouter");
    }

    public static void loginSuccess(string userName, string token)
    {
        // loginCallback stays null until login or CallBackInitWhenLogout has run, so one of them
        // must come before this method.
        SanguoPlayer.m_chargeList.Clear();
        LoginInterceptPanel.instance.showLoginPanel(true);
        //添加角色  
        loginCallback(userName, token);
    }

    public static void InitSuccess()
    {
    }

}
