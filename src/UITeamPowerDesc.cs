/*
 * Builds a scrolling list of team combat power when InitAndShowTeamInfo is called. It finds its
 * child objects by name and clones the ObjItem template once for a header row and once for each
 * entry of levelUpExpsInts in player template 5000. The UIGrid then lays the rows out. FunClose
 * pops the UI id pushed at the start and closes the panel.
 */
using UnityEngine;

public class UITeamPowerDesc : MonoBehaviour {
	public GameObject btnClose;
	public GameObject scrollRoot;
	public GameObject ObjItem;
	
	private UILabel lebal_TeamName;
	private UILabel lebal_TeamDesc;
	
	private UILabel Label01;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void InitAndShowTeamInfo()
	{
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDDuiwuZhandouli);
		Label01 = SanguoPlayer.getObjByName(this.gameObject, "Label01").GetComponent<UILabel>();
		Label01.text = LocalizationLoader.manager[30046];
		btnClose = SanguoPlayer.getObjByName(this.gameObject, "btnClose");
		scrollRoot = SanguoPlayer.getObjByName(this.gameObject, "scrollRoot");
		ObjItem = SanguoPlayer.getObjByName(this.gameObject, "ObjItem");
		GameObject titileObj = Instantiate(ObjItem) as GameObject;
		titileObj.transform.parent = scrollRoot.transform;
		titileObj.transform.localScale = Vector3.one;
		titileObj.transform.position = Vector3.zero;
		titileObj.SetActive(true);
		lebal_TeamName = SanguoPlayer.getObjByName(titileObj, "lebal_TeamName").GetComponent<UILabel>();
		lebal_TeamDesc = SanguoPlayer.getObjByName(titileObj, "lebal_TeamDesc").GetComponent<UILabel>();
		lebal_TeamName.text = LocalizationLoader.manager[30042];
		// The header shows the total force for formMaxCount teams only when button function 10012
		// is open; otherwise it shows a fixed localized text.
		if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10012, false))
		{
			lebal_TeamDesc.text =ForceRegister.getForceForTeam(SanguoPlayer.instance.formMaxCount, false).ToString();
		}else
		{
			lebal_TeamDesc.text = LocalizationLoader.manager[30043];
		}
		PlayerTemplate pltemplate = PlayerTemplate.getTemplate(5000);
		for (int i = 0; i < pltemplate.levelUpExpsInts.Length; i++)
		{
			GameObject teamItem = Instantiate(ObjItem) as GameObject;
			teamItem.transform.parent = scrollRoot.transform;
			teamItem.transform.localScale = Vector3.one;
			teamItem.transform.position = Vector3.zero;
			teamItem.SetActive(true);
			lebal_TeamName = SanguoPlayer.getObjByName(teamItem, "lebal_TeamName").GetComponent<UILabel>();
			lebal_TeamDesc = SanguoPlayer.getObjByName(teamItem, "lebal_TeamDesc").GetComponent<UILabel>();
			int level = i + 1;
			lebal_TeamName.text = SanguoPlayer.getFormationName(i);
			// Teams below formCount show their force. Locked teams show the requirement from
			// levelUpExpsInts[i], wrapped in NGUI colour markup that renders it red.
			if (i < SanguoPlayer.instance.formCount)
			{
				lebal_TeamDesc.text = ForceRegister.getForceForTeam(i, false).ToString();
			}else {
				string msg = string.Format(LocalizationLoader.manager[30045], pltemplate.levelUpExpsInts[i]);
				lebal_TeamDesc.text = "[ff0000]"+msg+"[-]";
			}
			
		}
		// Every row was placed at the origin above; setting this flag makes the grid reposition
		// them.
		scrollRoot.gameObject.GetComponent<UIGrid>().repositionNow =true;
		UIEventListener.Get(btnClose).onClick = FunClose;
	}
	
	public void FunClose(GameObject obj)
	{
		WQPUIManage.Instance.PopUIID();
		UIDialogManager.getInstance().CloseTemaPowerInfoUI();
	}
}
