/*
 * Builds the stage-selection map for one world. updateStageUI destroys the previous stage cells,
 * creates one Stage2DPrefab per stage id that the world template lists, places each cell at the
 * template's x and y, and loads the chapter background texture. Stages already present in the
 * player's stageList receive their own data and true. Every other stage gets a fresh SanguoStage
 * carrying only its sid, plus false. Clicking a cell reaches openDetail, which moves this panel
 * off screen and fills the detail panel. initWidget shows the panel again by resetting its
 * position to the origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanguoStageSelect : MonoBehaviour
{
    public static SanguoStageSelect instance;
    public StageDetail detailPanel;
    public GameObject stagePrefab;
    public GameObject stageRoot;
    public UITexture iconSprite;
    public GameObject stage2DPrefabFXGame;

    private float cellHeight = 125;
    private List<GameObject> cellArray = new List<GameObject>();
    private int mapSid = -1;
    void Awake()
    {
        instance = this;
    }

    public void initWidget()
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        // Makes SanguoHome route its stage-click callback to its own onStageClicked handler while
        // this screen is open.
        SanguoHome.homeUICallBack = SanguoHome.instance.onStageClicked;
    }
    public void updateStageUI(int _mapsid)
    {
        // Any negative id falls back to world 1, so updateStageUI(-1) shows the first world.
        if (_mapsid < 0)
        {
            _mapsid = 1;
        }

        this.mapSid = _mapsid;
        // Old cells are destroyed before the rebuild, so calling updateStageUI repeatedly does not
        // stack duplicate cells under stageRoot.
        for (int i = 0; i < cellArray.Count; i++)
        {
            Destroy(cellArray[i]as GameObject);
        }
        cellArray.Clear();
        // Cleared on every rebuild, so setSanguoStageSelect does nothing until a new effect object
        // is assigned.
        this.stage2DPrefabFXGame = null;
        WorldsTemplate _temp = WorldsTemplate.getTemplate(mapSid);

        for (int i = 0; i < _temp.showWorldSid.Length; i++)
        {
            StageTemplate _stageTemp = StageTemplate.getTemplate(_temp.showWorldSid[i]);
            // Decides whether the cell gets the player's stored stage data (true) or a placeholder
            // with only the sid (false).
            if (SanguoPlayer.instance.stageList.ContainsKey(_temp.showWorldSid[i]))
            {
                GameObject cell = Instantiate(stagePrefab)as GameObject;
                cell.transform.parent = stageRoot.transform;
                cell.transform.localScale = new Vector3(1, 1, 1);
                cell.transform.localPosition = new Vector3(_stageTemp.x, _stageTemp.y, 0);
                Stage2DPrefab _script = cell.GetComponent<Stage2DPrefab>();
                _script.initWidget(SanguoPlayer.instance.stageList[_temp.showWorldSid[i]], openDetail, true,_stageTemp.x , _stageTemp.y);
                cellArray.Add(cell);
            }
            else
            {
                GameObject cell = Instantiate(stagePrefab)as GameObject;
                cell.transform.parent = stageRoot.transform;
                cell.transform.localScale = new Vector3(1, 1, 1);
                cell.transform.localPosition = new Vector3(_stageTemp.x, _stageTemp.y, 0);
                Stage2DPrefab _script = cell.GetComponent<Stage2DPrefab>();
                SanguoStage _stage = new SanguoStage();
                _stage.sid = _temp.showWorldSid[i];
                _script.initWidget(_stage, openDetail, false,_stageTemp.x , _stageTemp.y);
                cellArray.Add(cell);
            }
        }
        WorldsTemplate _idTemp = WorldsTemplate.getTemplate(mapSid);
        // The path is built from the world's chapterPic, for example "UI/Atlas/fullscreen/stage_"
        // followed by that value.
        string _chapterPic = "UI/Atlas/fullscreen/stage_" + _idTemp.chapterPic;

        iconSprite.mainTexture = Resources.Load(_chapterPic) as Texture ;
  

    }
    public void openDetail(SanguoStage stage)
    {
        // Hides by moving the panel to (5000, 5000) rather than deactivating it, so the GameObject
        // and its cells stay alive.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
        detailPanel.initWidget(stage);
    }
    public void closeDetail()
    {
        Debug.Log("close detail");
    }
    public void OnBackClicked()
    {
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }

    /// <summary>
    /// 设置界面中特效的最终选择SetActive
    /// </summary>
    public void setSanguoStageSelect(bool b)
    {
        // Without this null check, the call would fail after updateStageUI has cleared the field.
        if (stage2DPrefabFXGame != null)
        {
            stage2DPrefabFXGame.SetActive(b);
        }
    }

}
