using UnityEngine;

/// <summary>
/// Name entry for a new account. Opened by the login screen when the account has no role, or by
/// the opening battle's cutscene; the confirm button sends the name with createUser, and on
/// success the player's state is taken from the reply and the game goes through LoadScene to the
/// main city.
/// </summary>
public class CreatePlayerNamePrefab : MonoBehaviour
{
	public static CreatePlayerNamePrefab instance = null;

	public UIInput nameInput;
	public GameObject confirmButton;

	private bool isSending;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void initWidget()
	{
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		nameInput.value = string.Empty;
		isSending = false;
		UIEventListener.Get(confirmButton).onClick = OnConfirmClicked;
	}

	void OnConfirmClicked(GameObject obj)
	{
		string nickname = nameInput.value.Trim();
		if (nickname == string.Empty || isSending)
		{
			return;
		}
		isSending = true;
		SanguoNetCreateUser net = new SanguoNetCreateUser();
		net.createUser(nickname, returnCreateUser);
	}

	/// <summary>
	/// The reply carries the new player's state in the login layout.
	/// </summary>
	void returnCreateUser(NetMessageModel message)
	{
		SanguoPlayer.instance.setState(message);
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);

		HeartbeatFPort.enable();
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
		Application.LoadLevel("LoadScene");
	}
}
