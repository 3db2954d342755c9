/*
 * Lays out one chat entry: initWidget stores the message and a callback, then updateUI rebuilds
 * the entry. The local player's own messages are mirrored to the right, using the hero from
 * SanguoPlayer.instance.duizhangId as the icon, and other messages sit on the left. Type 1
 * messages, and type 5 messages without a hero, show gonggaoSprite instead of an icon. The text is
 * wrapped in colour tags and measured through a hidden label, and that width sizes the bubble and
 * the row that getSize reports.
 */
using UnityEngine;
using System;

public class ChatPrefab : MonoBehaviour
{
	public UIWidget baseWidget;
	public GameObject homeNode;
	public GameObject chatNode;
	public UISprite chatBg;
	public UILabel chatLabel;
	public UILabel hideChatLabel;
	private GameObject heroIcon;
	public GameObject gonggaoSprite;
	public GameObject funChatButton;

	/// <summary>
	/// updateUI reads m_chat without a null check, so chat must be non-null; call may be null,
	/// which only makes OnFunChatClicked do nothing.
	/// </summary>
	public void initWidget (SanguoChat chat, Callback<SanguoChat> call)
	{
		m_chat = chat;
		m_call = call;
		updateUI ();
	}

	private void updateUI ()
	{
		// Each rebuild removes the previous icon, so repeated initWidget calls on a reused entry
		// don't stack icons.
		if (heroIcon != null)
		{
			Destroy (heroIcon);
		}

		var heroSid = m_chat.heroSid;
		var isSelf = false;
		if (m_chat.srcid == SanguoPlayer.instance.id)
		{
			isSelf = true;
			var selfHero = SanguoPlayer.instance.getHero (SanguoPlayer.instance.duizhangId);
			heroSid = selfHero.sid;
		}

		// Reset first, so a reused entry shows the button only for another player's message of
		// type 3, 4 or 5.
		funChatButton.SetActive (false);
		if (!isSelf)
		{
			if (m_chat.type == 3 || m_chat.type == 4 || m_chat.type == 5)
			{
				funChatButton.SetActive (true);
			}
		}

		if (isSelf)
		{
			chatLabel.pivot = UIWidget.Pivot.BottomRight;
			chatBg.flip = UIBasicSprite.Flip.Horizontally;
			chatBg.pivot = UIWidget.Pivot.BottomRight;

			homeNode.transform.localPosition = new Vector3 (410, 33, 0);
			chatBg.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
			chatNode.transform.localPosition = new Vector3 (375, 3, 0);
			chatLabel.gameObject.transform.localPosition = new Vector3 (-20, 15, 0);
		}
		else
		{
			chatLabel.pivot = UIWidget.Pivot.BottomLeft;
			chatBg.flip = UIBasicSprite.Flip.Nothing;
			chatBg.pivot = UIWidget.Pivot.BottomLeft;

			homeNode.transform.localPosition = new Vector3 (-410, 33, 0);
			chatBg.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
			chatNode.transform.localPosition = new Vector3 (-375, 3, 0);
			chatLabel.gameObject.transform.localPosition = new Vector3 (20, 15, 0);
		}

		// These cases force the icon anchor to the left even for the player's own messages,
		// overriding the position set above.
		if (m_chat.type == 1)
		{
			homeNode.transform.localPosition = new Vector3 (-410, 33, 0);
			gonggaoSprite.SetActive (true);
		}
		else if (m_chat.type == 5 && heroSid <= 0)
		{
			homeNode.transform.localPosition = new Vector3 (-410, 33, 0);
			gonggaoSprite.SetActive (true);
		}
		else
		{
			gonggaoSprite.SetActive (false);

			// The ItemBox gets a fresh SanguoHero carrying only sid, with the level label, number
			// label and touch turned off.
			var item = Resources.Load ("UI/Prefab/itembox");
			heroIcon = GameObject.Instantiate (item) as GameObject;
			heroIcon.transform.parent = homeNode.transform;
			heroIcon.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			heroIcon.transform.localPosition = new Vector3 (0, 0, 0);

			var sanguoHero = new SanguoHero ();
			sanguoHero.sid = heroSid;
			var ibox = heroIcon.GetComponent<ItemBox> ();
			ibox.setItem (sanguoHero, -1);
			ibox.setLvlLabel (false);
			ibox.setNumberLabel (false);
			ibox.setTouchEnabled (false);
		}

		// For typed messages this tagged text becomes an argument of a localized format string,
		// and the result is wrapped in a second colour.
		var text = "[D6C7A5]" + m_chat.text + "[-]";

		if (isSelf)
		{
			if (m_chat.type == 3)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40326), m_chat.srcName, text) + "[-]";
			}
			if (m_chat.type == 4)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40327), m_chat.destName, text) + "[-]";
			}
			if (m_chat.type == 5)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40328), m_chat.srcName, text) + "[-]";
			}
		}
		else
		{
			if (m_chat.type == 1)
			{
				// 公告
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40329), text) + "[-]";
			}
			if (m_chat.type == 2)
			{
				// 私聊
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40330), text) + "[-]";
			}
			if (m_chat.type == 3)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40326), m_chat.srcName, text) + "[-]";
			}
			if (m_chat.type == 4)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40331), m_chat.srcName, text) + "[-]";
			}
			// heroSid selects between two format strings here, matching the icon-or-sprite choice
			// above.
			if (m_chat.type == 5 && heroSid > 0)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40328), m_chat.srcName, text) + "[-]";
			}
			if (m_chat.type == 5 && heroSid <= 0)
			{
				// 战斗
				text = "[C69E6B]" + String.Format (LocalizationLoader.getNS (40377), m_chat.srcName, text) + "[-]";
			}
		}

		hideChatLabel.text = text;
		chatLabel.text = text;

		var chatWidth = 740;
		// n is the integer count of whole 740-pixel widths the unclamped text spans; for example,
		// 500 gives n 0, a 535-wide bubble and one 26-pixel line, while 1600 gives n 2, a 775-wide
		// bubble, label height 78, background height 108 and row height 115.
		var n = hideChatLabel.width / chatWidth;
		if (n == 0)
		{
			chatBg.width = hideChatLabel.width + 35;
			chatLabel.width = hideChatLabel.width;
		}
		else
		{
			chatBg.width = chatWidth + 35;
			chatLabel.width = chatWidth;
		}

		chatBg.height = 30 + 26 * (n + 1);
		chatLabel.height = 26 * (n + 1);
		baseWidget.height = 65 + 25 * n;

		chatLabel.overflowMethod = UILabel.Overflow.ClampContent;
	}

	/// <summary>
	/// Valid after updateUI has set baseWidget.height.
	/// </summary>
	public Vector2 getSize ()
	{
		return new Vector2 ((float)baseWidget.width, (float)baseWidget.height);
	}

	public void OnFunChatClicked ()
	{
		// Hands back the message given to initWidget.
		if (m_call != null)
		{
			m_call (m_chat);
		}
	}

	private SanguoChat m_chat = null;
	private Callback<SanguoChat> m_call = null;
}
