/*
 * Shows one online-time reward row. initWidget stores the record, whether it can be collected and
 * a callback, then updateUI builds icons for the reward, shows or hides the collect button and
 * writes a coloured time label. Clicking collect only calls the callback.
 */
using UnityEngine;
using System.Collections;

public class OnlineCellPrefab : MonoBehaviour
{

    public GameObject getButton;
    public UILabel label2;
    public GameObject cellObject;
    public GameObject rootNode;

    private SanguoOnline m_online;
    private bool m_isGet;
    private Callback m_callback;

    public UILabel kelingquLabel;

    private Vector2 cellSize = new Vector2(120.0f, 100.0f);

    public void initWidget(SanguoOnline line, bool isGet,Callback call)
    {
        m_online = line;
        m_isGet = isGet;
        m_callback = call;
        updateUI();
    }


    public void updateUI()
    {
        kelingquLabel.text = LocalizationLoader.getNS(40027);
        if (m_online != null)
        {
            ArrayList tmpArray = new ArrayList();
            // The single reward is wrapped in a list because getAwardData takes a list of reward
            // entries and returns the parsed award cells.
            tmpArray.Add(m_online.reward);

            ArrayList getAward = AwardPopupPanel.getAwardData(tmpArray);

            for (int i = 0; i < getAward.Count; i++)
            {
                AwardCellData awardCellData = (AwardCellData)getAward[i];
                GameObject obj = GameObject.Instantiate(cellObject) as GameObject;
                obj.transform.parent = rootNode.transform;
                obj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
                // Icons sit in one row at 0.75 scale, 120 units apart, so the third icon is at x =
                // 240.
                obj.transform.localPosition = new Vector3(i * cellSize.x, 0.0f, 0.0f);
                ItemBox itembox = obj.GetComponent<ItemBox>();
                
                itembox.setItem(SanguoPlayer.getFlaseSanguoItem(awardCellData.type, awardCellData.sid, awardCellData.number), -1);
            }
        }

        setGetButton(m_isGet);

        // At 60 or more, the value is shown divided by 60 using template 40212, so 120 shows 2.
        // Smaller values appear unchanged using 40213. The text and the number are each wrapped in
        // NGUI colour tags closed by [-].
        if (m_online.time >= 60)
        {

            label2.text = "[573429]" + string.Format(LocalizationLoader.getNS(40212), "[573429]" + (m_online.time/60).ToString() + "[-]")+"[-]";
        }
        else
        {
            label2.text = "[573429]" + string.Format(LocalizationLoader.getNS(40213), "[573429]" + m_online.time.ToString() + "[-]") + "[-]";
        }
    }


    public void setGetButton(bool bb)
    {
        getButton.SetActive(bb);
    }


    public void OnGetClicked()
    {
        if (m_callback != null)
        {
            m_callback();
        }
    }

}
