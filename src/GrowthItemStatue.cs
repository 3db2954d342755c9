/*
 * Shows one growth plan reward row. RefreshInfo fills in its labels, chooses between the claim
 * button, the claimed mark and a level progress bar, and builds reward icons into gridRoot through
 * InitChargeAwardGrid and addItem. Clicking the button runs linquReward, which finds this reward's
 * position in ActivityGrowupWidget.m_totalList, sends the claim request and stores that position
 * in the widget's m_currentGetRewardIndex. The reply handler reads the position back to record the
 * claimed level in m_getedList, then has the widget and RunActivityPanel refresh. m_reward and
 * isGeted must be set before RefreshInfo, and gridRoot is only found there, so the grid code
 * depends on RefreshInfo running first.
 */
using System;
using UnityEngine;
using System.Collections;

public class GrowthItemStatue : MonoBehaviour
{

    /// <summary>
    /// The reward this row shows; RefreshInfo does nothing while it is null.
    /// </summary>
    public GrowthReward m_reward;
    /// <summary>
    /// Parent for reward icons. RefreshInfo overwrites it with the child named gridRoot, and
    /// InitChargeAwardGrid and addItem both read it.
    /// </summary>
    public GameObject gridRoot;
    /// <summary>
    /// Set from outside to mark this reward as claimed; RefreshInfo only reads it.
    /// </summary>
    public bool isGeted = false;

    /// <summary>
    /// Resources path of the icon prefab that addItem clones.
    /// </summary>
    public  string m_itemPath = "UI/Prefab/itembox";

    void Start()
    {
    
    }

    void Update()
    {

    }

    /// <summary>
    /// Looks up child widgets by name on every call, so it can be called again after the reward or
    /// claim state changes.
    /// </summary>
    public void RefreshInfo()
    {
        if (m_reward != null)
        {
            UILabel levelLabel = SanguoPlayer.getObjByName(this.gameObject, "label_rwTitle").GetComponent<UILabel>();
            UILabel rewardLabel = SanguoPlayer.getObjByName(this.gameObject, "label_rwAward").GetComponent<UILabel>();
            rewardLabel.text = LocalizationLoader.manager[30031];
            UILabel getLabel = SanguoPlayer.getObjByName(gameObject, "LabelAcLq").GetComponent<UILabel>();
            getLabel.text = LocalizationLoader.manager[30032];

            GameObject jinduObj = SanguoPlayer.getObjByName(this.gameObject, "obj_jindu");
            GameObject getObj = SanguoPlayer.getObjByName(this.gameObject, "btn_lingqu");
            GameObject getedObj = SanguoPlayer.getObjByName(this.gameObject, "objGeted");
            gridRoot = SanguoPlayer.getObjByName(this.gameObject, "gridRoot");

            string level = string.Format(LocalizationLoader.manager[30064], m_reward.level);

            levelLabel.text = level;
            PrizeTemplate ct = PrizeTemplate.getPrizeTemplate(m_reward.rewardSid);

            #region 判断等级是否可以领取
            // Once the player's level reaches m_reward.level, the progress bar is hidden and
            // either the claim button or the claimed mark is shown.
            if (SanguoPlayer.instance.level >= m_reward.level)
            {
                //判断是否可以领取
                if (this.isGeted)
                {
                    getObj.SetActive(false);
                    getedObj.SetActive(true);
                }
                else
                {
                    getObj.SetActive(true);
                    getedObj.SetActive(false);
                }

                jinduObj.SetActive(false);
            }
            else
            {
                //判断是否可以领取
                if (this.isGeted)
                {
                    getedObj.SetActive(true);
                }
                else
                {
                    getedObj.SetActive(false);
                }
                // Below the required level the claim button is always hidden, so a claim can only
                // start once the level is reached. The claimed mark still follows isGeted.
                getObj.SetActive(false);
                jinduObj.SetActive(true);

                UILabel leftJinduLabel = SanguoPlayer.getObjByName(this.gameObject, "label_left").GetComponent<UILabel>();
                UILabel rightJinduLabel = SanguoPlayer.getObjByName(this.gameObject, "label_right").GetComponent<UILabel>();
                UISprite jinduSprite = SanguoPlayer.getObjByName(this.gameObject, "sprite_jindu").GetComponent<UISprite>();

                // The left label shows the current level and the right label the required one. The
                // fill is their ratio: level 15 toward a level 30 reward gives 15/30 = 0.5.
                leftJinduLabel.text = SanguoPlayer.instance.level.ToString();
                rightJinduLabel.text = m_reward.level.ToString();

                //进度条计算
                jinduSprite.fillAmount = (float)SanguoPlayer.instance.level * 1.0f / m_reward.level;
            }

            // Assigning onClick replaces any earlier handler, so repeated refreshes don't stack
            // clicks.
            UIEventListener.Get(getObj).onClick = linquReward;

            #endregion

            // Reward icons are built only if gridRoot has none yet (see InitChargeAwardGrid).
            InitChargeAwardGrid(m_reward.rewardSid);
        }
    }

