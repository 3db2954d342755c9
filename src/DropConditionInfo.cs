	/// <summary>
	/// Plain data holder pairing two integers, type and value, with no behavior.
	/// </summary>
	public class DropConditionInfo
	{
	
		public int type;
		public int value;

	 
	}
