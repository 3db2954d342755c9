/// <summary>
/// Kind of battle the loading screen leads to; it picks the loading tips.
/// </summary>
public enum NoteType
{
	Type_all,
	Type_stage,
	Type_jinji,
	Type_jinbiku,
	Type_tushuguan,
	Type_qiangduo,
	Type_shilian,
	Type_bossBattle,
	Type_daozei,
}
