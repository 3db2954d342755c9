/*
 * Runs the reveal screen for a newly obtained hero, picked by template id. InitAndShowHeroInfo
 * finds child widgets by name, fills text and sprites from the hero template, spawns a quality
 * effect and the hero model, then starts ShowAniEffect. Update polls the model's entrance clip
 * and, near its end, starts showAfterEffect, which slides panels in, counts the power number up
 * and pops in the stars. A click while clickStatue is 0 runs ForceFinish instead, which snaps to
 * the same end state. Both endings go through clickDelay, after which a click closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIGetNewHero : MonoBehaviour
{
	/// <summary>
	/// Animation found on the spawned hero model. It stays null until ShowAniEffect assigns it, and
	/// FunBtnClick ignores clicks until then, which also keeps ForceFinish from calling Play on
	/// null.
	/// </summary>
	private Animation ani;
	private GameObject left;
	private GameObject right;
	private GameObject Spritebg;
	private GameObject objName;
	private GameObject objPower;
	private GameObject labeluptitle;
	private GameObject objMB;
	private GameObject objPrefission;
	private UILabel labelName;
	private UILabel labelPower;
	private UILabel labelPrefission;
    private UILabel labelZyl;
	private UISprite spritePrefission;
	private UISprite spriteHeroQuality;
	private HomeCharacter m_character;
	/// <summary>
	/// Amount added to curShowNum on each tick of the power count-up in showAfterEffect.
	/// </summary>
	private int addPerNum;
	public float moveDuration = 0.3f;
	public float moveDuration02 = 0.1f;
	/// <summary>
	/// Target of the count-up, computed once from the hero's sid.
	/// </summary>
	private int POWER;
	private int curShowNum;
	/// <summary>
	/// Set by ShowAniEffect after the entrance clip has played for half a second. Update clears it
	/// before starting showAfterEffect, so that coroutine starts only once.
	/// </summary>
	private bool isAniBegin;
	/// <summary>
	/// 0 means a click skips to the end state, -1 means clicks are ignored, and 1 means a click
	/// closes the dialog.
	/// </summary>
	private int clickStatue;
	/// <summary>
	/// Final local positions shared by the tweens in showAfterEffect and the snaps in ForceFinish:
	/// 1 title, 2 name, 3 profession, 4 stars, 5 power, 6 to 8 the attack, defense and support
	/// rows, H the model node.
	/// </summary>
	public Vector3 PO_1_TO = new Vector3(114f, 220f, 0f);
	public Vector3 PO_2_TO = new Vector3(-60f, 55f, 0f);
	public Vector3 PO_3_TO = new Vector3(-40f, 53f, 0f);
	public Vector3 PO_4_TO = new Vector3(-40f, -7.5f, 0f);
	public Vector3 PO_5_TO = new Vector3(-50f, -130f, 0f);
	public Vector3 PO_6_TO = new Vector3(-50f, -175f, 0f);
	public Vector3 PO_7_TO = new Vector3(-50f, -220f, 0f);
	public Vector3 PO_8_TO = new Vector3(-50f, -265f, 0f);
	public Vector3 PO_H_TO = new Vector3(0f, 20f, 0f);
	//品质特效
	private string EFFECT_PATH = "FX/UI_gethero_";
	private GameObject objStarlvl;
	private GameObject objGongJi;
	private GameObject objFangYu;
	private GameObject objFuZhu;
	private UILabel labelPowerTitle;
	private UILabel labelGjTitle;
	private UILabel labelFangYuTitle;
	private UILabel labelFuZhuTitle;
	private UISprite SpriteGj;
	private UISprite SpriteFY;
	private UISprite SpriteFZ;
	private int m_curStar = 0;
	/// <summary>
	/// Number of steps the power count-up aims for.
	/// </summary>
	private int jindu = 50;
	private bool CanClick = true;
	private int m_curSid = -1;
	private bool m_IsRepreat = false;
	private UILabel LabelRepreatDes;
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
		// The clips are checked in the same order ShowAniEffect used to choose which one to play.
		if (isAniBegin)
		{
			if (ani != null)
			{
				if (ani["select01"] != null)
				{
					// A normalizedTime of exactly 0 also counts as finished. This is why
					// ShowAniEffect waits before it sets isAniBegin.
					if (ani["select01"].normalizedTime >= 0.95f|| ani["select01"].normalizedTime == 0f)
					{
						isAniBegin = false;
						StartCoroutine("showAfterEffect");
					}
				}
				else if (ani["victory"] != null)
				{
					if (ani["victory"].normalizedTime >= 0.95f|| ani["victory"].normalizedTime == 0f)
					{
						isAniBegin = false;
						StartCoroutine("showAfterEffect");
					}
				}
				else if (ani["idle01"] != null)
				{
					if (ani["idle01"].normalizedTime >= 0.95f|| ani["idle01"].normalizedTime == 0f)
					{
						isAniBegin = false;
						StartCoroutine("showAfterEffect");
					}
				}
				else
				{
					// With none of the three clips present, the after effect starts at once.
					isAniBegin = false;
					StartCoroutine("showAfterEffect");
				}
			}
		}
	}

	/// <summary>
	/// Hides star01 to star05 under objStarlvl so the reveal can turn on only the hero's star
	/// count. objStarlvl must be assigned first, as InitAndShowHeroInfo does before calling this.
	/// </summary>
	public void setHeroStar(int _star)
	{
		GameObject obj = SanguoPlayer.getObjByName(this.gameObject, "StarRoot");
		for (int i = 1; i <= 5; i++)
		{
			GameObject starObj = SanguoPlayer.getObjByName(objStarlvl, "star0" + i);
			if (starObj != null)
			{
				starObj.SetActive(false);
			}
		}
	}

	public void InitAndShowHeroInfo(int _sid,bool IsRepeat = false)
	{
		m_curSid = _sid;
		m_IsRepreat = IsRepeat;
		LabelRepreatDes = SanguoPlayer.getObjByName(this.gameObject, "LabelRepreatDes").GetComponent<UILabel>();
		LabelRepreatDes.gameObject.SetActive(false);
		SpriteGj = SanguoPlayer.getObjByName(this.gameObject, "SpriteGj").GetComponent<UISprite>();
		SpriteFY = SanguoPlayer.getObjByName(this.gameObject, "SpriteFY").GetComponent<UISprite>();
		SpriteFZ = SanguoPlayer.getObjByName(this.gameObject, "SpriteFZ").GetComponent<UISprite>();
		labelPowerTitle = SanguoPlayer.getObjByName(this.gameObject, "labelPowerTitle").GetComponent<UILabel>();
		labelGjTitle = SanguoPlayer.getObjByName(this.gameObject, "labelGjTitle").GetComponent<UILabel>();
		labelFangYuTitle = SanguoPlayer.getObjByName(this.gameObject, "labelFangYuTitle").GetComponent<UILabel>();
		labelFuZhuTitle = SanguoPlayer.getObjByName(this.gameObject, "labelFuZhuTitle").GetComponent<UILabel>();
		objStarlvl = SanguoPlayer.getObjByName(this.gameObject, "objStarlvl");
		objGongJi = SanguoPlayer.getObjByName(this.gameObject, "objGongJi");
		objFangYu = SanguoPlayer.getObjByName(this.gameObject, "objFangYu");
		objFuZhu = SanguoPlayer.getObjByName(this.gameObject, "objFuZhu");
		// Clip 18 plays through the reveal. It is stopped when showAfterEffect finishes or when
		// the dialog closes.
		AudioSourcePrefab.instance.audio[18].Play();
		CanClick = false;
		// Starts in the skip-on-click state.
		clickStatue = 0;
		labelZyl = SanguoPlayer.getObjByName(this.gameObject, "labelZyl").GetComponent<UILabel>(); //战斗力静态文本
		labelZyl.GetComponent<UILabel>().text = LocalizationLoader.getNS(30088);
		POWER = ForceRegister.calculateForceForSID(_sid);
		objMB = SanguoPlayer.getObjByName(this.gameObject, "objMB");
		//动画节点
		left = SanguoPlayer.getObjByName(this.gameObject, "left");
		// The HomeCharacter on the left node builds the hero model. The quality effect is also
		// parented under left, so both slide together later.
		m_character = left.GetComponent<HomeCharacter>();
		right = SanguoPlayer.getObjByName(this.gameObject, "right");
		Spritebg = SanguoPlayer.getObjByName(this.gameObject, "Spritebg");
		objName = SanguoPlayer.getObjByName(this.gameObject, "objName");
		objPower = SanguoPlayer.getObjByName(this.gameObject, "objPower");
		labelName = SanguoPlayer.getObjByName(this.gameObject, "labelName").GetComponent<UILabel>();
		labelPower = SanguoPlayer.getObjByName(this.gameObject, "labelPower").GetComponent<UILabel>();
		labeluptitle = SanguoPlayer.getObjByName(this.gameObject, "labeluptitle");
		labeluptitle.GetComponent<UILabel>().text = LocalizationLoader.manager[30087];
		objPrefission = SanguoPlayer.getObjByName(this.gameObject, "objPrefission");
		labelPrefission = SanguoPlayer.getObjByName(this.gameObject, "labelPrefission").GetComponent<UILabel>();
		spritePrefission = SanguoPlayer.getObjByName(this.gameObject, "spritePrefission").GetComponent<UISprite>();
		spriteHeroQuality = SanguoPlayer.getObjByName(this.gameObject, "spriteHeroQuality").GetComponent<UISprite>();
		HeroTemplate _herotemplate = HeroTemplate.getTemplate(_sid);
		setHeroStar(_herotemplate.star);
		m_curStar = _herotemplate.star;
		labelPowerTitle.text = LocalizationLoader.getNS(30089)+":";
		labelGjTitle.text = LocalizationLoader.getNS(40046)+":";
		labelFangYuTitle.text = LocalizationLoader.getNS(40637);
		labelFuZhuTitle.text = LocalizationLoader.getNS(40638);
		SpriteGj.spriteName = SanguoPlayer.getQuaSpriteName(_herotemplate.atkAbility); 
		SpriteFY.spriteName = SanguoPlayer.getQuaSpriteName(_herotemplate.defAbility);
		SpriteFZ.spriteName = SanguoPlayer.getQuaSpriteName(_herotemplate.supAbility);
		UIEventListener.Get(this.gameObject).onClick = FunBtnClick;
		if (_herotemplate != null)
		{			
			GameObject effect = Instantiate(Resources.Load(EFFECT_PATH+_herotemplate.quality)) as GameObject;
			effect.transform.parent = left.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.localPosition = new Vector3(-259f, -173f, 42);
			effect.SetActive(true);
			// The model is built, placed and then hidden. ShowAniEffect shows it after 0.7
			// seconds.
			m_character.setCharacterBySID(_sid, 0, -1, true);
			m_character.getCharGO().transform.localPosition = new Vector3(-250f, -190f, -800f);
			m_character.getCharGO().transform.localScale = new Vector3(140f, 140f, 140f);
			m_character.getCharGO().transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			m_character.getCharGO().SetActive(false);
			labelName.text = LocalizationLoader.manager[int.Parse(_herotemplate.name)];
			labelPrefission.text = SanguoPlayer.getOccName(_herotemplate.profession);
			spritePrefission.spriteName = SanguoPlayer.getOccIconName(_herotemplate.profession);
			// Power starts at 0 so showAfterEffect can count it up.
			labelPower.text = 0 + string.Empty;
			Spritebg.GetComponent<UISprite>().spriteName = "quality" + _herotemplate.quality;
			// Started by name, like the other coroutines. StopAllCoroutines in ForceFinish cancels
			// it wherever it is.
			StartCoroutine("ShowAniEffect");
			UIEventListener.Get(objMB).onClick = FunBtnClick;
		}
		else
		{
			Debug.LogError("查询的英雄不存在,sidl == " + _sid);
		}
	}

	/// <summary>
	/// Handles clicks on the root object and on objMB. A clickStatue of -1 matches neither branch,
	/// so clicks during clickDelay do nothing.
	/// </summary>
	public void FunBtnClick(GameObject obj) 
	{
		if (ani == null)
		{
			return;
		}
		if (clickStatue == 0)
		{
			ForceFinish();
		}
		else if (clickStatue == 1)
		{
			UIDialogManager.getInstance().CloseGetNewHeroUI();
			AudioSourcePrefab.instance.audio[18].Stop();
		}
	}

	IEnumerator ShowAniEffect()
	{  //得到新英雄动画入场
		yield return new WaitForSeconds(0.7f);
		m_character.getCharGO().SetActive(true);
		// The Animation is looked up only after the model is active, picking the first one among
		// its children.
		ani = m_character.getCharGO().GetComponentInChildren<Animation>();
		if (ani["select01"] != null)
		{
			ani.Play("select01");
		}
		else if (ani["victory"] != null)
		{
			ani.Play("victory");
		}
		else
		{
			ani.Play("idle01");
		}
		// The half-second wait lets the clip move past time 0 before Update starts treating 0 as
		// finished.
		yield return new WaitForSeconds(0.5f);
		isAniBegin = true;

	}

	IEnumerator showAfterEffect()
	{
		yield return new WaitForSeconds(0.1f);
		ani.Play("idle01");
		// The model node slides first. The panels then follow 0.1 s apart by default, and the last
		// three are spaced by half that.
		LeanTween.moveLocal(left, PO_H_TO, moveDuration);
		yield return new WaitForSeconds(moveDuration);
		LeanTween.moveLocal(labeluptitle, PO_1_TO, moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02);
		LeanTween.moveLocal(objName, PO_2_TO, moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02);
		LeanTween.moveLocal(objPrefission, PO_3_TO, moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02);
		LeanTween.moveLocal(objStarlvl, PO_4_TO, moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02);
		LeanTween.moveLocal(objPower, PO_5_TO, moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02/2);
		LeanTween.moveLocal(objGongJi, PO_6_TO,moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02/2);
		LeanTween.moveLocal(objFangYu, PO_7_TO,moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02/2);
		LeanTween.moveLocal(objFuZhu, PO_8_TO,moveDuration02).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(moveDuration02 + 0.2f);
		// For POWER 1230, addPerNum is 1230 / 50 = 24. The loop takes 52 ticks, and the last tick
		// jumps to 1248, which is clamped back to 1230. For POWER 30 the step is 1, giving 30
		// ticks. A POWER of 0 or less skips the loop.
		if (POWER < jindu)
		{
			addPerNum = 1;
		}
		else
		{
			addPerNum = POWER / jindu;
		}
		while (curShowNum < POWER)
		{
			curShowNum += addPerNum;
			if (curShowNum > POWER)
			{
				curShowNum =POWER;
			}
			labelPower.text = curShowNum + string.Empty;
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(0.1f);
		float _x = 0f;
		// Sets the x of the first star, with stars spaced 45 apart. For 3 stars the positions are
		// 115, 160 and 205. For 4 stars they run from 77.5 to 212.5. ForceFinish repeats this
		// formula, so change both together.
		int ys = m_curStar%2;
		if (ys == 1)
		{
			_x = 160 - (m_curStar / 2) * 45f;
		}
		else
		{
			_x = 160 - (m_curStar - 1)*27.5f;
		}
		for (int i = 1; i <= m_curStar; i++)
		{
			yield return new WaitForSeconds(moveDuration02+0.2f);
			GameObject obj = SanguoPlayer.getObjByName(objStarlvl, "star0" + i);
			// Each star starts at four times its size, then shrinks to 1 while it moves into
			// place.
			obj.transform.localScale = new Vector3(4f, 4f, 1f);
			obj.SetActive(true);
			LeanTween.scale(obj, Vector3.one, moveDuration02).setEase(LeanTweenType.easeInBounce);
			LeanTween.moveLocal(obj, new Vector3(_x + (i-1)*45f, 0, 0), moveDuration02).setEase(LeanTweenType.easeInBounce);
		}
		yield return new WaitForSeconds(moveDuration02);
		ShowRepeatDes();
		CanClick = true;
		AudioSourcePrefab.instance.audio[18].Stop();
		// Clicks are blocked until clickDelay raises the state to 1.
		clickStatue = -1;
		StartCoroutine("clickDelay");
	}

	/// <summary>
	/// Shows the duplicate-card text only when the screen was opened with IsRepeat. The text is
	/// formatted from the hero's star and stoneConvertNum. Both endings call this method.
	/// </summary>
	public void ShowRepeatDes()
	{
		if (m_IsRepreat)
		{
				HeroTemplate _herotemplate = HeroTemplate.getTemplate(m_curSid);
			//第一次得到几星武将，获得重复卡牌，就可以转化武将碎片，兑换卡牌
				string _str = string.Format(LocalizationLoader.getNS(30291),_herotemplate.star,_herotemplate.stoneConvertNum);
				LabelRepreatDes.text = _str;
				LabelRepreatDes.gameObject.SetActive(true);
		
		}
	}

	public void ForceFinish()
	{
		isAniBegin = false;
		// Clears isAniBegin and stops every coroutine on this component, so Update and any
		// half-run sequence cannot restart or finish the tweens over the snapped positions.
		StopAllCoroutines();
		ani.Play("idle01");
		left.transform.localPosition = PO_H_TO;
		labeluptitle.transform.localPosition = PO_1_TO;
		objName.transform.localPosition = PO_2_TO;
		objPrefission.transform.localPosition = PO_3_TO;
		objStarlvl.transform.localPosition = PO_4_TO;
		objPower.transform.localPosition = PO_5_TO;
		objGongJi.transform.localPosition = PO_6_TO;
		objFangYu.transform.localPosition = PO_7_TO;
		objFuZhu.transform.localPosition = PO_8_TO;
		// Setting curShowNum too keeps the shown value and the counter at POWER.
		curShowNum = POWER;
		labelPower.text = POWER + string.Empty;
		Spritebg.transform.localScale = Vector3.one;
		float _x = 0f;
		int ys = m_curStar % 2;
		if (ys == 1)
		{
			_x = 160 - (m_curStar / 2)*45f;
		}
		else
		{
			_x = 160 - (m_curStar - 1) * 27.5f;
		}
		for (int i = 1; i <= m_curStar; i++)
		{
			GameObject obj = SanguoPlayer.getObjByName(objStarlvl, "star0" + i);
			obj.transform.localScale =Vector3.one;
			obj.transform.localPosition =new Vector3(_x + (i-1)*45f, 0, 0);
			obj.SetActive(true);
		}
		Spritebg.SetActive(true);
		ShowRepeatDes();
		// Mirrors the end of showAfterEffect. The same click that skipped cannot also close the
		// dialog.
		clickStatue = -1;
		StartCoroutine("clickDelay");
	}



	/// <summary>
	/// Keeps clicks ignored for one second after either ending, then allows a click to close.
	/// </summary>
	IEnumerator clickDelay()
	{
		yield return new WaitForSeconds(1f);
		clickStatue = 1;
	}
}
