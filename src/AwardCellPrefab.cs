/*
 * Shows one award. updateUI writes the name and count labels and rebuilds an item box from an item
 * generated from the cell's type, sid and number.
 */
using UnityEngine;

public class AwardCellPrefab : MonoBehaviour
{
	public UnityEngine.GameObject cellItemBox;
	public UILabel nameLabel;
	public UILabel numberLabel;
	private ItemBox itemBox;

	public AwardCellData m_data;
	GameObject m_itemBoxObj;

	public void initWidget(AwardCellData data)
	{
		m_data = data;
		updateUI();
	}

	public void updateUI()
	{
		nameLabel.text = m_data.name;
		numberLabel.text = m_data.number.ToString();
		// Each call destroys the previous clone before making a new one, so a cell holds only one
		// item box; the box's own count label is hidden because numberLabel shows it.
		if (m_itemBoxObj != null)
		{
			UnityEngine.Object.Destroy(m_itemBoxObj);
		}
		m_itemBoxObj = UnityEngine.Object.Instantiate(cellItemBox) as GameObject;
		m_itemBoxObj.transform.parent = gameObject.transform;
		m_itemBoxObj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
		m_itemBoxObj.transform.localPosition = new Vector3(0, 0, 0);
		itemBox = m_itemBoxObj.GetComponent<ItemBox>();
		itemBox.setItem(SanguoPlayer.getFlaseSanguoItem(m_data.type,m_data.sid, m_data.number),-1);
        itemBox.setNumberLabel(false);
	}
	public GameObject getItemBox()
	{
		return m_itemBoxObj;
	}
}
