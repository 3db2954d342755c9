/*
 * Drives a panel for a follow-for-reward activity. InitWidget looks up its widgets, reads the
 * FACEBOOK_GZ day-state value into _result and shows the buttons for that value. The follow button
 * calls into the Android activity. When GzSuccess runs, the client reconnects and, if the value is
 * still 0, asks the server to set it to 1. Claiming the award at value 1 shows the prize popup and
 * sets the value to 2. Each of those server replies ends in callretut, which redraws the panel
 * through InitWidget.
 */
using UnityEngine;
using System.Collections;

public class ActivityFaceBookGZ : MonoBehaviour
{
	public UILabel LabelDes01;
	public UILabel LabelAcName;
	public UILabel LabelGZed;
	public GameObject BtnGZ;
	public GameObject BtnGetAward;
	public GameObject ObjAwardScroll;
	/// <summary>
	/// Assigned in Awake, so the last panel to wake is the one reachable here.
	/// </summary>
	static public ActivityFaceBookGZ instance = null;
	/// <summary>
	/// Keeps the award grid from being built more than once, on the first InitWidget call only.
	/// </summary>
	private bool isInited;
	private string ITEMBOX_PATH = "UI/prefab/itembox";
	/// <summary>
	/// Cached FACEBOOK_GZ value that BtnClick branches on. connectSuccess moves it from 0 to 1, and
	/// returnGetCGList sets it to 2.
	/// </summary>
	public int _result;
	/// <summary>
	/// Prize template ID that both fills the award grid and builds the reward shown after claiming.
	/// </summary>
	public int m_prizeSID = 915;

