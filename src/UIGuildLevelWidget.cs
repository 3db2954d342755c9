using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
#endif

public class UIGuildLevelWidget : MonoBehaviour {
	
	private GameObject btnClose;

    //工会升级弹出框
    private GameObject objBuild;

	private GameObject BtnSimpleBuild;

	private GameObject BtnSpecialBuild;
	
	private GameObject BtnSureBuild;
	
	private GameObject BtnChaoJiBuild;

	private GameObject btnSureSuperBuild;

    private UISprite objLevelExp;

    private UILabel LabelVIPTitle02;

    private UILabel LabeluiTitle;

    private UILabel LabelLevelExpPercent;

    private UILabel LabelBtnSimpleBuild;

    private UILabel LabelBtnSpecialBuild;

    private UILabel LabelGuildLevel;

    private UILabel GuildLvlLabelTitle;
	
	public GuildTemplate m_guildTemplate;

	//点击类型
	private byte m_currentBuildType;

	private GameObject UI_union_level;//工会等级升级效果

	private GameObject objLShow01;//简易建造提示框

	private GameObject objLShow02;//特殊建造提示框

	private GameObject ObjSuperBuildInner;

	public UILabel label_left_cast ;
	public UILabel label_right_cast;

	public static UIGuildLevelWidget                            instance = null;
    

    private int expadd0 = 100;//简易建造加经验
	
	private int contribution0 = 10;//简易建造加贡献
	
	private int buildCast0 = 20000;//简易建造加花费
	
	private int expadd1 = 500;//特殊建造加经验
	
	private int contribution1 = 50;//特殊建造加贡献
	
	private int buildCast1 = 50;//特殊建造加花费

	private int expadd2 = 2000;//超级建造加经验
	
	private int contribution2 = 200;//超级建造加贡献
	
	private int buildCast2 = 200;//超级建造加花费

