using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Recharge screen, created as a dialog by UIDialogManager. The recharge page lists the store's
/// offers (port 2013, sub-operation 1); buying one first asks the server for a payment id (sub-
/// operation 2), then hands the product to the store through ChannelSdkManager, with the payment
/// id and callback address kept here for the store bridge. The VIP page shows the VIP level, the
/// diamonds charged toward the next level and the privileges of the level.
/// </summary>
public class ChongZhiPanel : MonoBehaviour
{
	/// <summary>
	/// One recharge offer of the store list: its sid, the store's product id, the price shown, the
	/// diamonds it gives and the extra diamonds.
	/// </summary>
	public class ChongZhiData
	{
		public int sid;
		public string productId;
		public int money;
		public int diamond;
		public int extraDiamond;
	}

	public static string m_curPaymentID = string.Empty;
	public static string m_GsBackUrl = string.Empty;

	public GameObject chargePage;
	public GameObject vipPage;
	public GameObject cellObject;
	public GameObject rootNode;
	public UIScrollView scrollView;
	public UILabel vipLevelLabel;
	public UILabel vipNextLabel;
	public UISprite vipJinduSprite;
	public UILabel vipDesLabel;

	private bool m_isVipPage;
	private bool m_isFromActivity;
	private List<ChongZhiData> m_chargeList = new List<ChongZhiData>();
	private List<GameObject> cellArray = new List<GameObject>();
	private Vector2 cellSize = new Vector2(270, 300);
	private int cellListNumber = 3;
	private ChongZhiData m_buyData;

	public void initWidget(bool isVipPage, bool isFromActivity)
	{
		m_isVipPage = isVipPage;
		m_isFromActivity = isFromActivity;
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		updateVipUI();
		showPage();
		SanguoNetCharge net = new SanguoNetCharge();
		net.getChargeList(ChannelSdkManager.CurChargePlatForm, returnChargeList);
	}

	/// <summary>
	/// Reply: byte count, then per offer int sid, string product id, int price, int diamonds,
	/// int extra diamonds.
	/// </summary>
	private void returnChargeList(NetMessageModel message)
	{
		m_chargeList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			ChongZhiData data = new ChongZhiData();
			data.sid = message.ReadInt();
			data.productId = message.ReadString();
			data.money = message.ReadInt();
			data.diamond = message.ReadInt();
			data.extraDiamond = message.ReadInt();
			m_chargeList.Add(data);
		}
		updateChargeUI();
	}

	private void showPage()
	{
		chargePage.SetActive(!m_isVipPage);
		vipPage.SetActive(m_isVipPage);
	}

	private void updateChargeUI()
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();
		for (int i = 0; i < m_chargeList.Count; i++)
		{
			ChongZhiData data = m_chargeList[i];
			GameObject obj = Instantiate(cellObject) as GameObject;
			obj.transform.parent = rootNode.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.localPosition = new Vector3((i % cellListNumber) * cellSize.x, -(i / cellListNumber) * cellSize.y, 0);
			obj.SetActive(true);
			SanguoPlayer.getObjByName(obj, "DiamondLabel").GetComponent<UILabel>().text = data.diamond.ToString();
			SanguoPlayer.getObjByName(obj, "ExtraLabel").GetComponent<UILabel>().text = data.extraDiamond > 0 ? "+" + data.extraDiamond : string.Empty;
			SanguoPlayer.getObjByName(obj, "MoneyLabel").GetComponent<UILabel>().text = data.money.ToString();
			obj.name = "ChongZhiCell" + i;
			UIEventListener.Get(obj).onClick = OnCellClicked;
			cellArray.Add(obj);
		}
		scrollView.ResetPosition();
	}

	private void updateVipUI()
	{
		int vip = SanguoPlayer.instance.vipLevel;
		vipLevelLabel.text = "VIP" + vip;
		VipConfigTemplate current = VipConfigTemplate.getVipConfigTemplate(vip);
		VipConfigTemplate next = VipConfigTemplate.getVipConfigTemplate(vip + 1);
		if (next != null)
		{
			int charged = SanguoPlayer.instance.chargeCount;
			vipNextLabel.text = charged + "/" + next.DiamondNum;
			vipJinduSprite.fillAmount = next.DiamondNum > 0 ? Mathf.Min(1f, (float)charged / (float)next.DiamondNum) : 1f;
		}
		else
		{
			vipNextLabel.text = string.Empty;
			vipJinduSprite.fillAmount = 1f;
		}
		vipDesLabel.text = current != null ? LocalizationLoader.getNS(current.Des) : string.Empty;
	}

	private void OnCellClicked(GameObject obj)
	{
		int index = cellArray.IndexOf(obj);
		if (index < 0)
		{
			return;
		}
		m_buyData = m_chargeList[index];
		SanguoNetCharge net = new SanguoNetCharge();
		net.requestToCharge(m_buyData.sid, returnCharge);
	}

	/// <summary>
	/// Reply: string payment id, string callback address. The store does the rest; diamonds
	/// arrive with the heartbeat once paid.
	/// </summary>
	private void returnCharge(NetMessageModel message)
	{
		m_curPaymentID = message.ReadString();
		m_GsBackUrl = message.ReadString();
		ChannelSdkManager.BuyBuProductId(m_buyData.productId);
	}

	public void OnChargePageClicked()
	{
		m_isVipPage = false;
		showPage();
	}

	public void OnVipPageClicked()
	{
		m_isVipPage = true;
		updateVipUI();
		showPage();
	}

	public void OnBackClicked()
	{
		// Opened from the activity panel, its top-up hints may have changed.
		if (m_isFromActivity && RunActivityPanel.instance != null)
		{
			RunActivityPanel.instance.RefreshActivityDia();
		}
		Destroy(gameObject);
	}
}
