using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The loading screen between scenes. Whoever leaves a scene sets LoadSceneData.loadSceneName and
/// the kind of battle ahead, then loads this scene; it shows a loading tip for that kind, loads
/// the hot-update interface packages once after login, and then loads the named scene.
/// </summary>
public class LoadScene : MonoBehaviour
{
	/// <summary>
	/// Set by the login; the first loading after it loads the downloaded interface packages.
	/// </summary>
	public static bool IsCheckHotRes = false;

	private static NoteType m_noteType = NoteType.Type_all;
	private static int m_stageID = -1;

	public UILabel noteLabel;

	public static void setNoteTypeAndStageID(NoteType type, int stageID = -1)
	{
		m_noteType = type;
		m_stageID = stageID;
	}

	void Start()
	{
		showNote();
		if (IsCheckHotRes)
		{
			IsCheckHotRes = false;
			checkHotRes();
		}
		StartCoroutine(loadNextScene());
	}

	/// <summary>
	/// The interface packages in the hot-resource folder are loaded by a LocalResLoadManager that
	/// outlives this scene, since its downloads finish later.
	/// </summary>
	private void checkHotRes()
	{
		if (HotScriptManager.getInstace().getResourceByType(HotScriptManager.RESOURCE_TYPE.UI).Count == 0)
		{
			return;
		}
		GameObject obj = new GameObject("LocalResLoadManager");
		DontDestroyOnLoad(obj);
		obj.AddComponent<LocalResLoadManager>().LoadLocalAssetAndInit();
	}

	/// <summary>
	/// A random tip of the battle kind ahead (the note's type is the NoteType value); Type_all,
	/// or a kind without tips, draws from every tip.
	/// </summary>
	private void showNote()
	{
		List<NoteTemplate> notes = new List<NoteTemplate>();
		List<NoteTemplate> allNotes = new List<NoteTemplate>();
		foreach (KeyValuePair<int, BaseTemplate> pair in NoteTemplate.manager)
		{
			NoteTemplate note = (NoteTemplate)pair.Value;
			allNotes.Add(note);
			if (note.type == (int)m_noteType)
			{
				notes.Add(note);
			}
		}
		if (m_noteType == NoteType.Type_all || notes.Count == 0)
		{
			notes = allNotes;
		}
		if (notes.Count == 0)
		{
			noteLabel.text = string.Empty;
			return;
		}
		NoteTemplate show = notes[Random.Range(0, notes.Count)];
		noteLabel.text = LocalizationLoader.getNS(int.Parse(show.desc));
	}

	/// <summary>
	/// One frame passes so the loading screen is drawn before the next scene is built.
	/// </summary>
	private IEnumerator loadNextScene()
	{
		yield return null;
		Application.LoadLevel(LoadSceneData.loadSceneName);
	}
}
