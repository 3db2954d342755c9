/// <summary>
/// Reward record that collects currency amounts plus arrays of unlocked stages, dropped items and
/// dropped heroes. setSanguoItemToReward fills it one item at a time, getChestCount sums the item
/// amounts, and ToString prints a multi-line summary that skips any null array.
/// </summary>
public class SanguoReward
{
	public int gold;
	public int diamond;
	public int exp;
	public int stamina;
	public int honor;
	public int starchenPoint;
	public int fragment;
	public int friend;
	public int contribution;
	public int vipExp;

	public int[] subStageSIDs;
	public int[] itemSIDs;
	public int[] stageSIDs;
	public int[] heroSIDs;

	public SanguoReward ()
	{
		gold = 0;
		diamond = 0;
		exp = 0;
		stamina = 0;
		honor = 0;
		starchenPoint = 0;
		fragment = 0;

		subStageSIDs = null;
		itemSIDs = null;
		stageSIDs = null;
		heroSIDs = null;
	}

	public int getChestCount ()
	{
		int num = 0;

		// itemSIDs is read as sid/amount pairs, so only odd positions are summed; {501, 3} gives
		// 3, and an odd-length array would index past its end.
		for (int i = 0; i < itemSIDs.Length; i = i + 2) {
			num = num + itemSIDs [i + 1];
		}
	
		return num;
	}

	/// <summary>
	/// Currency lines are always written; each id array adds a header line and then its values
	/// joined by ';' only when it is non-null.
	/// </summary>
	public string ToString ()
	{
		string str = string.Empty;


		str += "金币 : " + gold + "\n";
		str += "钻石 : " + diamond + "\n";
		str += "经验 : " + exp + "\n";
		str += "体力 : " + stamina + "\n";
		str += "成就 : " + honor + "\n";
		str += "星辰 : " + starchenPoint + "\n";
		
		if (subStageSIDs != null) {
			str += "关卡开放 :\n";
			for (int i = 0; i < subStageSIDs.Length; i++) {
				str = str + subStageSIDs [i] + ";";
			}
			str = str + "\n";
		}

		if (itemSIDs != null) {
			str += "道具掉落 :\n";
			for (int i = 0; i < itemSIDs.Length; i++) {
				str = str + itemSIDs [i] + ";";
			}
			str = str + "\n";
		}

		if (stageSIDs != null) {
			str += "地图开放 :\n";
			for (int i = 0; i < stageSIDs.Length; i++) {
				str = str + stageSIDs [i] + ";";
			}
			str = str + "\n";
		}

		if (heroSIDs != null) {
			str += "英雄掉落 :\n";
			for (int i = 0; i < heroSIDs.Length; i++) {
				str = str + heroSIDs [i] + ";";
			}
			str = str + "\n";
		}
		
		return str;
	}
	
	/// <summary>
	/// Each call overwrites a single field, so several items applied in turn keep only the last
	/// amount per currency.
	/// </summary>
	public void setSanguoItemToReward (SanguoItem item)
	{
		// The type check runs before any sid check, so a type 99 item becomes a hero drop whatever
		// its sid is.
		if (item.type == 99) {
			heroSIDs = new int[]{item.sid};
		} else if (item.sid == 1) {
			this.gold = item.num;
		} else if (item.sid == 3) {
			this.diamond = item.num;
		} else if (item.sid == 2) {
			this.exp = item.num;
		} else if (item.sid == 4) {
			this.stamina = item.num;
		} else if (item.sid == 5) {
			this.honor = item.num;
		}else if (item.sid == 6) {
			this.fragment = item.num;
		}else if(item.sid == 8){
			this.contribution = item.num;
		}else {
			// Any unmatched sid replaces itemSIDs with a fresh one-pair array, dropping the pair
			// from any earlier call.
			itemSIDs = new int[]{item.sid,item.num};
		}
	}


}
