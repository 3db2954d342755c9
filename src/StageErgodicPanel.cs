/*
 * Shows the results of a batch of stage runs as a scrolling list that grows one cell at a time,
 * then sets up the two repeat buttons. initWidget records the runs and calls updateUI, which
 * clears old cells, locks the buttons and starts the updateCellUI chain. Each cell's initWidget is
 * handed updateCellUI, so the next cell appears only when that cell invokes it. cellIndex,
 * scrollViewSize and cellArray hold the chain's state between those calls. When the list runs out,
 * SaodangEnd clears isBackLock, and the back and repeat handlers do nothing until then.
 */
using UnityEngine;
using System.Collections;
using System;

public class StageErgodicPanel : MonoBehaviour {

	public UIScrollView scrollView;
	public SpringPanel m_springPanel;

	public GameObject cellObject;
	public GameObject rootNode;
	
	int cellListNumber;

	public GameObject saodang1Button;
	public GameObject saodang10Button;
	public GameObject saodang1NoButton;
	public GameObject saodang10NoButton;

	ArrayList cellArray = new ArrayList();

	Vector2 scrollViewSize = new Vector2(720f, 0f);

	ArrayList m_list;

	bool isBackLock = false;

	public static StageErgodicPanel instance = null;

	public UILabel saodangLabel;
	public UILabel saodang1Label;
	public UILabel saodang10Label;
	int saodang10Count;
	public UILabel saodang1LabelNo;
	public UILabel saodang10LabelNo;
	void initLabel(){
		saodangLabel.text = LocalizationLoader.getNS(40192);
		saodang1Label.text = string.Format(LocalizationLoader.getNS(40181),1);
		saodang10Label.text = string.Format(LocalizationLoader.getNS(40181),10);

		saodang1LabelNo.text = string.Format(LocalizationLoader.getNS(40181),1);
		saodang10LabelNo.text = string.Format(LocalizationLoader.getNS(40181),10);
	}

	// Use this for initialization
	void Start () {
		initLabel ();
	}

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Counts the runs against the stage before any cell is built. It then appends a null entry,
	/// which changes the caller's list, so the last cell is initialised with null.
	/// </summary>
	public void initWidget(ArrayList list){
		StageDetail.instance.stage.alreadyAttackTimes += list.Count;
		StageDetail.instance.updateUI ();

		m_list = list;
		m_list.Add (null);

		// The panel is shown by moving it in front of the scene; OnBackClicked hides it by moving
		// it far off-screen.
		gameObject.transform.localPosition = new Vector3 (0f, 0f, -800f);

		updateUI ();
	}

	int cellIndex;
	float pp;
	GameObject playerUpgradeFX;

	void updateUI(){
		scrollViewSize = new Vector2 (720f, 0f);
		cellIndex = 0;
		pp = 8f;
		//destroy cell;
		for(int i=0; i<cellArray.Count; i++){
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear ();
		
		//reset scrollView;
		m_springPanel.target = new Vector3 (0f, 287f, 0f); 
		m_springPanel.enabled = false;
		m_springPanel.enabled = true;
		
		//lock button;
		isBackLock = true;

		updateCellUI ();

		saodang1Button.SetActive (true);
		saodang10Button.SetActive (true);
		saodang1NoButton.SetActive (false);
		
		saodang1Button.GetComponent<UIButton>().enabled = true;

		// Integer division: stamina 55 and decrForce 6 give 9 affordable runs. maxCount -1 means
		// no limit, so only the cap of 10 applies. With maxCount 5 and alreadyAttackTimes 3, at
		// most 2 runs remain.
		saodang10Count = SanguoPlayer.instance.stamina / StageDetail.instance.stageTemp.decrForce;
		if (StageDetail.instance.stageTemp.maxCount == -1) {
			saodang10Count = saodang10Count > 10 ? 10 : saodang10Count;
		}
		else{
			int lastCount = StageDetail.instance.stageTemp.maxCount - StageDetail.instance.stage.alreadyAttackTimes;
			saodang10Count = saodang10Count > lastCount ? lastCount : saodang10Count;
			saodang10Count = saodang10Count > 10 ? 10 : saodang10Count;
		}
		// When no run is affordable or left, the button is disabled. Its label still shows 10, or
		// maxCount when that is smaller.
		if (saodang10Count == 0) {

			if (StageDetail.instance.stageTemp.maxCount == -1) {
				saodang10Count = 10;
			}else {
				saodang10Count = StageDetail.instance.stageTemp.maxCount > 10 ? 10 : StageDetail.instance.stageTemp.maxCount;
			}
			saodang10NoButton.SetActive(true);
			saodang10Button.GetComponent<UIButton>().enabled = false;
			saodang10Label.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
			saodang10LabelNo.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);

		}
		else {
			saodang10NoButton.SetActive(false);
			saodang10Button.GetComponent<UIButton>().enabled = true;
			
			saodang10Label.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
			saodang10LabelNo.text = string.Format(LocalizationLoader.getNS(40181), saodang10Count);
		}
	}

