	/// <summary>
	/// Loot entry data; ToString prints id, name, sid and level on separate lines and leaves out
	/// zhandouli.
	/// </summary>
	public class SanguoGameLoot
	{
		public long id;
		public string name;
		public int sid; 
		public int level;//等级
		public int zhandouli; //战斗力
			
		public SanguoGameLoot(){}
		public string ToString()
		{
			string message = string.Empty;
			message += "id = "+id+"\n";
			message += "name = "+name+"\n";
			message += "sid = "+sid+"\n";
			message += "level = "+level+"\n";
			return message;
		}
	}
