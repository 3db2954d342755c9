/*
 * Builds one reward row in a list of reward stages and reports when its entrance animation has
 * finished. initWidget stores the stage data and a callback, then updateUI either shows an empty
 * placeholder or fills the labels and a grid of item cells. getSize reports the resulting size for
 * the caller's layout. The callback runs after a short delay when there are no cells, or from
 * anim2 once the last cell's final tween starts.
 */
using UnityEngine;
using System.Collections;

public class StageErgodicPrefab : MonoBehaviour
{
    public UISprite Bg;

    public UIWidget widget;
    public GameObject widget1;

    public UILabel titleLabel;
    public UILabel expLabel;
    public UILabel goldLabel;
    public GameObject cellObject;
    public GameObject rootNode;
    /// <summary>
    /// Cells per grid row; cellSize is the spacing between cells.
    /// </summary>
    private int cellListNumber = 5;
    private Vector2 cellSize = new Vector2(104, 94);

    private ArrayList cellArray = new ArrayList();

    public GameObject widget2;

    /// <summary>
    /// Row size reported by getSize. updateUI grows its height by cellSize.y for each group of five
    /// cells.
    /// </summary>
    private Vector2 size = new Vector2(584, 142);

    private SanguoErgodic m_ergodic;

    private Callback callBack;

    public void initWidget(SanguoErgodic ergodic, Callback call)
    {
        m_ergodic = ergodic;

        callBack = call;

        updateUI();
    }

    private void updateUI()
    {
        if (m_ergodic == null)
        {
            widget1.SetActive(false);
            widget2.SetActive(true);
            cellSize = new Vector2(584, 120);
            widget.width = (int)size.x;
            widget.height = (int)size.y;

            //修复有时候 Invoke和yield不管用的问题
            LeanTween.delayedCall(gameObject, 0.2f, OnCallBack);

        }
        else
        {
            widget1.SetActive(true);
            widget2.SetActive(false);
            titleLabel.text = string.Format(LocalizationLoader.getNS(40193), m_ergodic.index + 1);
            // Gold (sid 1) and exp (sid 2) entries are summed into the labels and removed from the
            // list. Removal leaves i unchanged, so the next entry shifts into slot i and i ends as
            // the number of item cells.
            ArrayList array = SanguoPlayer.getAwardListData(m_ergodic.reward);

            int expNum = 0;
            int goldNum = 0;
            int i = 0;
            while (i < array.Count)
            {
                AwardCellData data = (AwardCellData)array[i];
                if (data.sid == 1)//金币
                {
                    goldNum += data.number;
                    array.RemoveAt(i);
                }
                else if (data.sid == 2)//经验
                {
                    expNum += data.number;
                    array.RemoveAt(i);
                }
                else
                {

                    GameObject itemObj = GameObject.Instantiate(cellObject) as GameObject;
                    itemObj.transform.parent = rootNode.transform;
                    itemObj.transform.localScale = new Vector3(0, 0, 0);
                    // Column is i mod 5 and row is i div 5, so the seventh cell (i 6) lands at
                    // (104, -94). Cells start at scale 0 and stay invisible until anim runs.
                    itemObj.transform.localPosition = new Vector3(((i % cellListNumber) * cellSize.x), -(i / cellListNumber) * cellSize.y, 0);
                    ItemBox box = itemObj.GetComponent<ItemBox>();
                    box.setItem(SanguoPlayer.getFlaseSanguoItem(data.type, data.sid, data.number), -1);
                    box.setLvlLabel(false);
                    cellArray.Add(itemObj);
                    i += 1;
                }
            }
            // Heights grow by whole rows. With 6 cells, 6/5 is 1, so size.y becomes 142 + 94 = 236
            // and Bg.height becomes 94 + 106 = 200.
            size.y += (i / cellListNumber) * cellSize.y;


            expLabel.text = expNum.ToString();
            goldLabel.text = goldNum.ToString();

            Bg.width = 584;
            //使用常数，避免出现 scale异常
            Bg.height = (int)((i / cellListNumber) * cellSize.y) + 106;
            widget.width = (int)size.x;
            widget.height = (int)size.y;
            if (cellArray.Count == 0)
            {
                LeanTween.delayedCall(gameObject, 0.5f, OnCallBack);
            }
            else
            {
                anim();
            }
        }
    }

    /// <summary>
    /// Pops each cell to 0.9 after a delay of 0.2 s plus 0.13 s per index, then anim1 and anim2
    /// settle it through 0.65 to 0.75. Those handlers find their cell through shared counters reset
    /// here. This relies on completions arriving in start order, which holds because every cell
    /// gets the same duration and a later start.
    /// </summary>
    private void anim()
    {
        float delayStart = 0;
        float dalay = 0.13f;
        deleyTimeParam = 0;
        count = 0;
        

        for (int i = 0; i < cellArray.Count; ++i)
        {
            GameObject itemObj = (GameObject)cellArray[i];
            itemObj.transform.localScale = new Vector3(0, 0, 0);
            LeanTween.scale(itemObj, new Vector3(0.9f, 0.9f, 0.9f), 0.2f).setDelay(0.2f + i * dalay).setOnComplete(anim1);
        }


    }
    int deleyTimeParam;
    int count;

    private void anim1()
    {
        GameObject itemObj = (GameObject)cellArray[deleyTimeParam];
        deleyTimeParam++;
        LeanTween.scale(itemObj, new Vector3(0.65f, 0.65f, 0.65f), 0.1f).setOnComplete(anim2);
    }

    private void anim2()
    {
        GameObject itemObj = (GameObject)cellArray[count];
        count++;
        LeanTween.scale(itemObj, new Vector3(0.75f, 0.75f, 0.75f), 0.2f);
        // The callback fires as the last cell's final tween begins, not when it ends.
        if (count >= cellArray.Count)
            callBack();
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
