/*
 * Lists the jiban entries for one player formation. initWidget resolves the formation from its
 * index and collects the sid of each hero in its memList and hbList slots. It asks JibanTemplate
 * for a satisfy result per jiban sid and draws the matching results as stacked prefab rows in a
 * scroll view. Two buttons toggle isJihuo. True shows JST_OK results and false shows JST_PARTIAL
 * ones, and each toggle destroys and rebuilds the rows. initUI resolves widgets and handlers once,
 * guarded by isRead, and updateUI depends on those references, so initWidget must run before any
 * button click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FetterWidgetScript : MonoBehaviour
{
    private UILabel ActiveTitleLabel;
    private UILabel ActiveButtonNoLabel;
    private UILabel NoActiveButtonNoLabel;

    private UILabel ActiveButtonHiLabel;
    private UILabel NoActiveButtonHiLabel;
    
    private UILabel ActiveHintLabel;
    

    private GameObject ActiveHiSprite;
    private GameObject NoActiveHiSprite;
    
    private GameObject ActiveScrollView;
    private GameObject cellObject;
    private GameObject ActiveRootNode;
    
    private GameObject ActiveButtonSprite;
    private GameObject NoActiveButtonSprite;
    
    private int m_Index;
    private SanguoFormation m_formation;
    private string m_formationName;
    private List<KeyValuePair<int, JibanSatisfyResult>> jibanDict;
    private Vector2 cellSize = new Vector2(320, 100);
    /// <summary>
    /// Holds every row instantiated by the last updateUI so the next call can destroy them.
    /// </summary>
    private System.Collections.ArrayList cellArray = new System.Collections.ArrayList();
    
    /// <summary>
    /// Chooses which results are listed; initWidget resets it to true, so the panel always opens on
    /// the JST_OK view.
    /// </summary>
    private bool isJihuo = false;
    
    /// <summary>
    /// Set at the end of initUI so widget lookup, prefab loading and handler setup happen only once
    /// per component.
    /// </summary>
    private bool isRead = false;
    
    public void initWidget(int index)
    {
        m_Index = index;
        gameObject.SetActive( true );
        m_formation = (SanguoFormation)SanguoPlayer.instance.formatioList[m_Index];
        m_formationName = SanguoPlayer.getFormationName(m_Index);
        isJihuo = true;

        List<int> heroSidList = new List<int>();
        for (int i = 0; i < m_formation.memList.Count; i++)
        {
            // Slots holding an id of zero or less are empty and are never passed to getHero.
            if (m_formation.memList[i] <= 0)
            {
                continue;
            }
            SanguoHero hero = SanguoPlayer.instance.getHero(m_formation.memList[i]);
            heroSidList.Add(hero.sid);
        }
        for (int i = 0; i < m_formation.hbList.Count; i++)
        {
            if (m_formation.hbList[i] <= 0)
            {
                continue;
            }
            SanguoHero hero = SanguoPlayer.instance.getHero(m_formation.hbList[i]);
            heroSidList.Add(hero.sid);
        }

        Dictionary<int, JibanSatisfyResult> dict = JibanTemplate.getDictSatisfyForList(heroSidList);
        // Copied into a list so updateUI can walk the results by position; row order follows the
        // dictionary's enumeration order.
        jibanDict = new List<KeyValuePair<int, JibanSatisfyResult>>(dict);
        initUI();
        updateUI();
    }
    
    private void initUI()
    {
        // Repeat initWidget calls skip the lookups and keep the references, prefab and handlers
        // from the first call.
        if (isRead == true)
        {
            return;
        }
        ActiveHiSprite = SanguoPlayer.getObjByName(gameObject, "ActiveHiSprite");
        NoActiveHiSprite = SanguoPlayer.getObjByName(gameObject, "NoActiveHiSprite");
        ActiveRootNode = SanguoPlayer.getObjByName(gameObject, "ActiveRootNode");
        ActiveButtonSprite = SanguoPlayer.getObjByName(gameObject, "ActiveButtonSprite");
        NoActiveButtonSprite = SanguoPlayer.getObjByName(gameObject, "NoActiveButtonSprite");
        ActiveScrollView = SanguoPlayer.getObjByName(gameObject, "ActiveScrollView");
        
        ActiveTitleLabel = SanguoPlayer.getObjByName(gameObject, "ActiveTitleLabel").GetComponent<UILabel>();
        ActiveButtonNoLabel = SanguoPlayer.getObjByName(gameObject, "ActiveButtonNoLabel").GetComponent<UILabel>();
        NoActiveButtonNoLabel = SanguoPlayer.getObjByName(gameObject, "NoActiveButtonNoLabel").GetComponent<UILabel>();
        ActiveButtonHiLabel = SanguoPlayer.getObjByName(gameObject, "ActiveButtonHiLabel").GetComponent<UILabel>();
        NoActiveButtonHiLabel = SanguoPlayer.getObjByName(gameObject, "NoActiveButtonHiLabel").GetComponent<UILabel>();
        ActiveHintLabel = SanguoPlayer.getObjByName(gameObject, "ActiveHintLabel").GetComponent<UILabel>();
        
        // Loaded once and cloned for each visible row.
        cellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/DuiwuJibanPrefab");
        
        ActiveTitleLabel.text = LocalizationLoader.getNS(40364);
        ActiveButtonNoLabel.text = LocalizationLoader.getNS(40030);
        NoActiveButtonNoLabel.text = LocalizationLoader.getNS(40031);
        ActiveButtonHiLabel.text = LocalizationLoader.getNS(40030);
        NoActiveButtonHiLabel.text = LocalizationLoader.getNS(40031);
        
        UIEventListener.Get(ActiveButtonSprite).onClick = ButClicked;
        UIEventListener.Get(NoActiveButtonSprite).onClick = ButClicked;
        
        isRead = true;
    }
    
    private void updateUI()
    {
        for (int i = 0; i < cellArray.Count; i++)
        {
            // Old rows are removed before rebuilding; Unity's Object.Destroy completes at the end
            // of the frame, not immediately.
            Object.Destroy( (GameObject)cellArray[i] );
        }
        cellArray.Clear();
        // Each button shows its Hi label when its view is selected and its No label otherwise, so
        // the two label pairs are set inversely.
        ActiveHiSprite.SetActive(isJihuo);
        NoActiveHiSprite.SetActive(!isJihuo);
        ActiveButtonNoLabel.gameObject.SetActive(!isJihuo);
        NoActiveButtonNoLabel.gameObject.SetActive(isJihuo);
        ActiveButtonHiLabel.gameObject.SetActive(isJihuo);
        NoActiveButtonHiLabel.gameObject.SetActive(!isJihuo);
        float offsetY = 0f;
        
        for( int i = 0; i < jibanDict.Count; i++)
        {
            int jibanSid = jibanDict[i].Key;
            JibanSatisfyResult result = jibanDict[i].Value;
            // Keeps only JST_OK results in the true view and only JST_PARTIAL results in the false
            // view; results of any other type never appear.
            if ((isJihuo && result.type != JibanSatisfyType.JST_OK) || (isJihuo == false && result.type != JibanSatisfyType.JST_PARTIAL))
            {
                continue;
            }
                
            
            GameObject lineClone = (GameObject)GameObject.Instantiate(cellObject);
			lineClone.transform.parent = ActiveRootNode.transform;
			// Setting transform.parent keeps world scale, so local scale is reset to 1 to match
			// the row's own size.
			lineClone.transform.localScale = new Vector3(1f, 1f, 1f);

            DuiwuJibanPrefab cellObj = lineClone.GetComponent<DuiwuJibanPrefab>();
            cellObj.initWidget(jibanSid, result);
            Vector2 itemSize = cellObj.getSize();
            // Rows stack downward: each sits at minus the summed heights of the rows above it. For
            // example, heights 100 and 120 place rows at y 0 and -100, and the next offset is 220.
            lineClone.transform.localPosition = new Vector3(0, -1*offsetY, 0);
            offsetY += itemSize.y;
            cellArray.Add( lineClone );
        }
        // Resets the scroll view after rebuilding so its bounds match the new content.
        updateScrollViewPos();
        // When no row matched, a hint with view-specific text replaces the empty list.
        if (cellArray.Count <= 0)
        {
            if (isJihuo)
            {
                ActiveHintLabel.text = LocalizationLoader.getNS(40419);
            }
            else
            {
                ActiveHintLabel.text = LocalizationLoader.getNS(40420);
            }
            ActiveHintLabel.gameObject.SetActive(true);
        }
        else 
        {
            ActiveHintLabel.gameObject.SetActive(false);
        }
    }
    
    private void updateScrollViewPos()
    {
        UIScrollView sv = ActiveScrollView.GetComponent<UIScrollView>();
        sv.ResetPosition();
    }
    

    private void ButClicked(GameObject obj)
    {
        // Plays a sound from the shared audio list before dispatching on the clicked object's
        // name.
        AudioSourcePrefab.instance.audio[12].Play();
        switch (obj.name)
        {
        	case "ActiveButtonSprite":
				OnActiveClicked();
				break;
			case "NoActiveButtonSprite":
				OnNoActiveClicked();
				break;
        }
    }

	private void OnActiveClicked()
	{
		// Clicking the already selected view still destroys and rebuilds all rows.
		isJihuo = true;
		updateUI();
	}

	private void OnNoActiveClicked()
	{
		isJihuo = false;
		updateUI();
	}
}
