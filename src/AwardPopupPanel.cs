/*
 * Full-screen popup that lists rewards with a staged pop-in animation. initWidget flattens the
 * reward list into AwardCellData through getAwardData, then shows the popup, or, when nothing is
 * awarded, restores UI effects and runs the callback at once. updateUI lays out one cell per award
 * and starts anim, which chains anim1 and anim2 per cell. After the last cell, either the level-up
 * effect plays or input is unlocked. OnBackClicked closes only once isTouch is set.
 */
using UnityEngine;
using System.Collections;

public class AwardPopupPanel : MonoBehaviour
{

    public static AwardPopupPanel instance = null;

    public enum AwakePopupType
    {
        APT_Node = 0,
        APT_Task,
    }

    public GameObject playerUpgradeFX;

	/// <summary>
	/// Horizontal spacing between award cells; only x is used.
	/// </summary>
	private Vector2 cellSize = new Vector2(150,200);

	private AwakePopupType popupType;

	public GameObject[] showObject;

	public GameObject awardCellPrefab;
	public GameObject RootNode;
	public GameObject midNode;
	System.Collections.ArrayList cellObjectArray = new System.Collections.ArrayList();

	private Callback callBack = null;

	/// <summary>
	/// Gate for OnBackClicked; set after the animations finish, or 2 s after the level-up effect
	/// starts.
	/// </summary>
	private bool isTouch = false;

	private GameObject m_taskObj = null;

    public UILabel dianjirenyichuLabel;
    public UILabel huodeLabel;

    public void initLabel()
    {
        dianjirenyichuLabel.text = LocalizationLoader.getNS(40198);
        huodeLabel.text = LocalizationLoader.getNS(40684);
    }

    void Start()
    {
        initLabel();
    }


	void Awake()
	{
        instance = this;
	}
	public void initWidget(System.Collections.ArrayList list ,Callback call = null,AwakePopupType type = AwakePopupType.APT_Node)
    {
        // The level-up effect is created on first use and kept; it starts hidden.
        if (playerUpgradeFX == null)
        {
            playerUpgradeFX = SanguoPlayer.getAreaFXName("主角升级特效", this.gameObject, new Vector3(1, 1, 1), new Vector3(0, 0, 380));
        }

        SanguoPlayer.HideUIFX();
        playerUpgradeFX.SetActive(false);
        awardArray = list;
		callBack = call;
		popupType = type;
		isTouch = false;
		initData();
		// An empty award list never shows the popup: effects are restored and the callback runs
		// immediately.
		if (awardDataDict.Count>0)
		{
			gameObject.transform.localPosition = new Vector3(0, 0, -1000);
			updateUI();
		}
		else
		{
			SanguoPlayer.ShowUIFX();
			if (callBack != null)
			{
				callBack();
			}
		}
	}

	public void initData()
	{
		awardDataDict.Clear();
		awardDataDict = getAwardData(awardArray);
	}

