/*
 * Pop-up menu for a chat message's sender that offers add-friend and private chat. initWidget
 * keeps the chat, hides add-friend when the sender is already a friend, stacks the visible buttons
 * downward and centres them. Both actions close the menu by moving it off screen.
 */
using UnityEngine;

public class ChatFunWidget : MonoBehaviour
{
	public GameObject rootNode;

	public GameObject addFriendButton;

	public GameObject shiliaoButton;

	private SanguoChat m_playerChat;

	private Vector2 cellSize = new Vector2(160f, 70f);

	private void Awake()
	{
	}

	public void initWidget(SanguoChat chat)
	{
		base.gameObject.SetActive(true);
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_playerChat = chat;
		UILabel component = SanguoPlayer.getObjByName(addFriendButton, "addFriendLabel").GetComponent<UILabel>();
		UILabel component2 = SanguoPlayer.getObjByName(shiliaoButton, "shiliaoLabel").GetComponent<UILabel>();
		component.text = LocalizationLoader.getNS(40023);
		component2.text = LocalizationLoader.getNS(40024);
		// num is the running stack height, and each shown button is centred half a cell below it.
		float num = 0f;
		bool flag = false;
		for (int i = 0; i < SanguoPlayer.instance.friendArray.Count; i++)
		{
			if (SanguoPlayer.instance.friendArray[i].id == m_playerChat.srcid)
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			addFriendButton.SetActive(false);
		}
		else
		{
			addFriendButton.SetActive(true);
			// With add-friend shown, it sits at y -35, shiliao at -105, and the root moves up 70
			// to centre the 140-high stack; without it, shiliao sits at -35 and the root at 35.
			addFriendButton.transform.localPosition = new Vector3(0f, -1f * (num + cellSize.y / 2f), 0f);
			num += cellSize.y;
		}
		shiliaoButton.transform.localPosition = new Vector3(0f, -1f * (num + cellSize.y / 2f), 0f);
		num += cellSize.y;
		rootNode.transform.localPosition = new Vector3(0f, num / 2f, 0f);
	}

	public void OnBackClicked()
	{
		base.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
	}

	public void OnAddFriendClicked()
	{
		SanguoNetFriend sanguoNetFriend = new SanguoNetFriend();
		// Sends the friend request and closes the menu at once, without waiting for the reply.
		sanguoNetFriend.getFriendReq(m_playerChat.srcid, m_playerChat.srcName, returnFriendReq);
		OnBackClicked();
	}

	private void returnFriendReq(NetMessageModel message)
	{
		// Every reply shows the same localized popup, whatever the message contains.
		string str = LocalizationLoader.getNS(40015);
		PopupLayer.instance.initWidget(str, null, null);
		PopupLayer.instance.setShow2Button(false);
	}

	public void OnShiliaoClicked()
	{
		SystemChatPanel.instance.initWidget(m_playerChat.srcid, m_playerChat.srcName, SystemChatPanel.SystemChatPageType.SCPT_Shiliao);
		OnBackClicked();
	}
}
