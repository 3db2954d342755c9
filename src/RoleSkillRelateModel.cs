/*
 * Skill links for a role. The attacks, buffers and ultimates properties re-parse their
 * comma-separated strings through ParseString on each read, giving null for empty or "0".
 */
using System;

[Serializable]
public class RoleSkillRelateModel : GameBaseModel
{
	public int born;
	public int die;
	public string attack = string.Empty;
	public string ultimate = string.Empty;
	
	public string buffer = string.Empty;
	
	
	public RoleSkillRelateModel()
	{
		
	}
	
	public int[] attacks
	{
		get{return ParseString(attack);}
	}
	public int[] buffers
	{
		get{return ParseString(buffer);}
	}
	public int[] ultimates
	{
		get{return ParseString(ultimate);}
	}

}
