/*
 * Plays the new-feature announcement. InitAndShowFunInfo loads the feature's template by sid,
 * fills its icon and name, pops the item in with a scale and fade, then reveals a per-language row
 * of sprites one at a time. Afterwards it reorders the feature buttons for type 1 or shrinks the
 * item away for type 2. It then closes the dialog and reports the first matching achievement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UiNewFunOpen : MonoBehaviour {
	
	
	private GameObject ObjItem;
	private UISprite sprite_icon;
	private UILabel label_funName;
	
	public bool isRefresh = false;
	
	/// <summary>
	/// Holds Sprite1..SpriteN of the active language root; cleared and refilled on each run.
	/// </summary>
	private List<GameObject> m_spList = new List<GameObject>();
	
	
	//2张图显示时间
	public float time1= 0.1f;
	public float time2 = 0.08f;
	
	
	/// <summary>
	/// Starting scale for each pop-in; the tweens go 3 to 2.5 to 1.
	/// </summary>
	private Vector3 MaxVector = new Vector3(3,3,3);
	
	/// <summary>
	/// Multiplier on fade durations only; the scale timings ignore it.
	/// </summary>
	public int nn = 1 ;
	
	
	// Use this for initialization
	void Start () {
	
	
	
	}
	
	// Update is called once per frame
	void Update () {
		// The flag is cleared before the coroutine starts, so each time it is set triggers one
		// start.
		if(isRefresh == true){
			isRefresh = false;
			StartCoroutine("InitAndShowFunInfo");
		}
		
	}
	
	
	public IEnumerator InitAndShowFunInfo(int _sid){
		//根据sid获取对应模板
		NewFunOpenTemplate template = NewFunOpenTemplate.getNewFunTemplateBySid(_sid);
		// An unknown sid only logs; nothing is animated or closed.
		if(template == null){
			Debug.LogError("不存在sid所指定的按钮");
		}
		else{
			ObjItem = SanguoPlayer.getObjByName(this.gameObject,"ObjItem");
			sprite_icon = SanguoPlayer.getObjByName(this.gameObject,"sprite_icon").GetComponent<UISprite>();
			label_funName  = SanguoPlayer.getObjByName(this.gameObject,"label_funName").GetComponent<UILabel>();
			
			// An empty template field keeps the prefab's existing icon or text; name holds a
			// localization id that is parsed as an int.
			if(!template.spriteName.Equals(string.Empty)){
				sprite_icon.spriteName = template.spriteName;
			}
			if(!template.name.Equals(string.Empty)){
				label_funName.text = LocalizationLoader.getNS(int.Parse(template.name));
			}
			
			///播放对话动画///////////
			int spCount=5;
			GameObject spRoot = SanguoPlayer.getObjByName(this.gameObject,"ObjS_ch");
			// Language type 1 uses the five sprites under ObjS_ch, type 3 uses three from
			// ObjS_tai, and type 2 or any other type uses three from ObjS_en.
			if(SanguoPlayer.getPlayerLanguageType ==2){
				spCount=3;
				spRoot = SanguoPlayer.getObjByName(this.gameObject,"ObjS_en");
				SanguoPlayer.getObjByName(this.gameObject,"ObjS_ch").SetActive(false); //多余的控件关掉
			}
			else if(SanguoPlayer.getPlayerLanguageType ==1){
				spCount=5;
				spRoot = SanguoPlayer.getObjByName(this.gameObject,"ObjS_ch");
				SanguoPlayer.getObjByName(this.gameObject,"ObjS_en").SetActive(false); //多余的控件关掉
			}
			else if(SanguoPlayer.getPlayerLanguageType ==3){
				spCount=3;
				spRoot = SanguoPlayer.getObjByName(this.gameObject,"ObjS_tai");
				SanguoPlayer.getObjByName(this.gameObject,"ObjS_en").SetActive(false); //多余的控件关掉
			}
			else{
				spCount=3;
				spRoot = SanguoPlayer.getObjByName(this.gameObject,"ObjS_en");
				SanguoPlayer.getObjByName(this.gameObject,"ObjS_ch").SetActive(false); //多余的控件关掉
			}
			
			string spN = "Sprite";
			m_spList.Clear();
			// Collects children named Sprite1 up to SpriteN, for example Sprite1..Sprite3 for a
			// count of three.
			for(int i=1; i<spCount+1;i++){
				GameObject obj = SanguoPlayer.getObjByName(spRoot,spN+i);
				m_spList.Add(obj);
			}
			
			// With time1 = 0.1 the item scales to 2.5 in 0.05 s, then to 1 in 0.05 s, followed by
			// a 0.5 s pause.
			ObjItem.transform.localScale = MaxVector;
			LeanTween.scale( ObjItem, new Vector3(2.5f,2.5f,2.5f),time1/2);
			TweenAlpha(ObjItem,new Color(1,1,1,0f),new Color(1,1,1,1),time1*nn);
			
			yield return new WaitForSeconds(time1/2);
			LeanTween.scale( ObjItem, new Vector3(1f,1f,1f),time1/2);
			yield return new WaitForSeconds(time1*5);
			
			// Each sprite takes time2 in total to pop in, for example 0.08 s each, or 0.4 s for
			// five.
			for(int i=0; i<m_spList.Count;i++){//一个个小图显示
				m_spList[i].transform.localScale= MaxVector;
				m_spList[i].SetActive(true);
				TweenAlpha(m_spList[i],new Color(1,1,1,0f),new Color(1,1,1,1),time2*nn);
				LeanTween.scale( m_spList[i], new Vector3(2.5f,2.5f,2.5f),time2/2);
				yield return new WaitForSeconds(time2/2);
				LeanTween.scale( m_spList[i], new Vector3(1f,1f,1f),time2/2);
				yield return new WaitForSeconds(time2/2);
			}
			yield return new WaitForSeconds(1.5f);
			
			//type 1 表示不展示界面，图标动态显示 是活动类的
			if(template.type == 1){
				//播放按钮位置调整动画
				BtnFunManager.getInstance().ReSortOpenBtn(_sid);
				//关闭当前界面
				UIDialogManager.getInstance().CloseNewFunOpenUI();
			}
			else if(template.type == 2){
				LeanTween.scale( ObjItem, new Vector3(1.5f,1.5f,1f),time2);
				yield return new WaitForSeconds(time2);
				LeanTween.scale( ObjItem, new Vector3(0,0,1),time2*2);
				yield return new WaitForSeconds(time2*2+0.2f);
				//关闭当前界面
				UIDialogManager.getInstance().CloseNewFunOpenUI();
				
				SanguoPlayer.IsShieldUiCameraEvent(false);
				GuideManage.getInstance.isGuide();
			}
			
			//检查是否有成就
			foreach(BaseTemplate pair in AchievementTemplate.manager.Values){
				AchievementTemplate tem = (AchievementTemplate)pair;
				if(tem.eventType == 28 && tem.count == _sid){
					SanguoNetAchievement acNet = new SanguoNetAchievement();
					acNet.requestDoneAch((short)tem.sid, null);
					SanguoHome.xialaList.Add(LocalizationLoader.getNS(30030)+LocalizationLoader.getNS(int.Parse(tem.name))+LocalizationLoader.getNS(30253));
					break;
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Adds a new TweenColor on every call and skips a null object. Callers pass white with alpha
	/// going from 0 to 1, which gives a fade-in.
	/// </summary>
	public void TweenAlpha(GameObject obj, Color from,Color to,float time){
		if(obj != null){
			TweenColor tween = obj.AddComponent<TweenColor>();
			tween.from = from;
			tween.to = to;
			tween.duration = time;
			tween.enabled = true;
		}
	}
	
	
	
	/// <summary>
	/// Types 1 and 2 both destroy this dialog; other values do nothing.
	/// </summary>
	public void CloseUI(int _type){
		if(_type == 1){
			Destroy(this.gameObject);
		}
		else if(_type == 2){
			Destroy(this.gameObject);
		}
	}
	
}
