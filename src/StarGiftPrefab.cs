/*
 * Shows one star-count reward entry of a world map: a label built from the entry's key plus a
 * localized text, the prize's items in a row, and lqSprite when the third argument of initWidget
 * is true.
 */
using UnityEngine;

public class StarGiftPrefab : MonoBehaviour
{
    public UILabel nameLabel;
    public GameObject rootNode;

    public GameObject lqSprite;

    private int m_index;
	private WorldsTemplate m_mapTemp;
    private bool m_LQ;

    private Vector2 cellSize = new Vector2(100, 100);

    /// <summary>
    /// a selects the entry in the map template's starGiftDicts; sid selects the WorldsTemplate.
    /// </summary>
    public void initWidget(int a,int sid,bool b)
    {
        m_LQ = b;

        m_index = a;

		m_mapTemp = WorldsTemplate.getTemplate(sid);
        updateUI();
    }
    private void updateUI()
    {

        nameLabel.text = m_mapTemp.starGiftDicts[m_index].Key + "  " + LocalizationLoader.getNS(40605);



        // The entry's value is a prize sid; its items are laid out 100 units apart at 0.7 scale.
        System.Collections.Generic.List<SanguoItem> m_itemList = SanguoPlayer.getSanguoItemsByPrizeSid(m_mapTemp.starGiftDicts[m_index].Value);

        for (int i = 0; i < m_itemList.Count; ++i)
        {
            GameObject itemObj = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            itemObj.transform.parent = rootNode.transform;
            itemObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            itemObj.transform.localPosition = new Vector3(cellSize.x * i, 0, 0);
            ItemBox ibox = itemObj.GetComponent<ItemBox>();
            ibox.setItem(m_itemList[i], -1);
        }


        if (m_LQ)
        {
            lqSprite.SetActive(true);
        }
        else
        {
            lqSprite.SetActive(false);
        }
    }

    
}
