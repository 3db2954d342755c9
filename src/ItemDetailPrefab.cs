using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One block of the item detail list. The strings come as the caller builds them: a single text
/// (IDT_Desc, IDT_ZSDesc), a header then name/value pairs (IDT_BaseAttr, IDT_ZhuanShuAttr,
/// IDT_FuMoAttr), a header then name/value/gem-sid triples (IDT_BaoShi), or a header then one
/// text (IDT_Taozhuang). getSize gives the block's size for stacking; the gem block can jump to
/// the inlay screen for its equipment.
/// </summary>
public class ItemDetailPrefab : MonoBehaviour
{
	public enum ItemDetailType
	{
		IDT_Desc,
		IDT_ZSDesc,
		IDT_BaseAttr,
		IDT_ZhuanShuAttr,
		IDT_FuMoAttr,
		IDT_BaoShi,
		IDT_Taozhuang,
	}

	public UIWidget baseWidget;
	public UILabel titleLabel;
	public UILabel textLabel;
	public GameObject inlayButton;

	private long m_equipId = -1;

	private const int lineHeight = 26;
	private const int titleHeight = 36;
	private const int margin = 10;

	public void initWidget(ItemDetailType type, List<string> strs)
	{
		string text = string.Empty;
		int start = 0;
		inlayButton.SetActive(type == ItemDetailType.IDT_BaoShi);
		if (type == ItemDetailType.IDT_Desc || type == ItemDetailType.IDT_ZSDesc)
		{
			titleLabel.gameObject.SetActive(false);
		}
		else
		{
			titleLabel.gameObject.SetActive(true);
			titleLabel.text = strs.Count > 0 ? strs[0] : string.Empty;
			start = 1;
		}

		if (type == ItemDetailType.IDT_BaoShi)
		{
			for (int i = start; i + 1 < strs.Count; i += 3)
			{
				text = addLine(text, strs[i] + " " + strs[i + 1]);
			}
		}
		else if (type == ItemDetailType.IDT_BaseAttr || type == ItemDetailType.IDT_ZhuanShuAttr || type == ItemDetailType.IDT_FuMoAttr)
		{
			for (int i = start; i + 1 < strs.Count; i += 2)
			{
				text = addLine(text, strs[i] + " " + strs[i + 1]);
			}
		}
		else
		{
			for (int i = start; i < strs.Count; i++)
			{
				text = addLine(text, strs[i]);
			}
		}
		textLabel.text = text;

		int lines = text.Split(new char[] { '\n' }).Length;
		int textHeight = Mathf.Max(lines * lineHeight, (int)textLabel.printedSize.y);
		baseWidget.height = textHeight + margin * 2 + (start > 0 ? titleHeight : 0);
	}

	private string addLine(string text, string line)
	{
		if (text == string.Empty)
		{
			return line;
		}
		return text + "\n" + line;
	}

	/// <summary>
	/// The equipment the gem block belongs to, for its inlay jump.
	/// </summary>
	public void setEquipId(long id)
	{
		m_equipId = id;
	}

	/// <summary>
	/// Opens the gem inlay screen on this equipment.
	/// </summary>
	public void OnInlayClicked()
	{
		if (m_equipId <= 0)
		{
			return;
		}
		InlayWidget.InlayEquipId = m_equipId;
		RENRELIOBagPanel.instance.OnBackClicked();
		SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideSmith/checkNPC_FumoButton");
	}

	public Vector2 getSize()
	{
		return new Vector2(baseWidget.width, baseWidget.height);
	}
}
