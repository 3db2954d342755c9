/*
 * Renders one reward row of a share activity and lets the player claim it. RefreshInfo looks up
 * the row's widgets and compares ActivityFaceBookShare.instance.m_curShareNum with m_info.needNum
 * and the shared m_getedList to show a claim button, a claimed marker or a progress bar. A claim
 * click sends m_index through SanguoNetGameActivity. The reply handler shows the reward popup,
 * records m_index as claimed and calls RefreshInfo again, so the row switches to its claimed
 * state. m_info must be set before RefreshInfo; while it is null the method changes nothing.
 */
using UnityEngine;
using System.Collections;

public class FaceBookShareItem : MonoBehaviour {
    /// <summary>
    /// Supplies needNum, the share count that unlocks this row, and prizeSID, the reward that is
    /// shown and granted.
    /// </summary>
    public ShareItmeInfo m_info;
    /// <summary>
    /// Key of this row both in the shared claimed list and in the claim request; being a byte it
    /// ranges 0 to 255.
    /// </summary>
    public byte m_index = 0;
    private GameObject gridRoot = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Pass false for InitAward to update the row's state without rebuilding the reward grid.
    /// </summary>
    public void RefreshInfo(bool InitAward = true)
    {
        if (m_info != null)
        {
            UILabel title = SanguoPlayer.getObjByName(gameObject, "label_rwTitle").GetComponent<UILabel>();
            UILabel labelLq = SanguoPlayer.getObjByName(gameObject, "LabelBtnLq").GetComponent<UILabel>();
            GameObject btnLq = SanguoPlayer.getObjByName(gameObject, "btn_lingqu");
            GameObject objGeted = SanguoPlayer.getObjByName(gameObject,"objGeted");
            gridRoot = SanguoPlayer.getObjByName(gameObject,"gridRoot");
            GameObject objJd = SanguoPlayer.getObjByName(gameObject, "obj_jindu");
            UILabel labelLeft = SanguoPlayer.getObjByName(gameObject,"label_left").GetComponent<UILabel>();
            UILabel labelRight = SanguoPlayer.getObjByName(gameObject,"label_right").GetComponent<UILabel>();
            UISprite jdSprite = SanguoPlayer.getObjByName(gameObject,"sprite_jindu").GetComponent<UISprite>();
            title.text = string.Format(LocalizationLoader.getNS(30328),m_info.needNum);
            labelLq.text = LocalizationLoader.getNS(30032);
            if (InitAward)
            {
                SanguoPlayer.instance.InitGridByPrizeSID(m_info.prizeSID, gridRoot);
            }
            // Picks one of three states: threshold reached and claimed, reached but unclaimed, or
            // not reached.
            if (ActivityFaceBookShare.instance.m_curShareNum >= m_info.needNum)
            {
                if (ActivityFaceBookShare.instance.m_getedList.Contains(m_index))
                {
                    btnLq.SetActive(false);
                    objGeted.SetActive(true);
                    objJd.SetActive(false);
                }
                else
                {
                    btnLq.SetActive(true);
                    objGeted.SetActive(false);
                    objJd.SetActive(false);
                    // Assigning with = replaces any earlier handler, so repeated refreshes never
                    // stack duplicate click callbacks.
                    UIEventListener.Get(btnLq).onClick = BtnClick;
                }
            }
            else
            {
                btnLq.SetActive(false);
                objGeted.SetActive(false);
                objJd.SetActive(true);
                labelLeft.text = ActivityFaceBookShare.instance.m_curShareNum+string.Empty;
                labelRight.text = m_info.needNum+string.Empty;
                // The float casts avoid integer division; for example, 3 shares of 5 gives 0.6.
                // This branch only runs when the count is below needNum, so the fill stays under
                // 1.
                jdSprite.fillAmount = (float)ActivityFaceBookShare.instance.m_curShareNum / (float)m_info.needNum;
            }
        }
    }

    public void BtnClick(GameObject obj)
    {
        // Only an object named btn_lingqu triggers a claim; any other name is ignored.
        switch (obj.name)
        {
            case "btn_lingqu":
                SanguoNetGameActivity SNGA = new SanguoNetGameActivity();
                SNGA.getFacebookShareAward(m_index, returnCall);
                break;
        }
    }
    private void returnCall(NetMessageModel message)
    {
        // The reply's first byte is read and dropped; the popup reward comes from the local prize
        // template, not from the message.
        message.ReadByte();
        PrizeTemplate prize = PrizeTemplate.getPrizeTemplate(m_info.prizeSID);
        SanguoReward reward = SanguoPlayer.getPrizeTemplateToReward(prize);
        System.Collections.ArrayList rewardList = new System.Collections.ArrayList();
        rewardList.Add(reward);
        AwardPopupPanel.instance.initWidget(rewardList, null, AwardPopupPanel.AwakePopupType.APT_Node);
        // The index is recorded as claimed before the refresh, so RefreshInfo takes the claimed
        // branch.
        ActivityFaceBookShare.instance.m_getedList.Add(m_index);
        RefreshInfo();
    }
}
