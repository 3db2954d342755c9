/*
 * Reveals the results of a recruit purchase as a card-flip sequence. initUI finds the card slots
 * once and fills each with an item box and an effect object. initWidget takes the result list and
 * sets the hint, price icon and buy label from TavrenLayer's recruit type, then starts a chain of
 * LeanTween callbacks: the panel pops in, the card backs spread into a grid, and callShowRecruit
 * flips the cards one at a time, using showIndex as both result index and slot index. Hero results
 * open a new-hero dialog, and closing it continues the chain. Once every result is shown, isTouch
 * becomes true so the buy-again and exit handlers work.
 */
using UnityEngine;
using System.Collections;
using System;

public class RecruitShowPanel : MonoBehaviour {
	private GameObject RootNode;
	
	private GameObject RecruitBuyButton;
	private GameObject RecruitShowMoneySprite;
	private GameObject TavrenShowEntButton;

	private GameObject ShowObject;

	private UILabel RecruitShowTitleLabel;
	private UILabel RecruitBuyLabel;
	private UILabel TavrenShowEntLabel;
	private UILabel RecruitShowHintLabel;
	

	private GameObject[] RecruitCardBg;
	private GameObject[] RecruitCardNode;

	private RecruitShowType recruitType;
	
	private ArrayList m_Array;

	private int showIndex;
	
	/// <summary>
	/// Stays false while the reveal runs and turns true only when callShowRecruit has run past the
	/// last result; OnBuyButtonClicked and OnEntButtonClicked do nothing until then.
	/// </summary>
	private bool isTouch;
	
	/// <summary>
	/// The result currently being revealed; setWidget2 and callShowRecruit may rewrite its sid, num
	/// and type before createShowObject reads them.
	/// </summary>
	private RecruitNetData showIndexData;
	
	/// <summary>
	/// Grid columns per row; callSize gives the horizontal and vertical spacing used by
	/// DH_FullScreen3.
	/// </summary>
	private int listNumber = 5;
	Vector2 callSize = new Vector2(100f,130f);

	private int m_buySid;


	private ArrayList objectList = new ArrayList();
	private ArrayList FxList = new ArrayList();

	/// <summary>
	/// Set at the end of initUI so later initWidget calls reuse the slots instead of rebuilding
	/// them.
	/// </summary>
	private bool isRead;

	/// <summary>
	/// Number of card slots; scene objects are looked up by name with suffixes 1 to showMaxNumber.
	/// </summary>
	private int showMaxNumber = 10;


	private enum RecruitShowType
	{
		RST_10,
		RST_1,
	};

