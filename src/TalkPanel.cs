/*
 * Plays a scripted dialogue from a TalkTemplate one line at a time, showing a character model and
 * a speech box on the left or right. initWidget resets the state and calls updateUI, which blanks
 * both boxes and shows the line at talkIndex through callShowOneTalk. That method hands callNext
 * to the speaking box as its callback, and callNext advances the index and shows the following
 * line. isLock blocks re-entry and touches while a slide tween runs, and animEnd clears it.
 */
using UnityEngine;
using System;

public class TalkPanel : MonoBehaviour
{
	public enum TalkEnterType
	{
		TET_Node,
		TET_Task,
	}

	/// <summary>
	/// Static so other code can check whether a dialogue is open; set in initWidget and cleared in
	/// OnBackclicked.
	/// </summary>
	public static bool isShow = false;
	public HomeCharacter leftHeroNode;
	public HomeCharacter rightHeroNode;
	public TaskTalkPrefab tasktalkL;//左边人说话框
	public TaskTalkPrefab tasktalkR;//右边人说话框

	TaskTalkPrefab tasktalkUse;//选中的人说话框

	/// <summary>
	/// Slide distance in local units: a box that moves in starts this far below its rest point,
	/// while the other box and the other model slide up by it.
	/// </summary>
	float moveHeight = 200f;
	GameObject SkipSprite ;

	/// <summary>
	/// Index into the template's parallel arrays (isRightInts, heroSidStrs, nameStrs, descStrs);
	/// the length of isRightInts is taken as the number of lines.
	/// </summary>
	int talkIndex;
	TalkTemplate m_tempTalk;
	Callback exitCall;
	TalkPanel.TalkEnterType enterType;

