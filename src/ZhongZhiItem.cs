/*
 * Renders one task row of the ZhongZhi list and handles claiming its reward. ZhongzhiWidget sets
 * zzInfo and calls RefreshInfo. RefreshInfo looks up the task template, writes the title, and
 * picks one of three states (in progress, claimable, claimed) from the progress count and the
 * widget's shared m_getedList. It then rebuilds the reward icon grid. A claim sends a network
 * request; the reply shows the reward, records the sid in the widget and rebuilds the whole list.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Zhong zhi item.
/// </summary>
public class ZhongZhiItem : MonoBehaviour {

    public ZhongZhiInfo zzInfo = null;
    public GameObject gridRoot;
    /// <summary>
    /// Resources path of the icon prefab that is cloned once per reward entry.
    /// </summary>
    public string m_itemPath = "UI/Prefab/itembox";
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Refreshs the info.
    /// </summary>
    public void RefreshInfo()
    {
        // Nothing is drawn when zzInfo is unset, so the row keeps whatever it showed before.
        if (zzInfo != null)
        {
            UILabel labelTitle = SanguoPlayer.getObjByName(this.gameObject, "label_rwTitle").GetComponent<UILabel>();
            UILabel labelAward = SanguoPlayer.getObjByName(this.gameObject, "label_rwAward").GetComponent<UILabel>();
            labelAward.text = LocalizationLoader.manager[30031] + ":";
            UILabel labelLqBtn = SanguoPlayer.getObjByName(this.gameObject, "LabelBtnLq").GetComponent<UILabel>();
            labelLqBtn.text = LocalizationLoader.getNS(30032);
            GameObject objProgress = SanguoPlayer.getObjByName(this.gameObject, "obj_jindu");
            GameObject btnLingqu = SanguoPlayer.getObjByName(this.gameObject, "btn_lingqu");
            GameObject objGeted = SanguoPlayer.getObjByName(this.gameObject, "objGeted");
   
            gridRoot = SanguoPlayer.getObjByName(this.gameObject, "gridRoot");
            ZhongZhiTemplate temp = ZhongZhiTemplate.getZhongZhiTemplate(zzInfo.sid);
            if (temp == null)
            {
                // With no template, the award and button labels are already set, but the title,
                // state, click handler and reward grid are left untouched.
                return;
            }
            // Only types 1 to 3 set the title; any other type leaves the previous text. Types 1
            // and 2 format targetValue2 and targetValue1; type 3 formats the stage name looked up
            // by targetValue2 with targetValue1.
            switch (temp.type)
            {
                case 1:
                    labelTitle.text = "[BFA089]"+string.Format(LocalizationLoader.manager[30093],temp.targetValue2,temp.targetValue1) +"[-]";
                    break;
                case 2:
                    labelTitle.text = "[BFA089]" + string.Format(LocalizationLoader.manager[30094], temp.targetValue2, temp.targetValue1) + "[-]";
                    break;
                case 3:
                    labelTitle.text = "[BFA089]" + string.Format(LocalizationLoader.manager[30095], StageTemplate.getTemplate(temp.targetValue2).nameInMap, temp.targetValue1) + "[-]";
                    break;
            }
            
            // targetValue1 is the goal count. Below it the row is in progress; at or above it the
            // row is either claimable or claimed.
            if (zzInfo.num < temp.targetValue1)
            {
                btnLingqu.SetActive(false);
                objGeted.SetActive(false);
                objProgress.SetActive(true);
                //未完成状态
                UILabel labelProgressLeft = SanguoPlayer.getObjByName(this.gameObject, "label_left").GetComponent<UILabel>();
                UILabel labelProgressRight = SanguoPlayer.getObjByName(this.gameObject, "label_right").GetComponent<UILabel>();
                UISprite spriteProgress = SanguoPlayer.getObjByName(this.gameObject, "sprite_jindu").GetComponent<UISprite>();

                labelProgressLeft.text = zzInfo.num + string.Empty;
                labelProgressRight.text = temp.targetValue1 + string.Empty;
                // The fill is the progress ratio in floating point; for example, num 3 against a
                // goal of 10 gives 0.3.
                spriteProgress.fillAmount = (zzInfo.num * 1.0f) / (System.Convert.ToInt64(temp.targetValue1) * 1.0f);
            }
            else
            {
                // The claimed list belongs to ZhongzhiWidget and is shared by all rows.
                if (ZhongzhiWidget.instance.m_getedList.Contains(zzInfo.sid))
                {
                    btnLingqu.SetActive(false);
                    objGeted.SetActive(true);
                    objProgress.SetActive(false);

                }
                else
                {
                    btnLingqu.SetActive(true);
                    objGeted.SetActive(false);
                    objProgress.SetActive(false);
                }
            }
            // The handler is bound in every state, but the button is active only when the row is
            // claimable.
            UIEventListener.Get(btnLingqu).onClick = FunLingqu;
            InitChargeAwardGrid(temp.award);
        }
        else
        {
            Debug.Log("众志成城列表信息出错");
        }
    }

    /// <summary>
    /// 领取众志成城
    /// </summary>
    /// <param name="obj">Object.</param>
    public void FunLingqu(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();
        // Claiming is gated on player level 10 here. Below that level, a one-button popup is shown
        // and no request is sent.
        if (SanguoPlayer.instance.level >= 10)
        {

            SanguoNetGameActivity snga = new SanguoNetGameActivity() ;
            snga.getZhongZhiAward(zzInfo.sid,returnRequestGetZhongZhhiAward);
            
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.manager[30096], null, null);
            PopupLayer.instance.setShow2Button(false);
        }
    }
    /// <summary>
    /// 请求获取众志成城
    /// </summary>
    /// <param name="message">Message.</param>
    public void returnRequestGetZhongZhhiAward(NetMessageModel message)
    {
        Debug.Log("请求获取众志成城奖励返回");
        // The reply is read in order: a leading byte first, then the reward. Reading the reward
        // first would misread the message.
        byte _res = message.ReadByte();
        SanguoReward reward = message.ReadReward();

        ArrayList arr = new ArrayList();
        arr.Add(reward);

        AwardPopupPanel.instance.initWidget(arr, null, AwardPopupPanel.AwakePopupType.APT_Node);
       // The sid is recorded before initWidget so the rebuilt list sorts this task into the
       // claimed group and its row shows the claimed state.
       ZhongzhiWidget.instance.m_getedList.Add(zzInfo.sid);
       ZhongzhiWidget.instance.initWidget();

        // The activity panel's own indicators are then recomputed so they reflect the claim.
        RunActivityPanel.isCzJhDiaShow = RunActivityPanel.instance.RefreshCZJHDia();
        RunActivityPanel.instance.RefreshActivityDia();


    }
    public void InitChargeAwardGrid(int _prizesid)
    {
        // If the prefab cannot be loaded, the old icons stay, because the clearing below is
        // skipped.
        GameObject _Icon = Resources.Load(m_itemPath) as GameObject;
        if (_Icon == null)
        {
            return;
        }

        ItemBox[] _iconList = gridRoot.GetComponentsInChildren<ItemBox>();
        for (int i = 0; i < _iconList.Length; i++)
        {
            // DestroyImmediate removes the old icons at once. Destroy would wait until the end of
            // the frame, and the grid would still count them when it repositions.
            GameObject.DestroyImmediate(_iconList[i].gameObject);
        }
        PrizeTemplate _pizes = PrizeTemplate.getPrizeTemplate(_prizesid);
        if (_pizes == null)
        {
            Debug.Log("配置表中未找到ID为" + _prizesid + "的奖励");
            return;
        }

        // Icons are appended in a fixed order: pets, then props, then each currency-like field
        // above zero, ending with vipExp.
        if (_pizes.m_petSids.Count > 0)
        {
            for (int i = 0; i < _pizes.m_petSids.Count; i++)
            {
                HeroTemplate _hero = HeroTemplate.getTemplate(_pizes.m_petSids[i]);
                if (_hero != null)
                {
                    SanguoItem _petitem = SanguoPlayer.getFlaseSanguoItem(99, _hero.sid, 1);
                    addItem(_petitem, _Icon, LocalizationLoader.manager[int.Parse(_hero.name)]);
                }
            }
        }
        if (_pizes.m_propSidList.Count > 0)
        {
            for (int i = 0; i < _pizes.m_propSidList.Count; i++)
            {
                BaseEquipTemplate _thisEquip = SanguoPlayer.getSidOnBaseEquipTemplate(_pizes.m_propSidList[i].Key);
                if (_thisEquip != null)
                {
                    SanguoItem _eqItem = SanguoPlayer.getSidOnSanguoItem(_thisEquip.sid);
                    // The item looked up by the prop sid gets its count set to the configured
                    // amount.
                    _eqItem.num = _pizes.m_propSidList[i].Value;
                    addItem(_eqItem, _Icon, LocalizationLoader.manager[int.Parse(_thisEquip.name)]);
                }
            }
        }
        if (_pizes.exp > 0)
        {
            SanguoItem expItem = SanguoPlayer.getFlaseSanguoItem(1, 2, _pizes.exp);
            addItem(expItem, _Icon, LocalizationLoader.manager[30055]);
        }
        if (_pizes.money > 0)
        {
            SanguoItem moneyItem = SanguoPlayer.getFlaseSanguoItem(1, 1, _pizes.money);
            addItem(moneyItem, _Icon, LocalizationLoader.manager[2800]);
        }
        if (_pizes.gold > 0)
        {
            SanguoItem goldItem = SanguoPlayer.getFlaseSanguoItem(1, 3, _pizes.gold);
            addItem(goldItem, _Icon, LocalizationLoader.manager[2802]);
        }
        if (_pizes.force > 0)
        {
            SanguoItem typeItem = SanguoPlayer.getFlaseSanguoItem(1, 4, _pizes.force);
            addItem(typeItem, _Icon, LocalizationLoader.manager[2803]);
        }
        if (_pizes.honor > 0)
        {
            SanguoItem typeItem = SanguoPlayer.getFlaseSanguoItem(1, 5, _pizes.honor);
            addItem(typeItem, _Icon, LocalizationLoader.manager[2804]);
        }
        if (_pizes.jewelryPieces > 0)//宝石碎片
        {
            SanguoItem _equIp = SanguoPlayer.getFlaseSanguoItem(1, 6, _pizes.jewelryPieces);
            addItem(_equIp, _Icon, LocalizationLoader.manager[30283]);
        }
        if (_pizes.friendPoints > 0)//友情点
        {
            SanguoItem _equIp = SanguoPlayer.getFlaseSanguoItem(1, 7, _pizes.friendPoints);
            addItem(_equIp, _Icon, LocalizationLoader.manager[30292]);
        }
        if (_pizes.contribute > 0)//贡献点
        {
            SanguoItem _equIp = SanguoPlayer.getFlaseSanguoItem(1, 8, _pizes.contribute);
            addItem(_equIp, _Icon, LocalizationLoader.manager[30293]);
        }
        if (_pizes.vipExp > 0)
        {
            SanguoItem _equIp = SanguoPlayer.getFlaseSanguoItem(1, 9, _pizes.vipExp);
            addItem(_equIp, _Icon, LocalizationLoader.manager[2808]);
        }
        // repositionNow makes the UIGrid lay out the new children on its next update, which is why
        // addItem only zeroes their position.
        gridRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Clones the prefab under gridRoot at 0.75 scale and binds the item. gridRoot must already be
    /// set, which RefreshInfo does before building the grid.
    /// </summary>
    public void addItem(SanguoItem  _info, GameObject moban, string _name = "")
    {
        GameObject _IconGo = UnityEngine.Object.Instantiate(moban) as GameObject;
        _IconGo.transform.parent = gridRoot.transform;
        _IconGo.transform.localScale = new Vector3(0.75f,0.75f,1f);
        _IconGo.transform.localPosition = Vector3.zero;

        _IconGo.GetComponent<ItemBox>().setItem(_info, -1);

        _IconGo.SetActive(true);
    }

}