	public void updateUI()
	{
		// More than five cells run left to right from RootNode at x = i*150. Five or fewer are
		// centred on midNode, e.g. three cells at -150, 0, 150 and four at -225, -75, 75, 225.
		if (awardDataDict.Count > 5)
		{
			for (int i = 0; i < awardDataDict.Count; i++)
			{
				AwardCellData tempData = (AwardCellData)awardDataDict[i];
				GameObject obj = Object.Instantiate(awardCellPrefab) as GameObject;
				obj.transform.parent = RootNode.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				obj.transform.localPosition = new Vector3(i * cellSize.x, 0, 0);
				AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
				awardPrefab.initWidget(tempData);
				cellObjectArray.Add(obj);
			}
		}
		else
		{
			for (int i = 0; i < awardDataDict.Count; i++)
			{
				AwardCellData tempData = (AwardCellData)awardDataDict[i];
				GameObject obj = Object.Instantiate(awardCellPrefab) as GameObject;
				obj.transform.parent = midNode.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				obj.transform.localPosition = new Vector3((i - (awardDataDict.Count - 1) / 2.0f) * cellSize.x, 0, 0);
				AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
				awardPrefab.initWidget(tempData);
				cellObjectArray.Add(obj);
			}
		}
		// Task popups add a completion banner and wait 0.8 s before animating; other popups start
		// at once. Both hide showObject and shrink cells to zero first, so nothing is visible
		// before its tween.
		if (popupType == AwakePopupType.APT_Task)
		{
			if (m_taskObj != null)
			{
				Destroy(m_taskObj);
			}
			m_taskObj = Instantiate(Resources.Load("UI/Prefab/Success_completion"))as GameObject;
			m_taskObj.transform.parent = gameObject.transform;
			m_taskObj.transform.localScale = new Vector3(1,1,1);
			m_taskObj.transform.localPosition = new Vector3(0, 0, 0);
			UISprite taskSprite = SanguoPlayer.getObjByName(m_taskObj,"Completion_F_Sprite").GetComponent<UISprite>();
			taskSprite.spriteName="renwuwancheng";
			taskSprite.width = 476;
			taskSprite.height = 179;
			for (int i = 0; i < showObject.Length; i++)
			{
				showObject[i].SetActive(false);
			}

			for (int i = 0; i < cellObjectArray.Count; i++)
			{
				GameObject obj = cellObjectArray[i] as GameObject;
				AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
				GameObject awardObj = awardPrefab.getItemBox();
				awardObj = awardPrefab.gameObject;
				awardObj.transform.localScale = new Vector3(0, 0, 0);
			}
			LeanTween.delayedCall(gameObject,0.8f,anim);
		}
		else
		{
			for (int i = 0; i < showObject.Length; i++)
			{
				showObject[i].SetActive(false);
			}
			for (int i = 0; i < cellObjectArray.Count; i++)
			{
				GameObject obj = cellObjectArray[i] as GameObject;
				AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
				GameObject awardObj = awardPrefab.getItemBox();
				awardObj = awardPrefab.gameObject;
				awardObj.transform.localScale = new Vector3(0, 0, 0);
			}
			anim();
		}

	}


	/// <summary>
	/// Next cell for anim1 and anim2. Tween completions arrive in cell order because every cell
	/// uses the same durations with delays rising by 0.13 s.
	/// </summary>
	private int index1=0, index2=0;
	/// <summary>
	/// Each cell grows to 1.4 over 0.2 s, starting 0.2 s plus 0.13 s per index later, e.g. the
	/// third cell starts at 0.46 s; completion hands off to anim1.
	/// </summary>
	private void anim()
	{
		for (int i = 0;i < showObject.Length;i++)
		{
			showObject[i].SetActive(true);
		}

		
		
		float time1 = 0f;
		float time2 = 0.13f;
		index1 = 0;
		index2 = 0;
		for (int i = 0; i < cellObjectArray.Count;i++)
		{
			GameObject obj = cellObjectArray[i] as GameObject;
			AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
			GameObject awardObj = awardPrefab.getItemBox();
			awardObj = awardPrefab.gameObject;
			awardObj.transform.localScale = new Vector3(0, 0, 0);
			LeanTween.scale(awardObj,new Vector3(1.4f, 1.4f, 1.4f), 0.2f).setDelay(0.2f + i * time2).setOnComplete(anim1);
		}
	}
	
	
	/// <summary>
	/// Shrinks the next cell to 0.8 over 0.1 s, then anim2 settles it.
	/// </summary>
	private void anim1()
	{ 
		GameObject obj = cellObjectArray[index1] as GameObject;
		index1++;
		AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
		GameObject awardObj = awardPrefab.getItemBox();
		awardObj = awardPrefab.gameObject;
		LeanTween.scale(awardObj,new Vector3(0.8f, 0.8f, 0.8f), 0.1f).setOnComplete(anim2);
	}