	/// <summary>
	/// Set from the start of callShowOneTalk until the line's box is playing; callShowOneTalk and
	/// OnTouchClicked both do nothing while it is set.
	/// </summary>
	bool isLock;
	//根据TalkTempate初始化对话界面
	public void initWidget(TalkTemplate tempTalk,Callback call = null,TalkPanel.TalkEnterType type = TalkEnterType.TET_Node)
	{
		// Showing and hiding are done by position: this brings the panel forward to z -1000, and
		// OnBackclicked moves it to (5000, 5000).
		gameObject.transform.localPosition = new Vector3 (0, 0, -1000);
		SkipSprite = SanguoPlayer.getObjByName (gameObject, "SkipSprite");
		GameObject skipButtonLabelGO = SanguoPlayer.getObjByName(gameObject, "SkipButtonLabel");
		if(skipButtonLabelGO!=null)
		{
			skipButtonLabelGO.GetComponent<UILabel>().text = LocalizationLoader.getNS(50008);
		}
		// The skip button is hidden only in the scene named "sanguofx".
		if (Application.loadedLevelName == "sanguofx") {
			SkipSprite.SetActive (false);
		} else {
			SkipSprite.SetActive(true);
		}
		isLock = false;
		isShow = true;
		exitCall = call;
		enterType = type;
		talkIndex = 0;
		m_tempTalk = tempTalk;
		updateUI ();
	}
	//刷新显示，但没有对话时，将对话框暂时关闭
	public void updateUI()
	{
		// Blanking both boxes with a null callback keeps a previous dialogue's text and callback
		// from carrying into this one.
		tasktalkL.initWidget (string.Empty, string.Empty, null);
		tasktalkR.initWidget (string.Empty, string.Empty, null);
		callShowOneTalk ();
	}
    //显示一场对白，index之前已经初始化过
	public void callShowOneTalk()
	{
		if (!isLock) {
			isLock = true;
			//-----左右移入移出的判断
			bool isRightFlag = (m_tempTalk.isRightInts [talkIndex] == 1);
			string model_name = string.Empty;

			// The "%player%" placeholder becomes the asset1 model of the hero whose id is
			// duizhangId; with no player instance a fixed model name is used.
			if (m_tempTalk.heroSidStrs [talkIndex] == "%player%") {
				if (SanguoPlayer.instance != null) {
					SanguoHero player1 = SanguoPlayer.instance.getHero (SanguoPlayer.instance.duizhangId);
					HeroTemplate ht1 = (HeroTemplate)HeroTemplate.manager [player1.sid];
					model_name = ht1.asset1;
				} else {
					model_name = "dongzhuo";
				}
			} else {
				model_name = m_tempTalk.heroSidStrs [talkIndex];
			}

			//-----创建npc
			//相同的人与地则模型，文字全部不动
			//相同的人，换地模型，文字全部不动
			//相同的人，换地模型，文字移动
			//不同的人

			//都要换模型
			if (!getIsEqualPeople (m_tempTalk, talkIndex - 1, talkIndex)) {
				if (isRightFlag) {
					rightHeroNode.gameObject.SetActive (true);
					rightHeroNode.setCharacterByModelName (model_name, true);
					rightHeroNode.getCharGO ().transform.localPosition = Vector3.zero;
					rightHeroNode.getCharGO ().transform.localScale = new Vector3 (140f, 140f, 140f);
					rightHeroNode.getCharGO ().transform.localRotation = Quaternion.Euler(0,210,0);
				} else {
					leftHeroNode.gameObject.SetActive (true);
					leftHeroNode.setCharacterByModelName (model_name, true);
					leftHeroNode.getCharGO ().transform.localPosition = Vector3.zero;
					leftHeroNode.getCharGO ().transform.localScale = new Vector3 (140f, 140f, 140f);
					leftHeroNode.getCharGO ().transform.localRotation = Quaternion.Euler(0,150,0);
				}
			}
			
			//left = 150,right = 210
			TaskTalkPrefab objT;
			TaskTalkPrefab objO;
			HomeCharacter ss, oo;
			//左右说话判断
			if (isRightFlag) {
				objT = tasktalkR;
				objO = tasktalkL;

				ss = rightHeroNode;
				oo = leftHeroNode;
			} else {
				objT = tasktalkL;
				objO = tasktalkR;

				ss = leftHeroNode;
				oo = rightHeroNode;
			}
			
			//-----npc处理
			float talkzz = -800f;
			float oddpzz = 0f;//旧的人物点
			
			//说话的时候是否要移动
			bool isMove = false;
			//如果人和地都出现了
			if (getIsEqualPeople (m_tempTalk, talkIndex - 1, talkIndex)) {
				isMove = false;
				
				string desc = setReplaceTalk (m_tempTalk.descStrs [talkIndex]);
				string name = setReplaceTalk (m_tempTalk.nameStrs [talkIndex]);
				objT.initWidget (desc, name,callNext);
			}
			//如果人出现了，地变化了
			else if (getIsEqualPlace (m_tempTalk, talkIndex - 1, talkIndex)) {
				isMove = false;
				
				string desc = setReplaceTalk (m_tempTalk.descStrs [talkIndex]);
				string name = setReplaceTalk (m_tempTalk.nameStrs [talkIndex]);
				objT.initWidget (desc, name ,callNext);
			}
			
			//全都不同
			else {
				isMove = true;
				string desc = setReplaceTalk (m_tempTalk.descStrs [talkIndex]);
				string name = setReplaceTalk (m_tempTalk.nameStrs [talkIndex]);
				objT.initWidget (desc, name,callNext);
			}
			
			//-----npc动画
			float animTime = 0.1f;
			//第一句话不进行操作
			//不移动的话
			if (!isMove || talkIndex == 0) {
				objT.gameObject.transform.localPosition = new Vector3 (0f, 0f, talkzz);
				ss.getCharGO ().transform.localPosition = new Vector3 (0f, 0f, oddpzz);
				objT.play();
				isLock = false;
			}
			//地变了，字变了
			//人变了，字变了
			else {
				// Otherwise the box rises from moveHeight below over 0.1 s and animEnd plays it
				// and unlocks; meanwhile the other box and the other model slide up by moveHeight.
				objT.gameObject.transform.localPosition = new Vector3 (0f, -1f * moveHeight, talkzz);
				LeanTween.moveLocal (objT.gameObject, new Vector3 (0f, 0f, talkzz), animTime).setOnComplete (animEnd);
				LeanTween.moveLocal (objO.gameObject, new Vector3 (0f,  moveHeight, talkzz), animTime);
				LeanTween.moveLocal (ss.getCharGO (), new Vector3 (0f, 0f, oddpzz), animTime);
				LeanTween.moveLocal (oo.getCharGO (), new Vector3 (0f, moveHeight, oddpzz), animTime);
			}
		}
	}
	//执行下一个工作
	public void callNext()
	{
		// Past the last line nothing is shown; talkIndex then equals the line count, which
		// OnTouchClicked treats as finished.
		talkIndex++;
		if (talkIndex < m_tempTalk.isRightInts.Length) {
			callShowOneTalk ();
		}
	}
	//--------------------------npc动画以及私有方法
	private void animEnd()
	{
		bool heroAnimFlag = m_tempTalk.isRightInts[talkIndex] == 1;
		//-----左右移入移出的判断
		if (heroAnimFlag) {
			tasktalkR.play ();
		} else {
			tasktalkL.play ();
		}
		
		//解锁
		isLock = false;
	}
	//-----替换文字
	private string setReplaceTalk(string str)
	{
		// Replaces every "%playername%" with the player's nickname; without a player instance the
		// text comes back unchanged.
		if (SanguoPlayer.instance != null) {
			str = str.Replace ("%playername%", SanguoPlayer.instance.nickname);
			return str;
		} else {
			return str;
		}
	}
	//获取相同的人
	//三个参数都满足相同要求才能返回true
	public bool getIsEqualPeople(TalkTemplate talk,int index1,int index2)
	{
		if (index1 >= 0 && index2>=0 && index1 < talk.isRightInts.Length && index2 < talk.isRightInts.Length) {
			if (talk.isRightInts[index1] == talk.isRightInts[index2] &&
				talk.nameStrs[index1] == talk.nameStrs[index2] &&
				talk.heroSidStrs[index1] == talk.heroSidStrs[index2]) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	//获取相同的地点
	//两个参数满足，返回true
	public bool getIsEqualPlace(TalkTemplate talk,int index1,int index2)
	{
		if (index1 >= 0 && index2>=0 && index1 < talk.isRightInts.Length && index2 < talk.isRightInts.Length) {
			// Only the side is compared; name and hero id are ignored.
			if ( talk.isRightInts[index1] == talk.isRightInts[index2]){
				return true;
			} else {
				return false;
			}
		}else{
			return false;
		}
	}
	//---------------------------按钮点击
	public void OnTouchClicked()
	{
		//如果在等待动画，不进行点击
		if (isLock) {
			return;
		}
		//如果是最后一句
		else if (talkIndex >= m_tempTalk.isRightInts.Length) {
			if(exitCall!=null){exitCall.Invoke();}
			OnBackclicked();
		}
		else {
            // Mid-dialogue, a touch tells the current side's box to show its whole line.
            bool heroAnimFlag = m_tempTalk.isRightInts[talkIndex] == 1;
			//-----左右移入移出的判断
			if (heroAnimFlag) {
				tasktalkR.setAllShowWords();
			} else {
				tasktalkL.setAllShowWords();
			}
		}
	}
	/// <summary>
	/// Hides without running exitCall; only the finish path and OnSkipClicked run it.
	/// </summary>
	public void OnBackclicked()
	{
		isShow = false;
		gameObject.transform.localPosition = new Vector3(5000,5000,0);
		leftHeroNode.gameObject.SetActive(false);
		rightHeroNode.gameObject.SetActive(false);
	}
	public void OnSkipClicked ()
	{
		if(exitCall!=null){exitCall.Invoke();}
		OnBackclicked();
	}
}
