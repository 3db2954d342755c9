/*
 * Runs one step of a tutorial overlay. initWidget loads the step's GuideOperationTemplate, and
 * updateUI either opens a talk dialog (its callback is setGuideClick) or calls setGuideClick at
 * once. setGuideClick branches on actionButtons. A numeric value shows a feature-open screen. A
 * slide keyword lifts SanguoTouchPanel and shows a swipe hint. Any other name is found with
 * GameObject.Find, lifted under fatherNode with raised render order, and given a tapping hand.
 * isTouchLock blocks input until a 0.5 s delay ends. OnGuideClicked or a matching swipe then
 * restores the node, fires its click handlers, and backClicked hides the panel and runs the
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideViewPanel :  MonoBehaviour
{												//引导界面
	public GameObject touchBg;					//屏蔽点击的背景图
	
	public GameObject m_widget;					//整个UI

	public UISprite guideBg;

	public GameObject fatherNode;
	public UIButton  guideButton;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public BoxCollider guideBox;
	/// <summary>
	/// Holds the lifted child's local z from before reparenting; it is written back when the child
	/// returns to its old parent.
	/// </summary>
	private float oldWorldZ;

	public TalkPanel talkPanel;					//对话框接口
	
	public GameObject shouzhiSprite;			//首冲的手势指示
	private UISprite m_shouzhiSprite;

	public GameObject jiantouSprite;			//首冲的箭头指示
	private UISprite m_jiantouSprite;			

	private GameObject fxGame1;

	private int m_operationSid;					//引导conutinueId
	private Callback m_callBack;				//故事面板调用
	
	private GuideOperationTemplate m_guideTemp;	//当前引导对白描述
	private GameObject m_childNode;				//当前按钮子对象
	private Transform m_oldFather;				//当前父对象
	private SlideDirectionType m_directionType;	//当前滑屏方向

	private bool is3DGuide;						//是否是3D引导
	/// <summary>
	/// speed scales every swipe-hint duration. For example, moveTime 0.4 * 2 gives a 0.8 s hand
	/// stroke and dTime1 0.3 * 2 gives 0.6 s before fade-out; dValue is the end value of the arrow
	/// tween.
	/// </summary>
	private float speed = 2f;
	private float moveTime = 0.4f;
	private float aTime1 = 0.1f;
	private float aTime2 = 0.1f;
	private float dTime1 = 0.3f;
	private float dTime2 = 0.2f;
	private float dValue = 3F;
	/// <summary>
	/// Set true in initWidget and cleared 0.5 s after a hint animation starts, or at once for
	/// NULLNULLNULL steps; while true, OnGuideClicked and matching swipes are ignored.
	/// </summary>
	private bool isTouchLock;

	/// <summary>
	/// Set by Reset only when an instance exists; the next setTouchBg call hides touchBg whatever
	/// its argument and clears the flag.
	/// </summary>
	private static bool IsReset = false;

	private int bufferSort;
	/// <summary>
	/// Maps each SetRenderSort under the lifted child to its OrderId before it is raised to 6, so
	/// OnGuideClicked can restore each one; bufferSort keeps only the last value saved.
	/// </summary>
	private Dictionary<SetRenderSort,int> bufferSorts = new Dictionary<SetRenderSort,int>();

	public static GuideViewPanel instance = null;
	private void Awake()
	{
		instance = this;
	}
	public static void Reset()
	{
		if(instance != null)
		{
			IsReset = true;
		}
	}

	public void setTouchBg(bool b)
	{
		if(IsReset)
		{
			touchBg.SetActive(false);
			IsReset = false;
		}
		else
		{
			// In the "sanguofx" scene the background is left in its current state.
			if(LoadSceneData.loadSceneName == "sanguofx")
			{
				return;
			}
			touchBg.SetActive(b);
		}
	}

	/// <summary>
	/// A tap moves the hand from shouzhiPoint by (10,-10,0) and back, each leg taking shouzhiTime.
	/// </summary>
	private Vector3 shouzhiMove = new Vector3(10,-10,0);	//手移动索引
	private float shouzhiTime = 0.4f;					//手点击索引

	public void initWidget(int guideSid,Callback call)
	{
												//引导界面初始化
		isTouchLock = true;
		// The first call instantiates the four swipe effects; later calls only hide them, so a
		// previous step's hint does not stay visible.
		createHuadong();
		Debug.Log("引导界面出现...");
		m_operationSid = guideSid;
		
		m_callBack = call;
		is3DGuide = false;

		talkPanel.OnBackclicked();
		
		shouzhiSprite.SetActive(false);
		m_shouzhiSprite = shouzhiSprite.GetComponent<UISprite>();
		jiantouSprite.SetActive(false);
		m_jiantouSprite = jiantouSprite.GetComponent<UISprite>();

												//显示对话
		m_guideTemp = GuideOperationTemplate.getTemplate(m_operationSid);
		// Brings the panel on screen; backClicked hides it by moving it to (5000,5000).
		m_widget.transform.localPosition = new Vector3(0, 0, 0);
		updateUI();
	}

	public void updateUI()
	{
		// A talk step passes setGuideClick as the dialog callback, so the click or slide part of
		// the same template runs after the dialog ends.
		if(m_guideTemp.talkSid > 0)
		{//判断是否是对话

			Debug.Log("引导: 对话");
			setGuideTalk();
		}
		else
		{
			Debug.Log("引导: 点击或滑屏");
			setGuideClick();
		}
	}

	#region 对话显示
	public void setGuideTalk()
	{
		TalkTemplate talkTemp = TalkTemplate.getTalkTemplate(m_guideTemp.talkSid);
		talkPanel.initWidget(talkTemp,new Callback(setGuideClick),TalkPanel.TalkEnterType.TET_Node);
	}

	#endregion

	#region 引导点击/滑屏 
	public void setGuideClick()
	{
		
		// The 3D targets listed in setIs3DGuide hide guideBg; all other steps show it.
		setIs3DGuide();
		
		if(is3DGuide)
		{
			guideBg.gameObject.SetActive(false);
		}
		else
		{
			guideBg.gameObject.SetActive(true);
		}
		
		// For a numeric value such as "12", the step ends at once: backClicked runs its callback
		// before feature 12's open screen is shown and 12 is added to openFunctionSids.
		if(GuideManage.IsNumeric(m_guideTemp.actionButtons))
		{
			int open = int.Parse(m_guideTemp.actionButtons);
			Debug.Log ("功能开启 " + open);
			GuideManage.getInstance.isStepRun = false;
			backClicked();
			UIDialogManager.getInstance().ShowNewFunOpenUI(open);
			SanguoPlayer.instance.openFunctionSids.Add(open);
		}
		else if(stringEquals(m_guideTemp.actionButtons,"slideDownScreen"))
		{//判断向下滑动
			Debug.Log("向下滑动");
			setSlideScene(SlideDirectionType.SDT_Down);
		}
		else if(stringEquals(m_guideTemp.actionButtons,"slideUpScreen"))
		{//判断向上滑动
			Debug.Log("向上滑动");
			setSlideScene(SlideDirectionType.SDT_Up);
		}
		else if(stringEquals(m_guideTemp.actionButtons,"slideLeftScreen"))
		{//判断向左滑动
			Debug.Log("向左滑动");
			setSlideScene(SlideDirectionType.SDT_Left);
		}
		else if(stringEquals(m_guideTemp.actionButtons,"slideRightScreen"))
		{//判断向右滑动
			Debug.Log("向右滑动");
			setSlideScene(SlideDirectionType.SDT_Right);
		}
		else
		{//点击按钮
			m_directionType = SlideDirectionType.SDT_Click;

			// With no target, the lock is lifted first so OnGuideClicked does not return early and
			// the step finishes without a touch.
			if(stringEquals(m_guideTemp.actionButtons,"NULLNULLNULL"))
			{//点击按钮
				isTouchLock = false;
				OnGuideClicked();
				return;
			}
			else if(stringEquals(m_guideTemp.actionButtons,"ShouchongJiemian"))
			{
				SanguoHome.instance.currentJumpActivity = "RunActivityTag3";
				SanguoHome.instance.HuoDongClick();
				GuideManage.getInstance.isStepRun = false;
				backClicked();
				return;
			}
			else
			{
												//查找子对象
				m_childNode = getFindObject(m_guideTemp.actionButtons);
				
				// A name in three underscore-separated parts that ends in a number, when not
				// found, is recorded in strGotoErrorGuide and IsGotoErrorGuide, and the step ends.
				int shuomingsid = getGuideOperObjSid(m_guideTemp.actionButtons);
				if(shuomingsid > 0 && m_childNode == null)
				{//解决引导找不到按钮返回时，引导找不到正确目标的问题
					GuideManage.getInstance.strGotoErrorGuide = m_guideTemp.actionButtons;
					GuideManage.getInstance.IsGotoErrorGuide = true;
				
					GuideManage.getInstance.isStepRun = false;
				
					backClicked();
					return;
				}
				
				if(m_childNode != null)
				{
					m_oldFather = m_childNode.transform.parent;
					
					setNewFatherNode(fatherNode,m_oldFather,m_childNode);

				SetRenderSort sortHead1 = GetComponent<SetRenderSort>();
				sortHead1.isRefresh = true;

				SetRenderSort[] sortHead = m_childNode.GetComponentsInChildren<SetRenderSort>();
				bufferSorts.Clear();
				for(int i = 0;i < sortHead.Length;i++)
				{
					// Each child's OrderId is saved here and written back to that child when
					// the step ends.
					bufferSort = sortHead[i].OrderId;
					bufferSorts[sortHead[i]] = sortHead[i].OrderId;
					// Raised to 6, one below the 7 given to the tap effect in shouzhiAnim.
					sortHead[i].OrderId = 6;
					sortHead[i].isRefresh = true;
				}
						
				}
				else
				{//操作失败
					// Only logs; no node is lifted and no hand animation is started.
					Debug.LogError("按钮 " + m_guideTemp.actionButtons + " 未找到");
				}
			}
		}
	}

				
	
	/// <summary>
	/// Example: "btn_hero_3" gives 3, while "btn_hero" or "a_b_c" gives -1.
	/// </summary>
	private int getGuideOperObjSid(string str)
	{
		string[] strs = str.Split('_');
		if(strs.Length == 3 && GuideManage.IsNumeric(strs[2]))
		{
			return int.Parse(strs[2]);
		}
		return -1;
	}
	#endregion

	#region 滑屏回调
	/// <summary>
	/// Lets every swipe through when no guide runs. A swipe in the step's direction ends the step
	/// unless the lock is set. Any other direction, including any swipe during a click step, calls
	/// reposeCamera and is refused.
	/// </summary>
	public bool isSlideDirection(SlideDirectionType type)
	{
		if(instance == null || !GuideManage.getInstance.isGuideRun)
			return true;
		if(type == m_directionType)
		{


			if(isTouchLock)
			{
				Debug.Log("动画期间屏蔽点击");
				return false;
			}
			OnGuideClicked();
			return true;
		}
		SanguoHome.instance.currentTarget.reposeCamera();
		return false;
	}
	#endregion

	#region 屏蔽点击
	public void OnTouchClicked()
	{
		Debug.Log("屏蔽点击...");
	}
	#endregion
	
	#region 点击引导 
	public void OnGuideClicked()
	{
		if(isTouchLock)
		{
			Debug.Log("动画期间屏蔽点击");
			return;
		}
					
		Debug.Log("引导点击完成...");
		// Zero size stops the guide button's collider from catching further touches.
		guideBox.size = new Vector3(0,0,0);
		if(m_directionType == SlideDirectionType.SDT_Click)
		{
			GameObject.Destroy(fxGame1);
			LeanTween.cancel(shouzhiSprite);
		}
		else
		{
			LeanTween.cancel(shouzhiSprite);
		}
		if(m_childNode != null)
		{
			// Restores the parent and z saved by setNewFatherNode, keeping the current local x and
			// y.
			m_childNode.transform.parent = m_oldFather;
			m_childNode.transform.localPosition = new Vector3(m_childNode.transform.localPosition.x,m_childNode.transform.localPosition.y,oldWorldZ);

			SetRenderSort[] sortHead = m_childNode.GetComponentsInChildren<SetRenderSort>();
			for(int i = 0;i < sortHead.Length;i++)
			{
				int savedSort;
				// Components with no saved entry fall back to bufferSort.
				sortHead[i].OrderId = bufferSorts.TryGetValue(sortHead[i], out savedSort) ? savedSort : bufferSort;
				sortHead[i].isRefresh = true;
			}

			// Deactivating and reactivating reruns the components' OnDisable/OnEnable after the
			// parent change.
			m_childNode.SetActive(false);
			m_childNode.SetActive(true);


			// Each handler found on the node (UIButton, UIEventTrigger, UIEventListener) is fired,
			// so a node with several gets all of them; the first child's UIEventTrigger is used
			// only when none were found.
			bool hasCL = false;




			UIButton button = m_childNode.GetComponent<UIButton>();
			if(button != null)
			{
				EventDelegate.Execute(button.onClick);
				hasCL = true;
			}

			UIEventTrigger trigger = m_childNode.GetComponent<UIEventTrigger>();
			if(trigger!=null)
			{
				EventDelegate.Execute(trigger.onClick);
				hasCL= true;
			}

			
			UIEventListener script = m_childNode.GetComponent<UIEventListener>();

			if(script != null){
				
				script.onClick(m_childNode.gameObject);
				hasCL = true;
			}


			if(!hasCL){
				UIEventTrigger t = m_childNode.transform.GetChild(0).gameObject.GetComponent<UIEventTrigger>();

				if(t!=null)
				{
					EventDelegate.Execute(t.onClick);
					hasCL = true;

				}
			}


			// Cleared so shouzhiAnim1's exit path and the next step do not touch this node.
			m_childNode = null;
		}
		
		// Cleared before backClicked so the callback runs with the step already marked finished.
		GuideManage.getInstance.isStepRun = false;
		backClicked();
		
	}
	#endregion

	#region 界面退出
	/// <summary>
	/// Hides the panel by moving it off screen rather than deactivating it; a null callback is
	/// skipped.
	/// </summary>
	private void backClicked()
	{
		m_widget.transform.localPosition = new Vector3(5000, 5000, 0);
		if(m_callBack != null)
		{
			Debug.Log("引导界面退出... "+ m_callBack.ToString());
			m_callBack();
		}
	}
	#endregion

	#region 工具

	//创建花瓶范围提示
	private GameObject huadongL;
	private GameObject huadongR;
	private GameObject huadongT;
	private GameObject huadongD;
	/// <summary>
	/// Makes createHuadong build the four swipe effects only once.
	/// </summary>
	private bool isCreateHuadong = false;
	/// <summary>
	/// Start and end points of the swipe hand stroke, set by huapingAnim1 and read by huapingAnim2
	/// and jiantouSet.
	/// </summary>
	private Vector3 huapingP1;
	private Vector3 huapingP2;


	private bool stringEquals(string str1,string str2)
	{
		bool flag = false;
		flag = string.Equals(str1,str2);
		
		return flag;
	}
	
	/// <summary>
	/// GameObject.Find returns only active objects, so a hidden target gives null;
	/// "HeroFragmentAndMaxQua" is resolved by the hero bag panel instead.
	/// </summary>
	private GameObject getFindObject(string name)
	{
		Debug.Log("查找引导按钮 name = " + name);
		GameObject gbt = null;
		if(name == "HeroFragmentAndMaxQua")
		{
			gbt = RENRELIOHeroBagPanel.instance.getFragmentAndMaxQua();
		}
		else
		{
			gbt = GameObject.Find(name);
		}
		return gbt;
	}
	
	/// <summary>
	/// Each non-matching entry sets false and a match sets true and breaks, so the result is true
	/// only if actionButtons equals one entry.
	/// </summary>
	private void setIs3DGuide()
	{
		string[] strs = new string[]{
			"checkNPC_pub","checkNPC_blacksmith","squad_4"
		};
		for(int i = 0;i < strs.Length;i++)
		{
			if(stringEquals(m_guideTemp.actionButtons,strs[i]))
			{
				is3DGuide = true;
				break;
			}
			is3DGuide= false;
		}
	}
	
	/// <summary>
	/// The oldFather argument is replaced by the child's current parent. fatherNode copies its
	/// scale and world position so the child keeps its place on screen, then fatherNode is pushed
	/// to z -1000. Click steps take the collider from the child, or else its first child, and size
	/// guideButton's box from it. Slide steps reset fatherNode to the origin and leave the box at
	/// zero.
	/// </summary>
	private void setNewFatherNode(GameObject newFather, Transform oldFather,GameObject child)
	{
		oldWorldZ = child.transform.localPosition.z;
		
		oldFather = child.transform.parent;
		newFather.transform.localScale = oldFather.transform.localScale;
		newFather.transform.position = oldFather.transform.position;
		child.transform.parent = newFather.transform;
		newFather.transform.localPosition = new Vector3(newFather.transform.localPosition.x,newFather.transform.localPosition.y,-1000);
		child.SetActive(false);
		child.SetActive(true);
		
		if(m_directionType == SlideDirectionType.SDT_Click)
		{
			BoxCollider box = child.GetComponent<BoxCollider>();
			if(box == null)
			{
				box = child.transform.GetChild(0).gameObject.GetComponent<BoxCollider>();
			}
			guideButton.transform.localPosition = child.transform.localPosition;
			guideBox.size = box.size;
			m_shouzhiSprite.color = new Color(m_shouzhiSprite.color.r,m_shouzhiSprite.color.g,m_shouzhiSprite.color.b,1);
			shouzhiAnim(new Vector3(0,0,-1000));
			
		}
		else//滑屏
		{
			fatherNode.transform.localPosition = new Vector3(0,0,0);
			guideButton.transform.localPosition = new Vector3(0,0,0);
			guideBox.size = new Vector3(0,0,0);
		}
	}
	
	/// <summary>
	/// m_directionType is set before setNewFatherNode so that method takes its slide branch; the
	/// hint is shown even when the panel is not found.
	/// </summary>
	private void setSlideScene(SlideDirectionType direction)
	{
		m_directionType = direction;
		
		m_childNode = getFindObject("SanguoTouchPanel");
		if(m_childNode != null)
		{
			m_oldFather = m_childNode.transform.parent;
			setNewFatherNode(fatherNode,m_oldFather,m_childNode);
		}
		else
		{
			Debug.LogError("SanguoTouchPanel 未找到");
		}
		huapingAnim(direction);
	}
	
	
	
	
	
	
	
	private void createHuadong()
	{
		if(isCreateHuadong)
		{
			huadongL.SetActive(false);
			huadongR.SetActive(false);
			huadongT.SetActive(false);
			huadongD.SetActive(false);
			return;
		}
		huadongL = Instantiate(Resources.Load("FX/UI_l_huadong")) as GameObject;
		huadongL.transform.parent = gameObject.transform;
		huadongL.transform.localScale = new Vector3(1,1,1);
		huadongL.transform.localPosition = new Vector3(0,0,0);
		huadongL.SetActive(false);
		
		huadongR = Instantiate(Resources.Load("FX/UI_r_huadong")) as GameObject;
		huadongR.transform.parent = gameObject.transform;
		huadongR.transform.localScale = new Vector3(1,1,1);
		huadongR.transform.localPosition = new Vector3(0,0,0);
		huadongR.SetActive(false);
		
		huadongT = Instantiate(Resources.Load("FX/UI_s_huadong")) as GameObject;
		huadongT.transform.parent = gameObject.transform;
		huadongT.transform.localScale = new Vector3(1,1,1);
		huadongT.transform.localPosition = new Vector3(0,0,0);
		huadongT.SetActive(false);
		
		huadongD = Instantiate(Resources.Load("FX/UI_x_huadong")) as GameObject;
		huadongD.transform.parent = gameObject.transform;
		huadongD.transform.localScale = new Vector3(1,1,1);
		huadongD.transform.localPosition = new Vector3(0,0,0);
		huadongD.SetActive(false);
		isCreateHuadong = true;
	}
	
	/// <summary>
	/// Any direction other than Up, Down or Left shows the right-swipe effect.
	/// </summary>
	private void huapingAnim(SlideDirectionType direction)
	{
		if(direction == SlideDirectionType.SDT_Up)
		{
			huadongT.SetActive(true);
		}
		else if(direction == SlideDirectionType.SDT_Down)
		{
			huadongD.SetActive(true);
		}
		else if(direction == SlideDirectionType.SDT_Left)
		{
			huadongL.SetActive(true);
		}
		else
		{
			huadongR.SetActive(true);
		}
		delayTouchLock();
	}
	
	
	/// <summary>
	/// Up, for example, moves the hand from y -240 to y 300; the other directions use the matching
	/// start and end points.
	/// </summary>
	private void huapingAnim1()
	{
		if(m_directionType == SlideDirectionType.SDT_Up)
		{
			
			huapingP1 = new Vector3(0  ,-240,0);
			huapingP2 = new Vector3(0  ,300,0);
		}
		else if(m_directionType == SlideDirectionType.SDT_Down)
		{
			huapingP1 = new Vector3(0  ,300,0);
			huapingP2 = new Vector3(0 ,-240,0);
		}
		else if(m_directionType == SlideDirectionType.SDT_Left)
		{
			huapingP1 = new Vector3(300,0,0);
			huapingP2 = new Vector3(-400 ,0,0);
		}
		else
		{
			huapingP1 = new Vector3(-300,0,0);
			huapingP2 = new Vector3(400 ,0,0);
		}
		
		shouzhiSprite.SetActive(true);
		huapingAnim2();
	}
	
	/// <summary>
	/// One loop: the hand moves P1 to P2 over 0.8 s and fades in over 0.2 s, the arrow starts at
	/// 0.3 s, fade-out starts at 0.6 s, and huapingAnim4 restarts the loop at 1.0 s. The delayed
	/// calls hang on shouzhiSprite, so LeanTween.cancel on it stops the loop.
	/// </summary>
	private void huapingAnim2()
	{
		LeanTween.cancel(shouzhiSprite);
		LeanTween.cancel(jiantouSprite);
		
		shouzhiSprite.transform.localPosition = huapingP1;
		LeanTween.moveLocal(shouzhiSprite, huapingP2, moveTime*speed).setEase(LeanTweenType.easeInOutCubic);
		LeanTween.value(shouzhiSprite,comLabelSetAlpha,0,1,aTime1*speed);
		LeanTween.delayedCall(shouzhiSprite, dTime1*speed, huapingAnim3);
		
		LeanTween.delayedCall(shouzhiSprite, 0.15f*speed, jiantouAnim1);
	}
	
	
	/// <summary>
	/// Changes only the hand sprite's alpha.
	/// </summary>
	public void comLabelSetAlpha(float a)
	{
		m_shouzhiSprite.color = new Color(m_shouzhiSprite.color.r,m_shouzhiSprite.color.g,m_shouzhiSprite.color.b,a);
	}
	
	private void huapingAnim3()
	{
		LeanTween.value(shouzhiSprite,comLabelSetAlpha,1,0,aTime2*speed);
		LeanTween.delayedCall(shouzhiSprite, dTime2*speed,huapingAnim4);
	}
	
	private void huapingAnim4()
	{
		huapingAnim2();
	}
	
	/// <summary>
	/// d runs 0 to 3. Below 1.3, alpha is d/1.3 and height grows with 700*d/3; at d=0.65, alpha is
	/// 0.5 and height is 151. From 1.3 on, alpha falls as (3-d)/1.7 and height stays at 303, while
	/// the offset from P1 keeps growing to 700.
	/// </summary>
	private void jiantouSet(float d)
	{
		float wHight = 1.3F;
		float widHight = 700;
		int hight;
		int useHight;
		if(d < wHight)
		{
			m_jiantouSprite.color = new Color(m_jiantouSprite.color.r,m_jiantouSprite.color.g,m_jiantouSprite.color.b,d/wHight);
			hight = (int)(widHight*d/dValue);
			useHight = hight;
		}
		else
		{
			m_jiantouSprite.color = new Color(m_jiantouSprite.color.r,m_jiantouSprite.color.g,m_jiantouSprite.color.b,(dValue-d)/(dValue-wHight));
			hight = (int)(widHight*d/dValue);
			useHight = hight-(hight-(int)(widHight*wHight/dValue));
		}
		m_jiantouSprite.width = 128;
		m_jiantouSprite.height = useHight;
		if(m_directionType == SlideDirectionType.SDT_Up)
		{
			m_jiantouSprite.transform.localPosition = new Vector3(huapingP1.x,huapingP1.y + hight,huapingP1.z);
		}
		else if(m_directionType == SlideDirectionType.SDT_Down)
		{
			m_jiantouSprite.transform.localPosition = new Vector3(huapingP1.x,huapingP1.y - hight,huapingP1.z);
		}
		else if(m_directionType == SlideDirectionType.SDT_Left)
		{
			m_jiantouSprite.transform.localPosition = new Vector3(huapingP1.x - hight,huapingP1.y,huapingP1.z);
		}
		else
		{
			m_jiantouSprite.transform.localPosition = new Vector3(huapingP1.x + hight,huapingP1.y,huapingP1.z);
		}
	}
	
	private void jiantouAnim1()
	{
		jiantouSprite.SetActive(true);
		m_jiantouSprite.height = 0;
		// js is 0.4-0.1-0.1+0.1 = 0.3, so the arrow tween lasts 0.6 s.
		float js = moveTime - aTime1 - aTime2 + 0.1f;
		m_jiantouSprite.transform.localPosition = huapingP1;
		LeanTween.value(jiantouSprite,jiantouSet,0,dValue,(js)*speed);
	}

	/// <summary>
	/// Replaces any previous tap effect. shouzhiRunCount -1 loops until cancelled; operation 50000
	/// gets 2 bounces, and on the third call shouzhiAnim1 restores the node and calls backClicked
	/// without firing the button.
	/// </summary>
	private void shouzhiAnim(Vector3 pp)
	{
		
		shouzhiSprite.SetActive(true);
		shouzhiSprite.transform.localPosition = pp;
		shouzhiPoint = pp;
		if(fxGame1 != null)
		{
			GameObject.Destroy(fxGame1);
		}
		fxGame1 = Instantiate(Resources.Load("FX/fx_dianji")) as GameObject;
		fxGame1.transform.parent = shouzhiSprite.transform.parent;
		SetRenderSort render = fxGame1.AddComponent<SetRenderSort>();
		render.OrderId = 7;
		render.isRefresh = true;
		
		fxGame1.transform.localPosition = new Vector3(0,0,0);
		fxGame1.transform.localScale = new Vector3(1,1,1);
		fxGame1.SetActive(true);

		shouzhiRunCount = -1;
		if(m_operationSid == 50000)
		{
			shouzhiRunCount = 2;
		}
		shouzhiAnim1();
		delayTouchLock();
	}
	
	private int shouzhiRunCount;
	
	/// <summary>
	/// Press half of the tap: the hand scales to 1.1 and shifts by shouzhiMove, then shouzhiAnim2
	/// reverses it, each half taking 0.4 s.
	/// </summary>
	private void shouzhiAnim1()
	{
		if(shouzhiRunCount != -1)
		{
			if(shouzhiRunCount > 0)
			{
				shouzhiRunCount --;
			}
			else
			{
				
				if(m_childNode != null)
				{
					m_childNode.transform.parent = m_oldFather;
					m_childNode.transform.localPosition = new Vector3(m_childNode.transform.localPosition.x,m_childNode.transform.localPosition.y,oldWorldZ);
				}
				GameObject.Destroy(fxGame1);
				LeanTween.cancel(shouzhiSprite);
				backClicked();
				return;
				
			}
		}
		LeanTween.scale(shouzhiSprite,new Vector3(1.1F,1.1F,1.1F),shouzhiTime);
		LeanTween.moveLocal(shouzhiSprite, new Vector3(shouzhiPoint.x+shouzhiMove.x,shouzhiPoint.y+shouzhiMove.y,shouzhiPoint.z+shouzhiMove.z),shouzhiTime);
		LeanTween.delayedCall(shouzhiSprite,shouzhiTime,shouzhiAnim2);
	}
	
	private Vector3 shouzhiPoint;

	private void shouzhiAnim2()
	{
		LeanTween.scale(shouzhiSprite,new Vector3(1F,1F,1F),shouzhiTime);
		LeanTween.moveLocal(shouzhiSprite, shouzhiPoint,shouzhiTime);
		LeanTween.delayedCall(shouzhiSprite,shouzhiTime,shouzhiAnim1);
	}

	
	/// <summary>
	/// The delay hangs on this panel's gameObject, not the hand, so cancelling the hand's tweens
	/// does not stop the unlock.
	/// </summary>
	private void delayTouchLock()
	{
		LeanTween.delayedCall(gameObject,0.5F,delayTouchLock1);
	}
	private void delayTouchLock1()
	{
		isTouchLock = false;
	}
	#endregion
}
