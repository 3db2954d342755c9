/*
 * Shows a share-count activity. InitWidget reads the FACEBOOK_SHARE count into m_curShareNum,
 * fills the labels and starts InitScrollGrid, which lays out one row per entry in m_Itemslist. The
 * share button calls into the Android activity. FbShareSuccess reconnects, and connectSuccess
 * raises the share count by one only while FACEBOOK_SHARETODAY is 0. callretut then sets
 * FACEBOOK_SHARETODAY to 1, and callretut1 redraws the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Row data handed to each FaceBookShareItem as m_info; its fields are read there.
/// </summary>
public class ShareItmeInfo
{
	public short needNum;
	public short prizeSID;
}

public class ActivityFaceBookShare : MonoBehaviour
{

	public UILabel LabelDes01;
	public UILabel LabelDes02;
	public UILabel LabelAcName;
	public GameObject BtnShare;
	public GameObject ObjAwardScroll;
	public GameObject FbShareItem;
	static public ActivityFaceBookShare instance = null;
	public int m_curShareNum;
	public List<byte> m_getedList = new List<byte> ();
	/// <summary>
	/// Not filled in this class; its count decides how many rows InitScrollGrid shows.
	/// </summary>
	public List<ShareItmeInfo> m_Itemslist= new List<ShareItmeInfo>();


	void Awake ()
	{
		instance = this;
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
		gameObject.transform.localPosition = new Vector3 (-110, 0, 0);

		LabelDes01 = SanguoPlayer.getObjByName (gameObject, "LabelDes01").GetComponent<UILabel> ();
		LabelDes02 = SanguoPlayer.getObjByName (gameObject, "LabelDes02").GetComponent<UILabel> ();
		LabelAcName = SanguoPlayer.getObjByName (gameObject, "LabelAcName").GetComponent<UILabel> ();
		BtnShare = SanguoPlayer.getObjByName (gameObject, "BtnShare");
		SanguoPlayer.getObjByName (BtnShare, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (30329);
		ObjAwardScroll = SanguoPlayer.getObjByName (gameObject, "ObjAwardScroll");
		FbShareItem = SanguoPlayer.getObjByName (gameObject, "FbShareItem");


#region 2、设置分享
		UIEventListener.Get (BtnShare).onClick = BtnClick;
#endregion
		
		m_curShareNum = SanguoPlayer.instance.getStageDictValue (DailyState.FACEBOOK_SHARE);
		
		LabelAcName.text = LocalizationLoader.getNS (30325);

		LabelDes01.text = LocalizationLoader.getNS (30326);

		// The localized string is used as a format pattern whose {0} receives the current share
		// count.
		LabelDes02.text = string.Format (LocalizationLoader.getNS (30327), m_curShareNum);
		

		// Started by name, so the grid is built only after the coroutine's short wait has passed.
		StartCoroutine ("InitScrollGrid");
	}
	
	public void OnBackClicked ()
	{
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	public void BtnClick (GameObject obj)
	{
		switch (obj.name) {
		case "BtnShare":
#region(1)调起分享
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
			
			AndroidJavaObject jo = jc.GetStatic <AndroidJavaObject> ("currentActivity");	
			
			jo.Call ("FaceBookShare", string.Empty);
#endregion
			break;
		}
		
	}

	private IEnumerator InitScrollGrid ()
	{
		yield return new WaitForSeconds (0.01f);
		FaceBookShareItem[] scripts = ObjAwardScroll.GetComponentsInChildren<FaceBookShareItem> ();
		// Rows are rebuilt when none exist or their count differs from m_Itemslist. For example, 3
		// rows and 4 entries destroys all 3 rows and creates 4. Equal nonzero counts reuse the
		// rows in place.
		if (scripts.Length == 0 || scripts.Length != m_Itemslist.Count) {
			for (int i = 0; i < scripts.Length; i++) {
				// DestroyImmediate removes the old rows at once, so the new ones are the grid's
				// only children when it repositions.
				DestroyImmediate (scripts [i].gameObject);
			}
			
			for (int j = 0; j < m_Itemslist.Count; j++) {
				GameObject imt = Instantiate (FbShareItem)as GameObject;
				imt.transform.parent = ObjAwardScroll.transform;
				imt.transform.localScale = Vector3.one;
				imt.transform.localPosition = Vector3.zero;
				FaceBookShareItem activitySeven = imt.AddComponent<FaceBookShareItem> ();
				activitySeven.m_info = m_Itemslist [j];
				activitySeven.m_index = (byte)j;
				// New rows get RefreshInfo(true) and reused rows get RefreshInfo(false); what the
				// flag changes is decided inside FaceBookShareItem.
				activitySeven.RefreshInfo (true);
				imt.SetActive (true);
			}
			
			ObjAwardScroll.GetComponent<UIGrid> ().repositionNow = true;
		} else {
			for (int j = 0; j < scripts.Length; j++) {
				
				scripts [j].m_info = m_Itemslist [j];
				scripts [j].m_index = (byte)j;
				scripts [j].RefreshInfo (false);
			}

		}
		
	}
#region SDK回调
	public void FbShareSuccess (string str)
	{
		// Stops a second reconnect from starting while one is under way; connectSuccess clears the
		// flag.
		if (BlyCallBack.isReconnecting) {
			return;
		}
		BlyCallBack.isReconnecting = true;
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
		// Example: a count of 3 with the today flag at 0 sends 4. The flag then becomes 1, so a
		// later share sends nothing until the flag is 0 again.
		if (SanguoPlayer.instance.getStageDictValue (DailyState.FACEBOOK_SHARETODAY) == 0) {
			SanguoNetFormations sf = new SanguoNetFormations ();
			sf.setAcFacebookValue (DailyState.FACEBOOK_SHARE, SanguoPlayer.instance.getStageDictValue (DailyState.FACEBOOK_SHARE) + 1, callretut);
		}
		
	}
#endregion
	#region 设置分享
	/// <summary>
	/// Second step of the chain: once the count is stored, marks today's share so that
	/// connectSuccess skips later shares.
	/// </summary>
	private void callretut (NetMessageModel message)
	{
		message.ReadByte ();
		
		SanguoNetFormations sf = new SanguoNetFormations ();
		sf.setAcFacebookValue (DailyState.FACEBOOK_SHARETODAY, 1, callretut1);
	}
	
	/// <summary>
	/// Last step: redraws with the stored count, which rebuilds or refreshes the rows.
	/// </summary>
	private void callretut1 (NetMessageModel message)
	{
		
		message.ReadByte ();
		InitWidget ();
	}
	#endregion
}
