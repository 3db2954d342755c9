/*
 * Shows a popup with one player's battle lineup. initWidget opens the panel, stores the header
 * data, the member list and an optional callback, then calls updateUI, which rebuilds one hero
 * cell per member in a row. Awake sets the single static instance and hides the panel at start.
 * The action button appears only when a callback was given, and pressing it closes the panel
 * before the callback runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class LookBattleMemberPanel : SanguoPanel
{
	public UILabel label1;

	public UILabel label2;

	public GameObject butSprite;

	public UILabel butLabel;

	public GameObject cellObject;

	public GameObject rootNode;

	public UILabel qiangduoLabel;

	private LookBattleMemberComData m_comData;

	private Callback m_call;

	private ArrayList cellArray = new ArrayList();

	/// <summary>
	/// Horizontal step between cells: cell j sits at x = j * 103, so the third cell sits at 206.
	/// </summary>
	private Vector2 cellSize = new Vector2(103f, 90f);

	public static LookBattleMemberPanel instance = null;

	private ArrayList m_memList = new ArrayList();

	private void initLabel()
	{
		this.qiangduoLabel.text = LocalizationLoader.getNS(40216);
	}

	private void Start()
	{
		this.initLabel();
	}

	private void Awake()
	{
		LookBattleMemberPanel.instance = this;
		this.onExit(false);
	}

	public void initWidget(LookBattleMemberComData comData, ArrayList list, Callback call = null)
	{
		this.onEnter(false, false);
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, -500f);
		this.m_comData = comData;
		this.m_memList = list;
		this.m_call = call;
		this.updateUI();
	}

	private void updateUI()
	{
		// Old cells are destroyed before the rebuild so that repeated calls do not stack
		// duplicates.
		for (int i = 0; i < this.cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.cellArray[i]);
		}
		this.cellArray.Clear();
		for (int j = 0; j < this.m_memList.Count; j++)
		{
			LookBattleMemberData lookBattleMemberData = (LookBattleMemberData)this.m_memList[j];
			GameObject gameObject = UnityEngine.Object.Instantiate(this.cellObject) as GameObject;
			gameObject.transform.parent = this.rootNode.transform;
			gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			gameObject.transform.localPosition = new Vector3((float)j * this.cellSize.x, 0f, 0f);
			// A SanguoHero carrying only sid and level is built just to feed ItemBox.setItem.
			SanguoHero sanguoHero = new SanguoHero();
			sanguoHero.sid = lookBattleMemberData.heroSid;
			sanguoHero.level = lookBattleMemberData.level;
			ItemBox component = gameObject.GetComponent<ItemBox>();
			component.setItem(sanguoHero, -1);
			this.cellArray.Add(gameObject);
		}
		// A null callback hides the button, so the popup then only closes through OnBackClicked.
		if (this.m_call == null)
		{
			this.butSprite.SetActive(false);
		}
		else
		{
			this.butSprite.SetActive(true);
			this.butLabel.text = this.m_comData.butName;
		}
		this.label1.text = this.m_comData.heroName + "  Lv." + this.m_comData.level.ToString();
		this.label2.text = LocalizationLoader.getNS(40225) + this.m_comData.zhandouli.ToString();
	}

	public void OnBackClicked()
	{
		this.onExit(false);
	}

	public void OnButClicked()
	{
		this.OnBackClicked();
		if (this.m_call != null)
		{
			this.m_call();
		}
	}
}