	void updateCellUI(){
		// Each cell is placed just below the content built so far, with half the gap pp above it.
		if (cellIndex < m_list.Count) {
			//生成node;
			GameObject tempNode = (GameObject)Instantiate (cellObject) as GameObject;
			tempNode.transform.parent = rootNode.transform;
			tempNode.transform.localScale = new Vector3(1f, 1f, 1f);
			tempNode.transform.localPosition = new Vector3(0, -scrollViewSize.y - pp/2, 0);
			
			//设置node信息;
			StageErgodicPrefab tempPrefab = tempNode.GetComponent<StageErgodicPrefab>();
			Vector2 size = tempPrefab.getSize();
			
			//加入容器;
			scrollViewSize.y += (size.y + pp);
			cellArray.Add(tempNode);
			
			//改变scrollView位置;
			float hei = 0;

			// The view follows the newest cell once the content passes 394. For example, four
			// cells 120 high with gap 8 give 512, so the target is 118.
			if(scrollViewSize.y < 394){
				hei = -4;
			}
			else{
				hei = scrollViewSize.y - 394;
			}

			m_springPanel.target = new Vector3 (0f, hei, 0f); 
			m_springPanel.enabled = false;
			m_springPanel.enabled = true;

			//显示cell的内容;
			tempPrefab.initWidget((SanguoErgodic)m_list[cellIndex ++], updateCellUI);
		} else {
            // If the player's level changed, an effect is shown and SaodangEnd waits 1.2 seconds.
            // Any earlier effect is destroyed first so two never overlap.
            if(SanguoPlayer.instance.level != SanguoPlayer.instance.bufferLevel)
            {
                SanguoPlayer.instance.DelayUpdatePlayerExp();
                if (playerUpgradeFX != null)
                {
                    Destroy(playerUpgradeFX);
                }
                playerUpgradeFX = SanguoPlayer.getAreaFXName("主角升级特效", gameObject, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 380f));
                LeanTween.delayedCall(gameObject, 1.2f ,SaodangEnd);
            }else{
                SanguoPlayer.instance.DelayUpdatePlayerExp();
                SaodangEnd();
            }
			
		}

	}

	void SaodangEnd(){
		isBackLock = false;

        if (UiInvasion.m_selfInvasion != null)
        {
            UIDialogManager.getInstance().ShowInvasionUI(2);
        }
	}

	void scrollViewClear(){
		for(int i=0; i<cellArray.Count; i++){
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear ();
	}

	public void OnBackClicked(){
		if(isBackLock){
			return;
		}
		scrollViewClear ();

		gameObject.transform.localPosition = new Vector3 (5000f, 5000f, 0f);
	}

	public void OnSaodang1Clicked(){
		if (isBackLock) {
			return;
		}
		scrollViewClear ();
		StageDetail.instance.OnSaodang1Clicked ();
	}
	
	public void OnSaodang10Clicked(){
		if (isBackLock) {
			return;
		}
		scrollViewClear ();
		StageDetail.instance.OnSaodang10Clicked ();
	}
}
