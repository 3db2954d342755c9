/*
 * Fills the left side of the gem-combine view from the gem id in CompoundWidget.instance.m_gemId.
 * With -1 it shows an empty state. Otherwise it shows the owned gem with its count against 3, a
 * preview of the gem it combines into with that gem's name and attribute, and the cost for one
 * combine and for ten. The two item boxes are created the first time and reused on later calls.
 */
using UnityEngine;

public class GemCompLeftWidget : MonoBehaviour
{
	public static GemCompLeftWidget instance;
	public GameObject itemBoxNode1;
	public GameObject itemBoxNode2;
	private GameObject itembox1;
	private GameObject itembox2;

	public UILabel num1Label;
	public UILabel num2Label;

	public GameObject numBgSprite1;
	public GameObject numBgSprite2;

	public UIWidget widget1;
	public UIWidget widget2;

	public UILabel mubiaoName;
	public UILabel mubiaoDesc;

	public UILabel attrName;
	public UILabel attrValue;

	public UILabel moneyLabel;
	public UILabel money10Label;

	public UILabel tishiLabel;
	public UILabel hecheng1Label;
	public UILabel hecheng10Label;
	public UILabel baoshicailiaoLabel;
	public UILabel baoshimubiaoLabel;

	void initLabel()
	{
		tishiLabel.text = LocalizationLoader.getNS(40338);
		hecheng1Label.text = LocalizationLoader.getNS(30074);
		hecheng10Label.text = LocalizationLoader.getNS(40340);
		baoshicailiaoLabel.text = LocalizationLoader.getNS(40341);
		baoshimubiaoLabel.text = LocalizationLoader.getNS(40342);
	}

	// Use this for initialization
	void Start()
	{
		initLabel();
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Reads m_gemId on every call, so it must be called again after CompoundWidget changes its
	/// selection.
	/// </summary>
	public void initWidget()
	{
		long id = CompoundWidget.instance.m_gemId;
		// Each box is created only once and kept under its node for later calls.
		if (itembox1 == null)
		{
			itembox1 = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itembox1.transform.parent = itemBoxNode1.transform;
			itembox1.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			itembox1.transform.localPosition = new Vector3(0, 0, 0);
		}
		if (itembox2 == null)
		{
			itembox2 = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itembox2.transform.parent = itemBoxNode2.transform;
			itembox2.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			itembox2.transform.localPosition = new Vector3(0, 0, 0);
		}
		// An id of -1 means no gem is selected, so both boxes and the count backgrounds are hidden
		// and the labels are cleared.
		if(id == -1)
		{
			itemBoxNode1.SetActive(false);
			itemBoxNode2.SetActive(false);
			widget1.gameObject.SetActive(true);
			widget2.gameObject.SetActive(false);
			numBgSprite1.SetActive(false);
			numBgSprite2.SetActive(false);

			num1Label.text = string.Empty;
			num2Label.text = string.Empty;

			moneyLabel.text = string.Empty;
			money10Label.text = string.Empty;
		}
		else
		{
			numBgSprite1.SetActive(true);
			numBgSprite2.SetActive(true);
			widget1.gameObject.SetActive(false);
			widget2.gameObject.SetActive(true);

			SanguoGem gem = (SanguoGem)SanguoPlayer.instance.getItem(id);
			GemTemplate gemTemp = GemTemplate.getTemplate(gem.sid);

			itemBoxNode1.SetActive(true);
			itemBoxNode2.SetActive(true);
			ItemBox itemBox1 = itembox1.GetComponent<ItemBox>();
			itemBox1.setItem(gem, -1);
			itemBox1.setDepth(100);
			itemBox1.setTouchEnabled(false);
			itemBox1.setNumberLabel(false);
			itemBox1.setHeroKuang(true);

			num1Label.text = gem.num+"/3";

			// Preview object that is not in the inventory: id -1, one piece, and the nextSid of
			// the selected gem.
			SanguoGem newGem = new SanguoGem();
			newGem.id = -1;
			newGem.sid = gemTemp.nextSid;
			newGem.num = 1;
			ItemBox itemBox2 = itembox2.GetComponent<ItemBox>();
			itemBox2.setItem(newGem, -1);
			itemBox2.setDepth(100);
			itemBox2.setTouchEnabled(false);
			itemBox2.setNumberLabel(false);
			itemBox2.setHeroKuang(true);

			// Integer division counts whole combines, so 7 gems give 2.
			int num =  gem.num/3;
			num2Label.text = num.ToString();

			GemTemplate gemTemp2 = GemTemplate.getTemplate(newGem.sid);
			mubiaoName.text = LocalizationLoader.getNS(int.Parse(gemTemp2.name));
			string str = LocalizationLoader.getNS(int.Parse(gemTemp.name));
			mubiaoDesc.text = string.Format(LocalizationLoader.getNS(40272), str);

			// attrList is indexed by the target gem's property type value.
			attrName.text = SanguoPlayer.instance.attrList[(int)gemTemp2.types];
			attrValue.text = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)gemTemp2.types, (float)gemTemp2.values, 2);

			moneyLabel.text = gemTemp.fuseMoney.ToString();
			// The ten-combine cost is the single cost times ten, so a fuseMoney of 500 shows 5000.
			money10Label.text = (gemTemp.fuseMoney * 10).ToString();
		}
	}
}
