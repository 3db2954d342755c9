/*
 * Builds and positions a pop-up tooltip for a SanguoItem, choosing the layout from item.type. The
 * one scene instance registers itself in Awake as the static instance, and callers pass an item
 * and a screen position to show, then call hide later. show fills labels, creates rows from
 * prefabs for lists whose length varies, and adds each section's height to a running lastOffset as
 * it places the section. It then sizes the background to that total, keeps the panel inside the
 * visible area and scales it in with LeanTween. Rows made by one call are destroyed the next time
 * a branch rebuilds that list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TipsWidget : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake. show reads the panel size through it when positioning, so a later
	/// TipsWidget's Awake would replace this reference.
	/// </summary>
	public static TipsWidget instance;
	public GameObject allNode;
	public UISprite bg;
	public ItemBox	icon;
	public UILabel nameLabel;
	public UILabel typeLabel;
	public UILabel specLabel;
	/// <summary>
	/// These four are found by name on the first show call rather than set in the inspector. A null
	/// occLabel is the only sign that this lookup has not run yet.
	/// </summary>
	private UILabel occLabel;
	private UILabel sxLabel;
	private UISprite occSprite;
	private UISprite sxSprite;

	public GameObject descWidget;
	public UILabel descLabel;
	public GameObject zhuanshuNode;

	public GameObject attrWidget;
	public GameObject attrNode;
	public GameObject attrCell;
	/// <summary>
	/// Holds rows created from attrCell for both base and fumo attributes. The type 3 branch
	/// destroys every entry and clears the list before it adds new rows.
	/// </summary>
	private ArrayList attrArray = new ArrayList();
	private Vector2 attrSize = new Vector2(332f,20f);

	public GameObject fumoWidget;
	public GameObject fumoNode;

	public GameObject gemWidget;
	public UILabel gemRoot;
	public ItemBox[] gems;
	public GameObject[] gemsNo;
	public UILabel[] gemValues;

	public GameObject equipDescWidget;
	public UILabel equipDescLabel;
	public UILabel bufferEquipDescLabel;
	public UILabel equipSpecLabel;

	public GameObject jibanNode;
	public UILabel jibanNameLabel;
	public UILabel jibanBufferLabel;
	public UILabel jibanTiaojian1;
	public UILabel jibanXiaoguo1;
	public UILabel jibanTiaojian2;
	public UILabel jibanXiaoguo2;

	public GameObject suitWidget;
	public UILabel suitTag;
	public UILabel suitLabel;

	public GameObject bossGiftNode;
	public UILabel stageNameLabel;
	public GameObject bossCellLabel;
	/// <summary>
	/// Holds prize rows created from bossCellLabel by the gift branches. Each of those branches
	/// destroys the old rows before building new ones.
	/// </summary>
	private ArrayList bossArray = new ArrayList();

	public UILabel jichushuxingLabel;
	public UILabel fumoshuxingLabel;
	public UILabel baoshishuxingLabel;

	/// <summary>
	/// Writes the three section headings, wrapping each localized text in an NGUI [RRGGBB]...[-]
	/// color tag pair. Runs once, from Start.
	/// </summary>
	private void initLabel(){
		jichushuxingLabel.text = "[F79229]"+LocalizationLoader.getNS(40257)+"[-]";
		fumoshuxingLabel.text = "[F79229]"+LocalizationLoader.getNS(30078)+"[-]";
		baoshishuxingLabel.text = "[F79229]"+LocalizationLoader.getNS(40258)+"[-]";
	}
	// Use this for initialization
	void Start () {
		initLabel ();
	}

	// Awake is called when the script instance is being loaded.
	private void Awake ()
	{
		instance = this;

		// Zero x and y scale keeps the tooltip invisible until show tweens it up to full size.
		gameObject.transform.localScale = new Vector3(0f, 0f, -2000f);
	}

	/// <summary>
	/// Width and height come from the background sprite, which show resizes to fit the content.
	/// Read them only after that resize.
	/// </summary>
	public float getWidth(){
		return bg.localSize.x;
	}

	public float getHeight(){
		return bg.localSize.y;
	}
	
	/// <summary>
	/// Rebuilds the tooltip for item and places it beside posOnScreen. A null item returns before
	/// anything changes. The branches use lastOffset as the depth below the top. The jiban and gift
	/// branches reset it to 0 because they lay out their own nodes instead of allNode.
	/// </summary>
	public void show(SanguoItem item, Vector2 posOnScreen){

			if(item == null){
				return;
			}

			// The two fixed captions are localized here once, when the components are first found.
			if(occLabel == null){
				occLabel = SanguoPlayer.getObjByName(gameObject,"occLabel").GetComponent<UILabel>();
				sxLabel = SanguoPlayer.getObjByName(gameObject,"sxLabel").GetComponent<UILabel>();
				occSprite = SanguoPlayer.getObjByName(gameObject,"occSprite").GetComponent<UISprite>();
				sxSprite = SanguoPlayer.getObjByName(gameObject,"sxSprite").GetComponent<UISprite>();
				occLabel.text = "[D6C7A5]"+LocalizationLoader.getNS(40825)+"[-]";
				sxLabel.text = "[D6C7A5]"+LocalizationLoader.getNS(40044)+"[-]";
			}

			// Optional sections start switched off, so a branch shows only what it turns back on.
			allNode.SetActive(true);
			jibanNode.SetActive(false);
			bossGiftNode.SetActive(false);
			suitWidget.SetActive(false);

			occLabel.gameObject.SetActive(false);
			sxLabel.gameObject.SetActive(false);
			occSprite.gameObject.SetActive(false);
			sxSprite.gameObject.SetActive(false);
			fumoWidget.SetActive(false);

			// The icon is drawn at three-quarter size with its count label hidden, whatever the
			// item type.
			icon.setItem(item, -1);
			icon.setNumberLabel(false);
			icon.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			// xOffset is the left x for sections. lastOffset starts at 100, and each section is
			// placed at y = -lastOffset before its own height is added.
			float yOffset = 280f;
			float xOffset = -141f;
			float lastOffset = 100f;

			// This branch casts the item to SanguoHero and reads HeroTemplate by sid, so items of
			// this type must be heroes.
			if(item.type == 99){
				// 武将
				typeLabel.gameObject.SetActive(true);
				descWidget.SetActive(true);
				occLabel.gameObject.SetActive(true);
				sxLabel.gameObject.SetActive(true);
				occSprite.gameObject.SetActive(true);
				sxSprite.gameObject.SetActive(true);

				specLabel.gameObject.SetActive(false);
				attrWidget.SetActive(false);
				gemWidget.gameObject.SetActive(false);
				equipDescWidget.SetActive(false);

				SanguoHero hero = item as SanguoHero;
				HeroTemplate tmpl = HeroTemplate.getTemplate(item.sid);

				occSprite.spriteName = SanguoPlayer.getOccIconName(tmpl.profession);
				sxSprite.spriteName = SanguoPlayer.getAttrIconName(tmpl.kindtype);

				// With no awakening the name uses quality 1. Otherwise the quality is awakenCount
				// / 10 + 1 (awakenCount 23 gives 3), and the big and small wake counts are
				// appended through a format string.
				if(hero.awakenCount <= 0){
					nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), 1);
				}else{
					int bigNum = SanguoPlayer.getHeroBigWakeCount(hero.awakenCount);
					int smallNum = SanguoPlayer.getHeroSmallWakeCount(hero.awakenCount);
					nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), hero.awakenCount / 10 + 1)+"[2BDA34]" + string.Format(LocalizationLoader.getNS(40002),bigNum,smallNum) + "[-]";
				}
				typeLabel.text = "[D6C7A5]"+LocalizationLoader.getNS(40038)+"  [-][D6C7A5]"+hero.level+"[-]";

				lastOffset += 16f;
				descWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);

				// All hero text goes into one string: the description, then the skills, then the
				// jiban entries, each under its own colored heading.
				string tmpDesc = "[F79229]"+LocalizationLoader.getNS(40823)+"[-]\n"+
					"[C69E6B]"+LocalizationLoader.getNS(int.Parse(tmpl.desc))+"[-]";

				tmpDesc += "\n[F79229]"+LocalizationLoader.getNS(40824)+"[-]\n";

				string tmpSkill = string.Empty;
				string tmpOnlySkill = string.Empty;
				// Only skills with priorityLevel 50 or 10 are listed. They go into two groups, so
				// the 50 group prints first whatever the order in skillSidsInt. The level defaults
				// to 1 when the hero has no entry for that skill.
				for(int i = 0; i < tmpl.skillSidsInt.Length; i++){
					SkillTemplate stmp = SkillTemplate.getTemplate(tmpl.skillSidsInt[i]);
					if(stmp.priorityLevel == 50){
						int level = 1;
						if(hero.skillLevels.ContainsKey(stmp.sid)){
							level = hero.skillLevels[stmp.sid];
						}
						tmpSkill += "[FFB219]"+LocalizationLoader.getNS(int.Parse(stmp.name))+" ("+LocalizationLoader.getNS(40050)+")[-]\n";
						tmpSkill += "[C69E6B]"+SanguoPlayer.instance.getSkillDesc(stmp,level)+"[-]";
					}
					if(stmp.priorityLevel == 10){
						int level = 1;
						if(hero.skillLevels.ContainsKey(stmp.sid)){
							level = hero.skillLevels[stmp.sid];
						}
						tmpOnlySkill += "[FFB219]"+LocalizationLoader.getNS(int.Parse(stmp.name))+" ("+LocalizationLoader.getNS(40051)+")[-]\n";
						tmpOnlySkill += "[C69E6B]"+SanguoPlayer.instance.getSkillDesc(stmp,level)+"[-]";
					}
				}
				tmpDesc += tmpSkill + "\n" + tmpOnlySkill;

				///add jiban
				tmpDesc += "\n[F79229]"+LocalizationLoader.getNS(40366)+"[-]\n";
				// Each jiban entry is a name line followed by a prefix and the comma-separated
				// hero names from okList. A newline goes between entries but not after the last
				// one.
				var tmpList = JibanTemplate.getHeroAllJiban(tmpl.sid);
				for(int i=0; i<tmpList.Count; i++){
					JibanTemplate jt = JibanTemplate.getTemplate(tmpList[i].Key);
					tmpDesc += "[58A1C8]"+LocalizationLoader.getNS(int.Parse(jt.name))+"[-]\n";
					string needStr = LocalizationLoader.getNS(40270);
					for(int z=0;z<tmpList[i].Value.okList.Count;z++){
						HeroTemplate hft = HeroTemplate.getTemplate(tmpList[i].Value.okList[z]);
						needStr += LocalizationLoader.getNS(int.Parse(hft.name));
						if(z < tmpList[i].Value.okList.Count - 1){
							needStr += ",";
						}
					}
					tmpDesc+= "[C69E6B]"+needStr+"[-]";
					if(i < tmpList.Count - 1){
						tmpDesc += "\n";
					}
				}

				descLabel.text = tmpDesc;
				// The label's height is read right after its text is set, so the background fits
				// only if the label reports the height of the new text.
				lastOffset += descLabel.height;

			}else if(item.type == 3){
				// 武器
				//装备
				typeLabel.gameObject.SetActive(true);
				specLabel.gameObject.SetActive(true);
				attrWidget.SetActive(true);
				equipDescWidget.SetActive(false);
				descWidget.SetActive(false);
				gemWidget.gameObject.SetActive(false);

				// This branch treats the item as a SanguoEquip. weaponBelongHero stays -1 unless
				// the owner search finds a hero holding it.
				SanguoEquip weapon = item as SanguoEquip;
				EquipTemplate tmpl = EquipTemplate.getTemplate(item.sid);

				int weaponBelongHero = -1;
				if(item.level <= 0) {
					nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), tmpl.quality);
				}else {
					nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), tmpl.quality)+"[94E134] +" + item.level + "[-]";
				}
				typeLabel.text = "[F79229]"+SanguoPlayer.getWeaponPositionString(tmpl.position)+"[-]";

				string tmpstr = string.Empty;
				// Scans every hero's equipList for this equipment id. The break leaves only the
				// inner loop, so the remaining heroes are still visited. Ids of 0 or below skip
				// the scan and leave specLabel holding an empty tagged string.
				if(weapon.id > 0){
					foreach(KeyValuePair<long,SanguoHero> node in SanguoPlayer.instance.heroList) {
						SanguoHero tmp = node.Value;
						HeroTemplate ht = HeroTemplate.getTemplate(tmp.sid);
						for(int i = 0; i < tmp.equipList.Count; i++){
							long wid = (long)tmp.equipList[i];
							if(weapon.id == wid){
								tmpstr = LocalizationLoader.getNS(int.Parse(ht.name))+LocalizationLoader.getNS(40251);
								weaponBelongHero = ht.sid;
								break;
							}
						}
					}
				}else{
					tmpstr = string.Empty;
				}

				specLabel.text = "[EA8E4A]"+tmpstr+"[-]";

				// Destroys the rows from the previous call, including fumo rows, which are also
				// stored in attrArray.
				for(int i=0;i<attrArray.Count;i++){
					GameObject.Destroy((GameObject)attrArray[i]);
				}
				attrArray.Clear();
				// Adds a 20 gap, places the widget, then adds 18 for its heading. Each attribute
				// row adds 20 more and sits 20 lower in attrNode than the row before it (row 2 at
				// y -40).
				lastOffset += 20f;
				attrWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
				lastOffset += 18;
				for(int i=0;i<tmpl.typesInts.Length;i++){
					int propType = tmpl.typesInts[i];
					// attrList maps a property type number to its display name. getProperty
					// computes the value from the type, the equipment level and the sid.
					string att = SanguoPlayer.instance.attrList[propType];
					float tmpValue = SanguoEquip.getProperty((CharacterDataModel.PropertyType)propType,weapon.level,weapon.sid);

					string display = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)propType, tmpValue);
				

					GameObject tmpObj = Instantiate(attrCell) as GameObject;
					tmpObj.transform.parent = attrNode.transform;
					tmpObj.transform.localPosition = new Vector3(0f,-20*i,0f);
					tmpObj.transform.localScale = new Vector3(1f,1f,1f);
					tmpObj.SetActive(true);
					lastOffset += 20;

					UILabel tmpLabel = tmpObj.GetComponent<UILabel>();
					tmpLabel.text = "[C69E6B]"+att+"[-][94E134]+"+display+"[-]";

					attrArray.Add(tmpObj);
				}

				// The bound-skill section appears only when the template names heroes and has
				// onlyheroskill set.
				if(tmpl.heroSidInts.Length > 0){
					if(tmpl.onlyheroskill > 0){
						lastOffset += 10;
						SkillTemplate stmp = SkillTemplate.getTemplate(tmpl.onlyheroskill);
						equipDescWidget.SetActive(true);
						equipDescWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
						string tmpDesc = string.Empty;
						// IsZhuanshuHero chooses the palette: with the owner hero, the heading and
						// buffs use bright tags; otherwise they use a muted color from
						// getColor10To16.
						if(tmpl.IsZhuanshuHero(weaponBelongHero)){
							tmpDesc = "[F79229]"+LocalizationLoader.getNS(909)+"[-]\n";
						}else{
							tmpDesc = SanguoPlayer.getColor10To16("85.90.87")+LocalizationLoader.getNS(909)+"[-]\n";
						}
						int count = 0;
						// Each effect's buffs field is a comma-separated list of buff ids. Entries
						// of 0 or below are skipped, and count puts a newline before every listed
						// buff after the first. int.Parse throws if an entry is not a number.
						for(int i=0; i < stmp.effects.Length; i++){
							SkillEffectTemplate ste = (SkillEffectTemplate)SkillEffectTemplate.manager[stmp.effects[i]];
							string[] sts = ste.buffs.Split(new Char[]{','});
							for(int j=0; j<sts.Length; j++){
								int bufftmp = int.Parse(sts[j]);
								if(bufftmp > 0){
									if(count > 0){
										tmpDesc += "\n";
									}
									BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[bufftmp];
									string att =  SanguoPlayer.instance.attrList[bt.propertytype];
									string display = "+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)bt.propertytype, bt.value);
									if(tmpl.IsZhuanshuHero(weaponBelongHero)){
										tmpDesc += "[C69E6B]"+att+"[94E134]"+display+"[-][-]";
									}else{
										tmpDesc += SanguoPlayer.getColor10To16("85.90.87")+att+display+"[-]";
									}
									count++;
								}
							}
						}
						equipDescLabel.text = tmpDesc;

						lastOffset += equipDescLabel.height;

						

						// If a qualifying hero owns the equipment, that hero is named. Otherwise
						// every hero in heroSidInts is listed, separated by commas.
						if(tmpl.IsZhuanshuHero(weaponBelongHero)){
							HeroTemplate tmphero = HeroTemplate.getTemplate(weaponBelongHero);
							equipSpecLabel.text = SanguoPlayer.getColor10To16("234.142.72")+"("+LocalizationLoader.getNS(int.Parse(tmphero.name))+LocalizationLoader.getNS(40268)+")[-]";
						}else{
							string tmpheroname = LocalizationLoader.getNS(40674)+":";
							for(int i=0;i< tmpl.heroSidInts.Length;i++){
								HeroTemplate hetmp = HeroTemplate.getTemplate(tmpl.heroSidInts[i]);
								tmpheroname += LocalizationLoader.getNS(int.Parse(hetmp.name));
								if(i < tmpl.heroSidInts.Length - 1){
									tmpheroname += ",";
								}
							}
							tmpheroname += "("+LocalizationLoader.getNS(40269)+")";
							equipSpecLabel.text = "[F4471C]"+tmpheroname+"[-]";
						}


						// equipSpecLabel sits directly under equipDescLabel inside the same
						// widget, so both heights are added to lastOffset.
						equipSpecLabel.transform.localPosition = new Vector3(0f,-1f * equipDescLabel.height,0f);	
						lastOffset += equipSpecLabel.height;

					}else{
						equipDescWidget.SetActive(false);
					}
				}

				// Each randomAttr entry is a pair [property type, value]. These rows are laid out
				// like the base attributes but under fumoNode.
				if(SanguoPlayer.getEquipIsFumo(weapon)){
					lastOffset += 10;
					fumoWidget.gameObject.SetActive(true);
					fumoWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
					lastOffset += 18;
					for(int i=0;i<weapon.randomAttr.Length;i++){
						int type = weapon.randomAttr[i][0];
						int wc = weapon.randomAttr[i][1];
						string att = SanguoPlayer.instance.attrList[type];
						string display = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)type, wc);
						
						GameObject tmpObj = Instantiate(attrCell) as GameObject;
						tmpObj.transform.parent = fumoNode.transform;
						tmpObj.transform.localPosition = new Vector3(0f,-20*i,0f);
						tmpObj.transform.localScale = new Vector3(1f,1f,1f);
						tmpObj.SetActive(true);
						lastOffset += 20;
						
						UILabel tmpLabel = tmpObj.GetComponent<UILabel>();
						tmpLabel.text = "[C69E6B]"+att+"[-][94E134]+"+display+"[-]";
						
						attrArray.Add(tmpObj);
					}

				}else{
					fumoWidget.SetActive(false);
				}
				

				//宝石槽
				if(weapon.drillCount == 0) {
					gemWidget.SetActive(false);
				}else {
					lastOffset += 10;
					gemWidget.SetActive(true);
					gemWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
					lastOffset += 20;
					for(int i = 0;i < 3;i++) {
						if(i > weapon.drillCount - 1) {
							gems[i].gameObject.SetActive(false);
							gemValues[i].gameObject.SetActive(false);
							gemsNo[i].SetActive(false);
						}else {
							lastOffset += 55f;
							gems[i].gameObject.SetActive(true);
							gemValues[i].gameObject.SetActive(true);
							// An empty drilled slot clears the icon and shows the gemsNo marker
							// with a red message. A filled slot shows the gem and its single
							// property.
							if(weapon.drillGems[i] == null) {
								gems[i].setItem(null, -1);
								gemsNo[i].SetActive(true);
								gemValues[i].text = "[F4471C]"+LocalizationLoader.getNS(40253)+"[-]";

							}else {
								gemsNo[i].SetActive(false);
								gems[i].setItem((SanguoGem)weapon.drillGems[i], -1);
								gems[i].setNumberLabel(false);

								GemTemplate gemTmpl = GemTemplate.getTemplate(((SanguoItem)weapon.drillGems[i]).sid);
								string att = SanguoPlayer.instance.attrList[gemTmpl.types];

								gemValues[i].text = "[C69E6B]"+att+"[-][94E134]+"+
									SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)gemTmpl.types, gemTmpl.values)+"[-]";
							}
						}
					}
				}

				//套装属性
				if(tmpl.suitSid > 0) {
					suitWidget.SetActive(true);
					lastOffset += 10;
					suitWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
					lastOffset += 18;
					int cou = 0;
					SuitTemplate suit = SuitTemplate.getTemplate(tmpl.suitSid);
					SanguoHero tmpHero = SanguoPlayer.instance.getHero(SanguoPlayer.instance.getEquipOnHero(weapon.id));
					if (tmpHero != null) {
						if(tmpHero.equipList != null) {
							for(int i = 0; i < tmpHero.equipList.Count; i++) {
								SanguoEquip equTmp = SanguoPlayer.instance.getEquip((long)tmpHero.equipList[i]);
								if (equTmp != null) {
									for (int ii = 0; ii < suit.containsEquipSids.Length; ii++) { 
										if(suit.containsEquipSids[ii] == equTmp.sid) {
											cou++;
											break;
										}
									}
								}
							}
						}
					}

					suitTag.text = "[F79229]"+LocalizationLoader.getNS(40741)+"[-]";

					string tmpstrSuit = string.Empty;
					// The tiers are 2, 3 and 4 pieces. Tiers that cou reaches get the highlight
					// tag and the rest are grey: with cou 3, the 2- and 3-piece tiers are
					// highlighted and the 4-piece tier is grey. Each pass also wraps the whole
					// accumulated string in that tier's outer color tag.
					int[] ddddd = new int[]{2,3,4};
					for(int i = 0;i < ddddd.Length;i++) {
						if(cou >= ddddd[i]) {
							tmpstrSuit += "[C69E6B]"+ string.Format(LocalizationLoader.getNS(40742),LocalizationLoader.getNS(int.Parse(suit.name)),ddddd[i])+"[-]";
							tmpstrSuit += "\n";
							tmpstrSuit += suit.GetSuitAttrString(ddddd[i],"[94E134]","[94E134]",string.Empty);
							if(i < ddddd.Length - 1) {
								tmpstrSuit += "\n";
							}
							tmpstrSuit = "[C69E6B]"+tmpstrSuit+"[-]";
						}else {
							tmpstrSuit += "[C69E6B]"+ string.Format(LocalizationLoader.getNS(40742),LocalizationLoader.getNS(int.Parse(suit.name)),ddddd[i])+"[-]";
							tmpstrSuit += "\n";
							tmpstrSuit += suit.GetSuitAttrString(ddddd[i],"[666666]","[666666]",string.Empty);
							if(i < ddddd.Length - 1) {
								tmpstrSuit += "\n";
							}
							tmpstrSuit = "[666666]"+tmpstrSuit+"[-]";

						}

					}
					suitLabel.text = tmpstrSuit;
					// The label height plus 10 of padding ends the equipment layout.
					lastOffset += suitLabel.height;
					lastOffset += 10;
				}

			}else if(item.type == 32){

				//技能
				descWidget.SetActive(true);

				typeLabel.gameObject.SetActive(false);
				specLabel.gameObject.SetActive(false);
				attrWidget.SetActive(false);
				gemWidget.gameObject.SetActive(false);
				equipDescWidget.SetActive(false);

				// Type 32 looks up a SkillTemplate by sid and describes it at item.level, using
				// the same description slot as heroes.
				SkillTemplate tmpl = SkillTemplate.getTemplate(item.sid);
				lastOffset += 16f;
				descWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);

				nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), 1);

				string tmpDesc = "[BFA089]"+SanguoPlayer.instance.getSkillDesc(tmpl, item.level)+"[-]";
				descLabel.text = tmpDesc;
				lastOffset += descLabel.height;
			}else if(item.type == -99){
				//羁绊
				allNode.SetActive(false);
				jibanNode.SetActive(true);
				JibanTemplate tmpl = JibanTemplate.getTemplate(item.sid);
				jibanNameLabel.text = "[F2C745]"+LocalizationLoader.getNS(int.Parse(tmpl.name))+"[-]";
				jibanTiaojian1.text = "[BFA089]"+LocalizationLoader.getNS(40270)+"[-]";//Conditions
				jibanXiaoguo1.text = "[BFA089]"+LocalizationLoader.getNS(40271)+"[-]";//effect
				
				jibanXiaoguo2.color = new Color(0.764f,0.627451f,0.5372549f,1f);

				int tmpLblHeight = 0;
				string buffer = string.Empty;
				// Builds the hero list, each name wrapped in its own color tag and separated by
				// commas, for both jibanBufferLabel and the condition label.
				for(int i=0;i<tmpl.sidlist.Count;i++){
					string colorstr = SanguoPlayer.getColor10To16("14.250.0");
					HeroTemplate ht = HeroTemplate.getTemplate(tmpl.sidlist[i]);

					if(i == tmpl.sidlist.Count - 1){
						buffer += colorstr+LocalizationLoader.getNS(int.Parse(ht.name))+"[-]";
					}else{
						buffer += colorstr+LocalizationLoader.getNS(int.Parse(ht.name))+"[-],";
					}
				}
				jibanBufferLabel.text = "[000000]"+buffer+"[-]";
				jibanTiaojian2.text = buffer;
				jibanTiaojian2.width = 180;
				// jibanBufferLabel is used to measure: its width for the text decides how many
				// 180-wide lines are needed, at 20 per line. Width 400 gives (399 / 180) + 1 = 3
				// lines, so height 60. Width 180 gives one line.
				tmpLblHeight = 20 * ((jibanBufferLabel.width - 1)/180 + 1);
				jibanTiaojian2.height = tmpLblHeight;

				buffer = "";
				// For each hero in sidlist this adds the name, then that hero's bonuses read from
				// jibanAttrsInts[j] as (type, value) pairs. A '#' separates heroes so each segment
				// can be measured before '#' becomes a newline. jibanAttrsInts needs an entry for
				// every sidlist index.
				for(int j = 0;j < tmpl.sidlist.Count; j++){
					HeroTemplate ht = HeroTemplate.getTemplate(tmpl.sidlist[j]);
					buffer += LocalizationLoader.getNS(int.Parse(ht.name));
					for(int i = 0;i < tmpl.jibanAttrsInts[j].Length; i+=2){
						int targetType = tmpl.jibanAttrsInts[j][i];
						int value = tmpl.jibanAttrsInts[j][i+1];
						string att = SanguoPlayer.instance.attrList[targetType];
						string display = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)targetType, value);
						buffer += att+"+"+display;
						if(i + 2 < tmpl.jibanAttrsInts[j].Length){
							buffer += ",";
						}
						
					}
					if(j + 1 < tmpl.sidlist.Count){
						buffer += "#";
					}
				}

				jibanXiaoguo2.width = 180;

				string[] strA = buffer.Split(new Char[]{'#'});
				tmpLblHeight = 0;
				// Sums the measured height of each hero's segment, since each segment starts on
				// its own line.
				for(int i=0;i<strA.Length;i++){
					jibanBufferLabel.text = strA[i];
					tmpLblHeight += 20 * ((jibanBufferLabel.width - 1)/180 + 1);
				}
				buffer = buffer.Replace('#','\n');
				jibanXiaoguo2.text = buffer;
				jibanXiaoguo2.height = tmpLblHeight;

				
				// Fixed layout: the name sits 8 below the top, the condition row 36 further down,
				// and the effect row below the condition height plus 6, with 8 of bottom padding.
				lastOffset = 0f;

				lastOffset += 8;
				nameLabel.transform.localPosition = new Vector3(-145f,-lastOffset,0f);
				lastOffset += 36;

				jibanTiaojian1.transform.localPosition = new Vector3(-143,-lastOffset,0f);
				jibanTiaojian2.transform.localPosition = new Vector3(-34f,-lastOffset,0f);
				lastOffset += (jibanTiaojian2.height + 6);

				jibanXiaoguo1.transform.localPosition = new Vector3(-143,-lastOffset,0f);
				jibanXiaoguo2.transform.localPosition = new Vector3(-34f,-lastOffset,0f);
				lastOffset += jibanXiaoguo2.height;

				lastOffset += 8;

			}else if(item.type == -199){
				//boss通关礼包
				allNode.SetActive(false);
				bossGiftNode.SetActive(true);

				// Type -199 treats item.sid as a stage sid and lists the prizes of that stage's
				// bossGiftSid.
				StageTemplate st = StageTemplate.getTemplate(item.sid);

				stageNameLabel.text = LocalizationLoader.getNS(40444);
				lastOffset = 0f;

				lastOffset += 20;
				stageNameLabel.transform.localPosition = new Vector3(-145f,-lastOffset-15,0f);
				lastOffset += 34;

				// Rows from an earlier gift tooltip are destroyed before new ones are made.
				for(int i=0;i<bossArray.Count;i++){
					GameObject tmpP = (GameObject)bossArray[i];
					Destroy(tmpP);
				}
				bossArray.Clear();

				List<SanguoItem> tmpItems = SanguoPlayer.getSanguoItemsByPrizeSid(st.bossGiftSid);
				
				// Each prize row is 28 tall and centered in its slot. With lastOffset at 54, the
				// first row sits at y -68.
				float itemHei = 28;
				for(int z=0; z < tmpItems.Count;z++) {
					GameObject tmp = Instantiate(bossCellLabel) as GameObject;
					tmp.transform.parent = bossGiftNode.transform;
					tmp.transform.localScale = new Vector3(1f,1f,1f);
					tmp.transform.localPosition = new Vector3(-145f,-lastOffset-itemHei/2f,0f);
					tmp.SetActive(true);
					
					UILabel lbel = tmp.GetComponent<UILabel>();
					string name = string.Empty;
					// Heroes are named from HeroTemplate. Every other type goes through
					// getSidOnBaseEquipTemplate with the prize's type.
					if(tmpItems[z].type == 99){
						HeroTemplate ht = HeroTemplate.getTemplate(tmpItems[z].sid);
						name = LocalizationLoader.getNS(int.Parse(ht.name));
					}else{
						BaseEquipTemplate bet = SanguoPlayer.getSidOnBaseEquipTemplate(tmpItems[z].sid,tmpItems[z].type);
						name = LocalizationLoader.getNS(int.Parse(bet.name));						
					}
					lbel.text = "[BFA089]"+name+"[94E134]*"+tmpItems[z].num+"[-][-]";
					bossArray.Add(tmp);
					lastOffset += itemHei;
				}
			}else if(item.type == -299 || item.type == -300){
				//boss通关礼包
				allNode.SetActive(false);
				bossGiftNode.SetActive(true);
				// Same layout as the stage gift, but item.sid is passed straight to
				// getSanguoItemsByPrizeSid and the heading uses a different string.
				stageNameLabel.text = LocalizationLoader.getNS(40600);
				lastOffset = 0f;

				lastOffset += 20;
				stageNameLabel.transform.localPosition = new Vector3(-145f,-lastOffset-15,0f);
				lastOffset += 34;
				
				for(int i=0;i<bossArray.Count;i++){
					GameObject tmpP = (GameObject)bossArray[i];
					Destroy(tmpP);
				}
				bossArray.Clear();
				
				List<SanguoItem> tmpItems = SanguoPlayer.getSanguoItemsByPrizeSid(item.sid);
				
				float itemHei = 28;
				for(int z=0; z < tmpItems.Count;z++) {
					GameObject tmp = Instantiate(bossCellLabel) as GameObject;
					tmp.transform.parent = bossGiftNode.transform;
					tmp.transform.localScale = new Vector3(1f,1f,1f);
					tmp.transform.localPosition = new Vector3(-145f,-lastOffset-itemHei/2f,0f);
					tmp.SetActive(true);
					
					UILabel lbel = tmp.GetComponent<UILabel>();
					string name = string.Empty;
					if(tmpItems[z].type == 99){
						HeroTemplate ht = HeroTemplate.getTemplate(tmpItems[z].sid);
						name = LocalizationLoader.getNS(int.Parse(ht.name));
					}else{
						BaseEquipTemplate bet = SanguoPlayer.getSidOnBaseEquipTemplate(tmpItems[z].sid,tmpItems[z].type);
						name = LocalizationLoader.getNS(int.Parse(bet.name));
					}
					lbel.text = "[BFA089]"+name+"[94E134]*"+tmpItems[z].num+"[-][-]";
					bossArray.Add(tmp);
					lastOffset += itemHei;
				}
			}else{
				//怪物，道具
				descWidget.SetActive(true);
				
				typeLabel.gameObject.SetActive(false);
				specLabel.gameObject.SetActive(false);
				attrWidget.SetActive(false);
				gemWidget.gameObject.SetActive(false);
				equipDescWidget.SetActive(false);
				
				// All other types take their name, quality color and description from the base
				// template found for the sid.
				BaseEquipTemplate tmpl = SanguoPlayer.getSidOnBaseEquipTemplate(item.sid);
				
				lastOffset += 16f;
				descWidget.transform.localPosition = new Vector3(xOffset,lastOffset*-1f,0f);
				
				nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(tmpl.name)), tmpl.quality);
				
				string tmpDesc = "[BFA089]"+LocalizationLoader.getNS(int.Parse(tmpl.desc))+"[-]";
				descLabel.text = tmpDesc;
				lastOffset += descLabel.height;
			}

		// The background height is the content depth plus 20 of padding. The background and all
		// three content roots move up by half that height, so they share one offset.
		bg.height = (int)(lastOffset+20f);
		bg.transform.localPosition = new Vector3(0f,bg.height/2f,0f);
		allNode.transform.localPosition = new Vector3(0f,bg.height/2f,0f);
		jibanNode.transform.localPosition = new Vector3(0f,bg.height/2f,0f);
		bossGiftNode.transform.localPosition = new Vector3(0f,bg.height/2f,0f);

		// By default the panel's center sits half its width plus 60 to the left of posOnScreen. If
		// its left edge would pass -620, it flips to the right side: width 300 at x -400 gives
		// center -610 and edge -760, so it moves to -400 + 150 + 60 = -190. The vertical position
		// is then clamped to stay within -340 to 340.
		Vector2 pp = new Vector2(posOnScreen.x - instance.getWidth()/2f - 60f, posOnScreen.y - instance.getHeight()/2f + 70f);
		if(pp.x - instance.getWidth()/2f < -620f){
			pp = new Vector2(posOnScreen.x + instance.getWidth()/2f + 60, pp.y);
		}
		if(pp.y + instance.getHeight()/2f > 340f){
			pp = new Vector2(pp.x, 340f - instance.getHeight()/2f);
		}
		if(pp.y - instance.getHeight()/2f < -340f){
			pp = new Vector2(pp.x, -340f + instance.getHeight()/2f);
		}

		gameObject.transform.localPosition = new Vector3(pp.x, pp.y, -2000f);
		// Starting the tween from zero scale makes each show grow in over 0.15 seconds, even if
		// the tooltip was already open.
		gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.15f);
	}

	/// <summary>
	/// Shrinks to zero scale over 0.15 seconds. The content and rows stay until the next show
	/// rebuilds them.
	/// </summary>
	public void hide(){
		LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.15f);
	}

}