	private void initUI()
	{
		if(isRead){
			return;
		}

		RootNode = SanguoPlayer.getObjByName(this.gameObject,"RootNode");
		widget1 = SanguoPlayer.getObjByName(this.gameObject,"widget1");
		
		RootNode.transform.localPosition = new Vector3(0,5,0);
		
		RecruitBuyButton = SanguoPlayer.getObjByName(this.gameObject,"RecruitBuyButton");
		RecruitShowMoneySprite = SanguoPlayer.getObjByName(this.gameObject,"RecruitShowMoneySprite");
		TavrenShowEntButton = SanguoPlayer.getObjByName(this.gameObject,"TavrenShowEntButton");
		
		RecruitShowTitleLabel = SanguoPlayer.getObjByName(this.gameObject,"RecruitShowTitleLabel").GetComponent<UILabel>();

		RecruitBuyLabel = SanguoPlayer.getObjByName(this.gameObject,"RecruitBuyLabel").GetComponent<UILabel>();
		TavrenShowEntLabel = SanguoPlayer.getObjByName(this.gameObject,"TavrenShowEntLabel").GetComponent<UILabel>();
		RecruitShowHintLabel = SanguoPlayer.getObjByName(this.gameObject,"RecruitShowHintLabel").GetComponent<UILabel>();
		
		RecruitCardBg = new GameObject[showMaxNumber];
		RecruitCardNode = new GameObject[showMaxNumber];
		for(int i = 0;i<showMaxNumber;i++)
		{
			RecruitCardBg[i] = SanguoPlayer.getObjByName(this.gameObject,"RecruitCardBg"+(i+1));
			RecruitCardNode[i] = SanguoPlayer.getObjByName(this.gameObject,"RecruitCardNode"+(i+1));
		}

		UIEventListener.Get(RecruitBuyButton).onClick = ButFunClicked;
		UIEventListener.Get(TavrenShowEntButton).onClick = ButFunClicked;

		if(ShowObject == null)
		{
			ShowObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox");
		}
		// Destroys any earlier box and effect instances before new ones are created; on the first
		// run both lists are empty and nothing happens.
		closeShowObject();

		for(int i = 0;i<showMaxNumber;i++)
		{
			GameObject tGo =  Instantiate(ShowObject) as GameObject;

			tGo.transform.parent = RecruitCardNode[i].transform;
			// Boxes start at zero scale; createShowObject sets their scale just before a reveal.
			tGo.transform.localScale = new Vector3(0,0,1);
			tGo.transform.localPosition = new Vector3(0,15,0);

			objectList.Add(tGo);


			GameObject FxGo = Resources.Load("FX/UI_newequip2") as GameObject;
			GameObject fxgo = Instantiate(FxGo) as GameObject;
			
			fxgo.transform.parent = RecruitCardNode[i].transform;
			fxgo.transform.localScale = new Vector3(0,0,1);
			fxgo.transform.localPosition = new Vector3(0,15,0);
			// Effects stay inactive until a hero card is revealed without the flip animation.
			fxgo.SetActive(false);

			FxList.Add(fxgo);
		}


		RecruitShowTitleLabel.text = LocalizationLoader.getNS( 40643 );
		TavrenShowEntLabel.text = LocalizationLoader.getNS( 40104 );


		isRead = true;
	}

	private void closeShowObject()
	{
		for(int i = 0;i<objectList.Count;i++)
		{
			Destroy((GameObject)objectList[i]);
		}
		objectList.Clear();


		for(int i = 0;i<FxList.Count;i++)
		{
			Destroy((GameObject)FxList[i]);
		}
		FxList.Clear();
	}

	private void hideShowObject()
	{
		for(int i = 0;i<objectList.Count;i++)
		{
			((GameObject)objectList[i]).SetActive(false);
		}

		for(int i = 0;i<FxList.Count;i++)
		{
			((GameObject)FxList[i]).SetActive(false);
		}
	}
	

