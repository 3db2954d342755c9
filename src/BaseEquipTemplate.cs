/*
 * Shared base for equipment templates, holding sprite, quality, stack limit, sale and batch-use
 * fields.
 */
using System;

[Serializable]
public abstract class BaseEquipTemplate : BaseTemplate
{
	public string sprite;

	public int quality;

	public int maxCount;

	public int isSell;

	public int sellPrice;

	public int buyPrice;

	public int isBatchUse;
}
