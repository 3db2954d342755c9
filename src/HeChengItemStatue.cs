/*
 * Shows one combine row for the pair of material templates in m_info and lets the player send a
 * hecheng request for them. RefreshItemInfo must run after m_info is set: it binds the labels and
 * buttons, reads how many of the Sid_cl and Sid_mb items the player holds, fills the texts, shows
 * the Sid_mb item in a lazily created ItemBox, and sets the one-click button sprite from
 * CanHeCheng. Both buttons go to FunBtnClick, which sends the request and stores the requested
 * count in m_curNum. HandleMsgAfterHecheng later uses that count to build the reward popup.
 */
using UnityEngine;
using System.Collections;

public class HeChengItemStatue : MonoBehaviour
{
  

    /// <summary>
    /// Local position of the ItemBox under this row. It is applied only when the box is first
    /// created.
    /// </summary>
    private Vector3 ItemBoxPo = new Vector3(-435, 0, 0);
    private string ITEMBOX_PATH = "UI/prefab/itembox";
    public HeChengInfo m_info;
    public GameObject btnHc;
    public GameObject btnOneClickHc;
    public UILabel labelName;
    public UILabel labelhave01;
    public UILabel labelTitle;
    public UILabel LabelBtnHc;
    public UILabel LabelBtnOHc;
    ItemBox itemBox;
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Number of combines in the last request sent. It is written in FunBtnClick and read by
    /// HandleMsgAfterHecheng, so the response reports the count that was asked for.
    /// </summary>
    private int m_curNum;
    public void RefreshItemInfo()
    {
        if (m_info != null)
        {
            LabelBtnHc = SanguoPlayer.getObjByName(gameObject, "LabelBtnHc").GetComponent<UILabel>();
            LabelBtnOHc = SanguoPlayer.getObjByName(gameObject, "LabelBtnOHc").GetComponent<UILabel>();
            LabelBtnHc.text = LocalizationLoader.manager[30074];
            // Each "@" in the localized text becomes a line break, so the one-click caption can
            // span two lines.
            LabelBtnOHc.text = LocalizationLoader.manager[30075].Replace("@","\n");
            btnHc = SanguoPlayer.getObjByName(gameObject, "btnHc");
            btnOneClickHc = SanguoPlayer.getObjByName(gameObject, "btnOneClickHc");
            labelName = SanguoPlayer.getObjByName(gameObject, "labelName").GetComponent<UILabel>();
            labelhave01 = SanguoPlayer.getObjByName(gameObject, "labelhave01").GetComponent<UILabel>();
            labelTitle = SanguoPlayer.getObjByName(gameObject, "labelTitle").GetComponent<UILabel>();
            
            // Assigning onClick replaces any earlier handler, so repeated refreshes do not stack
            // up duplicate FunBtnClick calls.
            UIEventListener.Get(btnHc).onClick = FunBtnClick;
            UIEventListener.Get(btnOneClickHc).onClick = FunBtnClick;

            MaterialTemplate clTemp = MaterialTemplate.getTemplate(m_info.Sid_cl);
            MaterialTemplate mbTemp = MaterialTemplate.getTemplate(m_info.Sid_mb);
            SanguoItem res = SanguoPlayer.getSidOnSanguoItem(mbTemp.sid);
            int cl = SanguoPlayer.instance.getItemSidInNumber(clTemp.sid);
            int mb = SanguoPlayer.instance.getItemSidInNumber(mbTemp.sid);

            labelName.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.manager[int.Parse(mbTemp.name)], (int)mbTemp.quality);
            labelhave01.text = string.Format(LocalizationLoader.manager[30072], SanguoPlayer.instance.getItemSidInNumber(mbTemp.sid));
            // Built from NGUI colour-tagged segments: the required count and material name in one
            // colour, then the held material count in another.
            labelTitle.text = "[BFA089]" + string.Format(LocalizationLoader.manager[30073], m_info.num) + LocalizationLoader.manager[int.Parse(clTemp.name)] + "[-]" + "[ff0000]" + string.Format(LocalizationLoader.manager[30072], SanguoPlayer.instance.getItemSidInNumber(clTemp.sid)) + "[-]";

			// The ItemBox is created only on the first refresh and reused afterwards, so later
			// refreshes just call setItem on it again.
			if (itemBox==null)
			{
				GameObject itemboxObj = Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
				itemboxObj.transform.parent = gameObject.transform;
				itemboxObj.transform.localScale = Vector3.one;
				itemboxObj.transform.localPosition = ItemBoxPo;
				itemBox = itemboxObj.GetComponent<ItemBox>();
				itemboxObj.SetActive(true);
			}
			
           itemBox.setItem(res,-1);
           itemBox.gameObject.SetActive(true);

            RefreshBtnStatue();
        }
    }

    /// <summary>
    /// 刷新按钮状态
    /// </summary>
    public void RefreshBtnStatue()
    {
        // The one-click button is looked up by name on every call, so this works even before
        // RefreshItemInfo has stored btnOneClickHc.
        UISprite btnOHCSprite = SanguoPlayer.getObjByName(gameObject,"btnOneClickHc").GetComponent<UISprite>();
        
        if (CanHeCheng())
        {
            btnOHCSprite.spriteName = "anjian2";
        }
        else
        {
            btnOHCSprite.spriteName = "anjian3";
        }
    }


    /// <summary>
    /// Returns true when the held count of the Sid_cl item is at least m_info.num. For example,
    /// holding 3 with num 3 is enough, but holding 2 is not.
    /// </summary>
    public bool CanHeCheng()
    {
        MaterialTemplate clTemp = MaterialTemplate.getTemplate(m_info.Sid_cl);
        int cl = SanguoPlayer.instance.getItemSidInNumber(clTemp.sid);
        if (cl >= m_info.num)
        {
            return true;
        }
        return false;
    }
    public void FunBtnClick(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();

        switch (obj.name)
        {
            case "btnHc":
                if (CanHeCheng())
                {
                    SanguoNetEquipBag net = new SanguoNetEquipBag();
                    net.requestHeCheng((short)(m_info.Sid_cl), 1, HandleMsgAfterHecheng);
                    m_curNum = 1;
                }
                else
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.manager[30076]);
                    PopupLayer.instance.setShow2Button(false);
                }
                break;
            case "btnOneClickHc":
                if (CanHeCheng())
                {
                    // Integer division gives the number of full batches. For example, holding 7
                    // with num 3 gives can = 2, and the leftover 1 stays unused.
                    int can = SanguoPlayer.instance.getItemSidInNumber(m_info.Sid_cl) / m_info.num;
                    SanguoNetEquipBag net = new SanguoNetEquipBag();
                    net.requestHeCheng((short)(m_info.Sid_cl), (short)can, HandleMsgAfterHecheng);
                    m_curNum = can;
                }
                else
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.manager[30076]);
                    PopupLayer.instance.setShow2Button(false);
                }
                break;
        }
    }

    /// <summary>
    /// responseHeCheng 
    /// </summary>
    public void HandleMsgAfterHecheng(NetMessageModel message)
    {
        Debug.Log("请求合成信息返回");

        // The byte read here is discarded. The reward shown below comes from m_info.Sid_mb and
        // m_curNum, not from the message.
        message.ReadByte();

        SanguoReward reward = new SanguoReward();
        ArrayList array = new ArrayList();
        // Holds the target item sid followed by the count stored when the request was sent.
        reward.itemSIDs = new int[] { m_info.Sid_mb, m_curNum };
        array.Add(reward);
        

        AwardPopupPanel.instance.initWidget(array, null, AwardPopupPanel.AwakePopupType.APT_Node);

        SanguoHome.instance.fenjiePanel.InitAndShowHcPanel();
    }
}
