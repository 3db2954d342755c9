/*
 * Connects the game to statically linked native code through "__Internal" imports. Static methods
 * call out to show login, the user center, logout and product purchase. Instance methods that take
 * one string carry results back: they forward them to loginCallback, ChannelSdkManager or the home
 * screen's badge sprites.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class AHCallback : MonoBehaviour {
	public static Callback<string, string> loginCallback;

	[DllImport("__Internal", EntryPoint = "showLoginUI")]
	private static extern void showLoginUI();

	[DllImport("__Internal", EntryPoint = "showCenter")]
	private static extern void showCenter(int chargeCount, int language, string userid);

	[DllImport("__Internal", EntryPoint = "channelLogout")]
	private static extern void channelLogout();

	[DllImport("__Internal", EntryPoint = "buyProductByPID")]
	private static extern void buyProductByPID(string pid);

	/// <summary>
	/// The flag is static and shared by every instance, so only the first Start marks its
	/// GameObject to survive scene loads; later instances skip that step.
	/// </summary>
	private static bool isParentInited = false;

	void Start() {
		if (!isParentInited) {
			isParentInited = true;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static void InitAHSDK() {
		Debug.Log("showloginui");
		showLoginUI();
	}

	public static void logOut() {
		channelLogout();
	}

	private void helpShiftDiaShow(string str) {
		// The text must be a whole number or int.Parse throws. Any positive count shows both badge
		// sprites, while zero or less hides them: "3" shows them and "0" hides them.
		int count = int.Parse(str);
		if (SanguoHome.instance == null) {
			return;
		}
		if (SanguoHome.instance.SpriteSetDia != null) {
			if (count > 0) {
				SanguoHome.instance.SpriteSetDia.SetActive(true);
			}
			else {
				SanguoHome.instance.SpriteSetDia.SetActive(false);
			}
		}
		if (count > 0) {
			SanguoHome.instance.SetPlayerButtonSpriteDia(true);
		}
		else {
			SanguoHome.instance.SetPlayerButtonSpriteDia(false);
		}
	}

	public static void showChannelCenter() {
		int chargeCount = SanguoPlayer.instance.getStageDictValue(DailyState.CHARGE_COUNT);
		// Language types 1 to 3 pass through unchanged and any other value falls back to 2; for
		// example, type 5 sends 2.
		int language = 2;
		if (SanguoPlayer.getPlayerLanguageType == 1) {
			language = 1;
		}
		else if (SanguoPlayer.getPlayerLanguageType == 2) {
			language = 2;
		}
		else if (SanguoPlayer.getPlayerLanguageType == 3) {
			language = 3;
		}
		showCenter(chargeCount, language, SanguoPlayer.instance.id.ToString());
	}

	public static void buyProductByID(string _pid) {
		buyProductByPID(_pid);
	}

	public void loginSuccess(string userid) {
		// Only a user id arrives here, so the second argument is always empty.
		loginCallback(userid, string.Empty);
	}

	private void logoutSuccess(string str) {
		ChannelSdkManager.logoutSuccess();
	}
}
