/*
 * Shows a recruit list as a grid of item boxes, built from the recruit template that matches the
 * tavern's current recruit type. initWidget first runs initUI, which finds the child widgets,
 * loads the item box prefab and wires up the close button. It then moves the panel to the origin
 * and adds one cell per template entry. Cells stay in cellObjectList until OnBackButtonClicked
 * moves the panel off screen and destroys them.
 */
using UnityEngine;
using System.Collections;

public class RecruitListPanel : MonoBehaviour
{
    GameObject CloseButton;
    GameObject RecruitListScrollView;
    GameObject RootNode;

    UILabel RecruitListTitleLabel;

    UIScrollView scrollView;

    private int cellList = 7;
    private Vector2 cellSize = new Vector2(100, 100);
    /// <summary>
    /// Holds every cell made by initWidget so that closing the panel can destroy them.
    /// </summary>
    private ArrayList cellObjectList = new ArrayList();

    GameObject cellObject;
    static System.Collections.Generic.Dictionary<string, int> fs;

    void initLabel()
    {
        RecruitListTitleLabel.text = LocalizationLoader.getNS(40102);
    }
    public void initWidget()
    {
        initUI();
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        RecruitListTemplate template = RecruitListTemplate.manager[(int)TavrenLayer.instance.m_recruitType] as RecruitListTemplate;
        // recruitListSids is read as (type, count) pairs, so the loop steps by two and each pair
        // makes one cell.
        for (int i = 0; i < template.recruitListSids.Length; i = i + 2 )
        {
            GameObject cell = Instantiate(cellObject) as GameObject;
            cell.transform.parent = RootNode.transform;
            cell.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            // Cell n = i/2 goes at column n % 7 and row n / 7, one cell size apart. For i = 16: n
            // = 8, giving x = 100 and y = -100.
            cell.transform.localPosition = new Vector3(i / 2 % cellList * cellSize.x, -(i / 2) / cellList * cellSize.y, 0);

            ItemBox box = cell.GetComponent<ItemBox>();
            int count = template.recruitListSids[i + 1];
            int type = template.recruitListSids[i];

            box.setItem(SanguoPlayer.getFlaseSanguoItem(type, count, Quality.SZ_QUALITY_WHITE), -1);
            box.setNumberLabel(false);
            if (type == 99)
            {
                box.setStars();
            }


            cellObjectList.Add(cell);
        }
        // Moves the scroll view back to its start now that all the cells exist.
        scrollView.ResetPosition();
        
    }
    void initUI()
    {
        CloseButton = SanguoPlayer.getObjByName(gameObject, "CloseButton");
        RecruitListScrollView = SanguoPlayer.getObjByName(gameObject, "RecruitListScrollView");
        RootNode = SanguoPlayer.getObjByName(gameObject, "RootNode");
        RecruitListTitleLabel = SanguoPlayer.getObjByName(gameObject, "RecruitListTitleLabel").GetComponent<UILabel>();
        cellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox");
        scrollView = RecruitListScrollView.GetComponent<UIScrollView>();
        UIEventListener.Get(CloseButton).onClick = ButFunClicked;

        initLabel();
    }
    void ButFunClicked(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();	//播放页面切换的音效
        switch (obj.name)
        {
            case "CloseButton":
                OnBackButtonClicked();
                break;
        }
    }

    public void OnBackButtonClicked()
    {
        // The panel is hidden by moving it out of view, and initWidget brings it back to the
        // origin.
        gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
        for (int i = 0; i < cellObjectList.Count; i++)
        {
			GameObject cell = cellObjectList[i] as GameObject;
			Destroy(cell);
        }
        cellObjectList.Clear();
    }
}
