/*
 * Holds one configured skill effect and runs it in battle. postProcess turns the comma strings for
 * the bomb area and the per-hit percentages into numbers. selectTarget picks characters from the
 * two side lists on Field.instance, and execute uses them to spawn projectiles, bombs or auras,
 * hit targets directly, and then add buffs. calDamage turns attacker and receiver stats into
 * integer damage, reading the pvs and bvs arrays, so postProcess must run first. Parsed effects
 * are kept by sid in the static manager, and target sorting goes through comparators whose static
 * origin fields are set just before each sort.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class SkillEffectTemplate : BaseTemplate
{
    /// <summary>
    /// 1 selects the physical branch of calDamage (patk, pdef, pvignoper); any other value uses the
    /// magic stats.
    /// </summary>
    public int damageType;
    public float attackrange;
    public int skillType;
    /// <summary>
    /// Any value above 0 skips the hit roll in calDamage; the high-damage bonus applies whenever
    /// this is not exactly 1.
    /// </summary>
    public int isPositive;
    public int attackType;
    /// <summary>
    /// 1 or 2 chooses which side list selectTarget reads; 2 also forces range to be ignored.
    /// </summary>
    public int target;
    /// <summary>
    /// Orders candidates in selectTarget: 0 nearest, 2 by current HP, 3 by HP percent, 4 the
    /// attacker itself, 5 nearest with professions 1 and 4 moved last, 6 farthest.
    /// </summary>
    public int targettype;
    /// <summary>
    /// Maximum number of targets selectTarget returns, not a distance.
    /// </summary>
    public int range;
    public int isHurt;
    public int limitNum;
    public float force;
    /// <summary>
    /// For effects whose skillType is not 1, the value 1 ignores range when selecting and spawns
    /// projectiles or bombs bound to each target character.
    /// </summary>
    public int follow;
    /// <summary>
    /// Comma list of FX resource names, or "-1" for none; getProjectilePrefab cycles through the
    /// names.
    /// </summary>
    public string projectile;
    public string prefab;
    public float projectilespeed;
    public float projectileMaxDistance;
    public int skillref;
    /// <summary>
    /// Per-level damage bonus in ten-thousandths; calDamage multiplies by 1 + coefvalue/10000 *
    /// skillLevel.
    /// </summary>
    public int coefvalue;
    public int israngechange;
    public string prefab1;
    public string prefab2;
    public string prefab3;
    /// <summary>
    /// Either "name,duration", an FX resource name and an integer duration passed to createBomb, or
    /// "-1" for none.
    /// </summary>
    public string bombprefab;
    /// <summary>
    /// Either "-1" or "x,y"; postProcess splits it into bombrangex and bombrangey.
    /// </summary>
    public string bombrange;
    public float bombrangex;
    public float bombrangey;
    public int damagecount;
    public float damageinterval;
    public float colliderrange;
    public int isshake;
    public int nextmovetype;
    public int recfollow;
    /// <summary>
    /// Comma list of per-hit damage percentages in ten-thousandths, indexed by hurtIndex for
    /// non-explosion hits; a negative entry gives 0 damage with no label.
    /// </summary>
    public string projectilevalue;
    public int curvyprojectile;
    /// <summary>
    /// Same format as projectilevalue, read for explosion hits.
    /// </summary>
    public string bombvalue;
    public string bombBuffs;
    /// <summary>
    /// Parsed projectilevalue, filled by postProcess.
    /// </summary>
    private float[] pvs;
    /// <summary>
    /// Parsed bombvalue, filled by postProcess.
    /// </summary>
    private float[] bvs;
    public float damagedelay;
    /// <summary>
    /// Comma list of buff sids added to the selected targets at the end of execute; "-1", empty or
    /// null adds none.
    /// </summary>
    public string buffs;
    public string skillVoice;
    public string hitVoice;
    public int isZoom;
    /// <summary>
    /// Integer id passed to createAura, used only when the effect is neither skillType 1 nor follow
    /// 1 and has no projectile or bomb; "-1" disables it.
    /// </summary>
    public string aura = "-1";
    public string amimation = "-1";
    public string cycleAmimation = "-1";
    public string receiverforce1 = "-1,-1";
    public string receiverforce2 = "-1,-1";
    public string receiverforce3 = "-1,-1";
    /// <summary>
    /// SkillTemplate.hasNextEffect treats any value above 0 as a follow-on effect.
    /// </summary>
    public int next  = -1;
    public string attackermove = "-1,-1";

    /// <summary>
    /// Registry of parsed effects keyed by sid; SkillTemplate casts lookups from it to
    /// SkillEffectTemplate.
    /// </summary>
    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public override void postProcess()
    {
        // A bombrange of "-1" stores -2 in both axes instead of parsing.
        if(bombrange == "-1")
        {
            bombrangex = -2;
            bombrangey = -2;
        }
        else
        {
            // Expects "x,y", so "1.5,2" gives 1.5 and 2; a missing second part or a non-number
            // throws.
            string[] bombranges = bombrange.Split(new char[]{','});
            bombrangex = float.Parse(bombranges[0]);
            bombrangey = float.Parse(bombranges[1]);
        }

        // Each entry becomes one per-hit percentage: "10000,5000" gives pvs {10000, 5000}, full
        // attack for hurtIndex 0 and half for hurtIndex 1.
        string[] pro = projectilevalue.Split(new char[]{','});
        pvs = new float[pro.Length];
        for (int i = 0; i < pro.Length; i++) {
            pvs[i] = float.Parse(pro[i]);
        }

        string[] bomb = bombvalue.Split(new char[]{','});
        bvs = new float[bomb.Length];
        for (int i = 0; i < bomb.Length; i++) {
            bvs[i] = float.Parse(bomb[i]);
        }
    }
    #region skilleffect selectTarget
    /// <summary>
    /// Returns a new list holding only the living entries of array, ordered by pt; the input list
    /// is not reordered. c is read only for the three distance orderings, so it must be non-null
    /// for those.
    /// </summary>
    public List<Character> sortByProperty(CharacterDataModel.PropertyType pt, List<Character> array, Character c = null) {
        List<Character> arr = new List<Character>();
        for (int i = 0; i < array.Count; i++) {
            if(!array[i].isDead)
                arr.Add(array[i]);
        }
        if (pt == CharacterDataModel.PropertyType.PT_nearfirst) {
            // The comparators read static origin fields, so the attacker's x and z are written
            // right before each Sort; every instance of a comparator class shares that origin.
            BattleCharacteDistanceComparator.originX = c.transform.position.x;
            BattleCharacteDistanceComparator.originZ = c.transform.position.z;
            arr.Sort(new BattleCharacteDistanceComparator());
        }
        else if (pt == CharacterDataModel.PropertyType.PT_farfirst) {
            BattleCharacteAntiDistanceComparator.originX = c.transform.position.x;
            BattleCharacteAntiDistanceComparator.originZ = c.transform.position.z;
            arr.Sort(new BattleCharacteAntiDistanceComparator());
        }
        else if (pt == CharacterDataModel.PropertyType.PT_middlefirst) {
            BattleCharacteDistanceComparator.originX = c.transform.position.x;
            BattleCharacteDistanceComparator.originZ = c.transform.position.z;
            arr.Sort(new BattleCharacteDistanceComparator());
            //挪个位
            int count = arr.Count;
            for (int i = 0; i < count; i++) {
                if(arr[i].getProfession() == 1 || arr[i].getProfession() == 4){
                    arr.Add(arr[i]);
                    arr[i] = null;
                }
            }

            // i-- keeps the index on the element that shifted into the removed slot.
            for (int i = 0; i < arr.Count; i++) {
                if(arr[i] == null){
                    arr.RemoveAt(i);
                    i--;
                }
            }
            //挪个位结束
        }
        else if (pt == CharacterDataModel.PropertyType.PT_curhppercent) {
            arr.Sort(new BattleCharacterHPPercentComparator());
        }
        else{
            // Any other pt goes to the value comparator through its static field, e.g. PT_curhp
            // for targettype 2.
            BattleCharacterPropertyValueComparator.propertyType = pt;
            arr.Sort(new BattleCharacterPropertyValueComparator());
        }

        return arr;
    }
    /// <summary>
    /// Collects up to range targets: picks a side list from target, orders it by targettype, then
    /// keeps active, living entries, checking horizontal reach unless ignoreRange is set.
    /// </summary>
    public ArrayList selectTarget(Character attacker, bool considerY, bool ignoreRange) { 
        ArrayList targets = new ArrayList();

        List<Character> targetArray = null;
        List<Character> targetArray2 = null;
        //find all available targets
        //决定从谁那里寻找目标
        if (attacker.side == Character.Side.SIDE_LEFT) {
            // target 2 takes mes for a left-side attacker and enemies for a right-side one and
            // turns on ignoreRange; target 1 takes the opposite list and keeps the caller's
            // setting.
            if (this.target == 2)
            {
                targetArray = Field.instance.mes;
                ignoreRange = true;
            } else if (this.target == 1) {
                targetArray = Field.instance.enemies; 
            }
        } else {
            if (this.target == 2)
            {
                targetArray = Field.instance.enemies;
                ignoreRange = true;
            } else if (this.target == 1) {
                targetArray = Field.instance.mes;
            }
        }

        if (this.targettype == 0) {
            //近距离单体
            targetArray2 = sortByProperty(CharacterDataModel.PropertyType.PT_nearfirst, targetArray, attacker);
        } else if (this.targettype == 1) {
            //近距离多体
        } else if (this.targettype == 2) {
            //远距离单体
            targetArray2 = sortByProperty(CharacterDataModel.PropertyType.PT_curhp, targetArray);
        } else if (this.targettype == 3) {
            //失缺优先
            targetArray2 = sortByProperty(CharacterDataModel.PropertyType.PT_curhppercent, targetArray);
        } else if (this.targettype == 4) {
            //自身
            if(!attacker.isDead)
                targets.Add(attacker);
            // Self-targeting returns at once, skipping side lists, the range check and the count
            // limit.
            return targets;
        } else if (this.targettype == 5) {
            targetArray2 = sortByProperty(CharacterDataModel.PropertyType.PT_middlefirst, targetArray, attacker);
        } else if (this.targettype == 6) {
            targetArray2 = sortByProperty(CharacterDataModel.PropertyType.PT_farfirst, targetArray, attacker);
        }

        for (int i = 0; i < targetArray2.Count; i++) {
            // Stops once range targets are collected, so the ordering above decides who is chosen;
            // a range of 0 returns none.
            if (targets.Count >= this.range) {
                break;
            }
            Character defender = targetArray2[i];
            if (defender.active) {
                if (ignoreRange == true) {
                    if(!defender.isDead)
                        targets.Add(defender);
                } else {
                    // The reach edge is the attacker's x plus half its width plus its attack
                    // range, to the right for left-side attackers and to the left otherwise.
                    // Example: a left attacker at x 2 with width 1 and attack range 3 gives an
                    // edge of 5.5.
                    float attackerWidth = attacker.getWidthInMeter();

                    float attackRightEdgeX = 0;
                    if (attacker.side == Character.Side.SIDE_LEFT) {
                        attackRightEdgeX = attacker.transform.position.x + attackerWidth / 2 + attacker.getAttackRangeInMeter(this);
                    } else {
                        attackRightEdgeX = attacker.transform.position.x - attackerWidth / 2 - attacker.getAttackRangeInMeter(this);
                    }

                    // The defender must lie in the zone from the attacker's x to that edge;
                    // considerY and the attacker's y are forwarded to isCharacterInZone.
                    if (defender.isCharacterInZone(attacker.transform.position.x, attackRightEdgeX, considerY, attacker.transform.position.y) && !defender.isDead) {
                        targets.Add(defender);
                    }
                }
            }
        }



        return targets;
    }

    /// <summary>
    /// Picks one name from a comma list by the attacker's skillReleaseCount, wrapping with modulo
    /// past the end, and loads it from the FX resources folder. Example: "a,b,c" with count 4 gives
    /// index 1, "b".
    /// </summary>
    public GameObject getProjectilePrefab(Character attacker, string projectilename){
        int frame = attacker.skillReleaseCount;
        string[] names = projectilename.Split(',');
        if(frame >= names.Length){
            GameObject ret = Resources.Load("FX/"+names[frame % names.Length]) as GameObject;
            return ret;
        }else{
            GameObject ret = Resources.Load("FX/"+names[frame]) as GameObject;
            return ret;
        }
    }

    /// <summary>
    /// Sets the range and Y flags for the main selectTarget by delivery: skillType 1 projectiles
    /// and bombs ignore range, plain skillType 1 hits check range and Y, and other types ignore
    /// range only when follow is 1.
    /// </summary>
    public ArrayList selectTarget(Character attacker) { 
        ArrayList targets = new ArrayList();
        if (skillType == 1) {
            if (projectile != "-1") {
                targets = selectTarget(attacker, false, true);
            } else if (bombprefab != "-1") {
                targets = selectTarget(attacker, false, true);
            } else {
                targets = selectTarget(attacker, true, false);
            }
        } else {
            if (follow == 1) {
                targets = selectTarget(attacker, false, true);
            } else {
                targets = selectTarget(attacker, false, false);
            }
        }
        return targets;
    }
    #endregion

    /// <summary>
    /// Runs the effect once, branching on skillType, then follow, then which of projectile,
    /// bombprefab and aura is set, and adds buffs last. Big skills use targetsForBigSkill in the
    /// normal-hit, follow, other-type and buff paths; the skillType 1 projectile and bomb paths
    /// always select afresh.
    /// </summary>
    public void execute(int factor, Character attacker, int skillLevel, SkillBeattackedBehaviourType bt, int hurtIndex, bool isBigSkill = false, ArrayList targetsForBigSkill = null) {
        #region skilleffect execution
        if (skillType == 1) {
            if (projectile != "-1") {
                ArrayList projsTargets = selectTarget(attacker);
                for(int i=0; i<projsTargets.Count; i++){
                    // Null and dead entries are skipped here and in the loops below, except the
                    // aura loop.
                    if (projsTargets[i] == null) {
                        continue;
                    }
                    if((projsTargets[i] as Character).isDead){
                        continue;
                    }

                    GameObject proj = getProjectilePrefab(attacker, projectile);
                    // The flight direction is a unit vector from the launch point to the target's
                    // hurt bone, computed once here.
                    Vector3 direction = ((projsTargets[i] as Character).hurtBone.transform.position - attacker.launchObj.transform.position).normalized;
                    GameObject flyobj = Field.instance.createFlyObj(proj, attacker.launchObj.transform.position, direction, projectilespeed, projectileMaxDistance, attacker, skillLevel, sid, bt, factor, curvyprojectile == 1);
                    attacker.scalePSByVolumeFactor(flyobj);
                }
            } else if (bombprefab != "-1") {
                ArrayList bombTargets = selectTarget(attacker);
                for(int i=0; i<bombTargets.Count; i++){
                    if (bombTargets[i] == null) {
                        continue;
                    }
                    if((bombTargets[i] as Character).isDead){
                        continue;
                    }

                    // The duration part of bombprefab must parse as an integer or int.Parse
                    // throws.
                    string[] split = bombprefab.Split(',');
                    GameObject bomb = Resources.Load("FX/" + split[0]) as GameObject;
                    int bombDuration = int.Parse(split[1]);
                    // Each listed target gets its own bomb.
                    ArrayList selectedBombTargets = bombTargets;
                    if (selectedBombTargets.Count > 0) {
                        GameObject b = Field.instance.createBomb(bomb, bombTargets[i] as Character, attacker, skillLevel, sid, bt, bombDuration, factor);
                        attacker.scalePSByVolumeFactor(b);
                        attacker.playingBombFXList.Add(b);
                    } else {
                        //在攻击距离处生成爆炸
                        Vector3 centerPos = attacker.transform.position;
                        if (attacker.side == Character.Side.SIDE_LEFT) {
                            centerPos += new Vector3(attacker.getAttackRangeInMeter(this), 0, 0);
                        } else {
                            centerPos -= new Vector3(attacker.getAttackRangeInMeter(this), 0, 0);
                        }

                        GameObject b = Field.instance.createBomb(bomb, centerPos, attacker, skillLevel, sid, bt, null, factor);
                        attacker.scalePSByVolumeFactor(b);
                        attacker.playingBombFXList.Add(b);
                    }
                }
            } else {
                ArrayList normalTargets = null;
                if(isBigSkill){
                    normalTargets = targetsForBigSkill;
                }else{
                    normalTargets = selectTarget(attacker);
                }
                for(int i=0; i<normalTargets.Count; i++){
                    if (normalTargets[i] == null) {
                        continue;
                    }
                    if((normalTargets[i] as Character).isDead){
                        continue;
                    }

                    // The allowed distance is attack range plus both half widths, negated for
                    // right-side attackers. Example: range 2, target width 1 and attacker width 1
                    // give 3, or -3 on the right side.
                    float targetX = attacker.getAttackRangeInMeter(this) + (normalTargets[i] as Character).getWidthInMeter() / 2 + attacker.getWidthInMeter() / 2;
                    if (attacker.side == Character.Side.SIDE_RIGHT) {
                        targetX = -targetX;
                    }
                    // Big skills hit their preset targets without this distance check.
                    if(isBigSkill){
                        (normalTargets[i] as Character).beattacked(attacker, skillLevel, this, bt, false, hurtIndex, factor);
                    }else if (Field.instance.isObjectInRange(attacker.gameObject, (normalTargets[i] as Character).gameObject, targetX, false, false)) {
                        (normalTargets[i] as Character).beattacked(attacker, skillLevel, this, bt, false, hurtIndex, factor);
                    }
                }
            }
        } else if (this.follow == 1) {
            ArrayList follows = null;
            if(isBigSkill){
                follows = targetsForBigSkill;
            }else{
                follows = selectTarget(attacker);
            }

            //寻找跟随引导特效的目标
            for(int i=0; i<follows.Count; i++){
                if (follows[i] == null) {
                    continue;
                }
                if((follows[i] as Character).isDead){
                    continue;
                }
                // With follow, projectiles use the createFlyObj overload that takes the target
                // character instead of a direction.
                if (projectile != "-1") {
                    GameObject proj = getProjectilePrefab(attacker, projectile);
                    GameObject b = Field.instance.createFlyObj(proj, attacker, follows[i] as Character, projectilespeed, skillLevel, sid, bt, factor, curvyprojectile == 1);
                    attacker.scalePSByVolumeFactor(b);
                } else if (bombprefab != "-1") {
                    string[] split = bombprefab.Split(',');
                    GameObject bomb = Resources.Load("FX/" + split[0]) as GameObject;
                    int bombDuration = int.Parse(split[1]);
                    Character followTarget = follows[i] as Character;
                    // The bomb is created against the target character rather than a position.
                    GameObject instance = Field.instance.createBomb(bomb, followTarget, attacker, skillLevel, sid, bt, bombDuration, factor);
                    attacker.playingBombFXList.Add(instance);
                    attacker.scalePSByVolumeFactor(instance);
                }
            }
        } else {
            ArrayList noproj_nofollow_bombs = null;
            if(isBigSkill){
                noproj_nofollow_bombs = targetsForBigSkill;
            }else{
                noproj_nofollow_bombs = selectTarget(attacker);
            }
            if (projectile != "-1") {
                for(int i=0; i<noproj_nofollow_bombs.Count; i++){
                    if (noproj_nofollow_bombs[i] == null) {
                        continue;
                    }
                    if((noproj_nofollow_bombs[i] as Character).isDead){
                        continue;
                    }

                    GameObject proj = getProjectilePrefab(attacker, projectile);
                    Vector3 direction = ((noproj_nofollow_bombs[i] as Character).hurtBone.transform.position - attacker.launchObj.transform.position).normalized;
                    GameObject b = Field.instance.createFlyObj(proj, attacker.launchObj.transform.position, direction, projectilespeed, projectileMaxDistance, attacker, skillLevel, sid, bt, factor, curvyprojectile == 1);
                    attacker.scalePSByVolumeFactor(b);
                }
            } else if (bombprefab != "-1") {
                // With no targets, selection runs again and the first result gets the bomb; if
                // that is empty too, the bomb goes at attack range along x from the attacker, plus
                // for the left side and minus otherwise, with no duration.
                if (noproj_nofollow_bombs.Count > 0) {
                    for(int i=0; i<noproj_nofollow_bombs.Count; i++){
                        if (noproj_nofollow_bombs[i] == null) {
                            continue;
                        }
                        if((noproj_nofollow_bombs[i] as Character).isDead){
                            continue;
                        }

                        string[] split = bombprefab.Split(',');
                        GameObject bomb = Resources.Load("FX/" + split[0]) as GameObject;
                        int bombDuration = int.Parse(split[1]);

                        ArrayList selectedBombTargets = noproj_nofollow_bombs;
                        if (selectedBombTargets.Count > 0) {
                            GameObject b = Field.instance.createBomb(bomb, noproj_nofollow_bombs[i] as Character, attacker, skillLevel, sid, bt, bombDuration, factor);
                            attacker.playingBombFXList.Add(b);
                            attacker.scalePSByVolumeFactor(b);
                        }
                    }
                } else {
                    string[] split = bombprefab.Split(',');
                    GameObject bomb = Resources.Load("FX/" + split[0]) as GameObject;
                    int bombDuration = int.Parse(split[1]);

                    ArrayList selectedBombTargets = selectTarget(attacker);
                    if (selectedBombTargets.Count > 0) {
                        GameObject b = Field.instance.createBomb(bomb, selectedBombTargets[0] as Character, attacker, skillLevel, sid, bt, bombDuration, factor);
                        attacker.playingBombFXList.Add(b);
                        attacker.scalePSByVolumeFactor(b);
                    } else {
                        //在攻击距离处生成爆炸
                        Vector3 centerPos = attacker.transform.position;
                        if (attacker.side == Character.Side.SIDE_LEFT) {
                            centerPos += new Vector3(attacker.getAttackRangeInMeter(this), 0, 0);
                        } else {
                            centerPos -= new Vector3(attacker.getAttackRangeInMeter(this), 0, 0);
                        }

                        GameObject b = Field.instance.createBomb(bomb, centerPos, attacker, skillLevel, sid, bt, null, factor);
                        attacker.scalePSByVolumeFactor(b);
                        attacker.playingBombFXList.Add(b);
                    }
                }
            } else if (aura != "-1") {
                for(int i=0; i<noproj_nofollow_bombs.Count; i++){
                    // aura is parsed as an integer id for each target; a non-numeric value throws.
                    Field.instance.createAura(int.Parse(aura), skillLevel, noproj_nofollow_bombs[i] as Character, factor);
                }
            } else {
                for(int i=0; i<noproj_nofollow_bombs.Count; i++){
                    if (noproj_nofollow_bombs[i] == null) {
                        continue;
                    }
                    if((noproj_nofollow_bombs[i] as Character).isDead){
                        continue;
                    }
                    (noproj_nofollow_bombs[i] as Character).beattacked(attacker, skillLevel, this, bt, false, hurtIndex, factor);
                }
            }
        }

        // Buffs are added after the effect, to freshly selected targets unless this is a big
        // skill. Each listed sid goes to every target, so "3,4" on two targets makes four addBuff
        // calls.
        if (buffs != "-1" && buffs != string.Empty && buffs != null) {
            ArrayList buffTargets = null;
            if(isBigSkill){
                buffTargets = targetsForBigSkill;
            }else{
                buffTargets = selectTarget(attacker);
            }
            string[] buffSids = buffs.Split(',');
            for(int i=0; i<buffSids.Length; i++){
                int buffSid = int.Parse(buffSids[i]);
                for(int j=0; j<buffTargets.Count; j++){
                    Character receiver = (Character)buffTargets[j];
                    receiver.addBuff(attacker, buffSid, skillLevel, factor);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Computes integer damage: hit roll, base attack scaled by the percentage for hurtIndex,
    /// defence and pierce reduction, skill-level coefficient, crit, kind advantage, random spread,
    /// combo coefficient, factor and a high-damage bonus. The out flags report miss, crit,
    /// advantage and whether to show a label.
    /// </summary>
    public int calDamage(Character attacker, Character receiver, int skillLevel, bool isExplosion, int hurtIndex, out bool showLabel, int factor, out bool isCritical, out bool isKezhi, out bool isMiss) { 

        isCritical = false;
        showLabel = true;
        isKezhi = false;
        isMiss = false;
        //命中判定
        bool isHit = false;

        if (isPositive > 0) {
            isHit = true;
        } else {
            // Hit chance is phit minus pdodge on a 0 to 10000 scale: with phit 9500 and pdodge
            // 1500 the roll fd, an integer from 0 to 9999, hits when it is at most 8000; a
            // negative difference never hits.
            float f = attacker.getProperty(CharacterDataModel.PropertyType.PT_phit) - receiver.getProperty(CharacterDataModel.PropertyType.PT_pdodge);
            float f1 = attacker.getProperty(CharacterDataModel.PropertyType.PT_phit);
            float f2 = receiver.getProperty(CharacterDataModel.PropertyType.PT_pdodge);
            float fd = UnityEngine.Random.Range(0, 10000);
            if (fd <= f) {
                isHit = true;
            }
        }

        // A miss returns 0 before any damage math, with the label still shown.
        if (!isHit) {
            showLabel = true;
            isCritical = false;
            isKezhi = false;
            isMiss = true;
            return 0;
        }


        float damage = 0;
        float defenceDamage = 0;
        float defenceRate = 0;

        if (this.damageType == 1)//物伤
        {
            damage = attacker.getProperty(CharacterDataModel.PropertyType.PT_patk);

            if (isExplosion) {
                // Physical explosion hits wrap hurtIndex with modulo, so hurtIndex 5 with three
                // bomb values reads bvs[2].
                int tempIndex = hurtIndex;
                if (tempIndex >= bvs.Length) {
                    tempIndex %= bvs.Length;
                }
                if (tempIndex < bvs.Length) {
                    float valuePercent = bvs[tempIndex];
                    // A negative percentage cancels the hit: 0 damage and no label.
                    if (valuePercent < 0) {
                        showLabel = false;
                        return 0;
                    }
                    // Percentages are in ten-thousandths, so 15000 gives 1.5 times attack.
                    damage *= valuePercent / 10000.0f;
                } else {
                    Debug.LogError("??????????????????????????????????");
                }
            } else {
                // Non-explosion hits do not wrap; a hurtIndex past the end of pvs leaves damage at
                // full attack and logs an error.
                if (hurtIndex < pvs.Length) {
                    float valuePercent = pvs[hurtIndex];
                    if (valuePercent < 0) {
                        showLabel = false;
                        return 0;
                    }
                    damage *= valuePercent / 10000.0f;
                } else {
                    Debug.LogError("??????????????????????????????????");
                }
            }

            // Pierce comes from the receiver's pvignoper stat, scaled from ten-thousandths.
            float piercePercent = receiver.getProperty(CharacterDataModel.PropertyType.PT_pvignoper) / 10000.0f;
            float def = receiver.getProperty(CharacterDataModel.PropertyType.PT_pdef);
            float percent = 0;
            float temp = 0;
            // With percent and temp both 0, the defence used is def itself, floored at 0.
            defenceDamage = def * (1 - percent) - temp;
            if (defenceDamage < 0) {
                defenceDamage = 0;
            }

            // The multiplier equals 1/(1 + def*0.0005) times 1 - p/(p+0.5): def 2000 gives 0.5 and
            // p 0.5 (5000 raw) gives 0.5, so 0.25 overall; p 0 leaves the defence factor alone.
            defenceRate = (1 - defenceDamage * 0.0005f / (1 + defenceDamage * 0.0005f)) * (1 - piercePercent / (piercePercent + 0.5f));
        } else {
            // Magic damage follows the physical path with matk, mdef and mvignoper, but explosion
            // hits do not wrap hurtIndex.
            damage = attacker.getProperty(CharacterDataModel.PropertyType.PT_matk);
            if (isExplosion) {
                if (hurtIndex < bvs.Length) {
                    float pv = bvs[hurtIndex];
                    if (pv < 0) {
                        showLabel = false;
                        return 0;
                    }
                    damage *= pv / 10000.0f;
                } else {
                    Debug.LogError("??????????????????????????????????");
                }
            } else {
                if (hurtIndex < pvs.Length) {
                    float pv = pvs[hurtIndex];
                    if (pv < 0) {
                        showLabel = false;
                        return 0;
                    }
                    damage *= pv / 10000.0f;
                } else {
                    Debug.LogError("??????????????????????????????????");
                }
            }
            float piercePercent = receiver.getProperty(CharacterDataModel.PropertyType.PT_mvignoper) / 10000.0f;
            float def = receiver.getProperty(CharacterDataModel.PropertyType.PT_mdef);
            float percent = 0;
            float temp = 0;
            defenceDamage = def * (1 - percent) - temp;
            if (defenceDamage < 0) {
                defenceDamage = 0;
            }
            defenceRate = (1 - defenceDamage * 0.0005f / (1 + defenceDamage * 0.0005f)) * (1 - piercePercent / (piercePercent + 0.5f));

        }
        // Example: coefvalue 500 at skill level 4 gives 1 + 0.05 * 4 = 1.2.
        float coefrate = (1.0f + (coefvalue / 10000.0f) * skillLevel);
        float fff = damage * coefrate * defenceRate;

        fff = fff;

        //计算暴击
        float crit = attacker.getProperty(CharacterDataModel.PropertyType.PT_pcrit) / 10000f - receiver.getProperty(CharacterDataModel.PropertyType.PT_toughness) / 10000f;
        // Crit chance is pcrit minus toughness in ten-thousandths, clamped to 0..1; a crit
        // multiplies by 1.5 plus vcrit/10000, so vcrit 5000 doubles the damage.
        if (crit < 0) {
            crit = 0;
        }
        if (crit > 1) {
            crit = 1;
        }

        float randValue = UnityEngine.Random.value;
        if (randValue < crit) {
            fff *= (1.5f + attacker.getProperty(CharacterDataModel.PropertyType.PT_vcrit) / 10000.0f);
            isCritical = true;
        }

        // Kind advantage: 1 beats 2, 2 beats 3, 3 beats 1, and 4 and 5 beat each other, each for
        // 1.2 times damage; any other pairing keeps 1.
        float kezhi = 1;
        switch (attacker.getKind()) {
            case 1:
                if (receiver.getKind() == 2) {
                    kezhi = 1.2f;
                    isKezhi = true;
                }
                break;
            case 2:
                if (receiver.getKind() == 3) {
                    kezhi = 1.2f;
                    isKezhi = true;
                }
                break;
            case 3:
                if (receiver.getKind() == 1) {
                    kezhi = 1.2f;
                    isKezhi = true;
                }
                break;
            case 4:
                if (receiver.getKind() == 5) {
                    kezhi = 1.2f;
                    isKezhi = true;
                }
                break;
            case 5:
                if (receiver.getKind() == 4) {
                    kezhi = 1.2f;
                    isKezhi = true;
                }
                break;
        }

        fff = fff * kezhi * (1);
        // Random.value spans 0 to 1, so damage varies between 0.95 and 1.05 times.
        fff *= UnityEngine.Random.value * 0.1f + 0.95f;
        fff *= Field.instance.getComboCoef();
        fff *= factor;

        // Attackers whose sid is on the battle's high-damage list deal 1.5 times damage unless
        // isPositive is exactly 1.
        if(isPositive != 1 && Field.battleInfo.highDamageCardList!=null && Field.battleInfo.highDamageCardList.Contains(attacker.sid)){
            fff *= 1.5f;
        }
        // The cast truncates toward zero, so 99.9 becomes 99.
        return (int)fff;
    }

    /// <summary>
    /// Truncates force, so 2.7 returns 2.
    /// </summary>
    public int getForce()
    {
        return (int)force;
    }

    /// <summary>
    /// Passed unchanged through execute to fly objects, bombs and beattacked.
    /// </summary>
    public enum SkillBeattackedBehaviourType {
        SBBT_受击_浮空_首次,
        SBBT_受击_浮空_非首次,
        SBBT_受击_3
    }
}
