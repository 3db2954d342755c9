/*
 * Shows one awakening skill of a hero. It reads the skill id at position index in the hero
 * template, rebuilds a single icon for it, and fills the name and description from localization.
 * It then uses awakenCount to decide whether the slot is unlocked, locked with a hint, or whether
 * every awakening is done.
 */
using UnityEngine;

public class OpenSkillPrefab : MonoBehaviour {

    public UILabel tishiLabel;
    public UIWidget widget;
    public GameObject cellObject;
    public GameObject rootNode;

    private GameObject m_Object;
    public UILabel nameLabel;
    public UILabel descLabel;
    public GameObject suoSprite;

    private SanguoHero m_hero;
    private int m_index;

    private Vector2 m_size = new Vector2(322.0f, 90.0f);

	public void initWidget(SanguoHero hero, int index)
    {
        m_hero = hero;
        m_index = index;
        updateUI();
    }
	
    private void updateUI()
    {
        HeroTemplate tmpTemplate = HeroTemplate.getTemplate(m_hero.sid);
        SkillTemplate st = SkillTemplate.getTemplate(tmpTemplate.wakeSkillsInts[m_index]);

        // Destroying the previous icon keeps repeated updates to a single child.
        if (m_Object != null)
        {
            Destroy(m_Object);
        }
        m_Object = GameObject.Instantiate(cellObject) as GameObject;
        m_Object.transform.parent = rootNode.transform;
        m_Object.transform.localScale = new Vector3(0.63f, 0.63f, 1);
        m_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SanguoItem item = new SanguoItem();
        item.type = 32;
        item.sid = st.sid;
        ItemBox itembox = m_Object.GetComponent<ItemBox>();
        itembox.setItem(item, -1);
        itembox.setLvlLabel(false);
        itembox.setNumberLabel(false);

        // The template stores the name and description as numeric localization ids in text, and
        // int.Parse throws if one isn't numeric.
        nameLabel.text = LocalizationLoader.getNS(int.Parse(st.name));
        descLabel.text = LocalizationLoader.getNS(int.Parse(st.desc));
        suoSprite.SetActive(false);

        // Example with a consume list of length 40: awakenCount 25 gives n = 2 against 4, so
        // indexes 0 and 1 are unlocked, and index 2 is locked with a hint showing 3. awakenCount
        // 40 gives 4 and shows the completion tip in every slot.
        int n = m_hero.awakenCount / 10;
        if (n == tmpTemplate.wakeConsumeSidNumbersInt.Length / 10)
        {
            tishiLabel.gameObject.SetActive(true);
            tishiLabel.text = LocalizationLoader.getNS(40083);
            return;
        }


        if (m_hero.awakenCount / 10 > m_index)
        {
            tishiLabel.gameObject.SetActive(false);
            return;
        }

        suoSprite.SetActive(true);
        tishiLabel.gameObject.SetActive(true);
        tishiLabel.text =string.Format( LocalizationLoader.getNS(40084), (m_index + 1));
    }


    public Vector2 getSize()
    {
        return m_size;
    }
}
