/*
 * Shows one helper slot of a formation. initWidget records the formation index and slot index,
 * reads the helper id from that formation's hbList, and asks SanguoPlayer whether the slot is
 * open. It then builds the child widgets once before refreshing them. A click on the slot or on
 * the embedded item box reports the slot index through the supplied callback.
 */
using UnityEngine;

public class HelperPrefab : MonoBehaviour
{
    UILabel HPHelperNameLabel;
    UILabel HPHelperLockLabel;
    GameObject helperObj;
    GameObject HPHelperDBSprite;
    GameObject HPHelperLockSprite;

    SanguoFormation m_formation;

    int m_index;
    int m_formIndex;
    Callback<int> m_call;
    bool m_isOpen;
    string m_openHint;
    long m_helperId;
    /// <summary>
    /// Guards initUI, so child lookups, the instantiated item box and the click hookup happen only
    /// on the first initWidget call even when the slot is reused.
    /// </summary>
    bool isRead = false;

    public void initWidget(int formIndex, int index, Callback<int> call)
    {
        m_formIndex = formIndex;
        m_index = index;
        m_call = call;

        m_formation = (SanguoFormation)SanguoPlayer.instance.formatioList[m_formIndex];

        m_helperId = m_formation.hbList[m_index];
        if (SanguoPlayer.instance.IsHelperOpen(m_formIndex, m_index))
        {
            m_isOpen = true;
        }
        else
        {
            // Only locked slots get a hint. It formats the opening condition returned by
            // GetHelperOpen into a localized string.
            string open = string.Format(LocalizationLoader.getNS(40228), SanguoPlayer.instance.GetHelperOpen(m_formIndex, m_index));
            m_openHint = open;

            m_isOpen = false;
        }
        initUI();
        updateUI();
    }


    void initUI()
    {
        if (isRead)
        {
            return;
        }
        HPHelperLockSprite = SanguoPlayer.getObjByName(this.gameObject, "HPHelperLockSprite");//在锁为显示
        HPHelperDBSprite = SanguoPlayer.getObjByName(this.gameObject, "HPHelperDBSprite");//加号为显示


        HPHelperNameLabel = SanguoPlayer.getObjByName(this.gameObject, "HPHelperNameLabel").GetComponent<UILabel>();
        HPHelperLockLabel = SanguoPlayer.getObjByName(this.gameObject, "HPHelperLockLabel").GetComponent<UILabel>();


        // The item box is parented under this slot, scaled to 0.75 and placed 13 units up.
        helperObj = UnityEngine.Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
        helperObj.transform.parent = this.gameObject.transform;
        helperObj.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        helperObj.transform.localPosition = new Vector3(0, 13f, 0);

        UIEventListener.Get(this.gameObject).onClick = ButClicked;
        isRead = true;
    }
    void ButClicked(GameObject obj)
    {
        if (m_call != null)
        {
            m_call(m_index);
        }
    }
    /// <summary>
    /// Forwards item box clicks to the same handler as slot clicks, so both report m_index.
    /// </summary>
    void CallItem(ItemBox ii)
    {
        ButClicked(null);
    }
    void updateUI()
    {
        // Everything is reset first, then one of three states is applied. An open slot with a
        // helper id above zero shows the hero, a locked slot shows the lock and hint, and an open
        // slot without a helper stays empty.
        HPHelperLockSprite.SetActive(false);
        HPHelperNameLabel.text = string.Empty;
        helperObj.SetActive(false);
        HPHelperLockLabel.text = string.Empty;

        if (m_isOpen && m_helperId > 0)
        {
            helperObj.SetActive(true);
            ItemBox itembox = helperObj.GetComponent<ItemBox>();
            SanguoHero hero = SanguoPlayer.instance.getHero(m_helperId);
            HeroTemplate hTemp = HeroTemplate.getTemplate(hero.sid);
            itembox.setItem(hero, -1);
            itembox.setLvlLabel(false);
            itembox.callback1 = CallItem;
            itembox.setStars();
            itembox.setDepth(250);

            HPHelperNameLabel.text = LocalizationLoader.getNS(int.Parse(hTemp.name));
        }
        else if (!m_isOpen)
        {
            HPHelperLockSprite.SetActive(true);
            // The hint is wrapped in an NGUI colour tag that [-] closes.
            HPHelperLockLabel.text = "[C69E6B]" + m_openHint + "[-]";
        }
        else
        {
            HPHelperLockSprite.SetActive(false);
        }

        HPHelperNameLabel.text = string.Empty;
    }
}
