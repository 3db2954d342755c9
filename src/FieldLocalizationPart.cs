/*
 * Auto-fight is allowed when there is no player instance, or when the player's level is 15 or
 * higher.
 */
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using UnityEngine;

public class FieldLocalizationPart
{
	public static bool allowAutoFight()
	{
		if (SanguoPlayer.instance == null) return true;

		if (SanguoPlayer.instance.level >= 15) return true;
		return false;
	}
}
