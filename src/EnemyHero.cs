using UnityEngine;

/// <summary>
/// One opponent card in the arena panel: the opponent's head, name, level and rank. A tap reports
/// the card's index; the chosen card shows its highlight.
/// </summary>
public class EnemyHero : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel rankLabel;
	public UISprite hiSprite;
	public GameObject headNode;

	private SanguoArenaEnemy m_enemy;
	private int m_index;
	private Callback<int> m_call;
	private GameObject m_itemBox;

	public void initWidget(SanguoArenaEnemy enemy, int index, Callback<int> call)
	{
		m_enemy = enemy;
		m_index = index;
		m_call = call;
		UIEventListener.Get(this.gameObject).onClick = OnClicked;
		updateUI();
	}

	void updateUI()
	{
		nameLabel.text = m_enemy.name;
		levelLabel.text = "Lv." + m_enemy.level;
		rankLabel.text = m_enemy.rank.ToString();

		// The opponent's head is shown as a hero item box of its head sid.
		if (m_itemBox == null)
		{
			m_itemBox = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			m_itemBox.transform.parent = headNode.transform;
			m_itemBox.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			m_itemBox.transform.localPosition = Vector3.zero;
		}
		SanguoHero h = new SanguoHero();
		h.type = 99;
		h.sid = m_enemy.sid;
		h.level = m_enemy.level;
		ItemBox box = m_itemBox.GetComponent<ItemBox>();
		box.setItem(h, -1);
		box.setTouchEnabled(false);
		setHiSprite(false);
	}

	public void setHiSprite(bool hi)
	{
		hiSprite.gameObject.SetActive(hi);
	}

	void OnClicked(GameObject obj)
	{
		if (m_call != null)
		{
			m_call(m_index);
		}
	}
}
