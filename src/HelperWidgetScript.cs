/*
 * Lets the player fill or empty the helper slots of one formation from a filtered, sorted hero
 * grid. initWidget copies the formation's hbList into m_BufferFormation, and every load or unload
 * edits only that copy. The copy is then sent through setFormationsInit, and returnFormation
 * writes it back into the live formation once the send completes. Tab buttons set selectIndex, and
 * updateUISelectPag rebuilds the whole hero grid through sortHero. Heroes already present in the
 * live formation's memList or hbList are shaded and cannot be clicked. intiUI builds the UI only
 * once, so initWidget must be called before any other method touches the UI fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperWidgetScript : MonoBehaviour
{
    /// <summary>
    /// Only the y value is used, as the vertical spacing between the four helper cells.
    /// </summary>
    private Vector2 cellSize = new Vector2(120f, 100f); 
    private GameObject TopWidget; 
    private GameObject HelperRootNode; 
    private GameObject HelperCellObj;
    private GameObject HelperScrollView; 

    private GameObject HeroRootNode;
    private GameObject HeroCellObj;

    /// <summary>
    /// Indexes 0 to 4 match the tabs All, Zhanshi, Fashi, Shushi and Sheshou. updateUISelectPag
    /// compares each index with (byte)selectIndex, so the enum's numeric values must follow this
    /// same order.
    /// </summary>
    private GameObject[] SelectButtonSprite; 
    private GameObject[] SelectHiSprite; 
    private UILabel HelperTitleLabel; 
    private UILabel HelperHintLabel; 
    private UILabel[] SelectNoLabel; 
    private UILabel[] SelectHiLabel; 

    private UIScrollView scrollView;

    private Callback m_Call;

    private GameObject[] HelperCellList;

    private int m_FormationIndex = 0;
    private SanguoFormation m_formation;
    /// <summary>
    /// Working copy of the helper list. Loads and unloads change it, and it is sent to the server
    /// instead of m_formation.
    /// </summary>
    private SanguoFormation m_BufferFormation;

    /// <summary>
    /// The filtered and sorted heroes for the current tab. sortHero replaces the whole list each
    /// time it runs.
    /// </summary>
    private List<KeyValuePair<long, SanguoHero>> m_listHero = new List<KeyValuePair<long, SanguoHero>>();
    /// <summary>
    /// Hero cells created for the grid. They are destroyed and the list is cleared on every
    /// rebuild.
    /// </summary>
    private List<GameObject> heroArrayList = new List<GameObject>();
    private Vector2 heroCellSize = new Vector2(98f, 98f);
    /// <summary>
    /// Number of columns in the hero grid.
    /// </summary>
    private int heroListNumber = 6;
    private RENRELIOHeroSelectPagType selectIndex;
    /// <summary>
    /// index selects the entry of formatioList to edit. The buffer is a new list holding the same
    /// ids, so m_formation stays untouched until returnFormation runs. Every call resets the tab to
    /// All.
    /// </summary>
    public void initWidget(int index, Callback call)
    {
        m_Call = call;
        m_FormationIndex = index;

        m_formation = (SanguoFormation)SanguoPlayer.instance.formatioList[m_FormationIndex];
        m_BufferFormation = new SanguoFormation();
        m_BufferFormation.hbList = new List<long>();

        for (int i = 0; i < m_formation.hbList.Count; i++)
        {
            m_BufferFormation.hbList.Add(m_formation.hbList[i]);
        }
        selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_All;
        intiUI();
        updateUI();
    }

    private bool isRead = false;
    void intiUI()
    {
        // The lookups, tab layout and the four helper cells are created only once per component.
        // Later initWidget calls just refresh the content.
        if (isRead) return;
        HelperRootNode = SanguoPlayer.getObjByName(this.gameObject, "HelperRootNode");
        HelperScrollView = SanguoPlayer.getObjByName(this.gameObject, "HelperScrollView");
        HeroRootNode = SanguoPlayer.getObjByName(this.gameObject, "HeroRootNode");

        TopWidget = SanguoPlayer.getObjByName(this.gameObject, "TopWidget");
        TopWidget.transform.localPosition = new Vector3(0, 208, 0);
        HelperTitleLabel = SanguoPlayer.getObjByName(this.gameObject, "HelperTitleLabel").GetComponent<UILabel>();
        HelperHintLabel = SanguoPlayer.getObjByName(this.gameObject, "HelperHintLabel").GetComponent<UILabel>();
        SelectButtonSprite = new GameObject[5];
        SelectHiSprite = new GameObject[5];

        SelectButtonSprite[0] = SanguoPlayer.getObjByName(this.gameObject, "AllButtonSprite");
        SelectHiSprite[0] = SanguoPlayer.getObjByName(this.gameObject, "AllHiSprite");

        SelectButtonSprite[1] = SanguoPlayer.getObjByName(this.gameObject, "ZhanshiButtonSprite");
        SelectHiSprite[1] = SanguoPlayer.getObjByName(this.gameObject, "ZhanshiHiSprite");

        SelectButtonSprite[2] = SanguoPlayer.getObjByName(this.gameObject, "FashiButtonSprite");
        SelectHiSprite[2] = SanguoPlayer.getObjByName(this.gameObject, "FashiHiSprite");

        SelectButtonSprite[3] = SanguoPlayer.getObjByName(this.gameObject, "ShushiButtonSprite");
        SelectHiSprite[3] = SanguoPlayer.getObjByName(this.gameObject, "ShushiHiSprite");

        SelectButtonSprite[4] = SanguoPlayer.getObjByName(this.gameObject, "SheshouButtonSprite");
        SelectHiSprite[4] = SanguoPlayer.getObjByName(this.gameObject, "SheshouHiSprite");

        SelectNoLabel = new UILabel[5];
        SelectHiLabel = new UILabel[5];

        SelectNoLabel[0] = SanguoPlayer.getObjByName(this.gameObject, "AllNoLabel").GetComponent<UILabel>();
        SelectHiLabel[0] = SanguoPlayer.getObjByName(this.gameObject, "AllHiLabel").GetComponent<UILabel>();

        SelectNoLabel[1] = SanguoPlayer.getObjByName(this.gameObject, "ZhanshiNoLabel").GetComponent<UILabel>();
        SelectHiLabel[1] = SanguoPlayer.getObjByName(this.gameObject, "ZhanshiHiLabel").GetComponent<UILabel>();

        SelectNoLabel[2] = SanguoPlayer.getObjByName(this.gameObject, "FashiNoLabel").GetComponent<UILabel>();
        SelectHiLabel[2] = SanguoPlayer.getObjByName(this.gameObject, "FashiHiLabel").GetComponent<UILabel>();

        SelectNoLabel[3] = SanguoPlayer.getObjByName(this.gameObject, "ShushiNoLabel").GetComponent<UILabel>();
        SelectHiLabel[3] = SanguoPlayer.getObjByName(this.gameObject, "ShushiHiLabel").GetComponent<UILabel>();

        SelectNoLabel[4] = SanguoPlayer.getObjByName(this.gameObject, "SheshouNoLabel").GetComponent<UILabel>();
        SelectHiLabel[4] = SanguoPlayer.getObjByName(this.gameObject, "SheshouHiLabel").GetComponent<UILabel>();
        Vector2 size = new Vector2(120, 80);
        for (int i = 0; i < SelectButtonSprite.Length; i++)
        {
            UIEventListener.Get(SelectButtonSprite[i]).onClick = ButClicked;
            // Tabs are spaced 120 apart starting at x = -250, giving x positions -250, -130, -10,
            // 110 and 230.
            SelectButtonSprite[i].transform.localPosition = new Vector3(-250 + size.x * i, 0, 0);
        }
        SelectNoLabel[0].text = LocalizationLoader.getNS(40260);
        SelectNoLabel[1].text = LocalizationLoader.getNS(40261);
        SelectNoLabel[2].text = LocalizationLoader.getNS(40262);
        SelectNoLabel[3].text = LocalizationLoader.getNS(40263);
        SelectNoLabel[4].text = LocalizationLoader.getNS(40264);

        SelectHiLabel[0].text = LocalizationLoader.getNS(40260);
        SelectHiLabel[1].text = LocalizationLoader.getNS(40261);
        SelectHiLabel[2].text = LocalizationLoader.getNS(40262);
        SelectHiLabel[3].text = LocalizationLoader.getNS(40263);
        SelectHiLabel[4].text = LocalizationLoader.getNS(40264);

        scrollView = HelperScrollView.GetComponent<UIScrollView>();
        HelperCellObj = SanguoPlayer.getPrefabGameObject("UI/Prefab/HelperPrefab");
        HeroCellObj = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox");

        // Creates four helper cells stacked downward at y = 0, -100, -200 and -300.
        HelperCellList = new GameObject[4];

        for (int i = 0; i < HelperCellList.Length; i++)
        {
            HelperCellList[i] = Instantiate(HelperCellObj) as GameObject;
            HelperCellList[i].transform.parent = HelperRootNode.transform;
            HelperCellList[i].transform.localScale = new Vector3(1, 1, 1);
            HelperCellList[i].transform.localPosition = new Vector3(0, -1 * i * cellSize.y, 0);
        }

        HelperTitleLabel.text = LocalizationLoader.getNS(40738);
        HelperHintLabel.text = LocalizationLoader.getNS(40740);
        isRead = true;
    }

    private void updateUI()
    {
        updateUISelectPag();

        // The helper cells are refreshed only when the index is the arena formation or lies below
        // formCount. Otherwise only the tabs and hero grid are redrawn.
        if (m_FormationIndex == SanguoPlayer.instance.getArenaIndex() || m_FormationIndex < SanguoPlayer.instance.formCount)
        {
            SanguoFormation formation = (SanguoFormation)SanguoPlayer.instance.formatioList[m_FormationIndex];

            for (int i = 0; i < HelperCellList.Length; i++)
            {
                HelperPrefab helperPag = HelperCellList[i].GetComponent<HelperPrefab>();
                // Each cell receives the formation index, its slot number and OnUnloadHelper,
                // which it calls with that slot number.
                helperPag.initWidget(m_FormationIndex, i, OnUnloadHelper);
            }
        }
    }
    private void updateUISelectPag()
    {
        for (int i = 0; i < SelectHiSprite.Length; i++)
        {
            // Only the highlight of the selected tab is shown.
            if (i == (byte)selectIndex)
            {
                SelectHiSprite[i].SetActive(true);
            }
            else
            {
                SelectHiSprite[i].SetActive(false);
            }
        }




        // The hero list is rebuilt first, because the cells created below are driven by
        // m_listHero.
        sortHero();
        for (int i = 0; i < heroArrayList.Count; i++)
        {
            Destroy(heroArrayList[i]);
        }
        heroArrayList.Clear();
        for (int i = 0; i < m_listHero.Count; i++)
        {
            GameObject heroObj = Instantiate(HeroCellObj) as GameObject;
            heroObj.transform.parent = HeroRootNode.transform;
            heroObj.transform.localScale = new Vector3(0.75f, 0.75f, 1);

            // Grid placement by row and column. For example, i = 7 with 6 columns gives column 1
            // and row 1, so the cell sits at (98, -98).
            heroObj.transform.localPosition = new Vector3(heroCellSize.x * (i % heroListNumber), 1f * -heroCellSize.y * (i / heroListNumber), 0);

            ItemBox item = heroObj.GetComponent<ItemBox>();
            item.setItem(m_listHero[i].Value,-1);
            item.setStars();
            item.setBagStage();

            // Heroes that pass IsCanSelect get the OnLoadHelper click handler. The others get no
            // handler and a shade, so they cannot be picked.
            if (IsCanSelect(m_listHero[i].Value))
            {
                item.callback1 = OnLoadHelper;
                item.setShadeSprite(false);
            }
            else
            {
                item.callback1 = null;
                item.setShadeSprite(true);
            }
            heroArrayList.Add(heroObj);
        }
        // Scrolls back to the start, since the content has just been replaced.
        scrollView.ResetPosition();
    }

    private void ButClicked(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();

        // The tab is identified by its object name. Clicks from objects with other names are
        // ignored.
        switch (obj.name)
        {
            case "AllButtonSprite":
                OnAllClicked();
                break;
            case "ZhanshiButtonSprite":
                OnZhanshiClicked();
                break;
            case "FashiButtonSprite":
                OnFashiClicked();
                break;
            case "SheshouButtonSprite":
                OnSheshouClicked();
                break;
            case "ShushiButtonSprite":
                OnShushiClicked();
                break;
        }
    }

    private void OnAllClicked()
    {
        // Value 0 corresponds to WQPHSPT_All, consistent with how updateUISelectPag indexes the
        // tabs by the enum's byte value.
        if ((byte)selectIndex != 0)
        {
            selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_All;
            updateUISelectPag();
        }
    }
    private void OnZhanshiClicked()
    {
        if (selectIndex != RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi)
        {
            selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi;
            updateUISelectPag();
        }
    }
    private void OnFashiClicked()
    {
        if (selectIndex != RENRELIOHeroSelectPagType.WQPHSPT_Fashi)
        {
            selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Fashi;
            updateUISelectPag();
        }
    }
    private void OnShushiClicked()
    {
        if (selectIndex != RENRELIOHeroSelectPagType.WQPHSPT_Shushi)
        {
            selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Shushi;
            updateUISelectPag();
        }
    }
    private void OnSheshouClicked()
    {
        if (selectIndex != RENRELIOHeroSelectPagType.WQPHSPT_Sheshou)
        {
            selectIndex = RENRELIOHeroSelectPagType.WQPHSPT_Sheshou;
            updateUISelectPag();
        }
    }



    /// <summary>
    /// 移除当前英雄的助战
    /// </summary>
    /// <param name="index"></param>
    private void OnUnloadHelper(int index)
    {
        // Nothing is sent unless the slot is open and currently holds a hero id greater than 0.
        if (SanguoPlayer.instance.IsHelperOpen(m_FormationIndex, index))
        {
            if (m_BufferFormation.hbList[index] > 0)
            {
                // Removing the entry and appending -1 keeps the list length the same but shifts
                // later helpers forward. For example, [5, 8, -1, -1] with index 0 becomes [8, -1,
                // -1, -1].
                m_BufferFormation.hbList.RemoveAt(index);
                m_BufferFormation.hbList.Add(-1);
            }
            else return;
        }
        else return;
        SanguoNetFormations m_net = new SanguoNetFormations();

        // When the edited index equals formMaxCount, -1 is sent in place of the index. In every
        // other case the index itself is sent.
        if (SanguoPlayer.instance.formMaxCount == m_FormationIndex)
        {
            m_net.setFormationsInit(2, -1, m_BufferFormation, returnFormation);
        }
        else
        {
            m_net.setFormationsInit(2, m_FormationIndex, m_BufferFormation, returnFormation);
        }
    }

    /// <summary>
    /// 加载出战位置的训将
    /// </summary>
    private void OnLoadHelper(ItemBox it)
    {

        int i = 0;
        // Scans slots from 0 in order and fills the first open slot whose value is 0 or below. The
        // scan stops at the first closed slot, so open slots after a closed one are never reached.
        for ( i = 0; i < m_BufferFormation.hbList.Count; i++)
		{
			if(SanguoPlayer.instance.IsHelperOpen(m_FormationIndex, i))
			{
				if(m_BufferFormation.hbList[i]<=0)
				{
					// RemoveAt followed by Insert at the same index amounts to replacing that
					// slot's value.
					m_BufferFormation.hbList.RemoveAt(i);
					m_BufferFormation.hbList.Insert(i, it.item.id);
					break;
				}
				else continue;
			}
			else break;
		}
		// The scan failed when it ran past the end or stopped at a closed slot. For example, with
		// two open slots both holding ids, i stops on slot 2 or at the list end. Then a message is
		// queued on SanguoHome.xialaList and no request is sent.
		if(i >= m_BufferFormation.hbList.Count || !SanguoPlayer.instance.IsHelperOpen(m_FormationIndex, i))
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40739));
			return;
		}
        SanguoNetFormations m_net = new SanguoNetFormations();
        if (SanguoPlayer.instance.formMaxCount == m_FormationIndex)
        {
            m_net.setFormationsInit(2, -1, m_BufferFormation, returnFormation);
        }
        else
        {
            m_net.setFormationsInit(2, m_FormationIndex, m_BufferFormation, returnFormation);
        }
    }

    /// <summary>
    /// Completion callback for the formation send. It overwrites the live helper list with the
    /// buffer, redraws the UI, and then notifies the caller given to initWidget.
    /// </summary>
    private void returnFormation()
    {
        m_formation.hbList.Clear();

        for (int i = 0; i < m_BufferFormation.hbList.Count; i++)
        {
            m_formation.hbList.Add(m_BufferFormation.hbList[i]);
        }

        // Must come after the copy, because IsCanSelect checks m_formation to decide which heroes
        // are shaded.
        updateUI();

        if (m_Call != null)
        {
            m_Call();
        }
    }



    /// <summary>
    /// A hero can be picked only when its id is in neither memList nor hbList of the live
    /// formation. With no formation, every hero can be picked.
    /// </summary>
    private bool IsCanSelect(SanguoHero hh)
    {
        if (m_formation != null)
        {
            for (int j = 0; j < m_formation.memList.Count; j++)
            {
                if (m_formation.memList[j] == hh.id)
                {
                    return false;
                }
            }

            for (int j = 0; j < m_formation.hbList.Count; j++)
            {
                if (m_formation.hbList[j] == hh.id)
                {
                    return false;
                }
            }
        }
        return true;
    }
    private void sortHero()
    {
        m_listHero.Clear();
        // Works on a copy, so removing heroes to filter them does not change the player's hero
        // list.
        List<KeyValuePair<long, SanguoHero>> array = new List<KeyValuePair<long, SanguoHero>>(SanguoPlayer.instance.heroList);

        if (selectIndex != RENRELIOHeroSelectPagType.WQPHSPT_All)
        {
            int j = 0;
            // j moves forward only when a hero is kept. After RemoveAt, the next hero has shifted
            // into index j and is checked on the next pass.
            while (j < array.Count)
            {
                KeyValuePair<long, SanguoHero> s = array[j];
                HeroTemplate temp = HeroTemplate.getTemplate(s.Value.sid);
                if (selectIndex == RENRELIOHeroSelectPagType.WQPHSPT_Fashi)
                {
                    if (temp.profession != (byte)RENRELIOHeroProfessionType.WQPHPT_Fashi)
                    {
                        array.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                if (selectIndex == RENRELIOHeroSelectPagType.WQPHSPT_Sheshou)
                {
                    if (temp.profession != (byte)RENRELIOHeroProfessionType.WQPHPT_Sheshou)
                    {
                        array.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                if (selectIndex == RENRELIOHeroSelectPagType.WQPHSPT_Shushi)
                {
                    if (temp.profession != (byte)RENRELIOHeroProfessionType.WQPHPT_Shushi)
                    {
                        array.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                if (selectIndex == RENRELIOHeroSelectPagType.WQPHSPT_Zhanshi)
                {
                    // The Zhanshi tab keeps heroes of two professions, WQPHPT_Wuyiyongshi and
                    // WQPHPT_Zhanshi.
                    if (temp.profession != (byte)RENRELIOHeroProfessionType.WQPHPT_Wuyiyongshi && temp.profession != (byte)RENRELIOHeroProfessionType.WQPHPT_Zhanshi)
                    {
                        array.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
            }
        }

        // A negative result puts s1 first. Order of precedence: the duizhangId hero first, then
        // heroes that getHeroOnFormatio reports as placed, then higher awakenCount / 10, higher
        // level and higher star. Remaining ties go by lower sid first.
        SanguoPlayer.mySortList<KeyValuePair<long, SanguoHero>>(array, (KeyValuePair<long, SanguoHero> s1, KeyValuePair<long, SanguoHero> s2) =>
			{
				HeroTemplate tempOne = HeroTemplate.getTemplate(s1.Value.sid);
				HeroTemplate tempTwo = HeroTemplate.getTemplate(s2.Value.sid);
				bool isOn01 = SanguoPlayer.instance.getHeroOnFormatio(s1.Key);
				bool isOn02 = SanguoPlayer.instance.getHeroOnFormatio(s2.Key);
				
				if (s2.Value.id == SanguoPlayer.instance.duizhangId)
				{
					return 1;
				}
				if (s1.Value.id == SanguoPlayer.instance.duizhangId)
				{
					return -1;
				}
				
				if (!isOn01 && isOn02)
				{
					return 1;
				}
				if (isOn01 && !isOn02)
				{
					return -1;
				}
				
				// Integer division groups awaken counts in tens. For example, 15 and 19 tie at 1,
				// while 19 and 20 compare as 1 against 2.
				if (s1.Value.awakenCount / 10 < s2.Value.awakenCount / 10)
				{
					return 1;
				}
				if (s1.Value.awakenCount / 10 > s2.Value.awakenCount / 10)
				{
					return -1;
				}
				if (s1.Value.level < s2.Value.level)
				{
					return 1;
				}
				if (s1.Value.level > s2.Value.level)
				{
					return -1;
				}
				if (s1.Value.star < s2.Value.star)
				{
					return 1;
				}
				if (s1.Value.star > s2.Value.star)
				{
					return -1;
				}
				
				if (s1.Value.sid > s2.Value.sid)
				{
					return 1;
				}
				return -1;
			});

        // While a guide is active and names a hero sid above 0, the first hero with that sid is
        // swapped into position 0. The hero that was first moves into its old place.
        bool bHasGuide = GuideManage.getInstance.hasGuide();

        if (bHasGuide)
        {
            int nSid = GuideManage.getInstance.getGuideOperObjSid();
            if (nSid > 0)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i].Value.sid == nSid)
                    {
                        KeyValuePair<long, SanguoHero> hero = array[i];
                        array[i] = array[0];
                        array[0] = hero;
                        break;
                    }
                }
            }
        }

        m_listHero = array;
    }
}
