/*
 * Runs a diamond draw activity panel. The panel sits offscreen until initWidget moves it into
 * view, finds its child labels and fills them from the public m_ fields, so a caller or
 * HandleGetAwardBack must set those fields first. While BeginCount is set, Update redraws a
 * countdown to three days after the player was created. The button sends a request only when the
 * player has m_curCast diamonds. The reply shows the won diamonds, refills the fields through the
 * static instance and calls initWidget again, which rebuilds the log rows that setZCJBFont
 * formats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System;
public class ActivityZCJBWidget : MonoBehaviour {
	public static ActivityZCJBWidget instance = null;
	private UILabel LabelGetMaxDes;
	private UILabel LabelTimeCount;
	private UILabel LabelRestNum;
	private UILabel LabelBtnName;
	private UILabel LabelDiaCast;
	private UILabel LabelTimeCountTile;
	private GameObject BtnToZC;
	private GameObject ObjLogRoot;
	private GameObject ZCLogItem;
	private GameObject GetMaxRoot;
	private GameObject SpriteDiaIcon;
	/// <summary>
	/// Candidate reward amounts; setGetMax shows only the largest, and HandleGetAwardBack refills
	/// the list from each reply.
	/// </summary>
	public List<int> m_mabyCount = new List<int>();
	/// <summary>
	/// Draws used so far; initWidget shows m_maxCount minus this as the remaining count, e.g. max
	/// 10 and used 3 gives "7/10".
	/// </summary>
	public int m_Curcount;
	public int m_maxCount;
	public short m_curCast;
	/// <summary>
	/// Raw log lines holding [u*...*digits*] and [n*digits*] tokens, which setZCJBFont turns into
	/// coloured label text.
	/// </summary>
	public List<string> m_logList = new List<string> ();
	private bool BeginCount = false;
	private float timeCountSff = 0;

	// Use this for initialization
	void Awake () {
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	void Start () {
		
	}


	// Update is called once per frame
	void Update () {
		if (BeginCount == true) {
			timeCountSff += Time.deltaTime;
			if (timeCountSff >= 1) {
				timeCountSff = 0;
				// createPlayerTime is scaled by 1000 before conversion, and the deadline is that
				// moment plus three days.
				DateTime temTime = SanguoPlayer.getConvertFromUnixTimestamp (SanguoPlayer.instance.createPlayerTime * 1000L); 
				DateTime tempTime = temTime.AddDays (3);
				// Once the time from getConvertFromUnixTimestamp() passes the deadline, the
				// countdown stops and the label shows fixed localized text.
				if (DateTime.Compare(SanguoPlayer.getConvertFromUnixTimestamp(), tempTime) > 0) {
					BeginCount = false;
					if (LabelTimeCount != null) {
						LabelTimeCount.text = LocalizationLoader.getNS (40561);
					}
				} else {
					if (LabelTimeCount != null) {
						TimeSpan ts = tempTime - DateTime.Now;
						// TotalHours is not capped at 24, so 1 day, 2 hours, 5 minutes and 9
						// seconds left shows as "26:05:09".
						LabelTimeCount.text = ((int)ts.TotalHours) + ":" + ts.Minutes.ToString ("D2") + ":" + ts.Seconds.ToString ("D2");
					}
				}
			}
		}
	}


	//最大可获得钻石数量
	private void setGetMax(){
		// Starts at -1, so an empty list leaves -1, whose characters then land as "1" in Label0
		// and "-" in Label1.
		int tempValue = -1;

		for(int i = 0; i < m_mabyCount.Count; i++){
			if(tempValue < m_mabyCount[i]){
				tempValue = m_mabyCount[i];
			}
		}

		string valueStr = tempValue.ToString ();
		string labelStr = string.Empty;
		int tempLen = 0;
		// Digits are written from the right, with Label0 holding the ones digit. Missing high
		// digits show "0" and digits past the fifth are dropped, so 350 gives Label0..Label4 =
		// 0,5,3,0,0.
		for (int i = 0; i < 5; i++) {
			
			labelStr = "Label" + i;
			UILabel tempLabel = SanguoPlayer.getObjByName(gameObject, labelStr).GetComponent<UILabel> ();
			if (i < valueStr.Length) {
				tempLabel.text = valueStr[valueStr.Length - i - 1].ToString() ;
			} else {
				tempLabel.text = "0";
			}
			Debug.Log ("____ " + tempLabel.text);
		}

	}

	public void initWidget(){
		gameObject.transform.localPosition = new Vector3 (-110, -35, 0);
		// Turning the object off and on makes Unity run OnDisable and OnEnable on it and its
		// children again before the labels are refilled.
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		LabelGetMaxDes = SanguoPlayer.getObjByName (gameObject,"LabelGetMaxDes").GetComponent<UILabel> ();
		LabelTimeCount =SanguoPlayer.getObjByName (gameObject,"LabelTimeCount").GetComponent<UILabel> ();
		LabelRestNum = SanguoPlayer.getObjByName (gameObject,"LabelRestNum").GetComponent<UILabel> ();
		LabelBtnName = SanguoPlayer.getObjByName (gameObject,"LabelBtnName").GetComponent<UILabel> ();
		LabelDiaCast = SanguoPlayer.getObjByName (gameObject,"LabelDiaCast").GetComponent<UILabel> ();
		BtnToZC = SanguoPlayer.getObjByName (gameObject,"BtnToZC");
		ObjLogRoot = SanguoPlayer.getObjByName (gameObject,"ObjLogRoot");
		ZCLogItem = SanguoPlayer.getObjByName (gameObject,"ZCLogItem");
		GetMaxRoot = SanguoPlayer.getObjByName (gameObject,"GetMaxRoot");
		SpriteDiaIcon = SanguoPlayer.getObjByName (gameObject,"SpriteDiaIcon");
		LabelTimeCountTile = SanguoPlayer.getObjByName (gameObject,"LabelTimeCountTile").GetComponent<UILabel> ();
		LabelTimeCountTile.text = LocalizationLoader.getNS (30289);
		LabelGetMaxDes.text = LocalizationLoader.getNS (30287);
		LabelBtnName.text = LocalizationLoader.getNS (30005);
		LabelDiaCast.text = m_curCast.ToString ();
		int tempInt = m_maxCount - m_Curcount;
		LabelRestNum.text = LocalizationLoader.getNS (30288) + "  "+ tempInt + "/"+m_maxCount;
		BeginCount = true;
		setGetMax ();
		InitLogList ();
		// This is an assignment rather than +=, so repeated initWidget calls after each reply
		// leave exactly one click handler.
		UIEventListener.Get (BtnToZC).onClick = FunBtnClick;
	}

	public void InitLogList(){
		// Rows from the previous call are destroyed first, so each reply redraws the log from
		// scratch. ZCLogItem and ObjLogRoot must already be found by initWidget.
		for (int i = 0; i < objLogs.Count;i++) {
			Destroy (objLogs [i]);
		}
		objLogs.Clear ();
		for (int i = 0; i < m_logList.Count; i++) {
			GameObject tempLog = Instantiate (ZCLogItem) as GameObject;
			tempLog.transform.parent = ObjLogRoot.transform;
			tempLog.transform.localScale = Vector3.one;
			tempLog.transform.localPosition = Vector3.zero;
			Debug.Log (m_logList [i]);
			UILabel tempTitle1 = SanguoPlayer.getObjByName (tempLog, "LabelLogTitle").GetComponent<UILabel> ();
			UILabel tempTitle2 = SanguoPlayer.getObjByName (tempLog, "LabelLogTitle2").GetComponent<UILabel> ();
			GameObject tempIcon1 = SanguoPlayer.getObjByName (tempLog, "SpriteDiaIcon");
			GameObject tempIcon2 = SanguoPlayer.getObjByName (tempLog, "SpriteDiaIcon2");
			setZCJBFont (m_logList [i], tempTitle1, tempTitle2,tempIcon1,tempIcon2);
			tempLog.SetActive (true);
			objLogs.Add (tempLog);


		}
		ObjLogRoot.GetComponent<UIGrid> ().repositionNow = true;
	}

	/// <summary>
	/// Makes two passes over one log line. The first replaces each [u*name*digits*] token with the
	/// name in colour C69E6B, copies the two characters after the last token and closes the colour
	/// with [-]. The second splits that result at each [n*digits*] token: the text before the token
	/// is wrapped in C69E6B and the number in D6C7A5. The first piece fills title1 and later pieces
	/// fill title2, so "[u*Bob*3*]: got [n*50*]" gives title1 "[C69E6B][C69E6B]Bob: [-]got
	/// [-][D6C7A5]50[-]".
	/// </summary>
	void setZCJBFont(string text,UILabel title1,UILabel title2,GameObject icon1,GameObject icon2){
//		[u*name*color*]
//		[n*num*]
		string outputStr = string.Empty;
		string outputStr2 = string.Empty;
		string pattern = @"\[u\*\w+\*\d+\*\]";   
		int tempLen = 0;
		foreach(Match m in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))    
		{              
			string key = m.Value;            
			string parms = m.Groups[1].Value;           
			int index = m.Index;  
			string[] temStr = key.Split('*');
			outputStr2 += text.Substring (tempLen, index - tempLen);
			outputStr2 +=  "[C69E6B]" + temStr[1];
			tempLen = index + key.Length;
		}  
		// With no [u*...*] token, tempLen is still 0, so the first two characters of the line are
		// copied here. Substring throws if fewer than two characters remain.
		outputStr2 += text.Substring (tempLen, 2)+"[-]";//冒号
		tempLen += 2;

		outputStr2 += text.Substring (tempLen, text.Length - tempLen);

		pattern = @"\[n\*\d+\*\]";   
		tempLen = 0;
		int pIndex = 0;

		foreach(Match m in Regex.Matches(outputStr2, pattern, RegexOptions.IgnoreCase))    
		{              
			string key = m.Value;            
			string parms = m.Groups[1].Value;           
			int index = m.Index;  
			string[] temStr = key.Split('*');
			outputStr =  outputStr + "[C69E6B]" + outputStr2.Substring (tempLen, index - tempLen)+"[-]";
			outputStr =  outputStr + "[D6C7A5]" + temStr[1] +"[-]";
			tempLen = index + key.Length;
			if (pIndex == 0) {
				title1.text = outputStr;
				icon1.transform.localPosition = new Vector3 (-226 + title1.printedSize.x, 0, 0);
				outputStr = string.Empty;
			} else {
				title2.text = outputStr;
				// title2 starts 45 units right of icon1, and icon2 follows its printed width; a
				// third [n*...*] token overwrites title2 and moves icon2 again.
				title2.transform.localPosition = new Vector3 (icon1.transform.localPosition.x + 45, 0, 0);
				icon2.transform.localPosition = new Vector3 (title2.transform.localPosition.x + title2.printedSize.x, 0, 0);
				outputStr = string.Empty;
			}
			pIndex++;
		}  




		outputStr += outputStr2.Substring (tempLen, outputStr2.Length - tempLen - 2);
		outputStr.Replace(LocalizationLoader.getNS(2802), string.Empty);
	}

	public void FunBtnClick(GameObject obj){
		if(SanguoPlayer.instance.IsDiamonEnoughFor(m_curCast)){
			SanguoNetGameActivity netActivity = new SanguoNetGameActivity ();
			netActivity.requestDoZcJb (HandleGetAwardBack);
		}

	}

	/// <summary>
	/// Reads the reply strictly in wire order: a result byte, the won diamonds as an int, used and
	/// max counts as bytes, and the cost as a short. Then comes a byte-counted list of int
	/// candidates and a byte-counted list of strings passed through GuideManage.getLanguage. The
	/// popup opens before the fields are refilled and redrawn.
	/// </summary>
	public void HandleGetAwardBack(NetMessageModel message){
		Debug.Log ("招财进宝信息返回");
		byte result = message.ReadByte ();
		int rewardNum = message.ReadInt ();
		ArrayList rewards = new ArrayList ();
		SanguoReward reward = new SanguoReward ();
		reward.diamond = rewardNum;
		rewards.Add (reward);
		AwardPopupPanel.instance.initWidget (rewards, null, AwardPopupPanel.AwakePopupType.APT_Node);
		instance.m_logList.Clear ();
		instance.m_mabyCount.Clear ();
		instance.m_Curcount = message.ReadByte ();
		instance.m_maxCount = message.ReadByte ();
		instance.m_curCast = message.ReadShort ();
		byte maybyCountSize = message.ReadByte ();
		for (int i = 0; i < maybyCountSize; i++) {
			instance.m_mabyCount.Add (message.ReadInt ());
		}
		byte logListSize = message.ReadByte ();
		for (int i = 0; i < logListSize; i++) {
			string tempValue = message.ReadString ();
			tempValue = GuideManage.getLanguage (tempValue);
			instance.m_logList.Add (tempValue);
		}
		instance.initWidget ();
	}

	List<GameObject> objLogs = new List<GameObject>();



	// Close this widget
	public void OnBackClicked()
	{
		// Only moves the panel away; the object stays active and BeginCount is left as it is.
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}

}
