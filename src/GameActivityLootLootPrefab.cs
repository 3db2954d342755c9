/*
 * Draws one opponent row in the loot list: name, level, fighting power, a hero icon and the loot
 * buttons. The layout depends on whether the opponent is a robot. initWidget stores the opponent,
 * callback, loot count and row index, then builds the UI. setLootNum rebuilds it when only the
 * count changes. The three click handlers call the one callback with an action code: 1 for loot, 2
 * for look and 3 for the ten-loot button.
 */
using UnityEngine;


public class GameActivityLootLootPrefab : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel fighLabel;
    public GameObject rootNode;
    public GameObject cell;
    /// <summary>
    /// Keeps the hero icon made by the last updateUI so the next rebuild can destroy it.
    /// </summary>
    private GameObject box;


    public GameObject lootBut01;
    public GameObject lootBut10;
    public GameObject lootBut10NO;

    public UILabel chakanduiwuLabel;
    public UILabel qiangduoLabel;
    public UILabel qiangduo10Label;
    public UILabel qiangduo10NoLabel;
    public UILabel qiangduoJilv;


    private SanguoGameLoot m_loot;
    private Callback<SanguoGameLoot, int> m_call;

    /// <summary>
    /// Count shown on the ten-loot button. Zero or less disables that button.
    /// </summary>
    private int lootNum = 0;
    private int m_index;

    //初始化控件
    public void initWidget(SanguoGameLoot loot, Callback<SanguoGameLoot, int> call, int num, int index)
    {
        m_loot = loot;
        m_call = call;
        lootNum = num;
        m_index = index;
        updateUI();
    }

    public void setLootNum(int num)
    {
        lootNum = num;
        updateUI();
    }

    void updateUI()
    {
        chakanduiwuLabel.text = LocalizationLoader.getNS(40226);
        qiangduoLabel.text = LocalizationLoader.getNS(40216);

        // Robot and non-robot opponents get different label colours and different rate texts.
        if (SanguoPlayer.getHeroIsRobot(m_loot.id))
        {
            nameLabel.text = m_loot.name;
            qiangduoJilv.text = "[94E134]" + LocalizationLoader.getNS(40735) + "[-]";
        }
        else
        {
            nameLabel.text = m_loot.name;
            qiangduoJilv.text ="[BA72E0]"+ LocalizationLoader.getNS(40736) + "[-]";
        }

        levelLabel.text = "(Lv." + m_loot.level.ToString() + ")";
        fighLabel.text = LocalizationLoader.getNS(40225) + m_loot.zhandouli;

        if (box != null)
        {
            Destroy(box);
        }

        box = (GameObject)Instantiate(cell);
        box.transform.parent = rootNode.transform;
        box.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        box.transform.localPosition = new Vector3(0, 0, 0);
        ItemBox itemBox = box.GetComponent<ItemBox>();
        // The item id is replaced with the opponent's id, so the robot check below on aa.id tests
        // the same value as m_loot.id.
        SanguoItem aa = SanguoPlayer.getFlaseSanguoItem(99, m_loot.sid, 1);
        aa.id = m_loot.id;
        itemBox.setItem(aa, -1);
        itemBox.setLvlLabel(false);
        itemBox.setJiqirenSprite();
        itemBox.setDepth(10);
        itemBox.setTouchEnabled(false);
        itemBox.setHeroKuang(true);

        if (SanguoPlayer.getHeroIsRobot(aa.id))     //机器人才显示我要掠夺10次，不是的话 只显示我要掠夺
        {
            // A robot opponent gets two stacked buttons at y = 26 and y = -26. A player opponent
            // gets one centred button at y = 0.
            lootBut01.SetActive(true);
            lootBut10.SetActive(true);
            lootBut01.transform.localPosition = new Vector3(218, 26, 0);
            lootBut10.transform.localPosition = new Vector3(218, -26, 0);
            // With lootNum 4, both labels format 4, the disabled overlay hides and the button is
            // enabled. With 0, the labels format 10 and the button is disabled under the overlay.
            if (lootNum > 0)
            {
                qiangduo10Label.text = string.Format(LocalizationLoader.getNS(40660), lootNum);
                qiangduo10NoLabel.text = string.Format(LocalizationLoader.getNS(40660), lootNum);

                lootBut10NO.SetActive(false);
                lootBut10.GetComponent<UIButton>().enabled = true;
            }
            else
            {
                qiangduo10Label.text = string.Format(LocalizationLoader.getNS(40660), 10);
                qiangduo10NoLabel.text = string.Format(LocalizationLoader.getNS(40660), 10);
                lootBut10NO.SetActive(true);
                lootBut10.GetComponent<UIButton>().enabled = false;
            }
        }
        else
        {
            lootBut01.SetActive(true);
            lootBut10.SetActive(false);
            lootBut01.transform.localPosition = new Vector3(218, 0, 0);
        }

        // Putting the row index in the button names gives each row's buttons their own names, for
        // example "Loot01But2".
        lootBut01.name = "Loot01But" + m_index;
        lootBut10.name = "Loot10But" + m_index;
    }

    //响应掠夺点击
    public void OnLootClicked()
    {
        if (m_call != null)
        {
            m_call(m_loot, 1);
        }
    }
    //响应掠夺  loot10
    public void OnLoot10Clicked()
    {
        if (m_call != null)
        {
            m_call(m_loot, 3);
        }
    }

    //响应查看点击
    public void OnLookClicked()
    {
        if (m_call != null)
        {
            m_call(m_loot, 2);
        }
    }
}
