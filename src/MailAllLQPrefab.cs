/*
 * Builds one reward block for a collect-all list. From a mail, loot or tool-use record it sets a
 * title, creates one item icon per award in a six-column grid, and sizes the background and
 * collider to match; getSize reports the resulting height. initWidget must run before play. play
 * then either fires the completion callback at once or runs a staggered pop-in whose chained
 * tweens share the index1 and index2 counters and end by firing that callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class MailAllLQPrefab : MonoBehaviour
{
    public UISprite bg;
    public UILabel TishiLabel;
    public UILabel titleLabel;
    public GameObject cellObject;
    public GameObject rootNode;

    private object m_Obj;
    private Callback callBack;
    /// <summary>
    /// Decides how m_Obj is cast in updateUI; any other value gives the title "SOS" and no awards.
    /// </summary>
    private MailAllLQPanel.DataSourceType m_type;

    private ArrayList cellArray = new ArrayList();
    private int cellListNumber = 6;
    private Vector2 cellSize = new Vector2(100.0f, 100.0f);
    /// <summary>
    /// Base size of the block; updateUI adds one cell height to y per extra row, and the box
    /// collider takes its size from the result.
    /// </summary>
    private Vector2 size = new Vector2(580.0f, 138.0f);

    public void initWidget(System.Object obj, Callback call, MailAllLQPanel.DataSourceType type)
    {
        m_Obj = obj;
        m_type = type;
        callBack = call;
        updateUI();
    }

    public void play()
    {

        // With no award cells there is nothing to animate, so the callback runs immediately.
        if (cellArray.Count == 0)
        {
            callBack();
        }
        else
        {
            anim();
        }
    }

    private void updateUI()
    {
        TishiLabel.gameObject.SetActive(false);
        ArrayList awardArray;
        if (m_type == MailAllLQPanel.DataSourceType.DST_Mail)
        {
            SanguoMail sanguoMail = (SanguoMail)m_Obj;
            titleLabel.text = sanguoMail.title;
            awardArray = SanguoPlayer.getAwardListData(sanguoMail.reward);
        }
        else if (m_type == MailAllLQPanel.DataSourceType.DST_Loot)
        {
            SanguoLoot sanguoLoot = (SanguoLoot)m_Obj;
            titleLabel.text = sanguoLoot.name;
            awardArray = new ArrayList();
            // Loot with a zero or negative count produces no cell and shows the tip label instead.
            if (sanguoLoot.num > 0)
            {
                AwardCellData awardCellData = new AwardCellData();
                awardCellData.number = sanguoLoot.num;
                awardCellData.sid = 6;
                awardCellData.type = 1;
                awardArray.Add(awardCellData);
            }
            else
            {
                TishiLabel.gameObject.SetActive(true);
                TishiLabel.text = LocalizationLoader.getNS(40671);
            }
        }
        else if (m_type == MailAllLQPanel.DataSourceType.DST_Tool)
        {
            SanguoToolUse sanguoToolUse = (SanguoToolUse)m_Obj;
            titleLabel.text = sanguoToolUse.title;
            awardArray = SanguoPlayer.getAwardListData(sanguoToolUse.reward);
        }
        else
        {
            titleLabel.text = "SOS";
            awardArray = new ArrayList();
        }

        int i;
        for (i = 0; i < awardArray.Count; i++)
        {
            AwardCellData award = (AwardCellData)awardArray[i];
            GameObject obj = UnityEngine.Object.Instantiate(cellObject) as GameObject;
            obj.transform.parent = rootNode.transform;
            obj.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            // Cell i goes to column i % 6 and row i / 6, so the eighth award (i = 7) lands at
            // (100, -100).
            obj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0.0f);
            ItemBox itembox = obj.GetComponent<ItemBox>();
            itembox.setItem(SanguoPlayer.getFlaseSanguoItem(award.type, award.sid, award.number), -1);
            itembox.setLvlLabel(false);
            cellArray.Add(obj);
        }

        // Example: 8 awards leave i at 8, so y grows from 138 to 238, the background height
        // becomes 190, and the collider spans 580 by 238, centred 119 below the top.
        size.y += (i / cellListNumber) * cellSize.y;

        bg.width = 580;
        bg.height = ((i / cellListNumber) + 1) * 90 + 10;
        BoxCollider boxcollider = gameObject.GetComponent<BoxCollider>();
        boxcollider.center = new Vector3(0.0f, -1 * size.y / 2, 0.0f);
        boxcollider.size = new Vector3(580.0f, size.y, 0.0f);
    }

    private void anim()
    {
        float time1 = 0.13f;
        index1 = 0;
        index2 = 0;
        for (int i = 0; i < cellArray.Count; i++)
        {
            GameObject obj = (GameObject)cellArray[i];
            obj.transform.localScale = new Vector3(0, 0, 0);
            // Starts are 0.13 s apart after a 0.2 s lead, so cell 2 begins growing at 0.46 s.
            float delayTime = 0.2f + i * time1;
            LeanTween.scale(obj, new Vector3(1.0f, 1.0f, 1.0f), 0.2f).setDelay(delayTime).setOnComplete(anim1);
            
        }

        
    }

    private int index1;
    /// <summary>
    /// All growth tweens share one duration and have rising delays, so they finish in order and
    /// index1 walks the cells in that same order.
    /// </summary>
    private void anim1()
    {
        GameObject obj = (GameObject)cellArray[index1];
        index1++;

        LeanTween.scale(obj, new Vector3(0.7f, 0.7f, 1.0f), 0.1f).setOnComplete(anim2);
        

    }

    private int index2;
    private void anim2()
    {

        GameObject obj = (GameObject)cellArray[index2];
        index2++;
        
        LeanTween.scale(obj, new Vector3(0.75f, 0.75f, 1.0f), 0.2f);

        // The callback fires as soon as the last cell begins its final 0.2 s settle, not after
        // that settle ends.
        if (index2 >= cellArray.Count)
        {
            callBack();
        }

    }

    private void OnCallBack()
    {
        callBack();
    }

    public Vector2 getSize()
    {
        return size;
    }
}
