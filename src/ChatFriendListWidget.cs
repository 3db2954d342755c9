/*
 * Lists the player's friends as a vertical stack of cloned cells inside a scroll view, and picking
 * one opens a private chat with that friend. The widget is shown by moving it on screen and hidden
 * by moving it far off, not by deactivating it.
 */
using System.Collections;
using UnityEngine;

public class ChatFriendListWidget : MonoBehaviour
{
	public UIScrollView scrollView;

	public GameObject rootNode;

	public GameObject cellObject;

	private Vector2 cellSize = new Vector2(354f, 120f);

	private ArrayList cellArray = new ArrayList();

	public void initWidget()
	{
		base.gameObject.SetActive(true);
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, - 1000f);
		updateUI();
	}

	private void updateUI()
	{
		// Old cells are destroyed and forgotten before rebuilding, so repeated calls do not
		// duplicate rows.
		for (int i = 0; i < cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear();
		for (int j = 0; j < SanguoPlayer.instance.friendArray.Count; j++)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(cellObject);
			gameObject.transform.parent = rootNode.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			// Each row sits cellSize.y lower than the last: friend 0 is at y 0 and friend 2 at y
			// -240.
			gameObject.transform.localPosition = new Vector3(0f, -1 * j * cellSize.y, 0f);
			ChatFriendPrefab chatFriendPrefab = gameObject.GetComponent<ChatFriendPrefab>();
			chatFriendPrefab.initWidget(SanguoPlayer.instance.friendArray[j], new Callback<SanguoFriend>(OnCallClicked));
			cellArray.Add(gameObject);
		}
		// Resets the scroll view so the rebuilt list starts from its beginning.
		scrollView.ResetPosition();
	}

	public void OnBackClicked()
	{
		base.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
	}

	public void OnCallClicked(SanguoFriend friend)
	{
		SystemChatPanel.instance.initWidget(friend.id, friend.name, SystemChatPanel.SystemChatPageType.SCPT_Shiliao);
	}
}
