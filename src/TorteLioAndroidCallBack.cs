/*
 * Android counterpart of the native bridge. Static methods get the current Unity activity through
 * UnityPlayer and call its Java methods for login, logout, user center and purchase, passing
 * several values as one comma-joined string. Private string methods receive login, logout and
 * badge results and route them onward. The first Start keeps the GameObject alive across scene
 * loads.
 */
using System;
using UnityEngine;

public class TorteLioAndroidCallBack : MonoBehaviour {
	public static Callback<string, string> loginCallback;

	private static bool isParentInited = false;

	void Start() {
		if (!isParentInited) {
			isParentInited = true;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Update() {
	}

	private void loginSuccess(string _result) {
		// An empty result is ignored. Otherwise the text is read as two parts split on ';', so
		// "a;b" calls loginCallback("a", "b").
		if (_result.Equals(string.Empty)) {
			return;
		}
		string[] parts = _result.Split(';');
		loginCallback(parts[0], parts[1]);
	}

	private void logoutSuccess(string str) {
		ChannelSdkManager.logoutSuccess();
	}

	public static void ClickLogin() {
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("login", string.Empty);
	}

	public static void ClickLogout() {
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("logout", string.Empty);
	}

	public static void ClickOpenUserCenter() {
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		int chargeCount = SanguoPlayer.instance.getStageDictValue(DailyState.CHARGE_COUNT);
		// Types 1 to 3 map to "cn", "en" and "thai"; any other type sends an empty string.
		string language = string.Empty;
		if (SanguoPlayer.getPlayerLanguageType == 1) {
			language = "cn";
		}
		else if (SanguoPlayer.getPlayerLanguageType == 2) {
			language = "en";
		}
		else if (SanguoPlayer.getPlayerLanguageType == 3) {
			language = "thai";
		}
		// For player id 123, charge count 4 and type 2, the activity receives "123,4,en".
		activity.Call("showCenter", SanguoPlayer.instance.id.ToString() + "," + chargeCount + "," + language);
	}

	public static void BuyThingsFromGoogle(string _productID) {
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		// Product id, player id, payment id and callback URL are joined by commas, so the receiver
		// reads them by position.
		string param = _productID + "," + SanguoPlayer.instance.id.ToString() + "," + ChongZhiPanel.m_curPaymentID + "," + ChongZhiPanel.m_GsBackUrl;
		Debug.Log(param);
		activity.Call("BuyThingsFromGooglePay", param);
	}

	private void helpShiftDiaShow(string str) {
		if (SanguoHome.instance == null) {
			return;
		}
		if (SanguoHome.instance.SpriteSetDia != null) {
			SanguoHome.instance.SpriteSetDia.SetActive(true);
		}
		SanguoHome.instance.SetPlayerButtonSpriteDia(true);
	}

	private void helpShiftDiaHide(string str) {
		if (SanguoHome.instance == null) {
			return;
		}
		if (SanguoHome.instance.SpriteSetDia != null) {
			SanguoHome.instance.SpriteSetDia.SetActive(false);
		}
		SanguoHome.instance.SetPlayerButtonSpriteDia(false);
	}
}
