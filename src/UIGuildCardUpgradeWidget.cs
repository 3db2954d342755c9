/*
 * Drives a two-tab guild card panel: one tab places up to three unlocked cards into top slots, the
 * other lists every card and opens a detail dialog that spends guild contribution to raise a
 * card's level. initWidget wires the buttons, fills the placement tab from OnTopCard and
 * TotalCard, and starts a coroutine that rebuilds the level-up list a moment later. Clicks on
 * small cards and on slots move card objects between ObjCardRoot and ObjOnTopRoot with 0.5 second
 * tweens, keep m_topList in step, and lock input through isMove until the tween ends. Closing
 * sends m_topList to the server only after a placement click, then hides the panel by moving it
 * far off-screen. An upgrade deducts contribution locally and sends a request; the reply raises
 * the matching TotalCard level and redraws the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGuildCardUpgradeWidget : MonoBehaviour
{
		/// <summary>
		/// Set in Awake, so it refers to the last instance to wake.
		/// </summary>
		public static UIGuildCardUpgradeWidget instance;
		/// <summary>
		/// Level cap: BtnSureLevelUp refuses upgrades at or above it, and InitAndShowLvUpInfo shows
		/// the full-level state once a card reaches it.
		/// </summary>
		public static int CardMaxLevel = 20;//卡牌的最高等级
		GameObject BtnCardSupport;
		GameObject BtnCardLevelUp;

		GameObject spriteBtn01;
		GameObject spriteBtn02;

		GameObject ObjCardRoot;
		GameObject ObjCardSupport;

		GameObject ObjCardLevelUp;
		GameObject ObjSureLevelUp;

		GameObject btnCloseCardUpgrade;

		GameObject ObjOnTopRoot;

		UIInput inputCast;
		GuildCardTemplate m_currentUpCardTem; 
		CardInfo m_curCardInfo;

		/// <summary>
		/// retunCardLvUp reads this to find the GuildCardLevelUpItem to refresh, so it must be set
		/// before an upgrade reply arrives.
		/// </summary>
		public GameObject m_curUpSelectedItem;//卡牌升级时记录当前选中的卡牌
		public GameObject curMoveDownObj;
		public GameObject currentMoveTrail;

		/// <summary>
		/// Read-only here: InitCardSupportUI seeds the slots from it in order and leaves these sids
		/// out of the small-card row, while m_topList is the editable copy.
		/// </summary>
		public List<int> OnTopCard = new List<int>();//构建类还传回来的数据
		/// <summary>
		/// Set by any card or slot click, even one that ends in the starting layout, and decides
		/// whether closing sends m_topList to the server.
		/// </summary>
		bool isUpChange = false; //卡牌布阵是否改变
		public List<CardInfo> TotalCard = new List<CardInfo>();//构建类还传回来的数据

		private string CardPath = "UI/Prefab/GuildCard";
		/// <summary>
		/// Sids now in the top slots, at most three; rebuilt by InitCardSupportUI, edited by
		/// FunOnCard and FunDownCard, and sent as the layout on close.
		/// </summary>
		public  List<int> m_topList = new List<int>();
		/// <summary>
		/// The three fixed slot objects collected in initWidget; their order is the slot order
		/// matched against OnTopCard.
		/// </summary>
		public List<GameObject> topItmes = new List<GameObject>();

		UILabel LabelSupport;
		UILabel LabelLevelUp;

		/// <summary>
		/// True while a 0.5 second move tween runs; both click handlers return early until
		/// CallBackAfterup or CallBackAfterDown clears it, so a second click cannot start an
		/// overlapping move.
		/// </summary>
		bool isMove = false;
		void Awake()
		{
				instance = this;
				// The panel is hidden by parking it at 5000,5000 rather than deactivating it;
				// initWidget brings it to the origin and OnClickBack parks it again.
				this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		}
	
		
		public void initWidget()
		{
				// Both flags are reset on each open, so a move lock or layout change left from a
				// previous session cannot block clicks or force a save.
				isMove = false;
				isUpChange = false;

				this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				LabelSupport = SanguoPlayer.getObjByName(gameObject, "LabelSupport").GetComponent<UILabel>();
				LabelLevelUp = SanguoPlayer.getObjByName(gameObject, "LabelLevelUp").GetComponent<UILabel>();
				LabelSupport.text = LocalizationLoader.getNS(30175);
				LabelLevelUp.text = LocalizationLoader.getNS(30176);
				btnCloseCardUpgrade = SanguoPlayer.getObjByName(gameObject, "btnCloseCardUpgrade");
				UIEventListener.Get(btnCloseCardUpgrade).onClick = FunBtnClick;

				ObjCardSupport = SanguoPlayer.getObjByName(this.gameObject, "ObjCardSupport");
				ObjCardLevelUp = SanguoPlayer.getObjByName(this.gameObject, "ObjCardLevelUp");
				ObjSureLevelUp = SanguoPlayer.getObjByName(this.gameObject, "ObjSureLevelUp");
    
				BtnCardSupport = SanguoPlayer.getObjByName(this.gameObject, "BtnCardSupport");
				BtnCardLevelUp = SanguoPlayer.getObjByName(this.gameObject, "BtnCardLevelUp");

				spriteBtn01 = SanguoPlayer.getObjByName(BtnCardSupport, "SpriteBtnLight");
				spriteBtn02 = SanguoPlayer.getObjByName(BtnCardLevelUp, "SpriteBtnLight");
    
				GameObject ob1 = SanguoPlayer.getObjByName(this.gameObject, "topItme1");
				GameObject ob2 = SanguoPlayer.getObjByName(this.gameObject, "topItme2");
				GameObject ob3 = SanguoPlayer.getObjByName(this.gameObject, "topItme3");
				topItmes.Clear();
				topItmes.Add(ob1);
				topItmes.Add(ob2);
				topItmes.Add(ob3);

				for (int i = 0; i < topItmes.Count; i++) {
						UIEventListener.Get(topItmes[i]).onClick = FunDownCard;
				}
    
				UIEventListener.Get(BtnCardLevelUp).onClick = FunBtnClick;
				UIEventListener.Get(BtnCardSupport).onClick = FunBtnClick;

				// Opens on the placement tab, matching the highlighted first button.
				spriteBtn01.SetActive(true);
				spriteBtn02.SetActive(false);
				ObjCardSupport.SetActive(true);
				ObjCardLevelUp.SetActive(false);

				// The placement tab is built at once; the level-up list follows through the
				// coroutine, whose string name must match InitCardLevelUpUI.
				InitCardSupportUI();
				StartCoroutine("InitCardLevelUpUI");//升级按钮的删除，需延后，
		}

		//按钮事件处理
		public void FunBtnClick(GameObject obj)
		{
				switch (obj.name)
				{
				case "btnCloseCardUpgrade":
						// After a placement click, closing waits for the server and
						// returnRequestUpCard hides the panel on reply; otherwise the panel closes
						// at once.
						if (isUpChange) { //进行卡牌修改再关闭的逻辑
								SanguoNetArmyGroupActivity node = new SanguoNetArmyGroupActivity();
								// The count is cast to byte; m_topList holds at most three sids,
								// so it fits.
								node.requestSetUpCard((byte)m_topList.Count, m_topList, returnRequestUpCard); 
						} else { 
								OnClickBack();
						}
						break;
				case "BtnCardSupport":
						ObjCardSupport.SetActive(true);
						ObjCardLevelUp.SetActive(false);
						spriteBtn01.SetActive(true);
						spriteBtn02.SetActive(false);
						SetBtnLabelColor(1);
						// Switching back re-points the top slots at current TotalCard entries, so
						// levels raised on the other tab show.
						RefreshOnTopCardInfo();
						break;
				case "BtnCardLevelUp":
						ObjCardSupport.SetActive(false);
						ObjCardLevelUp.SetActive(true);
						spriteBtn01.SetActive(false);
						spriteBtn02.SetActive(true);
						SetBtnLabelColor(2);
						break;
				case "btnClose":
						ObjSureLevelUp.SetActive(false);
						break;
				case "BtnClean":
						if (inputCast != null)
						{
								// Resets the cast input's label text to 0.
								inputCast.label.text = "" + 0 + "";
						}
						break;
				case "BtnSureLevelUp":
						// Cost is indexed by current level minus one, so a level 3 card needs
						// needExpList[2]. Contribution is subtracted locally before the request is
						// sent.
						if (m_curCardInfo.level < CardMaxLevel)
						{
								if (UiGuildMainUiWidget.instance.m_guildInfo.m_contribution >= m_currentUpCardTem.needExpList[m_curCardInfo.level - 1])
								{
										UiGuildMainUiWidget.instance.m_guildInfo.m_contribution -= m_currentUpCardTem.needExpList[m_curCardInfo.level - 1];
										SanguoNetArmyGroupActivity node = new SanguoNetArmyGroupActivity();
										node.requestCardLevelUp((short)m_curCardInfo.sid, retunCardLvUp);
								}
								else
								{
										// With too little contribution a single-button popup
										// appears and nothing is sent.
										PopupLayer.instance.initWidget(LocalizationLoader.getNS(30183), null, null);
										PopupLayer.instance.setShow2Button(false);
								}
						} 
						else
						{
								PopupLayer.instance.initWidget(LocalizationLoader.getNS(30182), null, null);
								PopupLayer.instance.setShow2Button(false);
						}
						break;
				default:
						break;
				}
		}
		// SetBtnLabelColor设置切换按钮时，其label的颜色变换，用于标记选择按钮
		public void SetBtnLabelColor(int _index)
		{
				// Index 1 brightens the support label and dims the level-up label; any other value
				// does the reverse.
				if (_index == 1)
				{
						LabelLevelUp.gradientTop = new Color(135f / 255, 114f / 255, 85f / 255);
						LabelLevelUp.gradientBottom = new Color(115f / 255, 89f / 255, 57f / 255);
						LabelLevelUp.effectColor = new Color(0, 8f / 255, 8f / 255);
      
						LabelSupport.gradientTop = new Color(1, 248f / 255, 231f / 255);
						LabelSupport.gradientBottom = new Color(1, 227f / 255, 173f / 255);
						LabelSupport.effectColor = new Color(0, 8f / 255, 8f / 255);
				}
				else
				{
						LabelSupport.gradientTop = new Color(135f / 255, 114f / 255, 85f / 255);
						LabelSupport.gradientBottom = new Color(115f / 255, 89f / 255, 57f / 255);
						LabelSupport.effectColor = new Color(0, 8f / 255, 8f / 255);
      
						LabelLevelUp.gradientTop = new Color(1, 248f / 255, 231f / 255);
						LabelLevelUp.gradientBottom = new Color(1, 227f / 255, 173f / 255);
						LabelLevelUp.effectColor = new Color(0, 8f / 255, 8f / 255);
				}
		}
		//用于更新棋盘状态
		public void RefreshOnTopCardInfo()
		{
				// Slots with no card are skipped, and a slot whose sid is missing from TotalCard
				// keeps its old info.
				if (topItmes.Count > 0)
				{
						for (int i = 0; i < topItmes.Count; i++)
						{
								GuildCardTopItem info = topItmes[i].GetComponent<GuildCardTopItem>();
								if (info.m_info != null) {
										for (int j = 0; j < TotalCard.Count; j++) {
												if (TotalCard[j].sid == info.m_info.sid) {
														// Swapping in the TotalCard entry lets the slot show
														// data changed there, such as a raised level.
														info.m_info = TotalCard[j];
														info.RefreshIinfo();
														break;
												}
										}
								} 
						}
				}
		}
		//布阵返回，关闭
		public void returnRequestUpCard(NetMessageModel message)
		{
				Debug.Log("修改卡牌布阵的返回");
				// Reads the status byte from the reply and closes the panel whatever its value.
				byte result = message.ReadByte();
				OnClickBack();
		}
		//卡牌升级返回，刷新
		public void retunCardLvUp(NetMessageModel message)
		{
				Debug.Log("卡牌升级返回");
				// Reads the status byte, then raises the level of the TotalCard entry whose sid
				// matches the selected item by one.
				byte result = message.ReadByte();
				GuildCardLevelUpItem info = m_curUpSelectedItem.GetComponent<GuildCardLevelUpItem>();
				for (int i = 0; i < TotalCard.Count; i++)
				{
						if (TotalCard[i].sid == info.m_info.sid)
						{
								// CardInfo is a reference type here, and level-up items for
								// unlocked cards hold these same TotalCard objects, so info.m_info
								// sees the new level without a copy.
								TotalCard[i].level = TotalCard[i].level + 1;//变更化最本地的等级数据
						}
				}
				info.refreshInfo();//刷新自己
				// Reopens the detail dialog with the new level, so cost and description move to
				// the next step.
				InitAndShowLvUpInfo(info.m_info);//显示选中的卡牌信息
				UIDialogManager.getInstance().ShowSuccessEffect(gameObject, "gonghuimeishuzi6");
		}

		//初始化上阵tab里的，变更选中逻辑只更新下面的小卡牌的图片坐标和上面三个格子里的坐标和图片 ObjCardSupport相关的

		public void InitCardSupportUI()
		{
				// m_topList is rebuilt from OnTopCard below, dropping any unsaved clicks from an
				// earlier open.
				m_topList.Clear();
				ObjCardRoot = SanguoPlayer.getObjByName(this.ObjCardSupport, "ObjCardRoot");
				ObjOnTopRoot = SanguoPlayer.getObjByName(this.ObjCardSupport, "ObjOnTopRoot");

				// One prefab serves both the cards over the slots and the small cards in the row.
				Object cardPrefab = Resources.Load(CardPath) as GameObject;

				//布置上面三个格子
				for (int i = 0; i < topItmes.Count; i++)
				{
						// All three slots are emptied first, so slots beyond OnTopCard's length
						// end up empty.
						GuildCardTopItem cardItem = topItmes[i].GetComponent<GuildCardTopItem>();
						cardItem.m_info = null;
						cardItem.RefreshIinfo();
				}
				//先删除格子里已经上阵的卡牌
				GuildCardTopItem[] itmes = ObjOnTopRoot.GetComponentsInChildren<GuildCardTopItem>(true);
				for (int i = 0; i < itmes.Length; i++)
				{
						// Only the three slot objects survive; every other GuildCardTopItem under
						// ObjOnTopRoot is a card placed earlier and is destroyed, so the new
						// placement does not stack on old ones.
						if (!itmes[i].gameObject.name.Equals("topItme1") && !itmes[i].gameObject.name.Equals("topItme2") && !itmes[i].gameObject.name.Equals("topItme3"))
						{
								DestroyImmediate(itmes[i].gameObject);
						}
				}
				for (int i = 0; i < topItmes.Count; i++)
				{
						GuildCardTopItem cardItem = topItmes[i].GetComponent<GuildCardTopItem>();
						// Slot i takes OnTopCard[i]; a sid not found in TotalCard leaves the slot
						// empty and is not added to m_topList.
						if (i < OnTopCard.Count) {
								for (int j = 0; j < TotalCard.Count; j++)
								{
										if (TotalCard[j].sid == OnTopCard[i])
										{
												cardItem.m_info = TotalCard[j];
												cardItem.RefreshIinfo();

												GameObject ob = Instantiate(cardPrefab) as GameObject;
												ob.transform.parent = ObjOnTopRoot.transform;
												ob.transform.localScale = new Vector3(1.5f, 1.5f, 1f);//缩放属性还影响坐标属性
												// The offset of 1 and 46.5 sets the card over its
												// slot; FunOnCard uses the same offset when tweening
												// a card up.
												ob.transform.localPosition = new Vector3(cardItem.gameObject.transform.localPosition.x + 1, cardItem.gameObject.transform.localPosition.y + 46.5f, cardItem.gameObject.transform.localPosition.z);
												// Naming the object by sid is how FunDownCard finds
												// it again.
												ob.name = OnTopCard[i].ToString();
												ob.SetActive(true);
												GuildCardTopItem item = ob.AddComponent<GuildCardTopItem>();
												item.m_info = TotalCard[j];
                      
												UIEventListener.Get(ob).onClick = FunOnCard;
                      
												// With its collider off the card takes no clicks, so
												// clicks reach the slot beneath, which calls
												// FunDownCard.
												ob.GetComponent<BoxCollider>().enabled=false;
												UISprite sp1 = SanguoPlayer.getObjByName(ob, "SpriteIcon").GetComponent<UISprite>();
												GuildCardTemplate tem = GuildCardTemplate.getGuildCardBySid(TotalCard[j].sid);
												sp1.spriteName = tem.sprite;
							//records
												m_topList.Add(OnTopCard[i]);
												break;
										}
								}
						}
				}

				List<GuildCardTemplate> list = GuildCardTemplate.getGuildCards();//这个数据完全是写死的基本静态数据
				// Without the true flag only active children are found; they are removed before
				// the row is rebuilt.
				GuildCardTopItem[] items = ObjCardRoot.GetComponentsInChildren<GuildCardTopItem>();
				for (int i = 0; i < items.Length; i++)
				{
						DestroyImmediate(items[i].gameObject);
				}
			//移除已经上阵的卡牌
				for (int i = 0; i < list.Count; i++)
				{
						// Cards already on top are left out of the row; locked ones stay in but
						// get level -1 and a lock icon, which FunOnCard treats as not selectable.
						if (!OnTopCard.Contains(list[i].sid))
						{
								GameObject ob = Instantiate(cardPrefab) as GameObject;
								ob.transform.parent = ObjCardRoot.transform;
								ob.transform.localScale = Vector3.one;
								ob.transform.localPosition = Vector3.zero;

								ob.name = list[i].sid.ToString();
								ob.SetActive(true);
								setBkShow(ob,true);

								GuildCardTopItem item = ob.AddComponent<GuildCardTopItem>();
								if (isContainSid(TotalCard,list[i].sid)){
										//已开启
										item.m_info = getCardInfoBySid(TotalCard,list[i].sid);
								} else {
										//未开启
										item.m_info = new CardInfo();
										item.m_info.sid = list[i].sid;
										item.m_info.level = -1;//-1代表未开启
										SanguoPlayer.getObjByName(ob, "SpriteIconLock").SetActive(true);
								}
								UISprite sp = SanguoPlayer.getObjByName(ob, "SpriteIcon").GetComponent<UISprite>();
								sp.spriteName = list[i].sprite;
                
								UIEventListener.Get(ob).onClick = FunOnCard;
                
						}
				}
				//再整理已经布好的牌
				ObjCardRoot.GetComponent<UIGrid>().repositionNow = true;
		}
		//根据Sid取卡牌信息
		public CardInfo getCardInfoBySid(List<CardInfo> _list, int _sid){
				// Linear scan returning the first entry with the sid, or null when none matches,
				// including on an empty list.
				for(int i=0;i<_list.Count;i++){
						if(_sid==_list[i].sid){
								return _list[i];
						}
				}
				return null;
		}

		//判断卡牌信息是否已开启，即，同步数据中包含此sid
		public bool isContainSid(List<CardInfo> _list, int _sid){
				// Same scan as getCardInfoBySid, but it only reports whether the sid is present.
				for(int i=0;i<_list.Count;i++){
						if(_list[i].sid==_sid){
								return true;
						}
				}
				return false;
		}
	
		//点击小牌 并传值sid
		public void FunOnCard(GameObject obj)
		{
				// Ignores clicks while a previous move tween is running.
				if (isMove == true)return;
				AudioSourcePrefab.instance.audio[12].Play();
				isUpChange = true;
				Vector3 pos = Vector3.zero;
				GuildCardTopItem temp = obj.GetComponent<GuildCardTopItem>();
				// Locked cards, marked with level -1, cannot be placed.
				if(temp.m_info.level==-1){isMove=false;return;}//未开启的情况
				// There are three slots, so a fourth card gets a popup and no move.
				if (m_topList.Count >= 3)
				{ 
						isMove = false;
						PopupLayer.instance.initWidget(LocalizationLoader.getNS(30181), null, null);
						PopupLayer.instance.setShow2Button(false);
						return; 
				}
				if (temp.m_info != null)
				{
						if (!m_topList.Contains(temp.m_info.sid))
						{
								m_topList.Add(temp.m_info.sid);
						}
				}
				// Walks slots and placed cards in hierarchy order and takes the first with no
				// info, so the card fills the leftmost empty slot; pos stays at zero if none is
				// free.
				GuildCardTopItem[] items = ObjOnTopRoot.GetComponentsInChildren<GuildCardTopItem>(true);
				for (int i = 0; i < items.Length; i++)
				{
						if (items[i].m_info == null)
						{
								pos = new Vector3(items[i].gameObject.transform.localPosition.x + 1, items[i].gameObject.transform.localPosition.y + 46.5f, items[i].gameObject.transform.localPosition.z);
								items[i].m_info = temp.m_info;
								items[i].RefreshIinfo();
								break;
						}
				}
				// Reparenting before the row is scanned below keeps the moving card out of the
				// shift.
				obj.transform.parent = ObjOnTopRoot.transform;
				obj.SetActive(false);
				obj.SetActive(true);
				currentMoveTrail = SanguoPlayer.getObjByName(obj,"UI_newfunopen_trail");
				currentMoveTrail.SetActive(true);
				// Moves and scales to 1.5 over 0.5 seconds, matching the size of cards placed by
				// InitCardSupportUI.
				LeanTween.moveLocal(obj, pos, 0.5f);
				LeanTween.scale(obj, new Vector3(1.5f, 1.5f, 1f), 0.5f);
				obj.GetComponent<BoxCollider>().enabled=false;
				GuildCardTopItem[] itms = ObjCardRoot.GetComponentsInChildren<GuildCardTopItem>(true);
				for (int i = 0; i < itms.Length; i++)
				{
						// Cards with a larger sid slide 140 left to close the gap: with row sids
						// 2, 5 and 8 and card 5 picked, card 8 moves left one place.
						if (itms[i].m_info.sid > temp.m_info.sid)
						{
								LeanTween.moveLocal(itms[i].gameObject, new Vector3(itms[i].gameObject.transform.localPosition.x - 140, itms[i].gameObject.transform.localPosition.y, itms[i].gameObject.transform.localPosition.z), 0.5f);
						}
				}
				// Fires after the same 0.5 seconds as the tweens, to hide the trail and release
				// isMove.
				LeanTween.delayedCall(obj, 0.5f, CallBackAfterup);
				setBkShow(obj,false);
				isMove = true;
		}
		public void CallBackAfterup()
		{
				if (currentMoveTrail != null)
				{
						currentMoveTrail.SetActive(false);
				}
				isMove = false;
		}
		//点击大牌
		public void FunDownCard(GameObject obj)
		{
				// Ignores clicks while a previous move tween is running.
				if (isMove == true)return;
				AudioSourcePrefab.instance.audio[12].Play();
				isUpChange = true;
				Vector3 pos = Vector3.zero;
				int cnt = 0;
				bool isRight = false;
				GuildCardTopItem temp = obj.GetComponent<GuildCardTopItem>();
				// An empty slot has no info, and the click only clears isMove.
				if(temp.m_info!=null){
				if (m_topList.Contains(temp.m_info.sid))
				{
						m_topList.Remove(temp.m_info.sid);
				}
				// Finds the placed card under ObjOnTopRoot by its sid name.
				curMoveDownObj = SanguoPlayer.getObjByName(this.ObjOnTopRoot, temp.m_info.sid.ToString());
				GuildCardTopItem[] items = ObjCardRoot.GetComponentsInChildren<GuildCardTopItem>(true);
				if (items.Length == 0)
				{
						pos = new Vector3(0, 0, 0);
				}
				else
				{
						// cnt counts remaining row cards with a smaller sid, which is the
						// returning card's place in the sid-ordered row.
						for (int i = 0; i < items.Length; i++)
						{
								if (temp.m_info.sid > items[i].m_info.sid)
								{
										cnt++;
								}
						}
				}
				// Example: returning sid 7 with row sids 3, 5 and 9 gives cnt 2 and x 280, while
				// card 9 shifts right by 140 below. An empty row gives x 0.
				pos = new Vector3(140 * cnt, 0, 0);

				// Reparenting comes after items was gathered, so the returning card is not counted
				// or shifted.
				curMoveDownObj.transform.parent = ObjCardRoot.transform;
				LeanTween.moveLocal(curMoveDownObj, pos, 0.5f);
				LeanTween.scale(curMoveDownObj, Vector3.one, 0.5f);
				currentMoveTrail = SanguoPlayer.getObjByName(curMoveDownObj, "UI_newfunopen_trail");
				currentMoveTrail.SetActive(true);
				for (int i = 0; i < items.Length; i++)
				{
						if (items[i].m_info.sid > temp.m_info.sid)
						{ 
								LeanTween.moveLocal(items[i].gameObject, new Vector3(items[i].gameObject.transform.localPosition.x + 140, items[i].gameObject.transform.localPosition.y, items[i].gameObject.transform.localPosition.z), 0.5f);
						}
				}
				// Clearing the slot's info makes it the free slot FunOnCard looks for.
				temp.m_info = null;
				temp.RefreshIinfo();
				// Turns the collider back on so the card can be clicked to go up again.
				curMoveDownObj.GetComponent<BoxCollider>().enabled = true;
				LeanTween.delayedCall(curMoveDownObj,0.5f, CallBackAfterDown);
				setBkShow(curMoveDownObj,true);
				isMove = true;
				} else {
						isMove=false;
				}
		}
		//设置牌得背景圈是否显示
		public void setBkShow(GameObject obj,       bool                     isShow)
		{
				// Expects a child named SpriteBk on every card passed in.
				GameObject ob=SanguoPlayer.getObjByName(obj,"SpriteBk");
				ob.SetActive(isShow);
		}

		/// <summary>
		/// Runs 0.5 seconds after FunDownCard: toggles the card off and on, hides the trail and
		/// lifts the move lock.
		/// </summary>
		public void CallBackAfterDown(){
				curMoveDownObj.SetActive(false);
				curMoveDownObj.SetActive(true);
				if (currentMoveTrail != null)
				{
						currentMoveTrail.SetActive(false);
				}
				isMove = false;
		}


		////刷新牌得状态，及包装所有的牌小组件
		IEnumerator InitCardLevelUpUI()
{
    	// 0.01 seconds of game time pass before the old level-up items are destroyed and rebuilt.
    	yield return new WaitForSeconds(0.01f);
			// This local shadows the field of the same name and refers to the level-up tab's root.
			GameObject ObjCardRoot = SanguoPlayer.getObjByName(this.ObjCardLevelUp, "ObjCardRoot");//牌得父类
			GameObject ObjCardItem = SanguoPlayer.getObjByName(this.ObjCardLevelUp, "ObjCardItem");//单个牌的样子

			GuildCardLevelUpItem[] statues = ObjCardRoot.GetComponentsInChildren<GuildCardLevelUpItem>(true);//所有牌，删除原有的牌
			for (int i = 0; i < statues.Length; i++)
			{
					DestroyImmediate(statues[i].gameObject);
			}
			// Looks up manager[i + 1] for i from 0 to Count - 1, so entries 1 through Count are
			// read.
			for (int i = 0; i < GuildCardTemplate.manager.Count; i++)//构建卡集（已解锁卡+未解锁卡=全卡集）
			{
					// Locked cards get a fresh item holding only the sid; unlocked ones take the
					// shared TotalCard entry, which is how retunCardLvUp's level change reaches
					// them.
					bool isOpen = isCardOpen(GuildCardTemplate.manager[i + 1].sid);
					if (!isOpen)
					{
							GameObject target = Instantiate(ObjCardItem) as GameObject;
							target.transform.parent = ObjCardRoot.transform;
							target.transform.localScale = Vector3.one;
							target.transform.localPosition = Vector3.zero;

							target.SetActive(true);//激活原有的物体
							GuildCardLevelUpItem cardItem = target.AddComponent<GuildCardLevelUpItem>();
							cardItem.m_info.sid = GuildCardTemplate.manager[i + 1].sid;
							cardItem.refreshInfo();//刷新状态
					}
					else
					{
							for (int j = 0; j < TotalCard.Count; j++)
							{
									if (TotalCard[j].sid == GuildCardTemplate.manager[i + 1].sid)
									{
											GameObject target = Instantiate(ObjCardItem) as GameObject;
											target.transform.parent = ObjCardRoot.transform;
											target.transform.localScale = Vector3.one;
											target.transform.localPosition = Vector3.zero;

											target.SetActive(true);
											GuildCardLevelUpItem cardItem = target.AddComponent<GuildCardLevelUpItem>();
											cardItem.m_info = TotalCard[j];
											cardItem.refreshInfo();
											break;
									}
							}
					}
			}
			// Asks the grid to arrange the rebuilt items.
			ObjCardRoot.GetComponent<UIGrid>().repositionNow = true;
}
	
		//初始化并展现升级详情窗口
		public void InitAndShowLvUpInfo(CardInfo info)
		{
				// Both dialog buttons are rewired on each call; assigning onClick replaces the
				// previous handler, so repeated opens do not stack handlers.
				ObjSureLevelUp.SetActive(true);
				GameObject btnClose = SanguoPlayer.getObjByName(ObjSureLevelUp, "btnClose");
				GameObject BtnSureLevelUp = SanguoPlayer.getObjByName(ObjSureLevelUp, "BtnSureLevelUp");
				SanguoPlayer.getObjByName(BtnSureLevelUp, "Label").GetComponent<UILabel>().text=LocalizationLoader.getNS(40039);

				UIEventListener.Get(btnClose).onClick = FunBtnClick;
				UIEventListener.Get(BtnSureLevelUp).onClick = FunBtnClick;

				GameObject objCr = SanguoPlayer.getObjByName(ObjSureLevelUp, "objCr");

				UILabel LabelCardDes = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCardDes").GetComponent<UILabel>();
				UILabel LabelCardLevel = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCardLevel").GetComponent<UILabel>();
				UILabel LabelCardName = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCardName").GetComponent<UILabel>();
				UILabel LabelCr = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCr").GetComponent<UILabel>();
				UILabel LabelCrOwn = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCrOwn").GetComponent<UILabel>();
				UILabel LabelCrOwnNum = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCrOwnNum").GetComponent<UILabel>();
				UILabel LabelCrCastNum = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCrCastNum").GetComponent<UILabel>();
				UILabel LabelCardDesTitle = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelCardDesTitle").GetComponent<UILabel>();
				LabelCardDesTitle.text = LocalizationLoader.getNS(30184) + ":";
				UILabel LabelFulled = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelFulled").GetComponent<UILabel>();
				UILabel LabelTitle = SanguoPlayer.getObjByName(ObjSureLevelUp, "LabelTitle").GetComponent<UILabel>();
				LabelTitle.text = LocalizationLoader.getNS(30179);
				LabelFulled.text = LocalizationLoader.getNS(30177);

				// Stores the card and its template for BtnSureLevelUp, which reads both when
				// confirming.
				m_curCardInfo = info;
				m_currentUpCardTem = GuildCardTemplate.getGuildCardBySid(info.sid);

				LabelCr.text = LocalizationLoader.getNS(30180);
				LabelCrOwn.text = LocalizationLoader.getNS(40065); 
				LabelCrOwnNum.text = UiGuildMainUiWidget.instance.m_guildInfo.m_contribution.ToString();
				// Cost of the next level, by the same index rule as BtnSureLevelUp: a level 1 card
				// shows needExpList[0].
				LabelCrCastNum.text = m_currentUpCardTem.needExpList[info.level-1] + "";
			
				// Shows the next level's effect: level 5 shows level 6, while levels 19 and above
				// show 20.
				LabelCardDes.text = SanguoPlayer.getGuildCardDes(m_currentUpCardTem.type, (info.level < 19 ? info.level + 1 : 20));
				// The template name is parsed as an integer key into the localization table.
				LabelCardName.text = LocalizationLoader.manager[int.Parse(m_currentUpCardTem.name)];
				LabelCardLevel.text = "Lv." + info.level;

				GameObject cardObj = SanguoPlayer.getObjByName(ObjSureLevelUp, "cardObj");
				if(cardObj==null){
						cardObj = Instantiate(Resources.Load(CardPath)) as GameObject;
						cardObj.transform.parent = ObjSureLevelUp.transform;
						cardObj.transform.localScale = Vector3.one;
						cardObj.transform.localPosition = new Vector3(-246f,65f,0f);
						cardObj.SetActive(true);
						SanguoPlayer.getObjByName(cardObj,"SpriteBk").SetActive(true);
				}
				UISprite sp = SanguoPlayer.getObjByName(cardObj, "SpriteIcon").GetComponent<UISprite>();
				GuildCardTemplate tempINfo = GuildCardTemplate.getGuildCardBySid(info.sid);
				sp.spriteName = tempINfo.sprite;

				//按钮状态判定
				if (info.level >= CardMaxLevel)
				{
						objCr.SetActive(false);
						BtnSureLevelUp.GetComponent<UISprite>().spriteName = "anjian3";
						LabelFulled.gameObject.SetActive(true);
				}
				else
				{
						objCr.SetActive(true);
						BtnSureLevelUp.GetComponent<UISprite>().spriteName = "anjian2";
						LabelFulled.gameObject.SetActive(false);
				}
		}
		//判断卡牌是否解锁
		public bool isCardOpen(int _sid)
		{
				for (int j = 0; j < TotalCard.Count; j++)
				{
						if (_sid == TotalCard[j].sid)
						{
								return true;
						}
				}
				return false;
		}
		// Use this for initialization
		void Start()
		{

		}
		// Update is called once per frame
		void Update()
		{
	
		}
		
		public void OnClickBack()
		{
			// Re-initialises the main guild panel, then parks this one off-screen.
			UiGuildMainUiWidget.instance.initWidget(false);
			this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		}
}