	public void initWidget(ArrayList arr,int sid)
	{
		initUI();

		m_buySid = sid;
		
		m_Array = arr;
		
		isTouch = false;
		
		// Any list with more than one entry uses the ten-card layout; a list of one, or an empty
		// list, uses the single-card layout.
		if(m_Array.Count > 1)
		{
			recruitType = RecruitShowType.RST_10;
		}
		else
		{
			recruitType = RecruitShowType.RST_1;
		}
		
		this.gameObject.transform.localPosition = new Vector3(0,0,0);
		this.gameObject.SetActive(true);
		
		BaseEquipTemplate tem = SanguoPlayer.getSidOnBaseEquipTemplate(m_buySid);
		
		if(recruitType == RecruitShowType.RST_1)
		{
			// tem.name is parsed as an integer localization id; the last format argument is the
			// draw count, 1 here and 10 in the other branch.
			RecruitShowHintLabel.text = "[D6C7A5]" + string.Format(LocalizationLoader.getNS( 40724 ),SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tem.name)),(int)tem.quality),1) + "[-]";
		}
		else
		{
			RecruitShowHintLabel.text = "[D6C7A5]" + string.Format(LocalizationLoader.getNS( 40724 ),SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tem.name)),(int)tem.quality),10) + "[-]";
		}

		if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Diamond)
		{	
			RecruitShowMoneySprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getMoneyIcon(2);
			if(recruitType == RecruitShowType.RST_1)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40663 );
			}
			else if(recruitType == RecruitShowType.RST_10)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40664 );
			}
		}
		else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Chaoji)
		{
			RecruitShowMoneySprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getMoneyIcon(2);
			if(recruitType == RecruitShowType.RST_1)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40694 );
			}
			else if(recruitType == RecruitShowType.RST_10)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40695 );
			}
		}
		else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Gold)
		{
			RecruitShowMoneySprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getMoneyIcon(1);
			if(recruitType == RecruitShowType.RST_1)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40661 );
			}
			else if(recruitType == RecruitShowType.RST_10)
			{
				RecruitBuyLabel.text = LocalizationLoader.getNS( 40662 );
			}
		}
		else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Youqing)
		{
			// The friendship recruit type uses a single buy label whatever the draw count.
			RecruitShowMoneySprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getMoneyIcon(10);
			RecruitBuyLabel.text = LocalizationLoader.getNS( 40665 );
		}
		// Starts the intro animation; everything after this point runs from LeanTween callbacks.
		DH_FullScreenBegin();
		
	}

	private void DH_FullScreenBegin()
	{
		showIndex = 0;

		// widget1 starts at zero scale and grows to 1.2 over 0.25 / 1.2, which is about 0.208
		// seconds.
		widget1.transform.localScale = new Vector3(0,0,0);

		for(int i = 0;i<RecruitCardBg.Length;i++)
		{
			RecruitCardNode[i].transform.localPosition = new Vector3(0,0,0);
			RecruitCardBg[i].transform.localScale = new Vector3(0,0,0);
			// All backs are reset to zero scale, centered and unrotated so the layout is the same
			// on every call.
			RecruitCardBg[i].SetActive(true);
			RecruitCardBg[i].transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
		}

		hideShowObject();

		float animDuration = 0.25f / 1.2f;
		LeanTween.scale(widget1, new Vector3(1.2f,1.2f,1), animDuration).setOnComplete(DH_FullScreen1);
	}

	private void DH_FullScreen1()
	{
		widget1.transform.localScale = new Vector3(1.2f,1.2f,1);
		
		float animDuration = 0.125f;

		LeanTween.scale(widget1, new Vector3(1,1,1), animDuration).setOnComplete(DH_FullScreen2);


		// (60 / 24) / 60 is 1/24, about 0.042 seconds, so the first card back appears shortly
		// after widget1 starts settling back to scale 1.
		float cardDelaytm = (60.0f/24.0f)/60.0f;
		LeanTween.delayedCall(gameObject,cardDelaytm,DH_FullScreen2_1);



	}

	private void DH_FullScreen2_1()
	{
		// Card 0 shows slightly oversized at 1.05 and shrinks to 0.75 over 0.125 seconds, giving
		// it a landing effect.
		RecruitCardBg[0].transform.localScale = new Vector3(1.05f,1.05f,1);

		RecruitCardBg[0].transform.localPosition = new Vector3(0,0,0);
		RecruitCardBg[0].SetActive(true);

		float animDuration = 0.125f;
		LeanTween.scale(RecruitCardBg[0], new Vector3(0.75f, 0.75f, 1),animDuration);
	}

	int RecruitCardBgCount;


	private void DH_FullScreen2()
	{
		// In single mode only card 0 is sized; the other backs keep the zero scale from
		// DH_FullScreenBegin and stay invisible.
		if(recruitType == RecruitShowType.RST_1)
		{
			RecruitCardBg[0].transform.localScale = new Vector3(0.75f,0.75f,1);
			RecruitCardBg[0].transform.localPosition = new Vector3(0,0,0);
		}
		else
		{
			for(int i = 0;i<RecruitCardBg.Length;i++)
			{
				RecruitCardBg[i].transform.localScale = new Vector3(0.75f,0.75f,1);
				RecruitCardBg[i].transform.localPosition = new Vector3(0,0,0);

			}
		}
		float animDuration = 0.25f;
		// Waits 0.25 seconds before the cards spread out.
		LeanTween.delayedCall (gameObject, animDuration , DH_FullScreen3);

	}

	private void DH_FullScreen3()
	{
		if(recruitType == RecruitShowType.RST_1)
		{
			// RecruitCardBgCount is the number of completions DH_ShowCardBgCount waits for; single
			// mode has no movement, so it counts the one completion directly.
			RecruitCardBgCount = 1;
			RecruitCardNode[0].transform.localPosition = new Vector3(0,0,0);
			DH_ShowCardBgCount();
		}
		else
		{
			// Matches RecruitCardBg.Length, which is showMaxNumber (10), because each card's move
			// tween below reports one completion.
			RecruitCardBgCount = 10;
			
			float animDuration = 0.25f;
			
			for(int i = 0;i<RecruitCardBg.Length;i++)
			{
				// Column is i % 5 and row is i / 5. For example, i = 7 gives x = 2 * 100 - 200 = 0
				// and y = 55 - 1 * 130 = -75; i = 0 gives (-200, 55) and i = 4 gives (200, 55), so
				// the two rows are centered horizontally.
				Vector3 newPos = new Vector3(((i%listNumber) * callSize.x -200f),(55f-((int)(i/listNumber))*callSize.y),0f);

				RecruitCardBg[i].SetActive(true);
				LeanTween.moveLocal(RecruitCardNode[i], newPos, animDuration).setOnComplete(DH_ShowCardBgCount);
			}
		}
	}

	private void DH_ShowCardBgCount()
	{
		// When the count reaches zero, every card has reached its place and flipping starts.
		RecruitCardBgCount--;
		if(RecruitCardBgCount == 0)
		{
			DH_FullScreenEnd();
		}
	}

	private void DH_FullScreenEnd()
	{
		Debug.Log("开始翻牌");
		callShowRecruit();
	}

	/// <summary>
	/// First half of a flip: the back turns edge-on (90 degrees) and grows to 1.2 over 0.125
	/// seconds.
	/// </summary>
	private void DH_ShowDrawBegin()
	{
		float animDuration = 0.25f / 2;
		
		RecruitCardBg[showIndex].transform.localRotation = Quaternion.Euler(0, 0, 0);
		RecruitCardBg[showIndex].transform.localScale = new Vector3(1,1,1);

		LeanTween.rotateY(RecruitCardBg[showIndex], 90f, animDuration).setOnComplete(DH_ShowDraw1);
		LeanTween.scale(RecruitCardBg[showIndex], new Vector3(1.2f, 1.2f, 1), animDuration);
	}
	
	/// <summary>
	/// Second half: the back is hidden and the item box starts edge-on, then turns to face the
	/// camera while shrinking to 0.75 over another 0.125 seconds.
	/// </summary>
	private void DH_ShowDraw1()
	{
		float animDuration = 0.25f / 2;
		

		RecruitCardBg[showIndex].SetActive(false);

		GameObject tGo = (GameObject)objectList[showIndex];
		tGo.SetActive(true);

		tGo.transform.localScale = new Vector3(1,1,1);

		tGo.transform.localRotation = Quaternion.Euler(0,90, 0);

		LeanTween.rotateY( tGo, 0, animDuration).setOnComplete(DH_ShowDrawEnd);
		LeanTween.scale(tGo, new Vector3(0.75f, 0.75f, 1), animDuration);
		
	}
	
	private void DH_ShowDrawEnd()
	{
		
		// showIndex advances only when the flip finishes, 0.25 seconds after it starts.
		showIndex ++;

	}

	/// <summary>
	/// On the animated path this runs right after DH_ShowDrawBegin, before showIndex advances, so
	/// the check passes and the 0.5 second delay outlasts the 0.25 second flip. After a dialog
	/// closes, showIndex has already advanced, so the last card goes straight to callShowRecruit,
	/// which sets isTouch.
	/// </summary>
	private void DH_ShowDelayed()
	{
		if(showIndex < m_Array.Count)
		{
			float cardDelaytm = 0.5f;
			LeanTween.delayedCall(gameObject,cardDelaytm,callShowRecruit);
		}
		else
		{
			callShowRecruit();
		}
	}

	public void callShowRecruit()
	{
		if(showIndex < m_Array.Count)
		{
			showIndexData = (RecruitNetData)m_Array[showIndex];

			if( recruitType== RecruitShowType.RST_1)
			{
				// Type 99 is treated as a hero. If the player already has the hero, the result is
				// rewritten as type 5 using the template's stone sid and stoneConvertNum, so
				// createShowObject builds an item box for the stones.
				if(showIndexData.type == 99 )
				{
					if(isShowHeroFX(showIndexData.sid))
					{
						if(!TavrenLayer.instance.IsExistEqualHero(showIndexData.sid))
						{
							setWidget2(showIndexData.sid,false);
						}
						else
						{
							setWidget2(showIndexData.sid,true);
						}
					}
					else
					{
						if(!TavrenLayer.instance.IsExistEqualHero(showIndexData.sid))
						{
							createShowObject(true);
						}
						else
						{
							HeroTemplate template = HeroTemplate.getTemplate(showIndexData.sid);
							
							showIndexData.sid = template.stoneSid;
							showIndexData.num = template.stoneConvertNum;
							showIndexData.type = 5;
							createShowObject(true);
						}
					}
				}
				else
				{
					createShowObject(true);
				}
			}
			else
			{
				if(showIndexData.type == 99 )
				{
					if(isShowHeroFX(showIndexData.sid))
					{
						if(!TavrenLayer.instance.IsExistEqualHero(showIndexData.sid))
						{
							setWidget2(showIndexData.sid,false);
						}
						else
						{
							setWidget2(showIndexData.sid,true);
						}
					}
					else
					{
						if(!TavrenLayer.instance.IsExistEqualHero(showIndexData.sid))
						{
							createShowObject(true);
						}
						else
						{
							HeroTemplate template = HeroTemplate.getTemplate(showIndexData.sid);
							
							showIndexData.sid = template.stoneSid;
							showIndexData.num = template.stoneConvertNum;
							
							
							showIndexData.type = 5;
							createShowObject(true);
						}
					}
				}
				else
				{
					createShowObject(true);
				}

			}
		}
		else
		{
			// All results are shown, so the buttons are enabled and the guide manager is asked to
			// check its state.
			isTouch = true;
			GuideManage.getInstance.isGuide();
		}
		
	}
	
	private bool isShowHeroFX(int sid)
	{
		// Returns true for every sid, so every hero result goes through setWidget2.
		return true;
	}


	public void createShowObject(bool isShowDH)
	{
		// Works on the box in the current slot and keeps it hidden until the reveal.
		GameObject tGo = (GameObject)objectList[showIndex];

		tGo.transform.localScale = new Vector3(0.75f,0.75f,1);

		tGo.SetActive(false);

		ItemBox itembox = tGo.GetComponent<ItemBox>();
		if(showIndexData.type == 99)
		{
			// The hero box is built from a new SanguoHero with only its sid set.
			SanguoHero hero = new SanguoHero();
			hero.sid = showIndexData.sid;

			itembox.setItem(hero,-1);
			itembox.setStars();

		}
		else
		{
			SanguoItem item = SanguoPlayer.getSidOnSanguoItem(showIndexData.sid);
			// The item's num is overwritten with the count from the recruit result.
			item.num = showIndexData.num;
			
			itembox.setItem(item,-1);
		}
		itembox.setMaxShow();
		// True plays the flip and schedules the next card. False, used after the hero dialog
		// closes, shows the card at once: it turns on the hero effect, hides the back and advances
		// showIndex itself.
		if(isShowDH)
		{
			DH_ShowDrawBegin();

			DH_ShowDelayed();
		}
		else
		{
			if(showIndexData.type == 99)
			{
				GameObject FxGo = (GameObject)FxList[showIndex];
				FxGo.SetActive(true);
			}
			
			tGo.SetActive(true);

			RecruitCardBg[showIndex].SetActive(false);

			showIndex ++;
		}

	}


	/// <summary>
	/// Effects are hidden by zero scale rather than deactivation, so the active flags stay as they
	/// are while the dialog is open and showFX can restore them.
	/// </summary>
	private void hideFX()
	{
		for(int i = 0;i<FxList.Count;i++)
		{
			((GameObject)FxList[i]).transform.localScale = new Vector3(0,0,0);
		}
	}

	private void showFX()
	{
		for(int i = 0;i<FxList.Count;i++)
		{
			((GameObject)FxList[i]).transform.localScale = new Vector3(1,1,1);
		}
	}

	public void OnBuyButtonClicked()
	{
		if(isTouch)
		{
			
			// Repeats the same recruit type and draw count that produced this panel, then closes
			// the panel through OnEntButtonClicked, which still sees isTouch as true.
			if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Diamond)
			{
				if(recruitType == RecruitShowType.RST_1)
				{
					TavrenLayer.instance.callZhaomuGJ();
				}
				else 
				{
					TavrenLayer.instance.callZhaomuGJ10();
				}
			}
			else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Chaoji)
			{
				if(recruitType == RecruitShowType.RST_1)
				{
					TavrenLayer.instance.callZhaomuCJ();
				}
				else 
				{
					TavrenLayer.instance.callZhaomuCJ10();
				}
			}
			else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Gold)
			{
				if(recruitType == RecruitShowType.RST_1)
				{
					TavrenLayer.instance.callZhaomuPT();
				}
				else 
				{
					TavrenLayer.instance.callZhaomuPT10();
				}
			}
			else if(TavrenLayer.instance.m_recruitType == RecruitListType.RT_Youqing)
			{
				TavrenLayer.instance.OnZhaomuYQClicked();
			}
			
			OnEntButtonClicked();
			
		}
	}
	
	public void OnEntButtonClicked()
	{
		if(isTouch)
		{
			// The panel is moved off screen as well as deactivated; initWidget moves it back to
			// the origin.
			this.gameObject.transform.localPosition = new Vector3(5000,5000,0);
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Found by name in initUI; it is the node scaled during the intro pop.
	/// </summary>
	GameObject widget1;

	/// <summary>
	/// For a duplicate hero, the current result is changed to stones before the dialog opens, so
	/// the card created on close shows the stones, while the dialog still gets the hero sid.
	/// Closing the dialog calls OnTouchCloseClicked.
	/// </summary>
	public void setWidget2(int sid,bool isEqualHero)
	{
		hideFX();
		if(isEqualHero)
		{
			SanguoPlayer.RENRELIODebug("相同英雄");
			HeroTemplate template = HeroTemplate.getTemplate(sid);
			showIndexData.sid = template.stoneSid;
			showIndexData.num = template.stoneConvertNum;
			showIndexData.type = 5;
		}
		
		UIDialogManager.getInstance().ShowGetNewHeroUI(SanguoHome.instance.UI_camera.gameObject,sid, new Callback(OnTouchCloseClicked), isEqualHero);
		
	}
	
	/// <summary>
	/// Restores the effects hidden by setWidget2, reveals the current card without the flip, and
	/// continues the sequence through DH_ShowDelayed.
	/// </summary>
	public void OnTouchCloseClicked()
	{
		showFX();
		
		if(recruitType == RecruitShowType.RST_1)
		{
			createShowObject(false);
		}
		else
		{
			createShowObject(false);
		}
		
		DH_ShowDelayed();
		
	}

	#region 动态切换界面

	private void ButFunClicked(GameObject obj)
	{

	}

#endregion

}
