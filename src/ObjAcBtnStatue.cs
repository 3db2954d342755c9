/*
 * Drives one reward-box button. RefreshInfo binds its parts, shows m_info.Key as its value, and
 * picks the sprite, animation and glow from statue and index, while clicks go to
 * RenwuChengjiuPanel. A held press is timed in Update, and after pressDuration it calls longPress
 * once, which fills and places the panel's LabelLongPress; releasing the press hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjAcBtnStatue : MonoBehaviour
{
	public KeyValuePair<int, int> m_info = new KeyValuePair<int, int>();
	public UISprite btnBox;
	public UILabel LabelValue;
	public int statue;
	public int index;
	Animator box_ani;
	GameObject glow;

	bool isPressIng = false;
	float pressDuration = 0.5f;
	float curPressTime = 0f;

	void Start() 
	{
	}
	
	void Update() 
	{
		if (isPressIng) 
		{
			curPressTime += Time.deltaTime;
			if (curPressTime >= pressDuration)
			{
				curPressTime = 0;
				isPressIng = false;
				//给出提示
				longPress();
			}
		}
	}

	public void RefreshInfo()
	{
		box_ani  = SanguoPlayer.getObjByName(gameObject,"box_ani").GetComponent<Animator>();
		glow     = SanguoPlayer.getObjByName(gameObject,"glow");
        btnBox   = SanguoPlayer.getObjByName(gameObject,"btnBox").GetComponent<UISprite>();
        LabelValue = SanguoPlayer.getObjByName(gameObject,"LabelValue").GetComponent<UILabel>();

        LabelValue.text = m_info.Key.ToString();
        UIEventListener.Get(btnBox.gameObject).onPress = FunOnPress;

        // Maps index into 1..4 for the sprite name: index 4 gives 0 and so becomes 4, while index
        // 5 gives 1.
        int fixIndex = index % 4;
		fixIndex = fixIndex == 0 ? 4 : fixIndex;

		// statue 0 and 1 share the "_no" sprite and differ only in animation and glow; any other
		// value uses the plain sprite.
		if (statue == 0) 
		{
			box_ani.enabled = false;
			glow.SetActive(false);
			btnBox.spriteName = "0baoxiang" + fixIndex + "_no";
		}
		else if (statue == 1) 
		{
			box_ani.enabled = true;
			glow.SetActive(true);
			btnBox.spriteName = "0baoxiang" + fixIndex + "_no";
		}
		else 
		{
			box_ani.enabled = false;
			glow.SetActive(false);
			btnBox.spriteName = "0baoxiang" + fixIndex;
		}

        UIEventListener.Get(btnBox.gameObject).onClick = RenwuChengjiuPanel.instance.GetActivityBtnClick;
	}


	public void FunOnPress(GameObject obj,bool isPress) 
	{
		if (isPress) 
		{
			curPressTime = 0f;
			isPressIng = true;
		} 
		else 
		{
			curPressTime = 0;
			isPressIng = false;
			RenwuChengjiuPanel.instance.LabelLongPress.gameObject.SetActive(false);
		}
	}

	//长按箱子弹出奖品信息
	public void longPress()
	{
		AcRewardTemplate act = AcRewardTemplate.getAcRewardTemplate(3001);
		// index is 1-based here, so index 1 reads desList[0].
		string des = LocalizationLoader.getNS(act.desList[index-1]);
		RenwuChengjiuPanel.instance.LabelLongPress.text = des;

		string[] strArr = des.Split('*');

		RenwuChengjiuPanel.instance.LabelLongPress.gameObject.SetActive(true);

		Vector3 tmpPos = this.gameObject.transform.localPosition;
		// The label rises 24 units for each extra '*'-separated part, so a text with two '*' has
		// three parts and y = 490 + 2*24 = 538.
		int line = strArr.Length;
		RenwuChengjiuPanel.instance.LabelLongPress.gameObject.transform.localPosition = 
			new Vector3(tmpPos.x - 70, 490 + (line -1)* 24, tmpPos.z);

	}

}
