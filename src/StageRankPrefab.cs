/*
 * Fills one leaderboard row from a StageRankData: player name, score, level, a row of hero icons,
 * and the rank as a medal icon or a number. Text uses NGUI colour markup, with [-] closing each
 * colour.
 */
using UnityEngine;

public class StageRankPrefab : MonoBehaviour
{
    public UILabel nameLabel;
    public GameObject rootNode;

    public UILabel numberLabel;
    public UISprite numberBg;
    public UILabel lvlLabel;

    public UISprite rankIcon;
    public UILabel rankLabel;

    private StageRankData m_data;

    public void initWidget(StageRankData data)
    {
        m_data = data;

        updateUI();
    }

    private void updateUI()
    {
        nameLabel.text = m_data.name;

        // rankType 0 shows the value as is. Any other type reads the value as seconds and shows
        // minutes:seconds, e.g. 125 becomes 02:05, with wider letter spacing.
        if (m_data.rankType == 0)
        {
            numberLabel.text = "[BFA089]"+m_data.value+"[-]";
            numberLabel.spacingX = 0;
        }
        else
        {
            numberLabel.text = "[BFA089]" + (m_data.value / 60).ToString("D2") + ":" + (m_data.value % 60).ToString("D2") + "[-]";
            numberLabel.spacingX = 10;
        }



        for (int i = 0; i < m_data.heroSids.Count; ++i)
        {
            GameObject itemObj = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            itemObj.transform.parent = rootNode.transform;
            itemObj.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            // Hero icons are placed 78 units apart at 0.6 scale, with their count and level labels
            // hidden.
            itemObj.transform.localPosition = new Vector3(78 * i, 0, 0);

            SanguoHero hero = new SanguoHero();
            hero.sid = m_data.heroSids[i];
            ItemBox ibox = itemObj.GetComponent<ItemBox>();
            ibox.setItem(hero, -1);
            ibox.setNumberLabel(false);
            ibox.setLvlLabel(false);
        }

        lvlLabel.text = "[BFA089]Lv.[-][94E134]" + m_data.lvl+"[-]";

        rankIcon.gameObject.SetActive(false);
        rankLabel.gameObject.SetActive(false);
        
        // Ranks 1 to 3 get their own icon; every other rank is shown as a number in rankLabel.
        if (m_data.rank == 1)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.spriteName = "jingjichangpaihang1";
        }
        else if (m_data.rank == 2)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.spriteName = "jingjichangpaihang2";
        }
        else if (m_data.rank == 3)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.spriteName = "jingjichangpaihang3";
        }
        else
        {
            rankLabel.gameObject.SetActive(true);
            rankLabel.text = m_data.rank.ToString();
        }
    }
}
