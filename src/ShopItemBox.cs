/*
 * Fills one shop entry: a name label, a price label and a currency icon, plus an ItemBox component
 * that init fetches from itemBoxUI. init must run before setItemBoxUI, setItemBoxDele or
 * setBoxColliderSize, because those all use the fetched ItemBox.
 */
using UnityEngine;

public class ShopItemBox : MonoBehaviour
{
    public UISprite moneyIcon;
    public UILabel name;
    public UILabel moneyNumber;
    public GameObject itemBoxUI;
    private ItemBox itembox;

    public void init()
    {
        itembox = itemBoxUI.GetComponent<ItemBox>();
    }
    public void setItemBoxUI(SanguoItem e)
    {
        // Passes -1 as the second argument for every item shown in the shop.
        itembox.setItem(e, -1);
    }
    public void setItemBoxDele(Callback<ItemBox> call)
    {
        itembox.callback1 = call;
    }
    public void setBoxColliderSize(Vector2 var)
    {
        itembox.setBoxColliderSize(var);
    }

    // 设置物品名字
    public void setName(string str)
    {
        name.text = str;
    }
    // 设置数值 300
    public void setMoneynumber(string str)
    {
        moneyNumber.text = str;
    }
    // 设置 数值前钱币的图标
    public void setMoneyIcon(string str)
    {
        moneyIcon.spriteName = str;
    }
}
