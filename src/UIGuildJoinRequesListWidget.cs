using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
#endif

public class UIGuildJoinRequesListWidget : MonoBehaviour {
	
	private GameObject btnClose;

	private GameObject BtnAllRefues;
	
	private GameObject PlayerGridItem;
	
	public GameObject RequestGridRoot;
	
	public static UIGuildJoinRequesListWidget                            instance = null;
    private void Awake()
    {
		instance = this;

        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);

    }

    private void OnDestroy()
    {
		if(SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
		{
			SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
		}
    }

	private void updateUI()
	{
        StartCoroutine("InitAndRefreshGrid");
	}


    public void initWidget()
    {
		//监听玩家状态的回调，此处是为刷新申请列表
		if (SanguoPlayer.instance != null && ! SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI))) 
		{
			SanguoPlayer.instance.stateCallbackList.Add (new Callback(updateUI));
		}
		
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		btnClose = SanguoPlayer.getObjByName(gameObject, "btnClose");
		BtnAllRefues = SanguoPlayer.getObjByName(gameObject,"BtnAllRefues");
		SanguoPlayer.getObjByName(BtnAllRefues,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30146);
		RequestGridRoot = SanguoPlayer.getObjByName(gameObject, "RequestGridRoot");
		PlayerGridItem = SanguoPlayer.getObjByName(gameObject, "PlayerGridItem");
		
		UIEventListener.Get(btnClose).onClick = FunBtnClick;
    	UIEventListener.Get(BtnAllRefues).onClick = FunBtnClick;


        StartCoroutine("InitAndRefreshGrid");
		
		UILabel title = SanguoPlayer.getObjByName(gameObject, "LabelTitle").GetComponent<UILabel>();
		title.text = LocalizationLoader.getNS(40007);//申请加入列表
    }
	
	private void Start()
	{
      
	}
	
	private IEnumerator InitAndRefreshGrid()
	{
		yield return new WaitForSeconds(0.01f); //为了让列表可以正常显示，现在这个方法延迟了0.01f 执行。
		
		if(RequestGridRoot != null && PlayerGridItem != null)
		{

			UIGuildRequstListItem[] statues = RequestGridRoot.GetComponentsInChildren<UIGuildRequstListItem>(true);
			for(int i = 0; i < statues.Length; i ++)
			{
				DestroyImmediate(statues[i].gameObject);
			}
			
			for(int j = 0; j< SanguoPlayer.instance.guildRequestList.Count; j ++)
			{
			 	GameObject obj = Instantiate(PlayerGridItem) as GameObject;


                obj.transform.parent = RequestGridRoot.transform;
				obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
				obj.SetActive(true);
				
	  			UIGuildRequstListItem script = obj.AddComponent<UIGuildRequstListItem>();
				script.m_requestInfo = SanguoPlayer.instance.guildRequestList[j];
				script.RefreshInfo();

			}

            RequestGridRoot.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
	public void FunBtnClick(GameObject obj)
	{
		switch(obj.name)
		{
			case "btnClose":
				OnClickBack();
				break;
			case "BtnAllRefues":
			{
				if(SanguoPlayer.instance.guildRequestList.Count == 0) 
				{
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(30141),null,null);
					PopupLayer.instance.setShow2Button(false);
					return;
				}
				SanguoNetArmyGroup net = new SanguoNetArmyGroup();
				net.refuseAllJoinRequest(retunRefuseAllRequest);
				break;
			}
		}
	}
	
	public void retunRefuseAllRequest(NetMessageModel message)
	{
		UnityEngine.Debug.Log("拒绝所有申请");
		message.ReadByte();
		SanguoPlayer.instance.guildRequestList.Clear();
		initWidget();
		PopupLayer.instance.initWidget(LocalizationLoader.getNS(30142),null,null);
		PopupLayer.instance.setShow2Button(false);

		//刷新申请 提示
		UiGuildMainUiWidget.instance.updateUI();
	}
	
	public void Destroyobj(GameObject obj)
	{
		DestroyImmediate(obj);
		RequestGridRoot.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void Update()
	{
       
	}
	
	public void DestroyAndRefrshGrid(GameObject obj)
	{
		if(obj != null)
		{
			DestroyImmediate(obj);
		}

        RequestGridRoot.GetComponent<UIGrid>().repositionNow = true;
	}

	public void OnClickBack()
	{
		this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		
		UiGuildMainUiWidget.instance.initWidget(false);
	}

}
