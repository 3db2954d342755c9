/*
 * Platform record whose platForms property splits the comma-separated platForm string again on
 * every read.
 */
using System;

public class PlatformModel : GameBaseModel
{
	public string asset = string.Empty;
	public string[] platForms
	{
		get{return SplitPlatform();}
	}
	private string[] SplitPlatform()
	{
		return platForm.Split(',');
	}
	
	public string platForm;
	public int barrelID;
	public PlatformModel()
	{
		
	}
}
