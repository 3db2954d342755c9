/*
 * Holds one configured skill, whose skilleffects string lists the sids of its effects; postProcess
 * parses them into effects, which hasNextEffect looks up in SkillEffectTemplate.manager. Templates
 * are kept by sid in the static manager, and getTemplate logs and returns null for an absent sid.
 * The remaining methods classify the skill by priorityLevel and attackType to choose a battle card
 * icon name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillTemplate : BaseTemplate
{
    public string pic;
    public int priorityLevel;
    public float liedownTime;
    public float force;
    /// <summary>
    /// Comma list of effect sids such as "101,102"; postProcess must run before hasNextEffect reads
    /// effects.
    /// </summary>
    public string skilleffects;
    public float bigskilltargetdistance;
    public float bigskilltime;
    public float skillrecovertime;
    public float colddowntime;
    public string background;
    public int attackType;
    public int limitNum;
    public int startNum;
    public float preparetime = -1;
    public int[] effects;

    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();
    public override void postProcess()
    {
        string[] effectstring = skilleffects.Split(',');
        effects = new int[effectstring.Length];
        for (int i = 0; i < effectstring.Length; i++) {
            effects[i] = int.Parse(effectstring[i]);
        }
    }

    /// <summary>
    /// Returns true as soon as one effect has next above 0; an effect sid missing from the registry
    /// throws from the dictionary indexer.
    /// </summary>
    public bool hasNextEffect() { 
        for(int i = 0; i < effects.Length; i ++){
            int skillEffectSid = effects[i];
            SkillEffectTemplate skillEffectItem = (SkillEffectTemplate)SkillEffectTemplate.manager[skillEffectSid];
            if(skillEffectItem.next > 0){
                return true;
            }
        }
        return false;
    }

    public static SkillTemplate getTemplate(int sid){
        SkillTemplate ss = null;
        if (manager.ContainsKey(sid) == false) {
            UnityEngine.Debug.Log("error SkillTemplate sid = "+sid);
        } else {
            ss = (SkillTemplate)manager[sid];
        }
        
        return ss;
    }

    /// <summary>
    /// Only priorityLevel 50 skills get an icon; attackType is tested against 1, 8, 2, 4, 16, 32
    /// and 64 in that order, 4 and 16 share "bisha4", and anything else returns an empty string.
    /// </summary>
    public string battleCardIcon(){
        if(isFukong()){
            return "bisha1";
        }else if(isZhaozi()){
            return "bisha2";
        }else if(isDaduan()){
            return "bisha3";
        }else if(isHuifu()){
            return "bisha4";
        }else if(isFuzhu()){
            return "bisha4";
        }else if(isYuanchengWuli()){
            return "bisha6";
        }else if(isYuanchengFashu()){
            return "bisha5";
        }
        return "";
    }
    public bool isFukong(){
        return this.priorityLevel == 50 && this.attackType == 1;
    }
    public bool isZhaozi(){
        return this.priorityLevel == 50 && this.attackType == 8;
    }
    public bool isDaduan(){
        return this.priorityLevel == 50 && this.attackType == 2;
    }
    public bool isHuifu(){
        return this.priorityLevel == 50 && this.attackType == 4;
    }
    public bool isFuzhu(){
        return this.priorityLevel == 50 && this.attackType == 16;
    }
    public bool isYuanchengWuli(){
        return this.priorityLevel == 50 && this.attackType == 32;
    }
    public bool isYuanchengFashu(){
        return this.priorityLevel == 50 && this.attackType == 64;
    }
    /// <summary>
    /// Checks priorityLevel 10 only, whatever the attackType.
    /// </summary>
    public bool isAuyi(){
        return this.priorityLevel == 10;
    }
}
