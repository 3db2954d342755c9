/*
 * Lists the player's mail with the newest first and handles claiming attachments. updateUI
 * rebuilds one cell per mail from SanguoPlayer.instance.mailArray and shows the count against the
 * mail limit. Tapping a mail without a reward opens MailReadPanel. Tapping one with a reward sends
 * a claim and remembers its id, and returnMailGet then shows the reward, removes that mail and
 * refreshes. OnLQClicked claims everything when any mail has a reward, and returnMailAllGet
 * removes the returned ids and hands the removed mails to MailAllLQPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailSystemPanel : SanguoPanel
{
	public UILabel numberLabel;

	public SpringPanel springPanel;

	public UIScrollView scrollView;

	public UIPanel scrollViewPanel;

	public GameObject cellObject;

	public GameObject rootNode;

	public UILabel youjianLabel;

	public UILabel yijianLQLabel;

	public UILabel tishiLabel;

	private int cellListNumber = 1;

	private Vector2 cellSize = new Vector2(584f, 106f);

	private ArrayList cellArray = new ArrayList();

	public static MailSystemPanel instance = null;

	private List<SanguoMail> m_listMail = new List<SanguoMail>();

	/// <summary>
	/// Id of the mail whose single claim is in flight, or -1 before any claim; returnMailGet
	/// matches against it.
	/// </summary>
	private long bufferMailId = -1L;

	private void initLabel()
	{
		this.youjianLabel.text = LocalizationLoader.getNS(40210);
		this.yijianLQLabel.text = LocalizationLoader.getNS(40176);
		this.tishiLabel.text = string.Format(LocalizationLoader.getNS(40426), SanguoPlayer.getMailMaxCount());
	}

	private void Start()
	{
		this.initLabel();
	}

	private void Awake()
	{
		base.setSanguoPanelInitData();
		this.onExit(false);
		MailSystemPanel.instance = this;
	}

	public void initWidget()
	{
		// Pushes this panel's UI id, which OnBackClicked pops, so the two calls must stay paired.
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDYouxiang);
		this.onEnter(false, false);
		this.updateUI();
	}

	public void updateUI()
	{
		this.updateScrollViewUI();
		this.numberLabel.text = string.Concat(new object[]
		{
			this.m_listMail.Count,
			"/",
			SanguoPlayer.getMailMaxCount()
		});
	}

	public void updateScrollViewUI()
	{
		for (int i = 0; i < this.cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.cellArray[i]);
		}
		this.cellArray.Clear();
		this.sortMail();
		for (int j = 0; j < this.m_listMail.Count; j++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.cellObject) as GameObject;
			gameObject.transform.parent = this.rootNode.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			// Grid with cellListNumber columns. With one column, mail j sits at x 0 and y -106 *
			// j, so the third mail is at -212.
			gameObject.transform.localPosition = new Vector3((float)(j % this.cellListNumber) * this.cellSize.x, (float)(-(float)(j / this.cellListNumber)) * this.cellSize.y, 0f);
			MailCellPrefab component = gameObject.GetComponent<MailCellPrefab>();
			component.initWidget(this.m_listMail[j], j, new Callback<SanguoMail>(this.callMail));
			this.cellArray.Add(gameObject);
		}
		// Resets the spring target and the scroll offsets to their starting values after each
		// rebuild.
		this.springPanel.target = new Vector3(0f, 0f, 0f);
		this.scrollView.transform.localPosition = new Vector3(0f, -3f, 0f);
		this.scrollViewPanel.clipOffset = new Vector2(0f, 3f);
	}

	public void callMail(SanguoMail mail)
	{
		if (mail.reward == null)
		{
			MailReadPanel.instance.initWidget(mail);
		}
		else
		{
			SanguoNetMail sanguoNetMail = new SanguoNetMail();
			// Failure has no handler, so the mail stays in the list when nothing was granted.
			sanguoNetMail.getMailGet(mail.id, new Callback<NetMessageModel>(this.returnMailGet), null);
			// returnMailGet uses this id to find which local mail to remove.
			this.bufferMailId = mail.id;
		}
	}

	public void returnMailGet(NetMessageModel message)
	{
		// The first byte is read and ignored before the list is searched.
		message.ReadByte();
		for (int i = 0; i < SanguoPlayer.instance.mailArray.Count; i++)
		{
			SanguoMail sanguoMail = (SanguoMail)SanguoPlayer.instance.mailArray[i];
			if (sanguoMail.id == this.bufferMailId)
			{
				if (sanguoMail.reward != null)
				{
					ArrayList arrayList = new ArrayList();
					arrayList.Add(sanguoMail.reward);
					AwardPopupPanel.instance.initWidget(arrayList, null, AwardPopupPanel.AwakePopupType.APT_Node);
				}
				// Removing the mail before updateUI keeps the rebuilt list and the count in step.
				SanguoPlayer.instance.mailArray.RemoveAt(i);
				break;
			}
		}
		this.updateUI();
		FunctionHintComn.getInstance.updateUI();
	}

	public void returnMailAllGet(NetMessageModel message)
	{
		ArrayList claimedMails = new ArrayList();
		message.ReadByte();
		// The number of claimed ids is read as one byte, so a reply lists at most 255.
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			long mailId = message.ReadLong();
			for (int j = 0; j < SanguoPlayer.instance.mailArray.Count; j++)
			{
				SanguoMail sanguoMail = (SanguoMail)SanguoPlayer.instance.mailArray[j];
				// Ids not found locally are skipped, so MailAllLQPanel lists only mails that were
				// present.
				if (sanguoMail.id == mailId)
				{
					claimedMails.Add(sanguoMail);
					SanguoPlayer.instance.mailArray.RemoveAt(j);
					break;
				}
			}
		}
		MailAllLQPanel.instance.initWidget(claimedMails, MailAllLQPanel.DataSourceType.DST_Mail);
		this.updateUI();
		FunctionHintComn.getInstance.updateUI();
	}

	public void OnBackClicked()
	{
		WQPUIManage.Instance.PopUIID();
		this.onExit(false);
	}

	public void OnLQClicked()
	{
		bool flag = false;
		// Claim-all is sent only when at least one mail carries a reward; otherwise a hint message
		// is queued.
		for (int i = 0; i < SanguoPlayer.instance.mailArray.Count; i++)
		{
			SanguoMail sanguoMail = (SanguoMail)SanguoPlayer.instance.mailArray[i];
			if (sanguoMail.reward != null)
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			SanguoNetMail sanguoNetMail = new SanguoNetMail();
			sanguoNetMail.getMailAllGet(new Callback<NetMessageModel>(this.returnMailAllGet), null);
		}
		else
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40604));
		}
	}

	private void sortMail()
	{
		this.m_listMail.Clear();
		List<SanguoMail> list = new List<SanguoMail>();
		for (int i = 0; i < SanguoPlayer.instance.mailArray.Count; i++)
		{
			SanguoMail item = (SanguoMail)SanguoPlayer.instance.mailArray[i];
			list.Add(item);
		}
		// A later mailTime sorts first. The comparer never returns 0, so equal times give -1 in
		// both orders.
		SanguoPlayer.mySortList<SanguoMail>(list, delegate(SanguoMail s1, SanguoMail s2)
		{
			if (s1.mailTime < s2.mailTime)
			{
				return 1;
			}
			return -1;
		});
		this.m_listMail = list;
	}
}