	private void Awake()
	{
		instance = this;
		this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
	
	
	public void initWidget()
	{
		this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        LabelVIPTitle02 = SanguoPlayer.getObjByName(gameObject, "LabelVIPTitle02").GetComponent<UILabel>();

	    int vipText = 0;

        //获得推荐VIP等级
        foreach (VipConfigTemplate obj in VipConfigTemplate.manager.Values)
        {
            if (obj.m_privilegeList.ContainsKey(VipPriviType.VPT_ghSuperBuildCount) &&
                obj.m_privilegeList[VipPriviType.VPT_ghSuperBuildCount] > 0)
            {
                vipText = obj.level;
                break;
            }
        }

        LabelVIPTitle02.text = string.Format(LocalizationLoader.getNS(30322),vipText);

        btnSureSuperBuild = SanguoPlayer.getObjByName(gameObject, "btnSureSuperBuild");
		ObjSuperBuildInner = SanguoPlayer.getObjByName(gameObject, "ObjSuperBuildInner");
		BtnChaoJiBuild = SanguoPlayer.getObjByName(gameObject, "BtnChaoJiBuild");
		SanguoPlayer.getObjByName(BtnChaoJiBuild,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30309);

        objLShow01 = SanguoPlayer.getObjByName(gameObject,"objLShow01");
        objLShow02 = SanguoPlayer.getObjByName(gameObject,"objLShow02");
        UI_union_level = SanguoPlayer.getObjByName(gameObject, "UI_union_level");
        BtnSimpleBuild = SanguoPlayer.getObjByName(gameObject, "BtnSimpleBuild");
        BtnSpecialBuild = SanguoPlayer.getObjByName(gameObject, "BtnSpecialBuild");
        btnClose = SanguoPlayer.getObjByName(gameObject, "btnClose");

        objBuild = SanguoPlayer.getObjByName(gameObject, "objBuild");
		LabelGuildLevel = SanguoPlayer.getObjByName(gameObject, "LabelGuildLevel").GetComponent<UILabel>();
        LabelLevelExpPercent = SanguoPlayer.getObjByName(gameObject, "LabelLevelExpPercent").GetComponent<UILabel>();
        LabelBtnSimpleBuild = SanguoPlayer.getObjByName(gameObject, "LabelBtnSimpleBuild").GetComponent<UILabel>();
        LabelBtnSpecialBuild = SanguoPlayer.getObjByName(gameObject, "LabelBtnSpecialBuild").GetComponent<UILabel>();
        GuildLvlLabelTitle = SanguoPlayer.getObjByName(gameObject, "GuildLvlLabelTitle").GetComponent<UILabel>();

		objLevelExp = SanguoPlayer.getObjByName(gameObject, "objLevelExp").GetComponent<UISprite>();

		
		UIEventListener.Get(btnClose).onClick = FunBtnClick;
    	UIEventListener.Get(BtnSimpleBuild).onClick = FunBtnClick;
    	UIEventListener.Get(BtnSpecialBuild).onClick = FunBtnClick;
		UIEventListener.Get(BtnChaoJiBuild).onClick = FunBtnClick;

		GuildInfo info = UiGuildMainUiWidget.instance.m_guildInfo;
        label_left_cast = SanguoPlayer.getObjByName(BtnSimpleBuild, "Label").GetComponent<UILabel>();
        label_left_cast.text = buildCast0.ToString();
        label_right_cast = SanguoPlayer.getObjByName(BtnSpecialBuild, "Label").GetComponent<UILabel>();
        label_right_cast.text = buildCast1.ToString();
        LabelGuildLevel.text = LocalizationLoader.getNS(40495)+ ": " + info.m_guildLevel +"";

        LabelLevelExpPercent.text = info.m_currentExp + "/" + info.m_currentTotalExp;
		
        objLevelExp.transform.localScale = new  Vector3(info.m_currentExp * 1.0f/(info.m_currentTotalExp),1,1);

		LabelBtnSimpleBuild .text=    LocalizationLoader.getNS(30168);
		LabelBtnSpecialBuild.text =   LocalizationLoader.getNS(30169);
        GuildLvlLabelTitle.text = LocalizationLoader.getNS(30170);
		ReFreshBtnStatue();
	
		InitNewBz(objLShow01);
		InitNewBz(objLShow02);
	} 

	
	private void ReFreshBtnStatue() 
	{
        if (!SanguoPlayer.instance.isGuildLevelBuildedSimple)
        {
            BtnSimpleBuild.GetComponent<UISprite>().spriteName = "anjian2";
        	BtnSimpleBuild.GetComponent<UIButton>().normalSprite = "anjian2";  
        }
        else
        {
            BtnSimpleBuild.GetComponent<UISprite>().spriteName = "anjian3";
			BtnSimpleBuild.GetComponent<UIButton>().normalSprite = "anjian3";	
        }


        if (!SanguoPlayer.instance.isGuildLevelBuildedSpecial)
        {
            BtnSpecialBuild.GetComponent<UISprite>().spriteName = "anjian2";
            BtnSpecialBuild.GetComponent<UIButton>().normalSprite = "anjian2";   
        }
        else
        {
            BtnSpecialBuild.GetComponent<UISprite>().spriteName = "anjian3";
			BtnSpecialBuild.GetComponent<UIButton>().normalSprite = "anjian3";	
        }


		if (!SanguoPlayer.instance.isGuildLevelBuildedSuper)
		{
			btnSureSuperBuild.GetComponent<UISprite>().spriteName = "anjian2";
			btnSureSuperBuild.GetComponent<UIButton>().normalSprite = "anjian2";   
		}
		else
		{
			btnSureSuperBuild.GetComponent<UISprite>().spriteName = "anjian3";
			btnSureSuperBuild.GetComponent<UIButton>().normalSprite = "anjian3";	
		}


    }

    private void InitNewBz(GameObject obj)
    {
		UILabel LabelTypeTitle    = SanguoPlayer.getObjByName(obj,"LabelTypeTitle").GetComponent<UILabel>();
		UILabel LabelContributionAdd    = SanguoPlayer.getObjByName(obj,"LabelContributionAdd").GetComponent<UILabel>();
		UILabel LabelContributionAddNum    = SanguoPlayer.getObjByName(obj,"LabelContributionAddNum").GetComponent<UILabel>();
		UILabel LabelJyAdd    = SanguoPlayer.getObjByName(obj,"LabelJyAdd").GetComponent<UILabel>();
		UILabel LabelJyAddNum    = SanguoPlayer.getObjByName(obj,"LabelJyAddNum").GetComponent<UILabel>();
		LabelJyAdd.text = LocalizationLoader.getNS(30171);
		LabelContributionAdd.text = LocalizationLoader.getNS(30172);
        if (obj.name.Equals("objLShow01"))
        {
			LabelTypeTitle.text = LocalizationLoader.getNS(30168);
			LabelContributionAddNum.text = "+" + contribution0.ToString() + "";
			LabelJyAddNum.text ="+" + expadd0.ToString() + "";
        }
        else
        {
			LabelTypeTitle.text = LocalizationLoader.getNS(30169);
			LabelContributionAddNum.text = "+" + contribution1.ToString() + "";
			LabelJyAddNum.text = "+" + expadd1.ToString()+ "";
        }
    }
    
	public void InitAndShowBuildUI(int _type) 
	{
		objBuild.SetActive(true);//初始化建造升级界面
		
		GameObject btnCloseObjBuild = SanguoPlayer.getObjByName(objBuild, "btnCloseObjBuild");
		
		BtnSureBuild = SanguoPlayer.getObjByName(objBuild, "BtnSureBuild");
		
		UIEventListener.Get(BtnSureBuild).onClick = FunBtnClick;
		UIEventListener.Get(btnCloseObjBuild).onClick = FunBtnClick;

		UISprite SpriteCastTypeSprite =	SanguoPlayer.getObjByName(objBuild,"SpriteCastTypeSprite").GetComponent<UISprite>();

        UILabel Labeltitle01 =	SanguoPlayer.getObjByName(objBuild, "Labeltitle01").GetComponent<UILabel>();
		UILabel Labeltitle02 =	SanguoPlayer.getObjByName(objBuild, "Labeltitle02").GetComponent<UILabel>();
		UILabel LabelExpAdd =	SanguoPlayer.getObjByName(objBuild, "LabelExpAdd").GetComponent<UILabel>();
		UILabel LabelContributeAdd =	SanguoPlayer.getObjByName(objBuild, "LabelContributeAdd").GetComponent<UILabel>();
		UILabel LabelBuildCast =	SanguoPlayer.getObjByName(objBuild, "LabelBuildCast").GetComponent<UILabel>();
		
		UILabel BtnSureBuildLabel =	SanguoPlayer.getObjByName(objBuild, "BtnSureBuildLabel").GetComponent<UILabel>();
		UILabel title =	SanguoPlayer.getObjByName(objBuild, "Labeltitle").GetComponent<UILabel>();
		UISprite BtnSprite = BtnSureBuild.GetComponent<UISprite>();

        Labeltitle01.text = "[957165]" + LocalizationLoader.getNS(30171) + "[-]";
		Labeltitle02.text = "[957165]" + LocalizationLoader.getNS(30172) + "[-]";
		if(_type == 0)
		{
			title.text = LocalizationLoader.getNS(30168);
			SpriteCastTypeSprite.spriteName = "jinbi";
			LabelExpAdd.text = "[00ff00]+" + expadd0 +"[-]";
			LabelContributeAdd.text = "[00ff00]+" + contribution0 + "[-]";
			LabelBuildCast.text = "[BFA089]" + buildCast0 + "[-]";
			if(SanguoPlayer.instance.isGuildLevelBuildedSimple)
			{
				BtnSureBuildLabel.text = LocalizationLoader.getNS(30173);
				BtnSprite.spriteName = "anjian3";
			}
			else
			{
				BtnSureBuildLabel.text = LocalizationLoader.getNS(30174);
				BtnSprite.spriteName = "anjian2";
			}
		}
		else
		{
			title.text = LocalizationLoader.getNS(30169);
			SpriteCastTypeSprite.spriteName = "baoshi";
			LabelExpAdd.text = "[00ff00]+" + expadd1 + "[-]";
			LabelContributeAdd.text = "[00ff00]+" + contribution1 + "[-]";
			LabelBuildCast.text = buildCast1 +"";

            if (SanguoPlayer.instance.isGuildLevelBuildedSpecial)
			{
				BtnSureBuildLabel.text = LocalizationLoader.getNS(30173);
				BtnSprite.spriteName = "anjian3";
			}
			else
			{
                BtnSureBuildLabel.text = LocalizationLoader.getNS(30174);
				BtnSprite.spriteName = "anjian2";
			}

		}



    }
	
	public void FunBtnClick(GameObject obj)
	{
		switch(obj.name)
		{
		    case "btnCloseObjBuild":
			   objBuild.SetActive(false);
			break;
			case "btnClose":
				OnClickBack();
				break;
			case "BtnSimpleBuild":
    		    m_currentBuildType = 0;
                if (!SanguoPlayer.instance.isGuildLevelBuildedSimple)
				{
					IsSureToBuild();
				}
				else
				{
					SanguoHome.xialaList.Add(LocalizationLoader.getNS(30173));
				}
				break;
			case "BtnSpecialBuild":
    		    m_currentBuildType = 1;
                if (!SanguoPlayer.instance.isGuildLevelBuildedSpecial)
				{
					IsSureToBuild();
				}
				else
				{
					SanguoHome.xialaList.Add(LocalizationLoader.getNS(30173));
				}
				break;
			case "BtnSureBuild":
				break;
			case "BtnChaoJiBuild":
				InitAndShowSuper();
				break;
			case "btnSureSuperBuild":
				m_currentBuildType = 2;
				if (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_ghSuperBuildCount) > 0)
				{
					if (!SanguoPlayer.instance.isGuildLevelBuildedSuper)
					{
						IsSureToBuild(); 
					}
					else 
					{
						SanguoHome.xialaList.Add(LocalizationLoader.getNS(30173));
					}
				}
				else
				{
					PopupLayer.instance.initWidget(LocalizationLoader.getNS(30321),jumToCZ,null);
				}
				break;
			case "btnSuperHide":
				BtnChaoJiBuild.SetActive(true);
				LeanTween.moveLocal(ObjSuperBuildInner,new Vector3(330f,0,0),0.5f);
				break;
		}
	}
	
