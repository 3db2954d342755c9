/*
 * Plays a hero reveal. init opens the panel, clears effects left from a previous run and spawns
 * the first effect under heroNode. After 0.4 seconds showHero places the hero model, a second
 * effect and the localized name.
 */
using UnityEngine;
using System;

public class BattleRecruitShowPanel : MonoBehaviour
{
    public UILabel nameLabel;

    public GameObject heroNode;
    
    private int bufferHeroSid;

    private GameObject fxGame1;
    private GameObject fxGame2;
    
	void Start () {
	
	}
	
	void Update () {
	
	}
    
    public void init()
    {
        gameObject.SetActive(true);

        if(fxGame1 != null)
        {
            UnityEngine.Object.Destroy(fxGame1);
            fxGame1 = null;
        }
        if (fxGame2 != null)
        {
            UnityEngine.Object.Destroy(fxGame2);
            fxGame2 = null;
        }

        bufferHeroSid = 10308;

        fxGame1 = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("FX/UI_gethero_0")) as GameObject;
        fxGame1.transform.parent = heroNode.transform;
        fxGame1.transform.localPosition = new Vector3(0, 140, 500);
        fxGame1.transform.localScale = new Vector3(1, 1, 1);

        LeanTween.delayedCall(gameObject, 0.4f, showHero);
    }

    public void showHero()
    {
        // The hero model comes from the HomeCharacter on heroNode. It is placed at the node's
        // origin, scaled by 140 and turned 180 degrees about y.
        HomeCharacter hc = heroNode.GetComponent<HomeCharacter>();
        hc.setCharacterBySID(bufferHeroSid, 0);
        hc.getCharGO().transform.localPosition = new Vector3(0, 0, 0);
        hc.getCharGO().transform.localScale = new Vector3(140, 140, 140);
        hc.getCharGO().transform.localRotation = Quaternion.Euler(0, 180, 0);

        HeroTemplate ht = (HeroTemplate)HeroTemplate.manager[bufferHeroSid];

        string fxName = getRecruitFXName(ht.quality);

        fxGame2 = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(fxName)) as GameObject;
        fxGame2.transform.parent = heroNode.transform;
        fxGame2.transform.localPosition = new Vector3(0, 140, 500);
        fxGame2.transform.localScale = new Vector3(1, 1, 1);

        // The template's name field holds a localization key as text; int.Parse turns it into the
        // key for LocalizationLoader.manager.
        string heroName = LocalizationLoader.manager[int.Parse(ht.name)];

        nameLabel.text = heroName;
    }

    private string getRecruitFXName(int qua)
    {
        string retStr = string.Empty;

        retStr = "FX/UI_gethero_6";

        return retStr;
    }

    /// <summary>
    /// Returns without closing while fxGame2 is null, so the panel stays open until the reveal has
    /// reached showHero.
    /// </summary>
    public void hide()
    {
        if (fxGame2 == null)
        {
            return;
        }

        gameObject.SetActive(false);
    }
}
