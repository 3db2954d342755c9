/*
 * Lists the star-count rewards for one world map and marks which of them the player has claimed.
 * initWidget loads the map template, brings the panel forward to z -1000, hides the world panel's
 * effects and rebuilds the list. OnBackClicked restores those effects and moves the panel off
 * screen. updateUI reads the claimed star counts from mapAwardList, destroys the old cells and
 * creates one StarGiftPrefab per entry in starGiftDicts, stacked downward by the cell height.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarGiftPanel : MonoBehaviour
{
    public UIPanel scrollPanel;
    public GameObject rootNode;
    public GameObject cellObject;
    private WorldsTemplate m_mapTemp;
    public UILabel titleLabel;
    /// <summary>
    /// Only the y value, 138, is used: it spaces the rows.
    /// </summary>
    Vector2 cellSize = new Vector2(584, 138);
    List<GameObject> cellArray = new List<GameObject>();

    public void initWidget(int mapSid)
    {
        titleLabel.text = LocalizationLoader.getNS(40429);
        this.m_mapTemp = WorldsTemplate.getTemplate(mapSid);

        this.gameObject.transform.localPosition = new Vector3(0, 0, -1000);
        WorldPanel.instance.hideUIFX();
        updateUI();
    }

    void updateUI()
    {
        List<int> listGet = new List<int>();
        // With no entry for this map, listGet stays empty and every reward is shown as unclaimed.
        if (SanguoPlayer.instance.mapAwardList.ContainsKey(m_mapTemp.sid))
        {
            listGet = SanguoPlayer.instance.mapAwardList[m_mapTemp.sid].getStarAward;
        }

        for (int i = 0; i < cellArray.Count; i++)
        {
            Destroy(cellArray[i]as GameObject);
        }
        cellArray.Clear();

        // With three rewards or fewer the scroll view is disabled; a fourth row turns scrolling
        // on.
        if (m_mapTemp.starGiftDicts.Count <= 3)
        {
            UIScrollView _scrollView = scrollPanel.GetComponent<UIScrollView>();
            _scrollView.enabled = false;
        }
        else
        {
            UIScrollView _scrollView = scrollPanel.GetComponent<UIScrollView>();
            _scrollView.enabled = true;
        }

        for (int i = 0; i < m_mapTemp.starGiftDicts.Count; i++)
        {
            int _starCount = m_mapTemp.starGiftDicts[i].Key;
            int _gold = m_mapTemp.starGiftDicts[i].Value;
            int _isGot = 0;
            // A linear search leaves _isGot equal to listGet.Count when nothing matches. For
            // example, with listGet {3, 6} and a star count of 9, _isGot ends at 2, which equals
            // the count, so the reward is unclaimed.
            for (; _isGot < listGet.Count; _isGot++)
            {
                if (listGet[_isGot] == _starCount)
                {
                    break;
                }
            }
            GameObject cell = Instantiate(cellObject)as GameObject;
            cell.transform.parent = rootNode.transform;
            cell.transform.localScale = new Vector3(1, 1, 1);
            // Row i sits at y = -138 * i, so the third row (i = 2) is placed at -276.
            cell.transform.localPosition = new Vector3(0, -1 * cellSize.y * i, 0);

            StarGiftPrefab script = cell.GetComponent<StarGiftPrefab>();
            if (_isGot < listGet.Count)
            {
                // Passes the row index, not the star count; the prefab works from the index and
                // map sid.
                script.initWidget(i, m_mapTemp.sid, true);
            }
            else
            {
                script.initWidget(i, m_mapTemp.sid, false);
            }

            cellArray.Add(cell);
        }
    }

    public void OnBackClicked()
    {
        // Pairs with the hideUIFX call in initWidget.
        WorldPanel.instance.showUIFX();
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }

}
