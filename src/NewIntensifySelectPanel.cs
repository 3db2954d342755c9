using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equipment picker shared by the advance screen and the bag. The caller's id list is edited in
/// place: IST_Object picks the one piece to advance (positions 5 and 6) into slot 0; IST_Mate adds
/// unworn position-5 pieces after slot 0 as material, up to the material cap; IST_BatchSell picks
/// any number of unworn sellable pieces. Sure reports true, back reports false. After a batch sale
/// the bag calls updateUI so the list shows what is left.
/// </summary>
public class NewIntensifySelectPanel : MonoBehaviour
{
	public static NewIntensifySelectPanel instance = null;

	public enum IntensifySelectType
	{
		IST_Object,
		IST_Mate,
		IST_BatchSell,
	}

	public UIScrollView scrollView;
	public GameObject rootNode;
	public UILabel numberLabel;

	private List<long> m_buffer;
	private Callback<bool> m_call;
	private IntensifySelectType m_type;
	private List<long> m_showList = new List<long>();
	private List<CommonCacheData<ItemBox>> cellArray = new List<CommonCacheData<ItemBox>>();
	private Vector2 cellSize = new Vector2(98, 98);
	private int cellListX = 6;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	public void initWidget(ref List<long> buffer, Callback<bool> call, IntensifySelectType type)
	{
		m_buffer = buffer;
		m_call = call;
		m_type = type;
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		updateUI();
		scrollView.ResetPosition();
	}

	public void updateUI()
	{
		sortList();
		for (int i = 0; i < cellArray.Count; i++)
		{
			CacheManage.getInstance.cacheRecycleItembox(cellArray[i]);
		}
		cellArray.Clear();

		for (int i = 0; i < m_showList.Count; i++)
		{
			SanguoEquip equip = SanguoPlayer.instance.getEquip(m_showList[i]);
			CommonCacheData<ItemBox> ics = CacheManage.getInstance.getItembox();
			ics.gameObj.transform.parent = rootNode.transform;
			ics.gameObj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			ics.gameObj.SetActive(false);
			ics.gameObj.SetActive(true);
			ics.gameObj.transform.localPosition = new Vector3((i % cellListX) * cellSize.x, -(i / cellListX) * cellSize.y, 0);
			ItemBox ib = ics.component;
			ib.setItem(equip, i);
			ib.callback2 = OnCheckClicked;
			ib.setBagStage();
			ib.setCheck(isChecked(equip.id), null);
			cellArray.Add(ics);
		}
		updateNumber();
	}

	private bool isChecked(long id)
	{
		if (m_type == IntensifySelectType.IST_Mate)
		{
			return m_buffer.IndexOf(id) > 0;
		}
		return m_buffer.Contains(id);
	}

	private void updateNumber()
	{
		if (m_type == IntensifySelectType.IST_Mate)
		{
			numberLabel.text = (m_buffer.Count - 1) + "/" + getMateMax();
		}
		else if (m_type == IntensifySelectType.IST_BatchSell)
		{
			numberLabel.text = m_buffer.Count.ToString();
		}
		else
		{
			numberLabel.text = string.Empty;
		}
	}

	private int getMateMax()
	{
		return PlayerTemplate.getTemplate(PlayerTemplate.sanguoSelectMaxSid).levelUpExpsInts[0];
	}

	/// <summary>
	/// The pieces offered for the type, lowest quality first.
	/// </summary>
	private void sortList()
	{
		m_showList.Clear();
		List<SanguoEquip> list = new List<SanguoEquip>();
		foreach (KeyValuePair<long, SanguoEquip> kvp in SanguoPlayer.instance.equipList)
		{
			EquipTemplate et = EquipTemplate.getTemplate(kvp.Value.sid);
			bool worn = SanguoPlayer.instance.getEquipOnHero(kvp.Value.id) > 0;
			if (m_type == IntensifySelectType.IST_Object)
			{
				if (et.position == 5 || et.position == 6)
				{
					list.Add(kvp.Value);
				}
			}
			else if (m_type == IntensifySelectType.IST_Mate)
			{
				if (et.position == 5 && !worn && (m_buffer.Count == 0 || m_buffer[0] != kvp.Value.id))
				{
					list.Add(kvp.Value);
				}
			}
			else
			{
				if (!worn && et.isSell > 0)
				{
					list.Add(kvp.Value);
				}
			}
		}
		list.Sort((SanguoEquip a, SanguoEquip b) =>
		{
			int qa = EquipTemplate.getTemplate(a.sid).quality;
			int qb = EquipTemplate.getTemplate(b.sid).quality;
			if (qa != qb)
			{
				return qa.CompareTo(qb);
			}
			return a.id.CompareTo(b.id);
		});
		for (int i = 0; i < list.Count; i++)
		{
			m_showList.Add(list[i].id);
		}
	}

	public void OnCheckClicked(SanguoItem data, int index)
	{
		long id = data.id;
		if (m_type == IntensifySelectType.IST_Object)
		{
			if (m_buffer.Count == 0)
			{
				m_buffer.Add(id);
			}
			else
			{
				m_buffer[0] = id;
			}
		}
		else if (m_type == IntensifySelectType.IST_Mate)
		{
			int at = m_buffer.IndexOf(id);
			if (at > 0)
			{
				m_buffer.RemoveAt(at);
			}
			else
			{
				if (m_buffer.Count - 1 >= getMateMax())
				{
					SanguoHome.xialaList.Add(LocalizationLoader.getNS(40712));
					return;
				}
				m_buffer.Add(id);
			}
		}
		else
		{
			if (m_buffer.Contains(id))
			{
				m_buffer.Remove(id);
			}
			else
			{
				m_buffer.Add(id);
			}
		}
		for (int i = 0; i < cellArray.Count; i++)
		{
			cellArray[i].component.setCheck(isChecked(m_showList[i]), null);
		}
		updateNumber();
	}

	/// <summary>
	/// Sure closes the picker for the advance screen; for a batch sale it stays open, showing what
	/// is left once the bag has sold.
	/// </summary>
	public void OnSureClicked()
	{
		if (m_type == IntensifySelectType.IST_BatchSell && m_buffer.Count == 0)
		{
			return;
		}
		if (m_type != IntensifySelectType.IST_BatchSell)
		{
			hide();
		}
		if (m_call != null)
		{
			m_call(true);
		}
	}

	public void OnBackClicked()
	{
		hide();
		if (m_call != null)
		{
			m_call(false);
		}
	}

	private void hide()
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			CacheManage.getInstance.cacheRecycleItembox(cellArray[i]);
		}
		cellArray.Clear();
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}
