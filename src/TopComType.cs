/// <summary>
/// Screen a TopComPrefab bar belongs to; it decides the fourth currency and the layout.
/// </summary>
public enum TopComType
{
	TCT_Bag,
	TCT_HeroBag,
	TCT_HeroFun,
	TCT_HeroWake,
	TCT_FormationBag,
	TCT_Squad,
	TCT_Tavren,
	TCT_Shop,
	TCT_Intensify,
	TCT_GemInlay,
	TCT_Arena,
	TCT_AllRank,
	TCT_Friend,
	TCT_RenWuChengJiu,
	TCT_RunAct,
	TCT_World,
	TCT_WorldList,
	TCT_StageDetail,
	TCT_GA,
	TCT_GALoot,
	TCT_GoldEvtype,
	TCT_ExpEvtype,
	TCT_ShiLian,
	TCT_LianLianKan,
	TCT_INVASION,
	TCT_WORLDBOSS,
}
