/*
 * Shows one reward tier of an activity. Progress is the shared ActivityAllXF.instance.allXF total
 * measured against this tier's czNum. initWidget stores the tier data, binds the child widgets on
 * the first call only, then redraws. The redraw picks one of three states (claimed, finished, not
 * finished), fills the progress bar and labels, and rebuilds the reward icons from giftSid. A
 * click requests the gift only for a finished tier. The reply marks the tier claimed in
 * ActivityAllXF's shared m_AllXFData by index and asks both owning panels to redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityAllXFPrefab : MonoBehaviour {
    /// <summary>
    /// Set by initWidget before initUI binds the button, so FunBtnClick and HandleNetMsg always
    /// have a tier to read.
    /// </summary>
    private AllXFData m_data;

    GameObject gridRoot;
    GameObject btn_lingqu;
    GameObject objGeted;
    UILabel label_rwTitle;
    UILabel label_rwAward;
    UILabel LabelBtnLq;

    GameObject itembox;
    /// <summary>
    /// Resources path of the prefab that addItem clones once per reward item.
    /// </summary>
    string m_itemPath = "UI/Prefab/itembox";
    /// <summary>
    /// Item boxes made by the last redraw. They are destroyed and cleared at the start of the next
    /// redraw, so icons do not pile up when initWidget is called again.
    /// </summary>
    private List<GameObject> listObj = new List<GameObject>();


    GameObject obj_jindu;
    GameObject sprite_jindu;
    UILabel label_left;
    UILabel label_right;

    /// <summary>
    /// Makes initUI do its lookups, prefab load and click binding only on the first initWidget
    /// call.
    /// </summary>
    bool isRead = false;
    void initUI(){
        if(isRead){
            return;
        }
        LabelBtnLq = SanguoPlayer.getObjByName(gameObject,"LabelBtnLq").GetComponent<UILabel>();
        gridRoot = SanguoPlayer.getObjByName(gameObject,"gridRoot");
        btn_lingqu = SanguoPlayer.getObjByName(gameObject,"btn_lingqu");

        obj_jindu = SanguoPlayer.getObjByName(gameObject,"obj_jindu");
        sprite_jindu = SanguoPlayer.getObjByName(gameObject,"sprite_jindu");

        objGeted = SanguoPlayer.getObjByName(gameObject,"objGeted");

    
        label_rwTitle = SanguoPlayer.getObjByName(gameObject,"label_rwTitle").GetComponent<UILabel>();
        label_rwAward = SanguoPlayer.getObjByName(gameObject,"label_rwAward").GetComponent<UILabel>();

        label_left = SanguoPlayer.getObjByName(gameObject,"label_left").GetComponent<UILabel>();
        label_right = SanguoPlayer.getObjByName(gameObject,"label_right").GetComponent<UILabel>();

        // Loaded once as a template only. addItem places clones of it, never the loaded object
        // itself.
        itembox = Resources.Load(m_itemPath) as GameObject;

        // Assigning onClick rather than adding to it replaces any earlier handler on the button.
        UIEventListener.Get(btn_lingqu).onClick = FunBtnClick;

        isRead = true;
    }
    public void initWidget(AllXFData data){
        m_data = data;
        initUI();
        updateUI();
    }

    void updateUI(){
        // Claimed: show the claimed marker and hide both the button and the progress bar.
        if(m_data.isGet){
            objGeted.SetActive(true);
            btn_lingqu.SetActive(false);

            obj_jindu.SetActive(false);
        }else{
            obj_jindu.SetActive(true);

            objGeted.SetActive(false);
            // Finished but unclaimed: the bar is full and both labels show the target czNum.
            if(m_data.isFinish){
                btn_lingqu.SetActive(true);
                btn_lingqu.GetComponent<UISprite>().spriteName = "anjian0110";
                sprite_jindu.GetComponent<UISprite>().fillAmount = 1;

                label_left.text = m_data.czNum.ToString();
                label_right.text = m_data.czNum.ToString();

            }else{
                btn_lingqu.SetActive(true);
                btn_lingqu.GetComponent<UISprite>().spriteName = "anjian0109no";
                // Fraction for the bar. Example: allXF 300 and czNum 1000 give 0.3, with labels
                // "300" and "1000".
                float v = (float)ActivityAllXF.instance.allXF /(float)m_data.czNum;
                sprite_jindu.GetComponent<UISprite>().fillAmount = v;

                label_left.text = ActivityAllXF.instance.allXF.ToString();
                label_right.text = m_data.czNum.ToString();
            }
        }
        label_rwTitle.text = string.Format(LocalizationLoader.getNS(40764),m_data.czNum);
        label_rwAward.text = LocalizationLoader.getNS(30031);
        LabelBtnLq.text = LocalizationLoader.getNS(30032);

        //add itembox
        for (int i = 0; i < listObj.Count; i++) 
            Destroy(listObj[i]);
        listObj.Clear();

        // Each prize item of the tier's gift becomes one item box under gridRoot.
        List<SanguoItem> list = SanguoPlayer.getSanguoItemsByPrizeSid(m_data.giftSid);
        for (int i = 0; i < list.Count; i++) 
            addItem(list[i], itembox);
        // Asks the UIGrid to lay out the newly added boxes.
        gridRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    void FunBtnClick(GameObject obj){
        // An unfinished tier's button is still visible but a click on it sends nothing.
        if(m_data.isFinish){
            SanguoNetGameActivity netActivity = new SanguoNetGameActivity();
            netActivity.getAllXFGift(m_data.index,HandleNetMsg);
        }
    }

    void HandleNetMsg(NetMessageModel message){
        Debug.Log("奖励返回");
        // The leading byte of the reply is read and discarded. The popup reward is built locally
        // from the giftSid prize template.
        message.ReadByte();

        SanguoReward reward = SanguoPlayer.getPrizeTemplateToReward(PrizeTemplate.getPrizeTemplate(m_data.giftSid));
        ArrayList arr = new ArrayList();
        arr.Add(reward);
        AwardPopupPanel.instance.initWidget(arr,null,AwardPopupPanel.AwakePopupType.APT_Node);
        // Marks the tier claimed in the shared array at this tier's index, then redraws the list
        // and the run-activity panel.
        ActivityAllXF.instance.m_AllXFData[m_data.index].isGet = true;

        ActivityAllXF.instance.updateUI();
        RunActivityPanel.instance.UpdateAllXF();
    }

    /// <summary>
    /// Clones the template under gridRoot at 0.75 scale and zero position, leaving placement to the
    /// grid. It fills the clone through ItemBox.setItem and records it in listObj for the next
    /// cleanup.
    /// </summary>
    private void addItem(SanguoItem _info, GameObject moban, string _name = "")
    {
        GameObject obj = Instantiate(moban) as GameObject;
        obj.transform.parent = gridRoot.transform;
        obj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<ItemBox>().setItem(_info, -1);
        obj.SetActive(true);

        listObj.Add(obj);
    }
}
