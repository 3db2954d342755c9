/*
 * Draws one tier row of the cumulative-recharge panel. ActivityAllCZ adds this component to a
 * cloned row and calls initWidget with an AllCZData. The row caches its widgets once, then shows
 * the claimed, claimable or in-progress state with a fill bar and the tier's prize items. Clicking
 * the button on a finished tier sends a claim through SanguoNetGameActivity. On reply, it shows
 * the reward popup, marks the tier claimed in the panel's list and has the panel rebuild every
 * row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityAllCZPrefab : MonoBehaviour {
	
	private AllCZData m_data;
	private GameObject gridRoot;
	private GameObject btn_lingqu; //按钮领取
	private GameObject objGeted;
	
	private GameObject itembox; 
	private GameObject obj_jindu;
	private GameObject sprite_jindu;
	
	
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel LabelBtnLq;
	private UILabel label_left;
	private UILabel label_right;
	
	
	private bool isRead = false;
	
	/// <summary>
	/// The prefab is loaded once in initUI and cloned for each prize item.
	/// </summary>
	private string m_itemPath="UI/Prefab/itembox";
	private List<GameObject> listObj = new List<GameObject>();
	
	
	private void initUI()
	{
		if(isRead)
		{
			return ;
		}
		LabelBtnLq = SanguoPlayer.getObjByName (gameObject, "LabelBtnLq").GetComponent<UILabel>();
		gridRoot = SanguoPlayer.getObjByName (gameObject, "gridRoot");
		btn_lingqu = SanguoPlayer.getObjByName (gameObject, "btn_lingqu");	
		obj_jindu = SanguoPlayer.getObjByName (gameObject, "obj_jindu");
		sprite_jindu = SanguoPlayer.getObjByName (gameObject, "sprite_jindu");
		objGeted = SanguoPlayer.getObjByName (gameObject, "objGeted");
		label_rwTitle = SanguoPlayer.getObjByName (gameObject, "label_rwTitle").GetComponent<UILabel>();
		label_rwAward =SanguoPlayer.getObjByName (gameObject, "label_rwAward").GetComponent<UILabel>();
		label_left = SanguoPlayer.getObjByName (gameObject, "label_left").GetComponent<UILabel>();
		label_right = SanguoPlayer.getObjByName (gameObject, "label_right").GetComponent<UILabel>();
		
		itembox = Resources.Load(m_itemPath) as GameObject;
		
		// The click handler is registered only once, because initUI returns early on later calls.
		UIEventListener.Get ( btn_lingqu).onClick = FunBtnClick;
		
		
		isRead = true;
	}
	
	
	public void initWidget(AllCZData data)
	{
		m_data = data;
		initUI ();
		updateUI();
	}
	
	private void updateUI()
	{
		if(m_data.isGet)
		{
			objGeted.SetActive(true);
			btn_lingqu.SetActive(false);
			obj_jindu.SetActive(false);
		}
		else
		{
			obj_jindu.SetActive(true);
			objGeted.SetActive(false);
			// A finished tier shows a full bar, with both labels reading the threshold, such as
			// 500 and 500.
			if(m_data.isFinish)
			{
				btn_lingqu.SetActive(true);
				btn_lingqu.GetComponent<UISprite>().spriteName = "anjian0110";
				sprite_jindu.GetComponent<UISprite>().fillAmount=1f;
				label_left.text = m_data.czNum.ToString();
				label_right.text = m_data.czNum.ToString();
			}
			else
			{
				btn_lingqu.SetActive(true);
				btn_lingqu.GetComponent<UISprite>().spriteName = "anjian0109no";
				
				// Reads the total from the panel, so ActivityAllCZ.initWidget must have run first.
				// For example, allCZ 300 and czNum 500 give a fill of 0.6 with labels 300 and 500.
				float per = (float)ActivityAllCZ.instance.allCZ/(float)m_data.czNum;
				sprite_jindu.GetComponent<UISprite>().fillAmount=per;
				label_left.text = ActivityAllCZ.instance.allCZ.ToString();
				label_right.text = m_data.czNum.ToString();
			}
		}
		label_rwTitle.text = string.Format(LocalizationLoader.getNS(40763),m_data.czNum);
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelBtnLq.text= LocalizationLoader.getNS(30032);
		
		
		
		
		// Prize boxes from an earlier call are destroyed before the current ones are added.
		for(int i=0;i<listObj.Count;i++)
		{
			Destroy(listObj[i]);
		}
		listObj.Clear();
		List<SanguoItem> prizeItemList = SanguoPlayer.getSanguoItemsByPrizeSid(m_data.giftSid);
		
		for(int j=0;j<prizeItemList.Count;j++)
		{
			addItem(prizeItemList[j],itembox,"");
		}
		
		gridRoot.GetComponent<UIGrid>().repositionNow = true;
	}
	
	void FunBtnClick(GameObject obj)
	{
		// Clicks on unfinished tiers are ignored, even though the button stays visible with its
		// grey sprite.
		if(!m_data.isFinish)
		{
			return ;
		}
		SanguoNetGameActivity netGame = new SanguoNetGameActivity ();
		netGame.getAllCZGift(m_data.index,HandleNetMsg);
	}

	private void HandleNetMsg(NetMessageModel message)
	{
		Debug.Log("奖励返回");
		// The leading byte echoes the request's sub-operation. A refused claim comes as an error
		// code, which SanguoNetGameActivity.read handles without calling this.
		message.ReadByte();
		
		
		
		// The popup is built from the tier's prize template rather than from anything else read
		// from the message.
		SanguoReward newReward = SanguoPlayer.getPrizeTemplateToReward(PrizeTemplate.getPrizeTemplate((m_data.giftSid)));
		
		ArrayList rewardList = new ArrayList();
		rewardList.Add(newReward);
		AwardPopupPanel.instance.initWidget(rewardList, null, AwardPopupPanel.AwakePopupType.APT_Node);
		// This works only if index matches the tier's position in m_AllCZData.
		ActivityAllCZ.instance.m_AllCZData[m_data.index].isGet = true;
		// The rebuild destroys this row too, but Destroy is deferred to the end of the frame, so
		// the next line still runs.
		ActivityAllCZ.instance.updateUI();
		RunActivityPanel.instance.UpdateAllCZ();
	}
	
	private GameObject addItem(SanguoItem _info, GameObject moban, string _name = "" )
	{
		// Each clone is scaled to 0.75 under gridRoot and tracked in listObj so the next refresh
		// can remove it.
		GameObject itemBox = Instantiate(moban) as GameObject;
		itemBox.transform.parent = gridRoot.transform;
		itemBox.transform.localScale = new Vector3(0.75f,0.75f,1f);
		itemBox.transform.localPosition = Vector3.zero;
		itemBox.GetComponent<ItemBox>().setItem(_info,-1);
		
		itemBox.SetActive(true);
		
		listObj.Add(itemBox);
		
		return itemBox;
	}
}
