/*
 * Builds a panel that, depending on the player's state, offers either buying a card or claiming
 * its reward, shows the days remaining, and shows up to two gift items from one prize entry. Start
 * calls InitWidget, which finds the child widgets by name, fills the labels, picks which buttons
 * to show and wires the handlers. Button clicks all go through FunClick, and claiming sends a
 * network request whose reply, HandleMsgGetAward, shows a popup and re-runs InitWidget. Pressing
 * the tips box starts a timer that Update advances, so the tip appears only after the press has
 * been held.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
///  月卡界面
/// </summary>
public class UiYueKa : MonoBehaviour {
    public GameObject BtnClose;
    public GameObject BtnGetAward;
    public GameObject BtnBuyYueKa;
    private GameObject tipsBox;
    private GameObject tipsObj;

    /// <summary>
    /// Seconds the current press has been held, compared against longPressDuration (0.2 s) in
    /// Update.
    /// </summary>
    private float longPressAcc = 0f;
    private float longPressDuration = 0.2f;
    private bool isLongPressing = false;

    public UILabel TipsLabel;
    public UILabel LabelTitle;
    public UILabel LabelTitle01;
    public UILabel LabelTitle02;
    public UILabel LabelTitle03;
    public UILabel LabelLeftGift;
    public UILabel LabelLeftRight;
    private ItemBox Gift01;
    private ItemBox Gift02;
    private string ITEMBOX_PATH = "UI/prefab/itembox";

    /// <summary>
    /// Pressing down arms the timer in Update. Releasing hides the tip and disarms the timer, so
    /// the tip is visible only while the press is held.
    /// </summary>
    private void onPress(GameObject obj, bool b)
    {
        if (b)
        {
            isLongPressing = true;
            longPressAcc = 0;
        }
        else
        {
            tipsObj.SetActive(false);
            longPressAcc = 0;
            isLongPressing = false;
        }
    }
    private void longPress()
    {
        TipsLabel.text = LocalizationLoader.getNS(40808);
        tipsObj.SetActive(true);
    }

    void Update()
    {
        if (isLongPressing)
        {
            longPressAcc += Time.deltaTime;
            // At 60 fps the 0.2 s threshold is reached after about 12 frames. Clearing
            // isLongPressing makes longPress fire once per hold rather than every frame after.
            if (longPressAcc >= longPressDuration)
            {
                longPressAcc = 0;
                isLongPressing = false;
                longPress();
            }
        }
    }
  
    void Start() {
        InitWidget();

    }
    /// <summary>
    /// Must run before any press on the tips box, since onPress and longPress use tipsObj. Handlers
    /// are assigned with '=', so calling this again replaces them instead of stacking duplicates.
    /// </summary>
    public void InitWidget()
    {
        BtnClose = SanguoPlayer.getObjByName(gameObject, "BtnClose");
        BtnGetAward = SanguoPlayer.getObjByName(gameObject, "BtnGetAward");
        SanguoPlayer.getObjByName(BtnGetAward, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30050);
        BtnBuyYueKa = SanguoPlayer.getObjByName(gameObject, "BtnBuyYueKa");
        tipsBox = SanguoPlayer.getObjByName(gameObject, "tipsBox");
        tipsObj = SanguoPlayer.getObjByName(gameObject, "tipsObj");
        SanguoPlayer.getObjByName(BtnBuyYueKa, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30059);
                               
        LabelTitle = SanguoPlayer.getObjByName(gameObject, "LabelTitle").GetComponent<UILabel>();
        LabelTitle03 = SanguoPlayer.getObjByName(gameObject, "LabelTitle03").GetComponent<UILabel>();
        LabelTitle01 = SanguoPlayer.getObjByName(gameObject, "LabelTitle01").GetComponent<UILabel>();
        LabelTitle02 = SanguoPlayer.getObjByName(gameObject, "LabelTitle02").GetComponent<UILabel>();
        LabelLeftGift = SanguoPlayer.getObjByName(gameObject, "LabelLeftGift").GetComponent<UILabel>();
        LabelLeftRight = SanguoPlayer.getObjByName(gameObject, "LabelLeftRight").GetComponent<UILabel>();

        TipsLabel = SanguoPlayer.getObjByName(gameObject, "TipsLabel").GetComponent<UILabel>();
        tipsObj.SetActive(false);
        UIEventListener.Get(BtnClose).onClick = FunClick;
        UIEventListener.Get(BtnGetAward).onClick = FunClick;
        UIEventListener.Get(BtnBuyYueKa).onClick = FunClick;
        UIEventListener.Get(tipsBox).onPress = this.onPress;
        LabelTitle03.text = LocalizationLoader.getNS(30306);
        LabelTitle.text = LocalizationLoader.getNS(30009);
        LabelTitle01.text = LocalizationLoader.getNS(30303);
        // The claimed check comes first, so a claimed reward shows the claimed button state even
        // though the card was also bought.
        if (SanguoPlayer.instance.isGetedYueKaAward)  //今天是否领取过
        {
            SanguoPlayer.getObjByName(BtnGetAward, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(40388);
            BtnGetAward.GetComponent<UISprite>().spriteName = "anjian3";//灰色
            int startTime = SanguoPlayer.instance.getStageDictValue(DailyState.MONTHCARD_BUYTIME);
            // The stored value is multiplied by 1000L to pass milliseconds. The long literal keeps
            // the product from overflowing int.
            DateTime buyTime = SanguoPlayer.getConvertFromUnixTimestamp(startTime * 1000L);
            TimeSpan timeSpan = DateTime.Now - buyTime;
            // TimeSpan.Days truncates. A purchase 3 days and 20 hours ago gives 30 - 3 = 27.
            LabelTitle02.text = string.Format(LocalizationLoader.getNS(30305), 30 - timeSpan.Days);
            BtnGetAward.SetActive(true);
            BtnBuyYueKa.SetActive(false);
        }
        else if (SanguoPlayer.isBuyedYueKa()) //购买过月卡
        {
            int startTime = SanguoPlayer.instance.getStageDictValue(DailyState.MONTHCARD_BUYTIME);
            DateTime buyTime = SanguoPlayer.getConvertFromUnixTimestamp(startTime * 1000L);
            TimeSpan timeSpan = DateTime.Now - buyTime;
            LabelTitle02.text = string.Format(LocalizationLoader.getNS(30305), 30 - timeSpan.Days);
            BtnGetAward.GetComponent<UISprite>().spriteName = "anjian2";//橙色
            BtnGetAward.SetActive(true);
            BtnBuyYueKa.SetActive(false);
        }
        else
        {
            BtnGetAward.SetActive(false);
            BtnBuyYueKa.SetActive(true);
            LabelTitle02.text = LocalizationLoader.getNS(30304);
        }
        // The null check keeps a later InitWidget call from instantiating a second set of gift
        // boxes.
        if (Gift01 == null)
        {
            // The code expects this list to hold at least one item, because index 0 is read
            // without a count check.
            List <SanguoItem> sanguoitems= SanguoPlayer.getSanguoItemsByPrizeSid(93);

            GameObject itemBox = Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
            itemBox.transform.parent = this.gameObject.transform;
            itemBox.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            itemBox.transform.localPosition = new Vector3(-210, -71, 0);
            Gift01 = itemBox.GetComponent<ItemBox>();
            Gift01.setItem(sanguoitems[0],-1);
            itemBox.SetActive(true);
            // The template's name must be a numeric string. int.Parse turns it into a localization
            // key, and a non-numeric name throws.
            LabelLeftGift.text = LocalizationLoader.getNS(int.Parse( SanguoPlayer.getSidOnBaseEquipTemplate(sanguoitems[0].sid).name));
            // A second gift gets its own box and label. With a single gift, the right label is
            // hidden.
            if (sanguoitems.Count >1 )
            {
                GameObject itemBoxOne = Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
                itemBoxOne.transform.parent = this.gameObject.transform;
                itemBoxOne.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                // The second box gets the same scale as the first, shifted by the offset between the two gift labels.
                itemBoxOne.transform.localPosition = itemBox.transform.localPosition
                    + this.gameObject.transform.InverseTransformPoint(LabelLeftRight.transform.position)
                    - this.gameObject.transform.InverseTransformPoint(LabelLeftGift.transform.position);
                Gift02 = itemBoxOne.GetComponent<ItemBox>();
                Gift02.setItem(sanguoitems[1], -1);
                LabelLeftRight.text = LocalizationLoader.getNS(int.Parse(SanguoPlayer.getSidOnBaseEquipTemplate(sanguoitems[1].sid).name));
                itemBoxOne.SetActive(true);
                LabelLeftRight.gameObject.SetActive(true);
            }
            else
            {
                LabelLeftRight.gameObject.SetActive(false);
            }
        }
    }

    public void FunClick(GameObject obj) {

        // Routing uses GameObject names, so these strings must match the names looked up in
        // InitWidget.
        switch (obj.name)
        {
            case "BtnClose":
                UIDialogManager.getInstance().CloseYueKaUI();
                break;
            case "BtnGetAward":
                // An already claimed reward makes the button do nothing. Only an unclaimed one
                // sends the request, with HandleMsgGetAward as its callback.
                if (SanguoPlayer.instance.isGetedYueKaAward)
                {

                }
                else
                {
                    SanguoNetFormations message = new SanguoNetFormations();
                    message.getYueKaAward(HandleMsgGetAward);
                }
                break;
            case "BtnBuyYueKa":
                UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
                break;
         
        }
    }

    public void HandleMsgGetAward(NetMessageModel message)
    {
        // The reads follow the reply's layout: a byte first, then the reward. Swapping them would
        // misread the message.
        byte returnFlag = message.ReadByte();
        SanguoReward reward = message.ReadReward();
        ArrayList Reward = new ArrayList();
        Reward.Add(reward);
        // The popup takes a list, so the single reward is wrapped in an ArrayList.
        AwardPopupPanel.instance.initWidget(Reward, null, AwardPopupPanel.AwakePopupType.APT_Node);
            
        //重新加载UI
        InitWidget();
    }  
}
