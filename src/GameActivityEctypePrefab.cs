/*
 * Builds one stage entry in a list of activity stages from a StageTemplate: its name, a lock state
 * based on the player's level, and a row of reward item cells. initWidget stores the template,
 * list index, click callback and type, then calls updateUI to fill the widgets. updateUI can run
 * again, because it destroys the reward cells it made last time before building new ones. A click
 * reports the stored template and index back to the owner through the callback. setHiSid lets the
 * owner highlight the entry whose stage sid matches.
 */
using System.Collections;
using UnityEngine;

public class GameActivityEctypePrefab : MonoBehaviour
{
    public UIButton butSprite;
    public UISprite lockSprite;
    public UISprite hiSprite;
    public UILabel lockLabel;
    public UILabel jiangliLabel;
    public UILabel nameLabel;
    public GameObject cellObject;
    public GameObject rootNode;

    /// <summary>
    /// Only the x component is used, as the horizontal spacing between reward cells.
    /// </summary>
    private Vector2 cellSize = new Vector2(86, 72);

    private StageTemplate m_stageTemp;  
    private int m_tempIndex;
    private Callback<StageTemplate, int> m_call;
    private int m_type;

    /// <summary>
    /// Holds the reward cell GameObjects made by the last updateUI, so the next call can destroy
    /// them.
    /// </summary>
    private ArrayList cellArray = new ArrayList();

    //初始化控件
    public void initWidget(StageTemplate temp, int index, Callback<StageTemplate, int> call,int type)
    {
        m_stageTemp = temp;
        m_tempIndex = index;
        m_call = call;
        m_type = type;

        updateUI();
    }


    //刷新
    void updateUI()
    {
        jiangliLabel.text = LocalizationLoader.getNS(30025); //奖励：
        hiSprite.gameObject.SetActive(false);

        // The stage unlocks once the player's level reaches minLevel. For example, with minLevel
        // 20, a level 19 player sees the locked state with 20 formatted into the lock text.
        if (m_stageTemp.minLevel <= SanguoPlayer.instance.level)
        {
            setLockSprite(false);
            lockLabel.gameObject.SetActive(false);
        }
        else
        {
            setLockSprite(true);
            lockLabel.gameObject.SetActive(true);
            lockLabel.text = string.Format(LocalizationLoader.getNS(40228), m_stageTemp.minLevel); //未开启
        }



        nameLabel.text = LocalizationLoader.getNS(int.Parse(m_stageTemp.name));    

        // Destroying the old cells first keeps a repeat call from stacking a second row on top of
        // the first.
        for (int i = 0; i < cellArray.Count; i++)
        {
            Destroy((GameObject)cellArray[i]);
        }
        cellArray.Clear();

        int j = 0;
        // showAwardSids is a flat list of (sid, count) pairs, so i steps by 2. For {101, 5, 202,
        // 3} it builds two cells, at x = 0 and x = 86.
        for (int i = 0; i < m_stageTemp.showAwardSids.Length; i = i + 2)
        {
            int sid = m_stageTemp.showAwardSids[i];
            int count = m_stageTemp.showAwardSids[i + 1];

            SanguoItem mItem = SanguoPlayer.getFlaseSanguoItem(sid, count, 1);

            GameObject obj = Instantiate(cellObject) as GameObject;
            obj.transform.parent = rootNode.transform;
            // 600/1000f gives a uniform 0.6 scale in x and y.
            obj.transform.localScale = new Vector3(600/1000f, 600 / 1000f, 1);

            obj.transform.localPosition = new Vector3(cellSize.x * j, 0, 0);
            ItemBox itemBox = obj.GetComponent<ItemBox>();
            itemBox.setItem(mItem, -1);

            itemBox.setNumberLabel(false);
            int doubleInt = 0;
            // Type 1 reads double-activity number 5 and any other type reads number 6. The same
            // value is fetched for every cell in the row.
            if (m_type == 1)
            {
                doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(5); 
            }
            else
            {
                doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(6); 
            }
            if (doubleInt>0)
            {
                itemBox.setDoubleHintLabel("X" + doubleInt);
            }

            cellArray.Add(obj);
            j++;
        }
    }

    //设置是否锁定
    public void setLockSprite(bool isLock)
    {
        // Locking only disables the UIButton component and shows the lock sprite. The GameObject
        // stays active.
        butSprite.enabled = !isLock;
        lockSprite.gameObject.SetActive(isLock);
    }
    
    //设置当前SID 为高亮
    public void setHiSid(int sid)
    {
        if (sid == m_stageTemp.sid)
        {
            hiSprite.gameObject.SetActive(true);
        }
        else
        {
            hiSprite.gameObject.SetActive(false);
        }
    }

    //响应点击
    public void OnClicked()
    {
        if (m_call != null)
        {
            m_call(m_stageTemp, m_tempIndex);
        }
    }
}
