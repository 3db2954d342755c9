/*
 * Displays one gem slot of the equipment held in InlayWidget.instance.bufferEquip. setGemSid uses
 * the sid to choose the state: -1 means locked, 0 means empty, and any other value shows that
 * gem's name, attribute and item box. updateHi highlights the slot when its index equals the
 * highlighted index, and never highlights a locked slot. Clicking moves the highlight through
 * EquipDetail and then notifies InlayWidget.
 */
using UnityEngine;

public class GemWidget : MonoBehaviour
{
	public GameObject bgBut;
	public UISprite lockSprite;
	public UISprite hiSprite;
	public UILabel label1;
	public UILabel label2;
	public UILabel label3;
	public GameObject itemBoxNode;
	
	private GameObject itembox;

	/// <summary>
	/// m_index is this slot's position in drillGems. m_hiIndex is the most recent highlighted
	/// index, and m_Sid is the slot state (-1, 0, or a gem template sid).
	/// </summary>
	private int m_index;
	private int m_hiIndex;
	private int m_Sid;

	/// <summary>
	/// The item box is created on the first call and reused after that.
	/// </summary>
	public void setGemSid(int sid, int index, int hiIndex)
	{
		if (itembox == null)
		{
			itembox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itembox.transform.parent = itemBoxNode.transform;
			itembox.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			itembox.transform.localPosition = new Vector3(0, 0, 0);
		}
		m_Sid = sid;
		m_index = index;
		if(m_Sid == -1)
		{
			this.lockSprite.gameObject.SetActive(true);
			this.label1.gameObject.SetActive(false);
			this.label2.gameObject.SetActive(false);
			this.label3.gameObject.SetActive(false);
			this.itemBoxNode.gameObject.SetActive(false);
			// A locked slot hides bgBut, as well as the labels and the item box.
			this.bgBut.SetActive(false);
		}
		else if(m_Sid == 0)
		{
			this.lockSprite.gameObject.SetActive(false);
			this.label1.gameObject.SetActive(true);
			this.label2.gameObject.SetActive(true);
			this.label3.gameObject.SetActive(true);
			this.label1.text = string.Empty;
			this.label2.text = string.Empty;
			this.label3.text = string.Empty;
			
			this.itemBoxNode.gameObject.SetActive(false);
			this.bgBut.SetActive(true);
		}
		else
		{
			this.lockSprite.gameObject.SetActive(false);
			this.label1.gameObject.SetActive(true);
			this.label2.gameObject.SetActive(true);
			this.label3.gameObject.SetActive(true);
			GemTemplate gemTemp = GemTemplate.getTemplate(m_Sid);

			this.label1.text = LocalizationLoader.getNS(int.Parse(gemTemp.name));
			this.label2.text = SanguoPlayer.instance.attrList[gemTemp.types];
			this.label3.text = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)gemTemp.types, (float)gemTemp.values, 2);

			SanguoEquip tempEquip = InlayWidget.instance.bufferEquip;
			// Requires bufferEquip to be set and drillGems to hold an entry at m_index, cast as
			// SanguoGem.
			SanguoGem gem = (SanguoGem)tempEquip.drillGems[m_index];

			this.itemBoxNode.gameObject.SetActive(true);
			ItemBox itemBox = itembox.GetComponent<ItemBox>();
			itemBox.setItem(gem, -1);
			itemBox.setTouchEnabled(false);
			
			this.bgBut.SetActive(true);
		}
		updateHi(hiIndex);
	}

	/// <summary>
	/// An empty slot and a filled slot follow the same rule: the highlight shows only when m_index
	/// equals hiIndex.
	/// </summary>
	public void updateHi(int hiIndex)
	{
		m_hiIndex = hiIndex;
		if(m_Sid == -1)
		{
			this.hiSprite.gameObject.SetActive(false);
		}
		else if(m_Sid == 0)
		{
			if(m_index == m_hiIndex)
			{
				this.hiSprite.gameObject.SetActive(true);
			}
			else
			{
				this.hiSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			if(m_index == m_hiIndex)
			{
				this.hiSprite.gameObject.SetActive(true);
			}
			else
			{
				this.hiSprite.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// EquipDetail is asked to move the highlight only when this slot is not already highlighted.
	/// InlayWidget.OnLGemClicked runs on every click.
	/// </summary>
	public void OnButtonClicked()
	{
		if(m_index != m_hiIndex)
		{
			EquipDetail.instance.updateHi(m_index);
		}
		InlayWidget.instance.OnLGemClicked();
	}
}
