/*
 * Fills one achievement row from iteminfo. RefreshItemInfo looks up the row's child widgets by
 * name and reads the achievement template and its prize. It creates the reward item box once, then
 * draws one of three states chosen by iteminfo.statue. In state 0, the row shows either a red
 * unlock requirement or a progress bar, depending on whether the related feature is open. State 1
 * shows a claimable button, and state 2 shows the completed mark with the button hidden.
 * RefreshItemInfo must be called after iteminfo is set; with null it only logs an error.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementItemStatue : MonoBehaviour 
{
	/// <summary>
	/// Supplies what the row shows: sid selects the achievement template, statue selects the state
	/// and num is the progress count.
	/// </summary>
	public AchieveMentInfo iteminfo;
	
	private GameObject btn_lingqu;
	private GameObject sprite_wancheng;
	public  string itemPath ="UI/prefab/itembox";
	private GameObject obj_jindu;
	private UISprite sprite_renwuIcon;
	private UISprite sprite_jindu;
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel label_left;
	private UILabel label_right;
	private UILabel labelCjLq;
	private UILabel labelFunOpenDes;
	
	private UILabel LabelPrizeNum;
	private GameObject itemBox;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	
	/// <summary>
	/// Widgets are looked up again on every call, so the row can be refreshed after iteminfo
	/// changes.
	/// </summary>
	public void RefreshItemInfo()
	{
		if(iteminfo != null)
		{
			LabelPrizeNum = SanguoPlayer.getObjByName (gameObject, "LabelPrizeNum").GetComponent<UILabel>();
			labelFunOpenDes = SanguoPlayer.getObjByName(this.gameObject, "labelFunOpenDes").GetComponent<UILabel>();
			labelCjLq = SanguoPlayer.getObjByName(this.gameObject, "labelCjLq").GetComponent<UILabel>();
			labelCjLq.text = LocalizationLoader.getNS(30032);
			
			btn_lingqu = SanguoPlayer.getObjByName(this.gameObject, "btn_lingqu"); 
			sprite_wancheng = SanguoPlayer.getObjByName(this.gameObject, "sprite_wancheng"); 
			
			obj_jindu = SanguoPlayer.getObjByName(this.gameObject, "obj_jindu"); 
			sprite_renwuIcon = SanguoPlayer.getObjByName(this.gameObject, "sprite_renwuIcon").GetComponent<UISprite>() ; 
			sprite_jindu = SanguoPlayer.getObjByName (this.gameObject, "sprite_jindu").GetComponent<UISprite>();
			label_rwTitle = SanguoPlayer.getObjByName (this.gameObject, "label_rwTitle").GetComponent<UILabel>();
			label_rwAward =SanguoPlayer.getObjByName (this.gameObject, "label_rwAward").GetComponent<UILabel>();
			label_left = SanguoPlayer.getObjByName(this.gameObject, "label_left").GetComponent<UILabel>();
			label_right = SanguoPlayer.getObjByName(this.gameObject, "label_right").GetComponent<UILabel>();
			
			
			AchievementTemplate achievementInfo = AchievementTemplate.getAchievementTemplate(iteminfo.sid);
			sprite_renwuIcon.spriteName = achievementInfo.style.ToString();
			PrizeTemplate prize = PrizeTemplate.getPrizeTemplate(achievementInfo.prizeSid);
			
			System.Text.StringBuilder prizeItemFrontStr = new System.Text.StringBuilder();
			label_rwAward.text = LocalizationLoader.getNS(30031);
			// The template name holds a numeric localization key, parsed as a short; a non-numeric
			// name throws FormatException.
			label_rwTitle.text = LocalizationLoader.manager[short.Parse(achievementInfo.name)] +"";
			
			List<SanguoItem> prizeItemList = SanguoPlayer.getSanguoItemsByPrizeSid(achievementInfo.prizeSid);
			
			// The box is created only on the first refresh, so later refreshes reuse it instead of
			// stacking copies under the row.
			if(itemBox == null)
			{ 
				itemBox = Instantiate(Resources.Load(itemPath)) as GameObject; 
				itemBox.transform.parent = gameObject.transform; 
				itemBox. transform.localPosition = new Vector3(420f,17f,0f); 
				itemBox.transform.localScale = new Vector3(0.5f,0.5f,1f); 
			}
			
			// Only the first prize item is shown. With an empty list, the box and LabelPrizeNum
			// keep whatever they showed before.
			if(prizeItemList.Count>0)
			{
				
				itemBox.GetComponent<ItemBox> ().setItem(prizeItemList[0],-1);
				itemBox.GetComponent<ItemBox> ().setNumberLabel(false);
				LabelPrizeNum.text = "X"+prizeItemList[0].num.ToString();
				
			}
			// The quality background and frame of the box are hidden whether or not a prize was
			// set.
			itemBox.GetComponent<ItemBox>().itemQuaBg.gameObject.SetActive(false);
			
			SanguoPlayer.getObjByName(itemBox,"KuangSprite").SetActive(false);
			
			
			if(iteminfo.statue == 0) //未达成
			{
				sprite_wancheng.SetActive(false);
				btn_lingqu.SetActive(true);
				btn_lingqu.GetComponent<UISprite> ().spriteName = "anjian0109no";
				
				labelCjLq.color = new Color(156f/255f,135f/255f,119f/255f);
				labelCjLq.effectColor = new Color(36f/255f,22f/255f,11f/255f);

				
				// A result of 1 takes the progress-bar path. Any other value is used as a
				// NewFunOpenTemplate sid, whose errorDes is a localization key shown in red.
				int btnId = BtnFunManager.getInstance().CheckIsFunOpenByAchievementType (achievementInfo.eventType);
				
				if(btnId != 1) //功能开启
				{
					NewFunOpenTemplate nft = NewFunOpenTemplate.getNewFunTemplateBySid (btnId);
					labelFunOpenDes.text = "[ff0000]"+LocalizationLoader.getNS(int.Parse(nft.errorDes))+"[-]";
					labelFunOpenDes.gameObject.SetActive (true);
					
					// Raises the title to y 15 so the requirement line has room; the other branch
					// puts it back at y 0.
					label_rwTitle.gameObject.transform.localPosition =  new Vector3(-272f, 15f, 0f);

					obj_jindu.SetActive(false);
				}
				else
				{
					label_rwTitle.gameObject.transform.localPosition =  new Vector3(-272f, 0, 0f);
					
					labelFunOpenDes.gameObject.SetActive (false);
					
					// The bar is shown only when count is nonzero, which keeps the division below
					// defined, and never for event type 28.
					if(achievementInfo.count != 0 && achievementInfo.eventType != 28)
					{
						obj_jindu.SetActive(true);
						// For example, num 3 and count 5 give 0.6, so the bar is scaled to 0.6 in
						// x. Num 7 and count 5 give 1.4, which is clamped to a full bar, while the
						// labels still read 7 and 5.
						float per = (float)iteminfo.num/(float)achievementInfo.count;
						if(per>1) per = 1;
						sprite_jindu.gameObject.transform.localScale = new Vector3(per,1f,1f);
						label_left.text = iteminfo.num + "";
						label_right.text = achievementInfo.count + "";
					}else
					{
						obj_jindu.SetActive(false);
					}
				}
			}
			else if(iteminfo.statue == 1) //已达成
			{
				obj_jindu.SetActive(false);
				labelFunOpenDes.gameObject.SetActive (false);
				sprite_wancheng.SetActive(false);
				btn_lingqu.SetActive(true);
				btn_lingqu.GetComponent<UISprite> ().spriteName = "anjian0110";
				
				// The claimable state styles the label with gradient colours, while state 0 sets a
				// plain colour.
				labelCjLq.gradientTop = new Color(255f/255f,247f/255f,231f/255f);
				labelCjLq.gradientBottom = new Color(255f/255f,227f/255f,173f/255f);
				labelCjLq.effectColor = new Color(0f/255f,8f/255f,8f/255f);
			}
			else if(iteminfo.statue == 2) //已领取
			{
				obj_jindu.SetActive(false);
				labelFunOpenDes.gameObject.SetActive (false);
				sprite_wancheng.SetActive(true);
				btn_lingqu.SetActive(false);
				
			}
		}else
		{
			Debug.LogError("成就ITEM数据为空");
		}
	}
}