	public void jumToCZ()
	{
		UIDialogManager.getInstance().ShowChongZhiPanel(false,false);
	}
	
	public void InitAndShowSuper()//初始化超级建造界面
	{
		BtnChaoJiBuild.SetActive(false);
		LeanTween.moveLocal(ObjSuperBuildInner,Vector3.zero,0.5f);
		UILabel LabelTitle =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelTitle").GetComponent<UILabel>();
		UILabel LabelContributionAdd =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelContributionAdd").GetComponent<UILabel>();
		UILabel LabelContributionAddNum =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelContributionAddNum").GetComponent<UILabel>();
		UILabel LabelJyAdd =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelJyAdd").GetComponent<UILabel>();
		UILabel LabelJyAddNum =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelJyAddNum").GetComponent<UILabel>();
		GameObject btnSureSuperBuild =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "btnSureSuperBuild");
		GameObject btnSuperHide =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "btnSuperHide");
		
		UILabel LabelSuperCast =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelSuperCast").GetComponent<UILabel>();
		UILabel LabelBtnDes =	SanguoPlayer.getObjByName(ObjSuperBuildInner, "LabelBtnDes").GetComponent<UILabel>();

        LabelSuperCast.text = buildCast2.ToString() ;
		LabelBtnDes.text =   LocalizationLoader.getNS(30309);
        LabelTitle.text = LocalizationLoader.getNS(30309);
		LabelJyAdd.text = LocalizationLoader.getNS(30171);
		LabelContributionAdd.text = LocalizationLoader.getNS(30172);
		LabelJyAddNum.text = expadd2.ToString();
		LabelContributionAddNum.text = contribution2.ToString();
        UIEventListener.Get(btnSureSuperBuild).onClick = FunBtnClick;
        UIEventListener.Get(btnSuperHide).onClick = FunBtnClick;
		LabelTitle.gameObject.SetActive(false);
	}
	
	public void IsSureToBuild()
	{
		if(m_currentBuildType == 0) PopupLayer.instance.initWidget    (string.Format(LocalizationLoader.manager[30264],buildCast0) ,SureToBuild,null);
		else if(m_currentBuildType == 1) PopupLayer.instance.initWidget                       (string.Format(LocalizationLoader.manager[30265],buildCast1) , SureToBuild,null);
		else PopupLayer.instance.initWidget                           (string.Format(LocalizationLoader.manager[30310],buildCast2) , SureToBuild,null);
	}
 
	public void SureToBuild()
	{
		if(m_currentBuildType == 0)
		{
			if (!SanguoPlayer.instance.isGuildLevelBuildedSimple && SanguoPlayer.instance.IsGoldEnoughFor(buildCast0))
			{
				SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
				net.requestGuildLevelUp(m_currentBuildType,  ReturnLeveUp);
			}
		}
		else if(m_currentBuildType == 1)
		{
			if (!SanguoPlayer.instance.isGuildLevelBuildedSpecial && SanguoPlayer.instance.IsDiamonEnoughFor(buildCast1))
			{
				SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
				net.requestGuildLevelUp(m_currentBuildType,ReturnLeveUp);
			}
		}
		else 
		{
			if(!SanguoPlayer.instance.isGuildLevelBuildedSuper && SanguoPlayer.instance.IsDiamonEnoughFor(buildCast2))
			{
				SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
				net.requestGuildLevelUp(m_currentBuildType,  ReturnLeveUp);
			}
		}
	}

	public void ReturnLeveUp(NetMessageModel message)
	{ 
		UnityEngine.Debug.Log ("公会等级升级返回");

        //玩家响应结果
        byte rsp = message.ReadByte();

		int addGuildLevle = message.ReadInt();

		if(addGuildLevle > UiGuildMainUiWidget.instance.m_guildInfo.m_guildLevel)
		{
            //播放公会升级效果
			UiGuildMainUiWidget.instance.m_guildInfo.m_guildLevel = addGuildLevle;

            UIDialogManager.getInstance().ShowSuccessEffect(gameObject, "gonghuimeishuzi9");//公会升级光效
		}

        //更新公会经验
		UiGuildMainUiWidget.instance.m_guildInfo.m_currentExp = message.ReadLong ();
		UiGuildMainUiWidget.instance.m_guildInfo.m_currentTotalExp = message.ReadLong ();

		int expadd = message.ReadInt ();
		int costgold = message.ReadInt ();
		int contribution = message.ReadInt ();

		if(m_currentBuildType == 0)
		{
		   	SanguoPlayer.instance.isGuildLevelBuildedSimple = true; 
			UiGuildMainUiWidget.instance.m_guildInfo.m_contribution += contribution;
		}
		else if(m_currentBuildType == 1)
		{
			SanguoPlayer.instance.isGuildLevelBuildedSpecial = true; 
			UiGuildMainUiWidget.instance.m_guildInfo.m_contribution += contribution;
		}
		else
		{
			SanguoPlayer.instance.isGuildLevelBuildedSuper = true;
			UiGuildMainUiWidget.instance.m_guildInfo.m_contribution += contribution;
		}
			//刷新帮会界面
		GuildInfo info = UiGuildMainUiWidget.instance.m_guildInfo;
		LabelGuildLevel.text = info.m_guildLevel + "";
		LabelLevelExpPercent.text = info.m_currentExp + "/" + info.m_currentTotalExp;
		
		objLevelExp.transform.localScale = new  Vector3(info.m_currentExp * 1.0f/(info.m_currentTotalExp),1,1);
    	InitAndShowBuildUI(m_currentBuildType);
	    ReFreshBtnStatue();

		//隐藏 建造记录。显示播放动画
		StartCoroutine(showBuildEffect(expadd,costgold,contribution));
	}

	private IEnumerator showBuildEffect(int num1,int num2, int num3)
	{
		objBuild.SetActive(false);
		
		UI_union_level.SetActive(false);
		
		UI_union_level.SetActive(true);

		yield return new WaitForSeconds(2f);

		UI_union_level.SetActive(false);

        //播放效果向玩家提示

		if(num1> 0)
		{
			PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(30212),num1,num3,num2),null,null);
			PopupLayer.instance.setShow2Button(false);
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