	/// <summary>
	/// Settles the next cell at full size over 0.2 s. After the last cell, a pending level-up plays
	/// its effect 0.5 s later; otherwise input unlocks.
	/// </summary>
	private void anim2()
	{ 
		GameObject obj = cellObjectArray[index2] as GameObject;
		index2++;
		AwardCellPrefab awardPrefab = obj.GetComponent<AwardCellPrefab>();
		GameObject awardObj = awardPrefab.getItemBox();
		awardObj = awardPrefab.gameObject;
		LeanTween.scale(awardObj,new Vector3(1f, 1f, 1f), 0.2f);
		if (index2 >= cellObjectArray.Count)
		{
			bool IsPlayerUpgrade0 = IsPlayerUpgrade();
			if (IsPlayerUpgrade0){
				LeanTween.delayedCall(gameObject,0.5f,showPlayerUpgrade);
			}else{
				isTouch = true;
			}
		}
	}

	private void noTouch()
	{
		isTouch = true;
	}

	/// <summary>
	/// Reports a level-up when the last reward carried experience and the cached level is below
	/// bufferLevel; in every other case the player's exp update is requested right away.
	/// </summary>
	bool IsPlayerUpgrade()
	{
		if(awardExp<=0)
		{
			SanguoPlayer.instance.DelayUpdatePlayerExp();
			return false;
		}
		if(SanguoPlayer.instance.level < SanguoPlayer.instance.bufferLevel)
		{
			return true;
		}
		else
		{
			SanguoPlayer.instance.DelayUpdatePlayerExp();
			return false;
		}
	}

	/// <summary>
	/// Plays the effect and sound, applies the exp update, and unlocks input after 2 s.
	/// </summary>
	void showPlayerUpgrade()
	{
		playerUpgradeFX.SetActive(true);
        SanguoPlayer.instance.DelayUpdatePlayerExp();
		LeanTween.delayedCall(gameObject,2f,noTouch);
        SanguoPlayer.PlayMusic(AudioSourcePrefab.AudioSourceIndex.ASI_主角升级, 1);
	}


	/// <summary>
	/// Ignored until isTouch. The callback is cleared after its call so it fires once per
	/// initWidget, and the panel is parked at 5000, 5000 instead of being disabled.
	/// </summary>
	public void OnBackClicked()
	{
		if (!isTouch) {
						return;
				}
        playerUpgradeFX.SetActive(false);
		if (callBack != null)
		{
			callBack();
            callBack = null;
		}
		for (int i = 0; i < cellObjectArray.Count; i++)
		{
			UnityEngine.Object.Destroy(cellObjectArray[i] as GameObject);
		}
		cellObjectArray.Clear();
        gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		SanguoPlayer.ShowUIFX();
	}

	/// <summary>
	/// Static; getAwardData sets it to the exp of the last reward in the list, and an empty list
	/// leaves the previous value.
	/// </summary>
	static int awardExp;
	private System.Collections.ArrayList awardArray = new System.Collections.ArrayList();
	private System.Collections.ArrayList awardDataDict = new System.Collections.ArrayList();
	/// <summary>
	/// Concatenates each reward's expanded award entries, in order, as returned by
	/// SanguoPlayer.getAwardListData.
	/// </summary>
	public static System.Collections.ArrayList  getAwardData(System.Collections.ArrayList award)
	{
		System.Collections.ArrayList temp = new System.Collections.ArrayList();
		for (int i = 0; i < award.Count; i ++){
			SanguoReward bufferReward = (SanguoReward)award[i];
			awardExp = bufferReward.exp;
			System.Collections.ArrayList baseArray = SanguoPlayer.getAwardListData(bufferReward);
		
			for (int j = 0; j < baseArray.Count;j ++){
				temp.Add(baseArray[j]);
			}

		}
		return temp;
	}
}