    //领取奖励
    public void linquReward(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();

        // If the widget's isBuyGrowth is not set, no request is sent and a popup with one button
        // is shown instead.
        if (ActivityGrowupWidget.instance.isBuyGrowth)
        {
            int index = 0;

            // Finds this reward's position in the widget's full list by matching level. The last
            // match wins, and with no match index stays 0.
            for (int i = 0; i < ActivityGrowupWidget.instance.m_totalList.Count; i++)
            {
                if (this.m_reward.level == ActivityGrowupWidget.instance.m_totalList[i].level)
                {
                    index = i;
                }
            }
            SanguoNetGameActivity sanguoGame = new SanguoNetGameActivity();
            // The position goes to the server as a byte, and retunRequretGetGrowthPlanReward is
            // called with the reply.
            sanguoGame.getGrowthPlanReward((byte)index, retunRequretGetGrowthPlanReward);

            // Stored on the widget so the reply handler can read it back and look up the claimed
            // level.
            ActivityGrowupWidget.instance.m_currentGetRewardIndex = (byte)index;
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30248), null, null);
            PopupLayer.instance.setShow2Button(false);
        }

    }

    //请求获取成长计划奖励返回
    public void retunRequretGetGrowthPlanReward(NetMessageModel message)
    {
        Debug.Log("请求获取成长计划奖励返回");

        // The first byte of the reply is read and discarded before the reward is read.
        message.ReadByte();

        SanguoReward reward = message.ReadReward();

        // AwardPopupPanel takes a list, so the single reward is wrapped in one.
        ArrayList list = new ArrayList();
        list.Add(reward);

        AwardPopupPanel.instance.initWidget(list, null, AwardPopupPanel.AwakePopupType.APT_Node);

        // Records the claimed level using the index stored by linquReward. The coroutine on
        // ActivityGrowupWidget then rebuilds the grid from the updated list.
        ActivityGrowupWidget.instance.m_getedList.Add(ActivityGrowupWidget.instance.m_totalList[ActivityGrowupWidget.instance.m_currentGetRewardIndex].level);

        ActivityGrowupWidget.instance.StartCoroutine(ActivityGrowupWidget.instance.InitGrowthGrid());

        // The result of RefreshCZJHDia is stored in the static isCzJhDiaShow before
        // RefreshActivityDia runs.
        RunActivityPanel.isCzJhDiaShow = RunActivityPanel.instance.RefreshCZJHDia();
        RunActivityPanel.instance.RefreshActivityDia();
    }


    //加载奖励信息
    public void InitChargeAwardGrid(int _prizesid)
    {
        // Returns without repositioning if the icon prefab can't be loaded.
        GameObject moban = Resources.Load(m_itemPath) as GameObject;
        if (moban == null)
        {
            return;
        }

        // If gridRoot already holds ItemBox children, the build is skipped so repeated RefreshInfo
        // calls don't add duplicate icons; only the reposition at the end still runs.
        ItemBox[] boxs = gridRoot.GetComponentsInChildren<ItemBox>();

        if (boxs.Length == 0)
        {
            PrizeTemplate ct = PrizeTemplate.getPrizeTemplate(_prizesid);
            // With no template for the id, only a log line is written and the grid is left as it
            // is.
            if (ct == null)
            {
                Debug.Log("配置表中未找到ID为" + _prizesid + "的成长计划所发奖励");
                return;
            }

            // Icons are added in a fixed order: pets with a template, props with a template, then
            // each field above zero from exp through vipExp.
            if (ct.m_petSids.Count > 0)
            {
                for (int i = 0; i < ct.m_petSids.Count; i++)
                {
                    HeroTemplate petTemplate = HeroTemplate.getTemplate(ct.m_petSids[i]);

                    if (petTemplate != null)
                    {
                        // Each pet is shown with a count of 1.
                        SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(99, petTemplate.sid, 1);

                        addItem(itemInfo, moban, LocalizationLoader.manager[int.Parse(petTemplate.name)]);
                    }
                }
            }

            if (ct.m_propSidList.Count > 0)
            {
                for (int i = 0; i < ct.m_propSidList.Count; i++)
                {
                    BaseEquipTemplate itemTem = SanguoPlayer.getSidOnBaseEquipTemplate(ct.m_propSidList[i].Key);
                    if (itemTem != null)
                    {
                        SanguoItem newItemInfo = SanguoPlayer.getSidOnSanguoItem(itemTem.sid);
                        // Prop entries are key/value pairs: the key is the sid that is looked up,
                        // and the value becomes the shown count.
                        newItemInfo.num = ct.m_propSidList[i].Value;
                        addItem(newItemInfo, moban, LocalizationLoader.manager[int.Parse(itemTem.name)]);
                    }
                }
            }

            if (ct.exp > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 2, ct.exp);
                addItem(itemInfo, moban, LocalizationLoader.getNS(30055));
            }
            if (ct.money > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 1, ct.money);
                addItem(itemInfo, moban, LocalizationLoader.getNS(2800));
            }
            if (ct.gold > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 3, ct.gold);
                addItem(itemInfo, moban, LocalizationLoader.getNS(2802));
            }
            if (ct.force > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 4, ct.force);
                addItem(itemInfo, moban, LocalizationLoader.getNS(2803));
            }
            if(ct.honor > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 5, ct.honor);
                addItem(itemInfo, moban, LocalizationLoader.getNS(2804));
            }
            if (ct.jewelryPieces > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 6, ct.jewelryPieces);
                addItem(itemInfo, moban, LocalizationLoader.manager[30283]);
            }
            if (ct.friendPoints > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 7, ct.friendPoints);
                addItem(itemInfo, moban, LocalizationLoader.manager[30292]);
            }
            if (ct.contribute > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 8, ct.contribute);
                addItem(itemInfo, moban, LocalizationLoader.manager[30293]);
            }
            if (ct.vipExp > 0)
            {
                SanguoItem itemInfo = SanguoPlayer.getFlaseSanguoItem(1, 9, ct.vipExp);
                addItem(itemInfo, moban, LocalizationLoader.manager[2808]);
            }
        }

        // Asks UIGrid to lay out the children added above, since addItem places every icon at the
        // origin.
        gridRoot.GetComponent<UIGrid>().repositionNow = true;

    }

    /// <summary>
    /// Clones the prefab under gridRoot at 0.75 scale. Every clone starts at local zero and relies
    /// on the grid reposition to spread out.
    /// </summary>
    public void addItem(SanguoItem _info, GameObject moban, string _name = "")
    {
        GameObject go = UnityEngine.Object.Instantiate(moban) as GameObject;
        go.transform.parent = gridRoot.transform;

        go.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        go.transform.localPosition = Vector3.zero;

        // The item data is applied before the clone is activated.
        go.GetComponent<ItemBox>().setItem(_info, -1);
        go.SetActive(true);
    }
}
