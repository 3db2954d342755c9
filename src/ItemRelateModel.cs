/*
 * Serializable item configuration made of plain properties over private fields. The buffers
 * property re-parses the comma-separated buffer string through ParseString on every read. It
 * returns null when buffer is null, empty or "0".
 */
using System;

[Serializable]
public class ItemRelateModel:GameBaseModel
{
	private string _soldiers;
	private float _interval;
	private int _loopCount;
	private int _skillBorn;
	private int _skillHurt;
	private int _skillDie;
	private int _skillAttack;
	
	private string _buffer;
	
	public ItemRelateModel()
	{
		
	}
	
	public string soldiers
	{
		get{return _soldiers;}
		set{_soldiers = value;}
	}
	public float interval
	{
		get{return _interval;}
		set{_interval = value;}
	}
	public int loopCount
	{
		get{return _loopCount;}
		set{_loopCount = value;}
	}
	public int skillBorn
	{
		get{return _skillBorn;}
		set{_skillBorn = value;}
	}
	public int skillHurt
	{
		get{return _skillHurt;}
		set{_skillHurt = value;}
	}
	public int skillDie
	{
		get{return _skillDie;}
		set{_skillDie = value;}
	}
	public int skillAttack
	{
		get{return _skillAttack;}
		set{_skillAttack = value;}
	}
	public string buffer
	{
		get{return _buffer;}
		set{_buffer = value;}
	}
	public int[] buffers
	{
		get{return ParseString(buffer);}
	}
	
}
