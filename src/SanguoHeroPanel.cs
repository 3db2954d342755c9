/*
 * Shows the current formation's four hero slots as 3D models with name plates, and drives the
 * equipment panel when a slot is clicked. init reads the formation chosen in TeamTagWidget and
 * fills each slot from SanguoPlayer's heroes. onHeroClicked hands the chosen slot to
 * SanguoEquipPanel and SanguoHome. highlightedHeroIndex is shared state that the left/right
 * stepping methods and the arrow flags read. Entering and leaving also move teamTouchNode on or
 * off screen.
 */
using UnityEngine;

public class SanguoHeroPanel : SanguoPanel {
	public static SanguoHeroPanel instance;

	public SanguoHeroPanelModel[] heroModels;
	public FormationNamePrefab[] nameObject;
	public float maxDis;
	public GameObject teamTouchNode;

	/// <summary>
	/// Slot index of the focused hero; setFunctionLRsprite treats 0 and 3 as the two ends.
	/// </summary>
	public int highlightedHeroIndex;
	private Vector3[] posVec;

    public DuiwuJibanWidget duiwuJiban;

	public SanguoHeroPanel() {
	}
	
	// Use this for initialization
	void Awake ()
	{
		setSanguoPanelInitData();
		instance = this;
		// Starts hidden: the panel is parked at its off-screen offset and deactivated until
		// onEnter.
		onExit(false);
		posVec = new Vector3[] { new Vector3(-52.011f, -2.518f, 14.164f),
								 new Vector3(-47.216f, -2.518f, 14.167f),
								 new Vector3(-42.185f, -2.518f, 14.167f),
								 new Vector3(-37.353f, -2.518f, 14.167f) };
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void onHeroClicked(GameObject heroModel) {
		// The clicked model's tag holds its slot number, so a tag of "2" selects heroModels[2]; a
		// non-numeric tag makes int.Parse throw.
		int index = int.Parse(heroModel.tag);
		heroModels[index].jumpIn();
		highlightedHeroIndex = index;

		var tempM = heroModels[index];
		
		SanguoEquipPanel.instance.initWidget(tempM);
		
		if (tempM != null && tempM.model != null && tempM.model.hero != null) {
			SanguoHome.instance.onEnterBagHero(tempM.model.hero.id);
		} else {
			SanguoHome.instance.onEnterBagHero(-1);
		}
	}

	public void updateRefreshFX() {
		for (int i = 0; i < heroModels.Length; ++i) {
			if (heroModels[i].model != null) {
				heroModels[i].model.refreshFX();
			}
		}
	}
	
	public override void onExit(bool thisTimeAnimating) {
		teamTouchNode.transform.localPosition = new Vector3(5000,5000,0);
		base.onExit(thisTimeAnimating);
	}
	
	public override void onEnter(bool animated, bool m = false) {
		teamTouchNode.transform.localPosition = new Vector3(-85,0,0);
		base.onEnter(animated, false);
		TeamTagWidget.instance.initWidget();
	}
	
	public void init() {
		if (ChangeTeamName.instance == null) {
			GameObject ob = SanguoPlayer.getObjByName(gameObject, "ChangeTeamName");
			ob.SetActive(true);
			ob.transform.localPosition = new Vector3(5000, 5000, 0);
		}
		int tagIndex = TeamTagWidget.instance.getTramIndex();
		SanguoFormation sf = (SanguoFormation)SanguoPlayer.instance.formatioList[tagIndex];
		string name = SanguoPlayer.getFormationName(tagIndex);
		for (int j = 0; j < 4; ++j) {
			// All four placeholders start hidden; initWidget below turns one back on only for a
			// member slot with no hero.
			heroModels[j].ps.SetActive(false);
		}
		for (int i = 0; i < sf.memList.Count; ++i) {
			long hid = (long)sf.memList[i];
			if (hid > 0) {
				SanguoHero hero = SanguoPlayer.instance.getHero(hid);
				HeroTemplate ht = HeroTemplate.getTemplate(hero.sid);
				heroModels[i].model.setCharacter(hero, false, false);
				heroModels[i].initWidget(hero);
				nameObject[i].initWidget(hero);
			} else {
				heroModels[i].model.setCharacter(null,false,false);
				heroModels[i].initWidget(null);
				nameObject[i].initWidget(null);
			}
		}
	}

	public SanguoHeroPanelModel setRightHero() {
		highlightedHeroIndex++;
		return heroModels[highlightedHeroIndex];
	}

	public SanguoHeroPanelModel setLeftHero() {
		highlightedHeroIndex--;
		return heroModels[highlightedHeroIndex];
	}

	public void setFunctionLRsprite(ref bool isLeft, ref bool isRight) {
		isLeft = false;
		isRight = false;
		
		if (highlightedHeroIndex > 0) {
			isLeft = true;
		}
			
		if (highlightedHeroIndex < 3) {
			isRight = true;
		}
	}
}
