/*
 * Shows a detail popup for one bag item. initUI looks up the child widgets and creates the icon
 * box once; initWidget then fills the name and status labels and stacks ItemDetailPrefab cells
 * under showCellNode according to the item type. Equipment gets description, base, exclusive,
 * enchant, gem and set sections, while the other handled types get one description cell. Callers
 * attach up to three action buttons through setInfoAndCallbackForDetail, and the click handlers
 * later invoke the stored callbacks. The panel is shown and hidden by moving its transform rather
 * than by deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RENRELIOBagDetailsPanel : MonoBehaviour
{
		/// <summary>
		/// Guards initUI so the child lookups and the icon box creation run only once per panel,
		/// even if initUI is called again.
		/// </summary>
		private    bool   isRead   = false ;
		//弹出框ui
		private GameObject  m_detailItemBox;//查看详情传递过来的物体
		/// <summary>
		/// Assigned in Awake, so with several panels alive it refers to whichever one awoke last.
		/// </summary>
		public static RENRELIOBagDetailsPanel instance  = null ;
	
		private GameObject  RENRELIOBagIconNode;
		private GameObject  RENRELIOBagButton1;
		private GameObject  RENRELIOBagNoSprite1;
		
		private GameObject  squad_button1;
		private GameObject  RENRELIOBagNoSprite2;
		
		private GameObject  RENRELIOBagButton3;
		private GameObject  RENRELIOBagNoSprite3;
		
		private GameObject  RENRELIOBagScrollView;

		private GameObject  RENRELIOBagRootNode;
		private UILabel  RENRELIOBagNameLabel;
		private UILabel  RENRELIOBagTypeLabel;
		private UILabel  RENRELIOBagTishiLabel;
		private UILabel  RENRELIOBagStateLabel;
		
		private UILabel  RENRELIOBagHiLabel1;
		private UILabel  RENRELIOBagHiLabel2;
		private UILabel  RENRELIOBagHiLabel3;
		
		
		//展示装备使用
		
		private Callback b1Callback;
		/// <summary>
		/// These three callbacks are written by setFunction and read by OnButton1Clicked,
		/// OnButton2Clicked and OnButton3Clicked; a null entry makes that click only log.
		/// </summary>
		private Callback b2Callback;
		private Callback b3Callback;
		/// <summary>
		/// setFunction toggles these components' enabled flags, so a button can stay visible with
		/// its click disabled.
		/// </summary>
		private UIButton btn1but;
		private UIButton btn2but;
		private UIButton btn3but;
		private UIScrollView scrollView;

		/// <summary>
		/// Parent of every generated detail cell; the negative y offsets computed in initWidget are
		/// relative to this node.
		/// </summary>
		private GameObject showCellNode;
		/// <summary>
		/// Holds the loaded ItemDetailPrefab asset, not a scene object; initWidget instantiates a
		/// copy of it for each section.
		/// </summary>
		private GameObject showCellObj;
        /// <summary>
        /// Cells built by the last initWidget call, kept so the next call can destroy them before
        /// building new ones.
        /// </summary>
        private ArrayList showCellArray = new ArrayList();
		
		void Awake()
		{
				
				// The static reference is set before initUI, so other code can reach the panel
				// even though initWidget has not run yet.
				instance = this ;
				initUI();
		}
		/// <summary>
		/// Resolves every named child by name on this panel and caches the label, button and scroll
		/// view components. Every lookup that is followed by GetComponent needs the named child to
		/// exist, or the call fails on null. The icon box is created only when m_detailItemBox is
		/// still null, and isRead is set last, so a repeated call returns at once.
		/// </summary>
		private void initUI()
		{
				if(isRead)
						return;
			RENRELIOBagIconNode = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagIconNode");
			RENRELIOBagButton1 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagButton1");
			RENRELIOBagNoSprite1 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagNoSprite1");
			
			squad_button1 = SanguoPlayer.getObjByName(this.gameObject, "squad_button1");
			RENRELIOBagNoSprite2 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagNoSprite2");
			
			RENRELIOBagButton3 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagButton3");
			RENRELIOBagNoSprite3 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagNoSprite3");
			
			RENRELIOBagScrollView = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagScrollView");
			RENRELIOBagRootNode = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagRootNode");
			showCellNode = SanguoPlayer.getObjByName(this.gameObject, "showCellNode");
			RENRELIOBagNameLabel = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagNameLabel").GetComponent<UILabel>();
			RENRELIOBagTypeLabel = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagTypeLabel").GetComponent<UILabel>();
			RENRELIOBagTishiLabel = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagTishiLabel").GetComponent<UILabel>();
			RENRELIOBagStateLabel = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagStateLabel").GetComponent<UILabel>();
			
			RENRELIOBagHiLabel1 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagHiLabel1").GetComponent<UILabel>();
			RENRELIOBagHiLabel2 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagHiLabel2").GetComponent<UILabel>();
			RENRELIOBagHiLabel3 = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOBagHiLabel3").GetComponent<UILabel>();
			
			
			btn1but = RENRELIOBagButton1.GetComponent<UIButton>();
			btn2but = squad_button1.GetComponent<UIButton>();
			btn3but = RENRELIOBagButton3.GetComponent<UIButton>();
			scrollView = RENRELIOBagScrollView.GetComponent<UIScrollView>();
			
				if (m_detailItemBox == null){
					// The item box is parented under the icon node at 0.75 scale and zero local
					// position; it is then reused for every item shown.
					m_detailItemBox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
					m_detailItemBox.transform.parent = RENRELIOBagIconNode.transform;
					m_detailItemBox.transform.localScale = new Vector3(0.75f,0.75f,1f);
					m_detailItemBox.transform.localPosition = new Vector3(0f,0f,0f);
				}
				
				showCellObj =  SanguoPlayer.getPrefabGameObject("UI/Prefab/ItemDetailPrefab");
				isRead = true ;
		}

		/// <summary>
		/// Set when the stacked content in initWidget is taller than 370 units; the code shown here
		/// never clears it.
		/// </summary>
		private bool isReset = false;
		/// <summary>
		/// Rebuilds the whole panel for one item. It first clears the old cells, fills the icon
		/// box, and then branches on item.type. Each section is a fresh ItemDetailPrefab copy whose
		/// own initWidget takes a section type and a string list. The cell reports its size, and
		/// the cells are stacked downward by the running height lastY. Finally it hides the buttons
		/// if the box has no item and schedules a scroll reset.
		/// </summary>
		public void initWidget(SanguoItem item)
		{
				// Moving to the origin at z -500 is what shows the panel; OnBackClicked hides it
				// again by moving it to 5000,5000.
				this.gameObject.transform.localPosition = new Vector3( 0f ,  0f , -500f);
				
				// Unity's Destroy takes effect at the end of the frame, so the old cells still
				// exist briefly; clearing the list right away keeps the next rebuild from
				// destroying them twice.
				for (int i = 0; i < showCellArray.Count; i++) {
						GameObject obj = (GameObject)this.showCellArray[i];
						Destroy (obj);
				}
				showCellArray.Clear();
				
				// lastY is the total height of the cells placed so far. Each cell's centre goes at
				// -lastY + height/2 after adding its height. For example, heights 100 then 60 give
				// lastY 100 and y -50, then lastY 160 and y -130, so the cells touch without
				// overlapping.
				float lastY = 0f;
				m_detailItemBox.GetComponent<ItemBox>().setItem(item,-1);
				// Hero items, type 99, only log an error and build no cells. A type matching no
				// branch builds nothing and leaves the name and type labels as the previous item
				// set them.
				if (item.type == 99) {
						//Hero
						Debug.LogError("不能是英雄... sid = "+item.sid);
				} else if (item.type == 3) {
						//装备
						RENRELIOBagTypeLabel.gameObject.SetActive(true);
						RENRELIOBagTishiLabel.gameObject.SetActive(true);
						// Type 3 items must really be SanguoEquip instances; otherwise this cast
						// throws before any label changes.
						SanguoEquip tmpEquip = (SanguoEquip)item;
					
						EquipTemplate eTmp = EquipTemplate.getTemplate(item.sid);
						// When the template's steps field is "-1", only the quality-coloured name
						// is shown. Otherwise the equip's level is appended as "+level" inside an
						// NGUI colour tag, which "[-]" closes.
						if(eTmp.steps == "-1"){
							RENRELIOBagNameLabel.text = SanguoPlayer.getNameQuaColor( LocalizationLoader.getNS(int.Parse(eTmp.name)),eTmp.quality);
						}else{
							RENRELIOBagNameLabel.text = SanguoPlayer.getNameQuaColor(  LocalizationLoader.getNS(int.Parse(eTmp.name)),eTmp.quality)+"  [9FC846]+"+tmpEquip.level+"[-]";
						}
						
						
						RENRELIOBagTypeLabel.text = SanguoPlayer.getWeaponPositionString(eTmp.position);
						
						string HeroName = string.Empty;
						int heroSidInt = -1;
						// Only items with a positive id are looked up on heroes. When no hero
						// wears the item, heroSidInt stays -1 and HeroName stays empty, which
						// selects the first tip text below.
						if(item.id > 0 ){
								long heroId = SanguoPlayer.instance.getEquipOnHero(item.id);
								if( heroId > 0 ){
										SanguoHero tmpHero = SanguoPlayer.instance.getHero(heroId);
										HeroTemplate hTmp = HeroTemplate.getTemplate(tmpHero.sid);
										HeroName  = LocalizationLoader.getNS( int.Parse(hTmp.name));
										heroSidInt = tmpHero.sid;
								}
						}else{
							HeroName = string.Empty;
						}
						
						if( heroSidInt == -1){
								RENRELIOBagTishiLabel.text = "[646464]"+LocalizationLoader.getNS(40073)+"[-]";
						}else{
								RENRELIOBagTishiLabel.text = "[94E134]"+HeroName+LocalizationLoader.getNS(40252)+"[-]";
						}
						
						// The state line appears only when a hero wears the item, the template
						// lists exclusive heroes, and IsZhuanshuHero accepts the wearer; in every
						// other case the line is hidden.
						if( heroSidInt > 0 && eTmp.heroSidInts.Length > 0 ){
								RENRELIOBagStateLabel.gameObject.SetActive(true);
								HeroTemplate tmp = HeroTemplate.getTemplate(heroSidInt);
								if(eTmp.IsZhuanshuHero(heroSidInt)){
									RENRELIOBagStateLabel.text = "[94E134]"+string.Format(LocalizationLoader.getNS(40254),LocalizationLoader.getNS(int.Parse(tmp.name)))+"[-]";
								}else{
									RENRELIOBagStateLabel.gameObject.SetActive(false);
								}
						}else{
								RENRELIOBagStateLabel.gameObject.SetActive(false);
						}
						
						// The exclusive-hero cell appears only when the template lists heroes and
						// has an exclusive skill. Its single string is a header, then the hero
						// names joined with commas, then a bracketed suffix.
						if(eTmp.heroSidInts.Length > 0 && eTmp.onlyheroskill > 0){
								List<string> heroNameStrs = new List<string>();
								string hNames = LocalizationLoader.getNS(40674)+":";
								for (int i = 0; i < eTmp.heroSidInts.Length; i++) {
										HeroTemplate hteme = HeroTemplate.getTemplate(eTmp.heroSidInts[i]);
										hNames+= LocalizationLoader.getNS(int.Parse(hteme.name));
										if(i < eTmp.heroSidInts.Length-1 ){
												hNames+=",";
										}
								}
								hNames = hNames +"("+LocalizationLoader.getNS(40269)+")";
								heroNameStrs.Add(hNames);
								GameObject zsDesc = (GameObject)Instantiate(showCellObj) as GameObject;
								zsDesc.transform.parent = showCellNode.transform;
								zsDesc.transform.localScale = new Vector3(1f,1f,1f);
								ItemDetailPrefab detailPhobj = zsDesc.GetComponent<ItemDetailPrefab>();
								detailPhobj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_ZSDesc,heroNameStrs);
								Vector2 p = detailPhobj.getSize();
								lastY+=p.y;
								
								// The same placement formula is used for every cell. Add the
								// cell's height to lastY first, then centre the cell half a height
								// above the new bottom edge.
								zsDesc.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
								
								showCellArray.Add(zsDesc);
						}
						
						//i: desc
						List<string> descStrs = new List<string>();
						// Every equipment shows a description cell, which is built after the
						// optional exclusive-hero cell.
						descStrs.Add(LocalizationLoader.getNS(int.Parse(eTmp.desc)));

						GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
						descOb.transform.parent = showCellNode.transform;
						descOb.transform.localScale = new Vector3(1f,1f,1f);
						ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
						detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStrs);
						Vector2 s = detailObj.getSize();
						lastY+=s.y;
						
						descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+s.y/2f , 0f);
						
						
						showCellArray.Add(descOb);

						//i: 基础属性
						List<string> tmpNs = new List<string>();
						tmpNs.Add(LocalizationLoader.getNS(40350));
						// The base attribute list is a header followed by name/value pairs. Each
						// value is computed from the property type, the equip's level and its sid,
						// so the same equip shows different numbers at different levels.
						for (int i = 0; i < eTmp.typesInts.Length; i++) {
							int tt = eTmp.typesInts[i];
							string typeName = SanguoPlayer.instance.attrList[tt];
							float value = SanguoEquip.getProperty((CharacterDataModel.PropertyType)tt,tmpEquip.level,tmpEquip.sid);
							string valueStr = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)tt,value , 2);
							
							tmpNs.Add(typeName);
							tmpNs.Add(valueStr);	
					}
						GameObject obf = (GameObject)Instantiate(showCellObj) as GameObject;
						obf.transform.parent = showCellNode.transform;
						obf.transform.localScale = new Vector3(1f,1f,1f);
						ItemDetailPrefab detailPhobf = obf.GetComponent<ItemDetailPrefab>();
						detailPhobf.initWidget(ItemDetailPrefab.ItemDetailType.IDT_BaseAttr,tmpNs);
						Vector2 f = detailPhobf.getSize();
						lastY+=f.y;
						
						obf.transform.localPosition = new Vector3( 0f ,  -1f*lastY+f.y/2f , 0f);
			
						showCellArray.Add(obf);
						
						//---专属加成
						if(eTmp.heroSidInts.Length > 0 ){
								List<string> zsNames = new List<string>();
								zsNames.Add(LocalizationLoader.getNS(909));
								
								// The exclusive bonus cell is built only when the template has a
								// skill; with heroes listed but no skill, the header is prepared
								// but no cell appears.
								if(eTmp.onlyheroskill > 0){
										SkillTemplate skillTemp = SkillTemplate.getTemplate(eTmp.onlyheroskill);
										for (int i = 0; i < skillTemp.effects.Length; i++) {
												SkillEffectTemplate setmp = (SkillEffectTemplate)SkillEffectTemplate.manager[skillTemp.effects[i]];
												// Each effect's buffs field is split on commas and
												// every piece goes through int.Parse, so a
												// non-numeric entry throws. Ids of zero or below are
												// skipped and add no pair.
												string[] buffAry = setmp.buffs.Split(',');
												for (int j = 0; j < buffAry.Length; j++) {
														int buffIdStr = int.Parse(buffAry[j]);
														if(buffIdStr > 0){
																BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[buffIdStr];
																string typeName = SanguoPlayer.instance.attrList[bt.propertytype];
																string typeValue = "+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)bt.propertytype,bt.value,2);
																// When no hero wears the equip, heroSidInt is still
																// -1 here. Whatever IsZhuanshuHero returns for -1
																// decides whether the pairs get the highlighted tags
																// or the [646464] tags.
																if(eTmp.IsZhuanshuHero( heroSidInt )){
																	typeName = "[C69E6B]"+typeName+"[-]";
																	typeValue = "[94E134]"+typeValue+"[-]";
																}else{
																	typeName = "[646464]"+typeName+"[-]";
																	typeValue = "[646464]"+typeValue+"[-]";
																}
																zsNames.Add(typeName);
																zsNames.Add(typeValue);
														}
												}
										}
									
									GameObject zsattr = (GameObject)Instantiate(showCellObj) as GameObject;
									zsattr.transform.parent = showCellNode.transform;
									zsattr.transform.localScale = new Vector3(1f,1f,1f);
									ItemDetailPrefab detailzsattr = zsattr.GetComponent<ItemDetailPrefab>();
									detailzsattr.initWidget(ItemDetailPrefab.ItemDetailType.IDT_ZhuanShuAttr,zsNames);
									Vector2 tt2 = detailzsattr.getSize();
									lastY+=tt2.y;
									
									zsattr.transform.localPosition = new Vector3( 0f ,  -1f*lastY+tt2.y/2f , 0f);
							
									showCellArray.Add(zsattr);
								}

						}
						
						//i: 附魔属性
						List<string> fumoNames = new List<string>();
						fumoNames.Add(LocalizationLoader.getNS(40351));
						// The enchant header is always prepared, but the cell is built only when
						// getEquipIsFumo is true. Each randomAttr row supplies the property type
						// at index 0 and the value at index 1.
						if(SanguoPlayer.getEquipIsFumo(tmpEquip)){
								for (int j = 0; j < tmpEquip.randomAttr.Length; j++) {
										string typeName = SanguoPlayer.instance.attrList[tmpEquip.randomAttr[j][0]];
										string typeValue = "+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)tmpEquip.randomAttr[j][0],(float)tmpEquip.randomAttr[j][1],2);

										fumoNames.Add(typeName);
										fumoNames.Add(typeValue);
								}
								
									GameObject fomoattr = (GameObject)Instantiate(showCellObj) as GameObject;
									fomoattr.transform.parent = showCellNode.transform;
									fomoattr.transform.localScale = new Vector3(1f,1f,1f);
									ItemDetailPrefab detailfomoattr = fomoattr.GetComponent<ItemDetailPrefab>();
									detailfomoattr.initWidget(ItemDetailPrefab.ItemDetailType.IDT_FuMoAttr,fumoNames);
									Vector2 tt3 = detailfomoattr.getSize();
									lastY+=tt3.y;
							
									fomoattr.transform.localPosition = new Vector3( 0f ,  -1f*lastY+tt3.y/2f , 0f);
						
									showCellArray.Add(fomoattr);
						}
						
						//i: 宝石属性
						if(tmpEquip.drillCount > 0 ){
								// The gem list is a header followed by one triple per socket:
								// name, value and gem sid. An empty socket adds its label, an
								// empty value and "0" in place of a sid.
								List<string> bsNames = new List<string>();
								bsNames.Add(LocalizationLoader.getNS(40352));
								// At most three sockets are read. Indexes past the end of
								// drillGems are skipped, so a list shorter than three yields fewer
								// triples.
								for (int j = 0; j < 3; j++) {
										if(j > tmpEquip.drillGems.Count-1){
												continue;
										}
										if(tmpEquip.drillGems[j] == null){
												//空的宝石孔
												bsNames.Add(LocalizationLoader.getNS(40689));
												bsNames.Add("");
												bsNames.Add("0");
										}else{
												SanguoGem tmpgem = (SanguoGem)tmpEquip.drillGems[j];
												GemTemplate gtp = GemTemplate.getTemplate(tmpgem.sid);
												string bstr = "+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)gtp.types,(float)gtp.values,2);
												string bstrName = SanguoPlayer.instance.attrList[gtp.types];
												bsNames.Add(bstrName);
												bsNames.Add(bstr);
												bsNames.Add(gtp.sid+"");
										}
								}
									GameObject bsattr = (GameObject)Instantiate(showCellObj) as GameObject;
									bsattr.transform.parent = showCellNode.transform;
									bsattr.transform.localScale = new Vector3(1f,1f,1f);
									ItemDetailPrefab detailbsattr = bsattr.GetComponent<ItemDetailPrefab>();
									detailbsattr.initWidget(ItemDetailPrefab.ItemDetailType.IDT_BaoShi,bsNames);
									Vector2 tt4 = detailbsattr.getSize();
									lastY+=tt4.y;
									// The cell receives the equip id after its size is read and
									// before it is positioned, tying the gem cell to this equip.
									detailbsattr.setEquipId(tmpEquip.id);
									bsattr.transform.localPosition = new Vector3( 0f ,  -1f*lastY+tt4.y/2f , 0f);

									showCellArray.Add(bsattr);
						}
						
						//i:套装属性
						if(eTmp.suitSid > 0){
								// heroEquipCounts counts how many of the wearer's equips belong to
								// this set. With no wearer, or with getHero returning null, it
								// stays 0 and every tier uses the [666666] tags.
								int heroEquipCounts = 0;
								SuitTemplate tp = SuitTemplate.getTemplate(eTmp.suitSid);
								SanguoHero ht = SanguoPlayer.instance.getHero(SanguoPlayer.instance.getEquipOnHero(tmpEquip.id));
								if(ht != null){
									for (int i = 0; ht.equipList != null && i < ht.equipList.Count; i++) {
										SanguoEquip eqp = SanguoPlayer.instance.getEquip((long)ht.equipList[i]);
										if(eqp != null){
											for(int j=0;j<tp.containsEquipSids.Length;j++){
												if(tp.containsEquipSids[j] == eqp.sid){
													heroEquipCounts+=1;
													// The break stops after the first match, so each
													// worn equip adds at most one to the count even if
													// its sid repeats in containsEquipSids.
													break;
												}
											}
										}
									}
								}
												
								List<string> tzNames = new List<string>();
								tzNames.Add(LocalizationLoader.getNS(40741));
								string tzAttrs = string.Empty;
								// Set bonuses are listed for 2, 3 and 4 pieces. For example, with
								// 3 matching equips the 2- and 3-piece tiers get the [94E134]
								// value tags and the 4-piece tier gets the [666666] tags.
								int[] levels = new int[]{2,3,4}; 
								for (int i = 0; i < levels.Length; i++) {
									if(heroEquipCounts >= levels[i]){
											tzAttrs+="[C69E6B]"+string.Format(LocalizationLoader.getNS(40742),(LocalizationLoader.getNS(int.Parse(tp.name))),levels[i])+"[-]";
											tzAttrs+="\n";
											
											tzAttrs+= tp.GetSuitAttrString(levels[i],"[94E134]","[94E134]",string.Empty,",",false);
											// The newline is added between tiers only, so the text
											// does not end with a trailing blank line after the
											// 4-piece tier.
											if(i < levels.Length-1){
												tzAttrs+="\n";
											}
											
											tzAttrs = "[C69E6B]"+tzAttrs+"[-]";
									}else{
											tzAttrs+="[C69E6B]"+string.Format(LocalizationLoader.getNS(40742),(LocalizationLoader.getNS(int.Parse(tp.name))),levels[i])+"[-]";
											tzAttrs+="\n";
											
											tzAttrs+= tp.GetSuitAttrString(levels[i],"[666666]","[666666]",string.Empty,",",false);
											if(i < levels.Length-1){
												tzAttrs+="\n";
											}
											tzAttrs = "[666666]"+tzAttrs+"[-]";
									}
								}
								tzNames.Add(tzAttrs);
								
								GameObject tzattr = (GameObject)Instantiate(showCellObj) as GameObject;
								tzattr.transform.parent = showCellNode.transform;
								tzattr.transform.localScale = new Vector3(1f,1f,1f);
								ItemDetailPrefab detailtzattr = tzattr.GetComponent<ItemDetailPrefab>();
								detailtzattr.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Taozhuang,tzNames);
								Vector2 tt5 = detailtzattr.getSize();
								lastY+=tt5.y;
						
								tzattr.transform.localPosition = new Vector3( 0f ,  -1f*lastY+tt5.y/2f , 0f);

								showCellArray.Add(tzattr);								
						}
						
						
				}else if(item.type == 2){
						//宝石
						RENRELIOBagTypeLabel.gameObject.SetActive(true);
						RENRELIOBagTishiLabel.gameObject.SetActive(false);
						RENRELIOBagStateLabel.gameObject.SetActive(false);
						
						// Gems have no wearer or state text, so the tip and state labels are
						// hidden and the type label shows the owned count instead.
						GemTemplate gt = GemTemplate.getTemplate(item.sid);
						
						RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name)); 

						List<string> descStr = new List<string>();
						descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));

						// getItemTotalOnSid returns the count of this sid the player holds; the
						// localized format string places it in the type label.
						int total = SanguoPlayer.instance.getItemTotalOnSid(item.sid);
						RENRELIOBagTypeLabel.text = string.Format(LocalizationLoader.getNS(40256),total);

						GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
						descOb.transform.parent = showCellNode.transform;
						descOb.transform.localScale = new Vector3(1f,1f,1f);
						ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
						detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
						Vector2 p = detailObj.getSize();
						lastY+=p.y;
						
						descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);


						showCellArray.Add(descOb);
						
				}else if(item.type == 4){
						//礼包
					RENRELIOBagTypeLabel.gameObject.SetActive(false);
					RENRELIOBagTishiLabel.gameObject.SetActive(false);
					RENRELIOBagStateLabel.gameObject.SetActive(false);
					
					GiftTemplate gt = GiftTemplate.getTemplate(item.sid);
					
					RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));
					
					
					List<string> descStr = new List<string>();
					descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
					
					GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
					descOb.transform.parent = showCellNode.transform;
					descOb.transform.localScale = new Vector3(1f,1f,1f);
					ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
					detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
					Vector2 p = detailObj.getSize();
					lastY+=p.y;
					
					descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
					
					
					showCellArray.Add(descOb);
					
				}else if(item.type == 32){
						//技能
								RENRELIOBagTypeLabel.gameObject.SetActive(false);
								RENRELIOBagTishiLabel.gameObject.SetActive(false);
								RENRELIOBagStateLabel.gameObject.SetActive(false);
								
								SkillTemplate gt = SkillTemplate.getTemplate(item.sid);
								
								RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));
								
								List<string> descStr = new List<string>();
								descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
								
								GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
								descOb.transform.parent = showCellNode.transform;
								descOb.transform.localScale = new Vector3(1f,1f,1f);
								ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
								detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
								Vector2 p = detailObj.getSize();
								lastY+=p.y;
								
								descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
								
								
								showCellArray.Add(descOb);
				}else if(item.type == 7){
					//经验物品
					RENRELIOBagTypeLabel.gameObject.SetActive(true);
					RENRELIOBagTishiLabel.gameObject.SetActive(false);
					RENRELIOBagStateLabel.gameObject.SetActive(false);
					
					ExpMaterialTemplate gt = ExpMaterialTemplate.getTemplate(item.sid);
					
					RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));

					int total = SanguoPlayer.instance.getItemTotalOnSid(item.sid);
					RENRELIOBagTypeLabel.text = string.Format(LocalizationLoader.getNS(40256),total);
					
					List<string> descStr = new List<string>();
					descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
					
					GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
					descOb.transform.parent = showCellNode.transform;
					descOb.transform.localScale = new Vector3(1f,1f,1f);
					ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
					detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
					Vector2 p = detailObj.getSize();
					lastY+=p.y;
					
					descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
					
					
					showCellArray.Add(descOb);
					
				}else if(item.type == 1){
					//材料
					RENRELIOBagTypeLabel.gameObject.SetActive(true);
					RENRELIOBagTishiLabel.gameObject.SetActive(false);
					RENRELIOBagStateLabel.gameObject.SetActive(false);
					
					MaterialTemplate gt = MaterialTemplate.getTemplate(item.sid);
					
					RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));

					int total = SanguoPlayer.instance.getItemTotalOnSid(item.sid);
					RENRELIOBagTypeLabel.text = string.Format(LocalizationLoader.getNS(40256),total);
					
					List<string> descStr = new List<string>();
					descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
					
					GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
					descOb.transform.parent = showCellNode.transform;
					descOb.transform.localScale = new Vector3(1f,1f,1f);
					ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
					detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
					Vector2 p = detailObj.getSize();
					lastY+=p.y;
					
					descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
					
					
					showCellArray.Add(descOb);
					
				}else if(item.type == 5){
					//碎片
					RENRELIOBagTypeLabel.gameObject.SetActive(true);
					RENRELIOBagTishiLabel.gameObject.SetActive(false);
					RENRELIOBagStateLabel.gameObject.SetActive(false);
					
					PetFragmentTemplate gt = PetFragmentTemplate.getTemplate(item.sid);
					
					RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));

					int total = SanguoPlayer.instance.getItemTotalOnSid(item.sid);
					RENRELIOBagTypeLabel.text = string.Format(LocalizationLoader.getNS(40256),total);
					
					List<string> descStr = new List<string>();
					descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
					
					GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
					descOb.transform.parent = showCellNode.transform;
					descOb.transform.localScale = new Vector3(1f,1f,1f);
					ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
					detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
					Vector2 p = detailObj.getSize();
					lastY+=p.y;
					
					descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
					
					
					showCellArray.Add(descOb);
					
				}else if(item.type == 6){
					//装备碎片
					RENRELIOBagTypeLabel.gameObject.SetActive(true);
					RENRELIOBagTishiLabel.gameObject.SetActive(false);
					RENRELIOBagStateLabel.gameObject.SetActive(false);
					
					EquipFragmentTemplate gt = EquipFragmentTemplate.getTemplate(item.sid);
					
					RENRELIOBagNameLabel.text = LocalizationLoader.getNS(int.Parse(gt.name));

					int total = SanguoPlayer.instance.getItemTotalOnSid(item.sid);
					RENRELIOBagTypeLabel.text = string.Format(LocalizationLoader.getNS(40256),total);
					
					List<string> descStr = new List<string>();
					descStr.Add(LocalizationLoader.getNS(int.Parse(gt.desc)));
					
					GameObject descOb = (GameObject)Instantiate(showCellObj) as GameObject;
					descOb.transform.parent = showCellNode.transform;
					descOb.transform.localScale = new Vector3(1f,1f,1f);
					ItemDetailPrefab detailObj = descOb.GetComponent<ItemDetailPrefab>();
					detailObj.initWidget(ItemDetailPrefab.ItemDetailType.IDT_Desc,descStr);
					Vector2 p = detailObj.getSize();
					lastY+=p.y;
					
					descOb.transform.localPosition = new Vector3( 0f ,  -1f*lastY+p.y/2f , 0f);
					
					
					showCellArray.Add(descOb);
					
				}
				
				
				// lastY now holds the full stacked height of all cells; only totals above 370 set
				// isReset.
				if(lastY > 370){
						this.isReset = true;
				}
				// setButtonUI only hides all three buttons when the box has no item; otherwise the
				// buttons keep the state setFunction last gave them.
				setButtonUI(m_detailItemBox.GetComponent<ItemBox>());
				// The scroll view is reset after a 0.25 second delay instead of right away, so it
				// runs on a later frame after the new cells have been added under showCellNode.
				LeanTween.delayedCall(this.gameObject,0.25f,setResetPosition);
		}
		
		private void setResetPosition()
		{
						scrollView.ResetPosition();
		}
		
		/// <summary>
		/// This is the public way to configure the buttons. Each text and callback pair goes to
		/// setFunction unchanged, so the rules there apply.
		/// </summary>
		public void setInfoAndCallbackForDetail(string s1,Callback c1 ,string s2,Callback c2, string s3,Callback c3){
				setFunction(s1,c1,s2,c2,s3,c3);
		}
		
		/// <summary>
		/// Only the empty case is handled: a null box or a null item hides every action button and
		/// returns.
		/// </summary>
		private void setButtonUI(ItemBox ib){
				
				
				if(ib == null || ib.item == null){
						RENRELIOBagButton1.SetActive(false);
						squad_button1.SetActive(false);
						RENRELIOBagButton3.SetActive(false);
						return;
				}
		}
		
		/// <summary>
		/// A button is hidden only when both its text and its callback are null. Text with a null
		/// callback shows the button with clicks disabled and its NoSprite overlay visible. A
		/// callback with null text shows an active button whose label is set to null.
		/// </summary>
		private void setFunction(string b1Str,Callback b1c ,string b2Str, Callback b2c , string b3Str, Callback b3c){
				if(b1Str == null && b1c == null ){
						RENRELIOBagButton1.SetActive(false);
				}else{
						RENRELIOBagButton1.SetActive(true);
						RENRELIOBagHiLabel1.text = b1Str;
						if(b1c == null){
								btn1but.enabled = false;			
								RENRELIOBagNoSprite1.gameObject.SetActive(true);
						}else{
								btn1but.enabled = true;							
								RENRELIOBagNoSprite1.gameObject.SetActive(false);
						}						
				}
				
				if(b2Str == null && b2c == null){
						squad_button1.SetActive(false);
				}else{
						squad_button1.SetActive(true);
						RENRELIOBagHiLabel2.text = b2Str;
						if(b2c == null){
								btn2but.enabled = false;						
								RENRELIOBagNoSprite2.gameObject.SetActive(true);

						}else{
								btn2but.enabled = true;						
								RENRELIOBagNoSprite2.gameObject.SetActive(false);
						}
						
				}
				
				if(b3Str == null && b3c == null){
						RENRELIOBagButton3.SetActive(false);
				}else{
						RENRELIOBagButton3.SetActive(true);
						RENRELIOBagHiLabel3.text = b3Str;
						if(b3c == null){
								btn3but.enabled = false;							
								RENRELIOBagNoSprite3.gameObject.SetActive(true);

						}else{
								btn3but.enabled = true;							
								RENRELIOBagNoSprite3.gameObject.SetActive(false);
						}				
				}
				// The layout depends on which buttons are present. If button 3 is present, all
				// three use x -168, 0 and 168, even when 1 or 2 is hidden. If 3 is absent but 2 is
				// present, 1 and 2 sit at -90 and 90. If only 1 is present, it is centred. Every
				// button sits at y -264.
				if((b3Str == null && b3c == null )){
						
						if((b2Str == null && b2c == null )){
								if((b1Str == null && b1c == null )){
										
								}else{
										RENRELIOBagButton1.transform.localPosition = new Vector3( 0f ,  -264f , 0f);
								}
						}else{
								RENRELIOBagButton1.transform.localPosition = new Vector3(-90f, -264f , 0f);
								squad_button1.transform.localPosition = new Vector3(90f, -264f , 0f);
						}
						
				}else{
						RENRELIOBagButton1.transform.localPosition = new Vector3(-168f,  -264f , 0f);
						squad_button1.transform.localPosition = new Vector3(0f, -264f , 0f);
						RENRELIOBagButton3.transform.localPosition = new Vector3(168f, -264f , 0f);
				}
				// The callbacks are stored only after the layout is done; a later call replaces
				// all three, including with null.
				b1Callback = b1c;
				b2Callback = b2c;
				b3Callback = b3c;
		}
		
		
		
		/// <summary>
		/// The panel is hidden by moving it far outside the view; it stays active, and its cells
		/// and callbacks remain until the next initWidget or setFunction.
		/// </summary>
		public void OnBackClicked()
		{
			this.gameObject.transform.localPosition = new Vector3( 5000f ,  5000f , 0f);
		}
		
		public void OnButton1Clicked(){
				Debug.Log("Button1");
				// Button clicks run whatever callback the last setFunction stored; because a
				// disabled button still has a null callback, the null check keeps its click
				// harmless.
				if(b1Callback != null){
						b1Callback();
				}
		}
		
		public void OnButton2Clicked(){
				Debug.Log("Button2");
				if(b2Callback != null){
						b2Callback();
				}
		}
		
		public void OnButton3Clicked(){
				Debug.Log("Button3");
				if(b3Callback != null){
						b3Callback();
				}
		}
    
    
      /// <summary>
      /// Reads the socket number from the clicked object's tag and the quality from the displayed
      /// equip's template. It adds a message to SanguoHome.xialaList when socket 2 is clicked below
      /// quality 3, or socket 3 below quality 5. Other sockets and qualities add nothing.
      /// </summary>
      public void OnGemClicked(GameObject obj)
    {
        EquipTemplate equip = EquipTemplate.getTemplate(m_detailItemBox.GetComponent<ItemBox>().item.sid);
        
        // int.Parse throws if the clicked object's tag is not numeric, so every object wired to
        // this handler needs a number as its tag.
        if (( int.Parse(obj.tag) == 2  ) && equip.quality < 3)    //第二个孔
        {
            SanguoHome.xialaList.Add(LocalizationLoader.getNS(40789));
        }
        if ((int.Parse(obj.tag) == 3 ) && equip.quality < 5)
        {
            SanguoHome.xialaList.Add(LocalizationLoader.getNS(40790));
        }
    }
		
}