	void Awake ()
	{
		instance = this;
		// Parks the panel at a far-off position instead of deactivating it; InitWidget moves it to
		// its on-screen spot.
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void InitWidget ()
	{
		
		LabelGZed = SanguoPlayer.getObjByName (gameObject, "LabelGZed").GetComponent<UILabel> ();
		gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		BtnGZ = SanguoPlayer.getObjByName (gameObject, "BtnGZ");
		SanguoPlayer.getObjByName (BtnGZ, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (30333);
		LabelGZed.text = LocalizationLoader.getNS (30334);
		
		BtnGetAward = SanguoPlayer.getObjByName (gameObject, "BtnGetAward");
		ObjAwardScroll = SanguoPlayer.getObjByName (gameObject, "ObjAwardScroll");
		LabelDes01 = SanguoPlayer.getObjByName (gameObject, "LabelDes01").GetComponent<UILabel> ();
		LabelAcName = SanguoPlayer.getObjByName (gameObject, "LabelAcName").GetComponent<UILabel> ();
		
		LabelDes01.text = LocalizationLoader.getNS (30332);
		LabelAcName.text = LocalizationLoader.getNS (30324);

		// Read again on every call, so a redraw after a server reply picks up the stored value.
		_result = SanguoPlayer.instance.getStageDictValue (DailyState.FACEBOOK_GZ);
#region  2激活关注
		// Assigning onClick rather than adding to it stops repeated InitWidget calls from stacking
		// handlers. Both buttons share BtnClick, which switches on the object's name.
		UIEventListener.Get (BtnGZ).onClick = BtnClick;

		UIEventListener.Get (BtnGetAward).onClick = BtnClick;
#endregion
		if (!isInited) {
			SanguoPlayer.instance.InitGridByPrizeSID (m_prizeSID, ObjAwardScroll);
			
			isInited = true;
		}
		
		// Any value other than 0, 1 or 2 leaves the buttons and labels as they were last set.
		if (_result == 0) {
			BtnGetAward.GetComponent<UISprite> ().spriteName = "anjian0109no";
			SanguoPlayer.getObjByName (BtnGetAward, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (30032);
			
			BtnGZ.SetActive (true);
			LabelGZed.gameObject.SetActive (false);
		} else if (_result == 1) {
			BtnGetAward.GetComponent<UISprite> ().spriteName = "anjian0110";
			SanguoPlayer.getObjByName (BtnGetAward, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (30032);
			
			BtnGZ.SetActive (false);
			LabelGZed.gameObject.SetActive (true);
		} else if (_result == 2) {
			BtnGetAward.GetComponent<UISprite> ().spriteName = "anjian0109no";
			SanguoPlayer.getObjByName (BtnGetAward, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (40388);
			
			BtnGZ.SetActive (false);
			LabelGZed.gameObject.SetActive (true);
		}
	}
#region 设置关注
	/// <summary>
	/// Reply handler for setAcFacebookValue: it consumes one byte and then redraws from the
	/// day-state value.
	/// </summary>
	private void callretut (NetMessageModel message)
	{
		message.ReadByte ();
		InitWidget ();

	}
#endregion

	public void OnBackClicked ()
	{
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	public void BtnClick (GameObject obj)
	{
		switch (obj.name) {
		case "BtnGZ":
#region accredit
			// Calls FaceBookGz on the current Android activity with an empty string; nothing here
			// waits for a result.
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
			
			AndroidJavaObject jo = jc.GetStatic <AndroidJavaObject> ("currentActivity");
			
			jo.Call ("FaceBookGz", string.Empty);
			#endregion
			break;
		case "BtnGetAward":
#region receice
			if (_result == 0) {
				PopupLayer.instance.initWidget (LocalizationLoader.getNS (30330));
				PopupLayer.instance.setShow2Button (false);
			} else if (_result == 1) {
				// Only value 1 sends a claim request. Values 0 and 2 just show a popup with the
				// two-button layout turned off.
				SanguoNetGameActivity ga = new SanguoNetGameActivity ();
				ga.getFacebookGzAward (returnGetCGList);
			} else if (_result == 2) {
				PopupLayer.instance.initWidget (LocalizationLoader.getNS (30331));
				PopupLayer.instance.setShow2Button (false);
			}
			#endregion
			break;
		}
	}
#region 领取奖励
	/// <summary>
	/// Claim reply. After consuming a byte, it builds the reward from m_prizeSID locally for the
	/// popup and greys the award button. It then records value 2, and that reply redraws the panel.
	/// </summary>
	private void returnGetCGList (NetMessageModel message)
	{
		message.ReadByte ();
		PrizeTemplate pt = PrizeTemplate.getPrizeTemplate (m_prizeSID);
		SanguoReward sr = SanguoPlayer.getPrizeTemplateToReward (pt);
		System.Collections.ArrayList al = new System.Collections.ArrayList ();
		al.Add (sr);
		
		AwardPopupPanel.instance.initWidget (al);
		
		BtnGetAward.GetComponent<UISprite> ().spriteName = "anjian0109no";
		SanguoPlayer.getObjByName (BtnGetAward, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (40388);
		SanguoNetFormations sf = new SanguoNetFormations ();
		sf.setAcFacebookValue (DailyState.FACEBOOK_GZ, 2, callretut);
 
		
	}
	#endregion
	/// <summary>
	/// 授权成功回调
	/// </summary>
	/// <param name="str">String.</param>
	public void GzSuccess (string str)
	{
		// Stops a second reconnect from starting while one is under way; connectSuccess clears the
		// flag.
		if (BlyCallBack.isReconnecting) {
			return;
		}
		BlyCallBack.isReconnecting = true;
		// The heartbeat is stopped and all connections are closed before logging in again with the
		// stored account ID and token.
		HeartbeatFPort.disable ();
		ConnectManager._manager.CloseAllConnections ();
		
		SanguoUserLogin sul = new SanguoUserLogin ();
		sul.userYanzheng (SanguoPlayer.instance.accountID, SanguoPlayer.instance.sdkToken, ChannelSdkManager.getChannelID (), connectSuccess);
	}
	
	public void connectSuccess (NetMessageModel message)
	{
		SanguoPlayer.instance.setState (message);
		HeartbeatFPort.enable ();
		BlyCallBack.isReconnecting = false;
		// Only moves 0 to 1. If the value is already past 0, no request is sent and nothing
		// redraws the panel here.
		if (SanguoPlayer.instance.getStageDictValue (DailyState.FACEBOOK_GZ) == 0) {
			SanguoNetFormations sf = new SanguoNetFormations ();
			sf.setAcFacebookValue (DailyState.FACEBOOK_GZ, 1, callretut);
		}
	}
}
