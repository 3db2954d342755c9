using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
#endif

public class GuildLogInfo
{
	public string LogS;
	public long time;
}

public class UIGuildLogListWidget : MonoBehaviour {
	
	public List<GuildLogInfo> m_logList = new List<GuildLogInfo>();
    
    private GameObject LogGridRoot;
	
	private GameObject LogGridItem;
	
	private GameObject btnClose;

	private UILabel LabelTitle;
		
	public static UIGuildLogListWidget                            instance = null;
    private void Awake()
    {
		instance = this;

        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);

    }

    public void initWidget()
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		
		LogGridRoot = SanguoPlayer.getObjByName(gameObject, "LogGridRoot");
		LogGridItem = SanguoPlayer.getObjByName(gameObject, "LogGridItem");
		btnClose = SanguoPlayer.getObjByName(gameObject, "btnClose");
		LabelTitle = SanguoPlayer.getObjByName(gameObject, "LabelTitle").GetComponent<UILabel>();
		UIEventListener.Get(btnClose).onClick = FunBtnClick;

		LabelTitle.text = LocalizationLoader.getNS(30120);

		Transform[] childArray = LogGridRoot.GetComponentsInChildren<Transform>(true);
		
		for(int i = 0; i < childArray.Length; i ++)
		{
			if(childArray[i] != null && ! childArray[i].gameObject.name.Equals("LogGridRoot"))
			{
				Destroy(childArray[i].gameObject);
			}
		}
		
		int j = 0;
		
		for (int i = m_logList.Count - 1; i >= 0; i--) {
			
			GameObject item = Instantiate(LogGridItem) as GameObject;
			
			
			item.transform.parent = LogGridRoot.transform;
			
			item.transform.localScale = Vector3.one;
			
			item.transform.localPosition = Vector3.zero;
			
            item.SetActive(true);
			
			RefreshItem(m_logList[i],item,j+1);
			
			j ++;
			
		}
		
		LogGridRoot.GetComponent<UIGrid>().repositionNow = true;
    }
	
	public void RefreshItem(GuildLogInfo CardInfo,GameObject item,int index)
	{

		UILabel LabelLogDes = SanguoPlayer.getObjByName(item, "LabelLogDes").GetComponent<UILabel>();
		
		UILabel LabelLogTime = SanguoPlayer.getObjByName(item, "LabelLogTime").GetComponent<UILabel>();
		
		UISprite SpriteBg = SanguoPlayer.getObjByName(item, "SpriteBg").GetComponent<UISprite>();

		LabelLogDes.text = GuideManage.getGuildlogFont(CardInfo.LogS);

		System.DateTime es = SanguoPlayer.getConvertFromUnixTimestamp(CardInfo.time);

		LabelLogTime.text = es.ToString ("yyyy/MM/dd") + "\n" + es.ToString ("HH:mm:ss");
	}
	
	public void FunBtnClick(GameObject obj)
	{
		switch(obj.name)
		{
			case "btnClose":
				OnClickBack();
				break;
		}
	}
	
	private void Start()
	{
      
	}
	 
	private void Update()
	{
       
	}

	public void OnClickBack()
	{
		UiGuildMainUiWidget.instance.initWidget(false);

        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

}
