/*
 * Drives a gem-inlay screen where the player picks one piece of equipment, then fills or empties
 * its drill slots from a grid of owned gems. Every slot change is made only on local copies, a
 * cloned equip in bufferEquip and a cloned gem inventory in bufferGemList, and updateUI redraws
 * the grid, the detail panel and the button states after each edit. The confirm path sends every
 * slot's gem id at once, and the reply handler rebuilds both copies from the player's refreshed
 * data before playing effects. EquipDetail supplies the selected slot index, PopupScrollView lists
 * the equipment, and PopupLayer asks the player to confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class InlayWidget : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake; showFx reads bufferEquip through it.
	/// </summary>
	public static InlayWidget instance;
	
	public GameObject fxNode;
	public GameObject[] fxNode3;

    private GameObject fxGame;
	private GameObject[] fxGame3;

	////////////////////////

	public UISprite unloadButton;
	public UISprite unloadNo;
	public UISprite enterButton;
	public UISprite enterNo;
	

	
	////////////////////////

	public GameObject cellObject;
	public GameObject rootNode;
	public GameObject popupObject;
	
	private PopupScrollView popupScrollView;
	
	static private CallbackList<KeyValuePair<long, SanguoGem>, KeyValuePair<long, SanguoGem>> ek;
	/// <summary>
	/// Equipment id to preselect on the next initWidget call; any value above zero is consumed
	/// there and reset to -1.
	/// </summary>
	static public long InlayEquipId = -1;
	
	///////////////////////////////
	
	private Vector2 cellSize = new Vector2(98f, 98f);
	
	private int cellListX = 5;
	private int cellListY = 5;
	
	/// <summary>
	/// A clone of the player's equip, so slot edits stay local until the server reply replaces it;
	/// null means no equipment is selected.
	/// </summary>
	public SanguoEquip bufferEquip;
	public UILabel xiexiaLabel;
	public UILabel quedingLabel;
	public UILabel querenLabel;

	/// <summary>
	/// Sorted gem entries from which initScrollView builds one grid cell each.
	/// </summary>
	List<KeyValuePair<long, SanguoGem>> m_listGem = new List<KeyValuePair<long, SanguoGem>>();

	/// <summary>
	/// Hero wearing the equip when the request is sent; returnInlayEquip reads it to decide whether
	/// to show a power change.
	/// </summary>
	private long yingxiongId;

	private ArrayList cellArray = new ArrayList();

    /// <summary>
    /// Working copy of the player's gems keyed by item id, with stack counts changed locally as
    /// gems move in and out of slots.
    /// </summary>
    public Dictionary<long, SanguoGem> bufferGemList = new Dictionary<long, SanguoGem>();

	/// <summary>
	/// Cell waiting on a confirmation popup: a gem for popupCall, or an equipment cell for
	/// checkGoal.
	/// </summary>
	private ItemBox bufferBox;
	/// <summary>
	/// Equipment cell currently shown as checked in the popup list.
	/// </summary>
	private ItemBox selectObj;


	private void initLabel()
	{
		xiexiaLabel.text = LocalizationLoader.getNS(40242);
		quedingLabel.text = LocalizationLoader.getNS(40104);
		querenLabel.text = LocalizationLoader.getNS(40336);
	}

	void Start ()
	{
		initLabel();
	}

	void Awake()
	{
		instance = this;
		popupScrollView = popupObject.GetComponent<PopupScrollView>();

		fxGame3 = new GameObject[3];
		for (int i = 0; i < fxGame3.Length; i++)
		{
			fxGame3[i] = null;
		}	
	}

	void clear()
	{
		clearScrollView();
	}

	/// <summary>
	/// Clears the buffers before the optional preselect, so an equip left over from a previous
	/// visit is never shown.
	/// </summary>
	public void initWidget()
	{
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0, 0, 0);

		setBufferGemList();
		setBufferEquip(-1);

		clear();

		EquipDetail.instance.updateEquipDetail();

		popupScrollView.setInitPoint();

		if (InlayEquipId > 0)
		{
			setBufferEquip(InlayEquipId);
			// Resetting here keeps later openings from selecting the same equip again.
			InlayEquipId = -1;
		}
		updateUI();
		OnEquipClicked();
	}

	public void OnBackClicked()
	{
		// Moves the widget off-screen as well as deactivating it; initWidget moves it back to the
		// origin.
		gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the grid first so the buttons are then set from the already updated buffers.
	/// </summary>
	public void updateUI()
	{
	    initScrollView();

        EquipDetail.instance.updateEquipDetail();

        callEnterButton();

        setUnloadButton();
        setEnterButton();
	}

	/// <summary>
	/// Also destroys the inlay effects, so a redraw removes any effect still playing.
	/// </summary>
	public void clearScrollView()
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();

		if (fxGame != null)
		{
			Destroy(fxGame);
		}

		for (int i = 0; i < fxGame3.Length; ++i)
		{
			if (fxGame3[i] != null)
			{
				Destroy(fxGame3[i]);
			}
		}
	}

    /// <summary>
    /// Copies only items whose type is 2 into fresh SanguoGem objects, so local count edits never
    /// touch the player's own items.
    /// </summary>
    private void setBufferGemList()
    {
        bufferGemList.Clear();

        foreach (KeyValuePair<long, SanguoItem> itemObj in SanguoPlayer.instance.itemList)
        {
            if (itemObj.Value.type == 2)
            {
                SanguoGem sg = new SanguoGem();
                sg.cloneBy(itemObj.Value);

                bufferGemList[sg.id] = sg;
            }
        }
    }

	/// <summary>
	/// Passing -1 clears the selection; any other id clones the player's current equip into the
	/// reused buffer object.
	/// </summary>
	private void setBufferEquip(long id)
	{
		if (id == -1)
		{
			bufferEquip = null;
			return;
		}

		SanguoEquip se = SanguoPlayer.instance.getEquip(id);
		if (se == null)
		{
			SanguoPlayer.RENRELIODebug("equip id = " + id);	
		}

		if (bufferEquip == null)
		{
			bufferEquip = new SanguoEquip();
		}
		bufferEquip.cloneBy(se);
	}

	/// <summary>
	/// Cell lo is placed at column lo % 5 and row lo / 5, counted downward. For lo = 7 that gives x
	/// = 2 * 98 = 196, and since -7 / 5 truncates to -1, y = -98.
	/// </summary>
	private void initScrollView()
	{
		clearScrollView();
		
		
		
		int j = 0;
		int i = 0;
		sortGem();
		for (int lo = 0; lo < m_listGem.Count; lo ++)
		{
			SanguoItem s2 = m_listGem[lo].Value;
			GameObject gj = (GameObject)Instantiate(cellObject);
			gj.transform.parent = rootNode.transform;
			gj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			gj.transform.localPosition = new Vector3(((j + i) % cellListX) * cellSize.x, (-(j + i) / cellListX) * cellSize.y, 0f);
			ItemBox m = gj.GetComponent<ItemBox>();
			m.setItem(s2, j);
			m.callback1 = callGemScrollView;
			cellArray.Add(gj);
			j++;
		}
		
		
		// Deferred so the newly instantiated cells exist before allUpdate runs.
		LeanTween.delayedCall(gameObject, 0.01f, new Action(allUpdate));
	}

	/// <summary>
	/// Switching the object off and on again makes Unity run OnDisable and OnEnable on it and its
	/// active children.
	/// </summary>
	void allUpdate()
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Keeps only type-2 gems, then orders them by sid ascending and, for equal sid, larger stacks
	/// first.
	/// </summary>
	private void sortGem()
	{
	    m_listGem.Clear();

		List<KeyValuePair<long, SanguoGem>> list = new List<KeyValuePair<long, SanguoGem>>(bufferGemList);

	    for (int i = 0; i < list.Count; )
	    {
	        if (list[i].Value.type != 2)
	        {
	            list.RemoveAt(i);
	        }
	        else
	        {
	            ++i;
	        }
	    }
	    SanguoPlayer.mySortList<KeyValuePair<long, SanguoGem>>(list, delegate(KeyValuePair<long, SanguoGem> s1, KeyValuePair<long, SanguoGem> s2)
	    {
	        if (s1.Value.sid > s2.Value.sid)
	        {
	            return 1;
	        }
	        else if (s1.Value.sid < s2.Value.sid)
	        {
	            return -1;
	        }
	        else
	        {
	            if (s1.Value.num < s2.Value.num)
	            {
	                return 1;
	            }
	            else
	            {
	                return -1;
	            }
	        }
	    });
	    m_listGem = list;
	}

	/// <summary>
	/// Confirmation callback for a replacing inlay, using the gem cell saved in bufferBox.
	/// </summary>
	public void popupCall()
	{
		sendFakeNetInaly(bufferBox);
	}

	///////////
	// work //
	///////////
    private void callGemScrollView(ItemBox item)
    {
        int index = EquipDetail.instance.getGemIndex();

        if (bufferEquip == null)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40335), null, null);
            return;
        }

        if (index == -1)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40686), null, null);
            return;
        }

        SanguoGem leftGem = (SanguoGem)bufferEquip.drillGems[index];

        if (leftGem == null)
        {
            GemTemplate gt = GemTemplate.getTemplate(item.item.sid);
            if (getAttrsInGem(gt.types) == true)
            {
                sendFakeNetInaly(item);
            }
            else
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40273), null, null);
            }
        }
        else
        {
            GemTemplate gt = GemTemplate.getTemplate(leftGem.sid);
            GemTemplate gt1 = GemTemplate.getTemplate(item.item.sid);

            if (gt.types == gt1.types)
            {
                string gemName = LocalizationLoader.getNS(int.Parse(gt.name));
                string message = string.Format(LocalizationLoader.getNS(40274), new object[] { gemName });

                // Stored so popupCall can inlay this gem if the player confirms.
                bufferBox = item;
                PopupLayer.instance.initWidget(message, popupCall, null);

            }
            else
            {
                if (getAttrsInGem(gt1.types) == true)
                {
                    string gemName = LocalizationLoader.getNS(int.Parse(gt.name));
                    string message = string.Format(LocalizationLoader.getNS(40274), new object[] { gemName });
                    PopupLayer.instance.initWidget(message, popupCall, null);
                    bufferBox = item;
                }
                else
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(40273), null, null);
                }
            }
        }
    }
    
	/// <summary>
	/// Places one gem from the clicked stack into the selected slot, only in the local buffers. A
	/// stack of 3 drops to 2; a stack of 1 is removed from the list. Any gem that was in the slot
	/// goes back to the list, adding 1 to a stack with the same id or being inserted as a new
	/// entry.
	/// </summary>
	private void sendFakeNetInaly(ItemBox item)
	{
	    int index = EquipDetail.instance.getGemIndex();
        SanguoGem gemInWork = new SanguoGem();
        gemInWork.cloneBy(item.item);
        // A slot holds a single gem, whatever the size of the source stack.
        gemInWork.num = 1;

	    SanguoGem gemInNo = new SanguoGem();

	    SanguoGem gem1 = (SanguoGem)bufferEquip.drillGems[index];

        bufferEquip.drillGems[index] = gemInWork;

	    SanguoGem gemInPackageStore = bufferGemList[item.item.id];
        if (gemInPackageStore.num == 1)
        {
            bufferGemList.Remove(item.item.id);
        }
        else
        {
            gemInPackageStore.num -= 1;
        }

        if (gem1 != null)
        {
            gemInNo.cloneBy(gem1);

            if (bufferGemList.ContainsKey(gem1.id))
            {
                bufferGemList[gem1.id].num += 1;
            }
            else
            {
                bufferGemList[gem1.id] = gem1;
            }
        }

		updateUI();
	}

	/// <summary>
	/// Local counterpart of removal: empties the selected slot and returns its gem to bufferGemList
	/// by the same add-or-insert rule as an inlay.
	/// </summary>
	private void sendFakeNetUnload()
	{
        int index = EquipDetail.instance.getGemIndex();

        SanguoGem gem1 = (SanguoGem)bufferEquip.drillGems[index];
		
	    SanguoGem gem2 = new SanguoGem();
        gem2.cloneBy(gem1);
        bufferEquip.drillGems[index] = null;

        if (bufferGemList.ContainsKey(gem1.id))
        {
            bufferGemList[gem1.id].num += 1;
        }
        else
        {
            bufferGemList[gem1.id] = gem1;
        }

		updateUI();
	}

    /// <summary>
    /// Sends the whole slot layout in one request: one id per drill slot, with -1 for an empty
    /// slot.
    /// </summary>
    public void sendNetEnterMessage()
    {
        clearFx();
        yingxiongId = SanguoPlayer.instance.getEquipOnHero(bufferEquip.id);
        if (yingxiongId > 0)
        {
            // Records the hero's stats before the change, so the reply can compare against them.
            ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(yingxiongId));
        }

        long[] array = new long[bufferEquip.drillGems.Count];
        for (int i = 0; i < bufferEquip.drillGems.Count; i++)
        {
            if (bufferEquip.drillGems[i] == null)
            {
                array[i] = -1;
            }
            else
            {
                array[i] = ((SanguoGem)bufferEquip.drillGems[i]).id;
            }
        }

        FumoWidget.instance.setRefreshPowerID(yingxiongId);

        SanguoNetQianghua net = new SanguoNetQianghua();
        net.getInaly(yingxiongId, bufferEquip.id, array, returnInlayEquip);
    }

    /// <summary>
    /// Reads and ignores one leading byte, then the updated item. Both buffers are then rebuilt
    /// from player data, which drops any local edits that were not sent.
    /// </summary>
    public void returnInlayEquip(NetMessageModel message)
    {
        message.ReadByte();
        SanguoItem s_eq = message.ReadItem();
        SanguoPlayer.instance.updateItem(s_eq, true);
        setBufferGemList();
        setBufferEquip(bufferEquip.id);
        showFx();
        if (yingxiongId > 0)
        {
            List<KeyValuePair<CharacterDataModel.PropertyType, int>> m_listComparator =ForceComparator.compareWith(SanguoPlayer.instance.getHero(yingxiongId));
            UIDialogManager.getInstance().showEffectOfPowerChange(m_listComparator);
            SanguoHome.instance.forceRefreshAllPowerLalbes();

            ForceRegister.getForceForHeroByID(yingxiongId, true);
        }
        SanguoHome.instance.forceRefreshAllPowerLalbes();
    }
    
	/// <summary>
	/// Returns false when any of the first drillCount slots holds a gem whose template types equal
	/// the given value; an equip with all slots empty returns true.
	/// </summary>
	private bool getAttrsInGem(int types)
	{
		for (int i = 0; i < bufferEquip.drillCount; i++)
		{
		    SanguoGem gem1 = (SanguoGem) bufferEquip.drillGems[i];
		    if (gem1 == null)
		    {
		        
		    }
		    else
		    {
		        GemTemplate gt = GemTemplate.getTemplate(gem1.sid);
		        if (gt.types == types)
		        {
		            return false;
		        }
		    }

		}

        return true;
	}

    /// <summary>
    /// The unload path is only reachable through a confirmation popup that names the gem about to
    /// be removed.
    /// </summary>
    public void OnUnloadButtonClicked()
    {
        int index = EquipDetail.instance.getGemIndex();

        if (index == -1)
        {
            PopupLayer.instance.initWidget("错误逻辑: 应该灰话不可点击", null, null);
            return;
        }

        SanguoGem leftGem = (SanguoGem)bufferEquip.drillGems[index];

        if (leftGem == null)
        {
            PopupLayer.instance.initWidget("错误逻辑: 应该灰话不可点击", null, null);
            return;
        }

        GemTemplate gt = GemTemplate.getTemplate(leftGem.sid);
        string gemName = LocalizationLoader.getNS(int.Parse(gt.name));
        string message = string.Format(LocalizationLoader.getNS(40275), new object[] {gemName});

        PopupLayer.instance.initWidget(message, sendFakeNetUnload, null);
    }

    public void OnEnterButtonClicked()
    {
        sendNetEnterMessage();
    }

    /// <summary>
    /// Unloading is allowed only when a slot is selected and it holds a gem; the unloadNo overlay
    /// is shown whenever the button is disabled.
    /// </summary>
    private void setUnloadButton()
    {
        bool ifCanUse = false;
        int index = EquipDetail.instance.getGemIndex();
        if (index == -1)
        {
            ifCanUse = false;
        }
        else
        {
            SanguoGem leftGem = (SanguoGem)bufferEquip.drillGems[index];
            if (leftGem != null)
            {
                ifCanUse = true;
            }
            else
            {
                ifCanUse = false;
            }
        }

        UIButton uib = unloadButton.GetComponent<UIButton>();
        uib.enabled = ifCanUse;

        unloadNo.gameObject.SetActive(!ifCanUse);
    }

    private void setEnterButton()
    {
        bool ifCanUse = true;

        ifCanUse = getEquipState();

        UIButton uib = enterButton.GetComponent<UIButton>();
        uib.enabled = ifCanUse;

        enterNo.gameObject.SetActive(!ifCanUse);
    }

    /// <summary>
    /// True when the buffered slots differ from the player's stored equip in any of the first
    /// drillCount slots. A slot counts as different when only one side has a gem or both have gems
    /// with different ids. This pending-change flag enables the confirm button and guards switching
    /// equipment.
    /// </summary>
    public bool getEquipState()
    {
        bool bo = false;
        if (bufferEquip != null)
        {
            SanguoEquip equip = SanguoPlayer.instance.getEquip(bufferEquip.id);

            for (int i = 0; i < equip.drillCount; i++)
            {
                SanguoGem gem2 = (SanguoGem)bufferEquip.drillGems[i];
                SanguoGem gem1 = (SanguoGem)equip.drillGems[i];

                if (gem2 == null && gem1 != null || gem2 != null && gem1 == null || (gem2 != null && gem1 != null && gem2.id != gem1.id))
                {
                    bo = true;
                    break;
                }
            }
        }

        return bo;
    }
	
	public void OnLGemClicked()
	{
		popupScrollView.setInitPoint();
		setUnloadButton();
	}
	
	/// <summary>
	/// Hands PopupScrollView three callbacks: a cell factory, a filter and a button refresher.
	/// </summary>
	public void OnEquipClicked()
	{
		popupScrollView.initWidget(scrollViewCell, callScreenCall, callEnterButton);
	}
	
	/// <summary>
	/// Cell factory for the equipment list. A null item gives an inert placeholder; a real item is
	/// checked when it matches bufferEquip, and that cell becomes selectObj.
	/// </summary>
	public GameObject scrollViewCell(SanguoItem item, int type, int index)
	{
		GameObject gj = null;
		
		if(item == null)
		{
			gj = (GameObject)Instantiate(cellObject);
			ItemBox m = gj.GetComponent<ItemBox>();
			m.setItem(null, index);
			m.callback2 = null;
			m.callback1 = null;
			m.showSelect(false);
		}
		else
		{
			gj = (GameObject)Instantiate(cellObject);
			ItemBox m = gj.GetComponent<ItemBox>();
			m.setItem(item, index);
			m.callback1 = OnCheckGoalClicked;
			if (getGoalCheck(item.id))
			{
				m.setCheck(true, null);
				selectObj = m;
			}
			else
			{
				m.setCheck(false, null);
			}
			
			m.setBagStage();
		}
		
		return gj;
	}

    /// <summary>
    /// Filter for the equipment list: templates with position 4, 5 or 6 are left out.
    /// </summary>
    public bool callScreenCall(SanguoItem item)
    {
        EquipTemplate et = EquipTemplate.getTemplate(item.sid);
        if (et.position == 4 || et.position == 5 || et.position == 6)
        {
            return false;
        }

        return true;
    }
	
	public void callEnterButton()
	{
		setEnterButton();
	}
	
	private bool getGoalCheck(long id)
	{
		if (bufferEquip != null && id == bufferEquip.id)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Selects an equipment cell. Tapping the cell that is already checked does nothing. If the
	/// current equip has unsent slot changes, the popup is given sendNetEnterMessage and checkGoal
	/// as its two callbacks; otherwise the check simply moves to the new cell.
	/// </summary>
	public void OnCheckGoalClicked(ItemBox it)
	{
		if (selectObj == null)
		{
			selectObj = it;
			selectObj.setCheck(true, null);
			setBufferEquip(selectObj.item.id);
			
			EquipDetail.instance.updateEquipDetail();
			return;
		}
		
		if (selectObj.item.id == it.item.id)
		{
			return;
		}

		if (true == getEquipState())
		{
			bufferBox = it;

			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40276),
			                               sendNetEnterMessage,
			                               checkGoal);
		}
		else
		{
			selectObj.setCheck(false, null);
			selectObj = it;
			selectObj.setCheck(true, null);
			
			setBufferEquip(selectObj.item.id);
			
			EquipDetail.instance.updateEquipDetail();
		}
		return;
	}

	/// <summary>
	/// Moves the check to bufferBox and reloads the gem copy from player data, so unsent edits to
	/// the previous equip are dropped.
	/// </summary>
	public void checkGoal()
	{
		selectObj.setCheck(false, null);
		bufferBox.setCheck(true, null);
		selectObj = bufferBox;
		setBufferEquip(bufferBox.item.id);
		EquipDetail.instance.updateEquipDetail();

		OnEquipClicked();
		setBufferGemList();
		initScrollView();
	}

    public void clearFx()
    {
        if (fxGame != null)
        {
            Destroy(fxGame);
        }

        // Covers the three entries allocated in Awake.
        for (int i = 0; i < 3; i++)
        {
            if (fxGame3[i] != null)
            {
                Destroy(fxGame3[i]);
            }
        }
    }

    /// <summary>
    /// Plays one effect at fxNode and one under fxNode3[i] for each drill slot. The call to
    /// updateUI 0.4 seconds later runs clearScrollView, which destroys these effects again.
    /// </summary>
    public void showFx()
    {
        fxGame = Instantiate(Resources.Load("FX/UI_inlay0")) as GameObject;
        fxGame.transform.parent = fxNode.transform;
        fxGame.transform.localScale = new Vector3(1f, 1f, 1f);
        fxGame.transform.localPosition = new Vector3(0f, 0f, 0f);

        SanguoEquip s_e = instance.bufferEquip;
        for (int i = 0; i < s_e.drillCount; i++)
        {
            fxGame3[i] = Instantiate(Resources.Load("FX/UI_inlay1")) as GameObject;
            fxGame3[i].transform.parent = fxNode3[i].transform;
            fxGame3[i].transform.localScale = new Vector3(1f, 1f, 1f);
            fxGame3[i].transform.localPosition = new Vector3(0f, 0f, 0f);
        }


        LeanTween.delayedCall(gameObject, 0.4f, new Action(updateUI));
    } 

}
