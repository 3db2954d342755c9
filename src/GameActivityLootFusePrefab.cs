using UnityEngine;


/// <summary>
/// Shows one fuse reward entry, with an item icon, a quality-coloured name and a count, taken from
/// the m_index-th pair of a player template list. initWidget stores the index and callback, renames
/// the GameObject after the index, and builds the UI. Clicking the entry or its item box calls the
/// owner's callback with the index.
/// </summary>
public class GameActivityLootFusePrefab : MonoBehaviour
{
    public GameObject cellItemBox;
    private ItemBox itemBox;

    public UILabel nameLabel;
    public UILabel numberLabel;

    public GameObject hiSprite;

    private int m_index;
    private Callback<int> m_call;

    //初始化控件
    public void initWidget(int index, Callback<int> call)
    {
        m_index = index;
        m_call = call;
        
        // An index of 3 gives the name "LootFusePrefab_3".
        gameObject.name = "LootFusePrefab_" + m_index;
        updateUI();
    }


    void updateUI()
    {
        PlayerTemplate playerTemp = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        // levelUpExpsInts is read as flat (sid, count) pairs. Index 2 reads elements 4 and 5.
        int sid = playerTemp.levelUpExpsInts[m_index * 2];
        int count = playerTemp.levelUpExpsInts[m_index * 2 + 1];

        numberLabel.text = "X" + count.ToString();
        EquipTemplate equipTemp = EquipTemplate.getTemplate(sid);
        nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(equipTemp.name)), equipTemp.quality);



        GameObject obj = Instantiate(cellItemBox) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localScale  = new Vector3(0.75f, 0.75f, 1);
        obj.transform.localPosition = new Vector3(-100, 0, 0);
        itemBox = obj.GetComponent<ItemBox>();
        itemBox.setItem(SanguoPlayer.getSidOnSanguoItem(sid), -1);
        // Routes taps on the item box into OnClicked, so the icon and the row report the same
        // index.
        itemBox.callback1 = CallBack;

    }

    //设置高亮
    public  void setHiSprite(bool b)
    {
        hiSprite.SetActive(b);
    }

    void  CallBack(ItemBox pre)
    {
        OnClicked();

    }

    //响应点击
    public void OnClicked()
    {
        if (m_call != null)
        {
            m_call(m_index);
        }
    }
}
