/*
 * Wraps one pooled item icon as a selectable atlas entry. The first initWidget borrows an ItemBox
 * from CacheManage and later calls reuse it; each call reparents it here at unit scale and shows
 * the given item. Clicks pass the item to the callback. showSelect and setMask need initWidget
 * first, and deleteGame hands the box back to the cache before destroying this object.
 */
using UnityEngine;

public class PlayerAtlasPrefab : MonoBehaviour {

    public GameObject cellItemBox;
    private ItemBox m_itembox;
    private CommonCacheData<ItemBox> objItem;

    private Callback<SanguoItem> m_call;
    public SanguoItem m_item;

    public void initWidget(SanguoItem item, Callback<SanguoItem> call)
    {
        m_item = item;
        m_call = call;
        if (objItem == null)
        {
            objItem = CacheManage.getInstance.getItembox();
        }
        //重置item
        objItem.gameObj.transform.parent = gameObject.transform;
        objItem.gameObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        objItem.gameObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        m_itembox = objItem.component;
        m_itembox.setItem(m_item, -1);
        m_itembox.setTouchEnabled(false);
        m_itembox.setNoSprite(false);
    }

    public void showSelect(bool isShow)
    {
        m_itembox.showSelect(isShow);
    }

    public void setMask(bool isMask)
    {
        m_itembox.setNoSprite(isMask);
    }

    public void OnButtonClicked()
    {
        if (m_call != null)
        {
            m_call(m_item);
        }
    }


    /// <summary>
    /// 删除游戏物体,释放缓存,删除本对象
    /// </summary>
    public void deleteGame()
    {
        if (objItem != null)
        {
            CacheManage.getInstance.cacheRecycleItembox(objItem);
            // Clearing objItem means the box is returned to the cache only once.
            objItem = null;
        }

        Destroy(this.gameObject);
    }


}
