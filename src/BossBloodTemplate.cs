/*
 * Boss data tied to a monster: postProcess splits three comma lists of numbers (skill sids, damage
 * values, blood values) into int lists, and getBossTemplate fetches a row by sid from manager,
 * logging and returning null when it is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossBloodTemplate : BaseTemplate
{
	public static Dictionary<int,BaseTemplate> manager=new Dictionary<int, BaseTemplate>();
	public int monsterSid;
	public string skillSid;
    public List<int> skillSids = new List<int>();
	public string damage;
    public List<int> damageList = new List<int>();
	public string bloods;
    public List<int> bloodList = new List<int>();
	public override void postProcess()
	{
        // All three lists follow the same rule. Empty pieces are skipped, so "10,,20," gives
        // [10,20]. A null field throws on Equals. The lists are appended to, never cleared, so a
        // second postProcess call repeats every entry.
        if (!damage.Equals(string.Empty))
        {
            string[] damages = damage.Split(',');
            for (int i = 0; i < damages.Length; i++)
            {
                if(!damages[i].Equals(string.Empty))
                    damageList.Add(int.Parse(damages[i]));
            }
        }
        if (!bloods.Equals(string.Empty))
        {
            string[] blo = bloods.Split(',');
            for (int i = 0; i < blo.Length; i++)
            {
                if (!blo[i].Equals(string.Empty))
                    bloodList.Add(int.Parse(blo[i]));
            }
        }
        if (!skillSid.Equals(string.Empty))
        {
            string[] skills = skillSid.Split(',');
            for (int i = 0; i < skills.Length; i++)
            {
                if (!skills[i].Equals(string.Empty))
                    skillSids.Add(int.Parse(skills[i]));
            }
        }
	}
	public static BossBloodTemplate getBossTemplate(int sid)
	{
		BossBloodTemplate template = null;
		if(!manager.ContainsKey(sid))
		{
			Debug.Log("BossBloodTemplate sid = " + sid);
		}
		else
		{
			template = (BossBloodTemplate)manager[sid];
		}
		return template;
	}
}
