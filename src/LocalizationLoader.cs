using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 语言包: the game's texts by localisation id, for the player's language
/// (SanguoPlayer.getPlayerLanguageType). Each language is one text resource
/// Localization/lang&lt;type&gt; with one "id&lt;TAB&gt;text" entry per line; empty lines are skipped.
/// An id with no entry gives an empty text.
/// </summary>
public class LocalizationLoader
{
	/// <summary>
	/// Texts by id; reading an id that has no entry gives an empty string.
	/// </summary>
	public class TextTable : Dictionary<int, string>
	{
		public new string this[int id]
		{
			get
			{
				string text;
				if(TryGetValue(id, out text))
				{
					return text;
				}
				return string.Empty;
			}
			set
			{
				base[id] = value;
			}
		}
	}

	public static TextTable manager = new TextTable();

	public static bool loaded = false;

	/// <summary>
	/// Reads the language file once; set loaded to false (and clear manager) to read it again.
	/// </summary>
	public static void load()
	{
		if(loaded)
		{
			return;
		}
		TextAsset asset = Resources.Load<TextAsset>(getFilePath(SanguoPlayer.getPlayerLanguageType));
		if(asset != null)
		{
			string[] lines = asset.text.Split(new char[]{'\n'});
			for(int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				if(line.Length == 0)
				{
					continue;
				}
				int tab = line.IndexOf('\t');
				manager[int.Parse(line.Substring(0, tab))] = line.Substring(tab + 1);
			}
		}
		else
		{
			Debug.LogError("no language file " + getFilePath(SanguoPlayer.getPlayerLanguageType));
		}
		loaded = true;
	}

	/// <summary>
	/// Resources path of the text file of a language type.
	/// </summary>
	static string getFilePath(int languageType)
	{
		return "Localization/lang" + languageType;
	}

	/// <summary>
	/// The text of an id, or an empty string when there is none.
	/// </summary>
	public static string getNS(int id)
	{
		return manager[id];
	}
}
