/*
 * Shows one guild shop slot: the item name, its price with a currency icon, and an item box, all
 * built from a SanguoArenaShop entry. initWidget stores the entry and callback, then calls
 * updateUI. updateUI can be run again after a purchase. After a purchase the slot shows a sold
 * state and its collider is off.
 */
using UnityEngine;

public class GuildShopPrefab : MonoBehaviour
{
    public UILabel nameLabel;

    public UILabel moneyValue;
    public UISprite moneySprite;

    private GameObject itembox;

    private Callback<SanguoArenaShop> m_call;
    /// <summary>
    /// Public, so other code can read which shop entry this slot shows.
    /// </summary>
    public SanguoArenaShop m_arenaShop;

    //初始化控件
    public void initWidget(SanguoArenaShop shop, Callback<SanguoArenaShop> call)
    {
        m_call = call;
        m_arenaShop = shop;
        updateUI();
    }

    public void updateUI()
    {
        BaseEquipTemplate baseEquipTemp = SanguoPlayer.getSidOnBaseEquipTemplate(m_arenaShop.sid);  //装备模板
        nameLabel.text = LocalizationLoader.getNS(int.Parse(baseEquipTemp.name));
        moneyValue.text = m_arenaShop.money.ToString();
        moneySprite.spriteName = SanguoPlayer.getMoneyIcon(m_arenaShop.moneyType);

        // The item box is made once and reused on later refreshes.
        if (itembox == null)
        {
            itembox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
        }

        itembox.transform.parent = this.gameObject.transform;
        itembox.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        itembox.transform.localPosition = new Vector3(0, 10, 0);

        ItemBox itemBox = itembox.GetComponent<ItemBox>();
        itemBox.setItem(m_arenaShop, -1);
        itemBox.setTouchEnabled(false);
        itemBox.setDepth(120);
        itemBox.setHeiKuang(true);

        // The price widgets and collider are turned back on before the purchase check, so each
        // refresh begins from the buyable state.
        moneyValue.gameObject.SetActive(true);
        moneySprite.gameObject.SetActive(true);
        this.gameObject.GetComponent<BoxCollider>().enabled = true;

        // After any purchase the slot swaps in a fixed text for the name, hides the price, empties
        // the item box and turns off its collider.
        if (m_arenaShop.buyCount > 0)
        {
            nameLabel.text = LocalizationLoader.getNS(40443);
            moneyValue.gameObject.SetActive(false);
            moneySprite.gameObject.SetActive(false);
            itemBox.setItem(null, -1);
            this.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    //响应点击
    public void OnButtonClicked()
    {
        if (m_call != null)
        {
            m_call(m_arenaShop);
        }
    }
}
