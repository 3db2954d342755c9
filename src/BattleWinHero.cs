/*
 * Animates one hero's experience bar on the win screen. setHero must come first: it records the
 * hero's level, fill ratio, exp and force from before the battle and shows the starting fill.
 * beginAnim works out the exp and force gained, plays the bar and calls the stored finish callback
 * when done.
 */
using UnityEngine;


public class BattleWinHero : MonoBehaviour {

	public BattleExpBar expBar;
	public ItemBox itembox;

	private SanguoHero hero;
	private int beforeLevel;
	private float beforeRatio;
	private int beforeEXP;
	private int beforeForce;

	private Callback finishCallback;

	public void setFinishCallback(Callback _callback){
		finishCallback = _callback;
	}

	public void beginAnim(){
		int _exp = 0;
		// Sums the level-up costs for each level crossed, then subtracts the old exp and adds the
		// current exp. For example, going from level 3 to 5 sums entries 2 and 3.
		for(int i=beforeLevel; i<hero.level; i++){
			_exp += ((PlayerTemplate)PlayerTemplate.manager[PlayerTemplate.sanguoHeroSid]).levelUpExpsInts[i-1];
		}
		_exp = _exp - beforeEXP + hero.exp;
		// -1 为阶主显示标志
		if(SanguoPlayer.instance.level == beforeLevel){
			_exp = -1;
		}
		int _force = ForceRegister.getForceForHeroByID(hero.id,true) - beforeForce;
		expBar.animFromTo(beforeLevel,hero.level,beforeRatio,hero.getExpRatio(),_exp,_force,internalFinish);
	}

	public void setHero(SanguoHero _hero, int _beforeLevel, float _beforeRatio, int _beforeExp, int _beforeForce){
		hero = _hero;
		beforeLevel = _beforeLevel;
		beforeRatio = _beforeRatio;
		beforeEXP = _beforeExp;
		beforeForce = _beforeForce;
		expBar.expSprite.fillAmount = beforeRatio;
		itembox.setItem(hero);
	}

	private void internalFinish(){
		finishCallback();
	}
}
