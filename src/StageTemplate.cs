/*
 * Holds one stage's configuration. postProcess turns its comma strings into integer arrays for
 * enemies, rewards, star conditions, shown monsters and shown awards, a jagged array of monster
 * wave groups, and float battle coordinates. Parsed stages are kept by sid in the static manager,
 * and getTemplate logs and returns null when the sid is missing.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class StageTemplate : BaseTemplate {
    /// <summary>
    /// A separate type from the top-level Star, holding only conditionSid.
    /// </summary>
    [Serializable]
    public class Star
    {
        public int conditionSid;
    }

    private int mapSid;
    public int citytype;
    public float x;
    public float y;
    public string enemyList;		//该关卡怪物sid
    public string awardList;

    public string showMonster;
    public string showAward;//所有可能的awardSId,掉落sid并没有指向awardSid，是独立关卡奖励的序号

    public int minLevel;
    public int nextSid;
    public int decrForce;
    public int maxCount;
    public string sprite;
    public string audio;
    public string scenarioSid;	
    public string monsters;	//关卡怪兽sids，可配置波数

    public int[] showEnemyListSids; //界面展示怪兽
    public int[] showRewardSids;
    public int[][] monstersInStage;
    public int[] showMonsterSids;
    public int[] showAwardSids;

    public int providedMapSid;//开放的mapSid
    public string cutscenesids;
    public float[] senarioBattlePos;
    public string coor;
    public string nameInMap;//关卡名
    public int bossGiftSid;
    public string starAssess;
    public int[] starConditionSids;

    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public override void postProcess(){
        // Every list must contain only numbers: int.Parse throws on an empty string or a stray
        // separator.
        string[] enemyListSplit = enemyList.Split(',');
        showEnemyListSids = new int[enemyListSplit.Length];
        for (int i = 0; i < enemyListSplit.Length; i++) {
            showEnemyListSids[i] = int.Parse(enemyListSplit[i]);
        }

        string[] awardListSplit = awardList.Split(',');
        showRewardSids = new int[awardListSplit.Length];
        for (int i = 0; i < awardListSplit.Length; i++) {
            showRewardSids[i] = int.Parse(awardListSplit[i]);
        }

        string[] starAssessSplit = starAssess.Split(',');
        starConditionSids = new int[starAssessSplit.Length];
        for (int i = 0; i < starAssessSplit.Length; i++) {
            starConditionSids[i] = int.Parse(starAssessSplit[i]);
        }


        // A semicolon separates wave groups and a comma the monster sids within one, so "1,2;3"
        // gives {{1,2},{3}}.
        string[] waveGroup = monsters.Split(';');//配置的波次组
        monstersInStage = new int[waveGroup.Length][];
        for (int i = 0; i < waveGroup.Length; i++) {
            string[] waves = waveGroup[i].Split(',');//配置的怪兽序列
            monstersInStage[i] = new int[waves.Length];
            for(int j=0; j<waves.Length; j++){
                monstersInStage[i][j] = int.Parse(waves[j]);
            }
        }

        //界面展示
        string[] showMonsterSplit = showMonster.Split(',');
        showMonsterSids = new int[showMonsterSplit.Length];
        for (int i = 0; i < showMonsterSplit.Length; i++) {
            showMonsterSids[i] = int.Parse(showMonsterSplit[i]);
        }

        string[] showAwardSplit = showAward.Split(',');
        showAwardSids = new int[showAwardSplit.Length];
        for (int i = 0; i < showAwardSplit.Length; i++) {
            showAwardSids[i] = int.Parse(showAwardSplit[i]);
        }

        string[] senarioBattlePosSplit = coor.Split(',');
        senarioBattlePos = new float[senarioBattlePosSplit.Length];
        for (int i = 0; i < senarioBattlePosSplit.Length; i++) {
            // Only this parse uses the invariant culture, so coor needs '.' as the decimal point;
            // "1.5,2" gives {1.5, 2}.
            senarioBattlePos[i] = float.Parse(senarioBattlePosSplit[i], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static StageTemplate getTemplate(int sid)
    {
        StageTemplate ss = null;
        if (manager.ContainsKey(sid) == false) {
        UnityEngine.Debug.Log("StageTemplate sid = "+sid);
        } else {
            ss = (StageTemplate)manager[sid];
        }

        return ss;
    }
}
