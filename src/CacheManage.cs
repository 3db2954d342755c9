/*
 * Keeps pools of reusable UI objects (item boxes, hero bag slots and blood labels), each a
 * CommonCache holding a prefab and a container made from the CacheNode prefab. One shared instance
 * holds all pools. initAllCache must run first with a root object, because the item box and hero
 * bag containers are parented under it. Callers take CommonCacheData entries through the get
 * methods and return them through the matching recycle methods. The blood pool is built apart, by
 * initBloodCache, under a parent the caller passes.
 */
using UnityEngine;

/// <summary>
/// 缓存池管理
/// </summary>
public class CacheManage
{
    private static CacheManage instance = null;
    private GameObject rootNode;

    //背包缓存池
    private CommonCache<ItemBox> itemboxCache;

    //英雄背包缓存池
    private CommonCache<HeroBagPrefab> heroItemboxCache;

    //血量缓存池【暂时存在有英雄才初始化因为暂时是存在英雄身上】
    private CommonCache<ComLabelManage> bloodCache = null;

    public CacheManage()
    {

    }

    //获取单例
    public static CacheManage getInstance
    {
        // Creates the instance on first access, then returns the same one on every later call.
        get
        {
            if (instance == null)
            {
                instance = new CacheManage();
            }
            return instance;
        }

    }

    //初始化创建全部能做的池子
    public void initAllCache(GameObject obj)
    {
        rootNode = obj;
        // Clearing both pools first makes the init calls below rebuild them under the new root,
        // not keep containers parented to an old one.
        itemboxCache = null;
        heroItemboxCache = null;

        initItemboxCache();
        initHeroItemboxCache();
    }

    public void initItemboxCache()
    {
        //初始化创建缓存
        if (itemboxCache == null)
        {
            //物品格子预制件
            GameObject itemboxPerfab = Resources.Load("UI/Prefab/itembox") as GameObject ;
            //游戏体容器
            GameObject gameObj = null;
            gameObj = GameObject.Instantiate(Resources.Load("UI/Prefab/CacheNode")) as GameObject;
            // Uses rootNode, so this throws if initAllCache has not yet supplied a root.
            gameObj.transform.parent = rootNode.transform;
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            gameObj.transform.localPosition = new Vector3(0, 0, 0);
            gameObj.name = "itembox";

            itemboxCache = new CommonCache<ItemBox>(gameObj, itemboxPerfab, 128, 128);
        }

    }

    //获取背包格子
    public CommonCacheData<ItemBox> getItembox()
    {
        // Builds the pool on first use, so callers need not call the init method themselves.
        initItemboxCache();
        CommonCacheData<ItemBox> data = itemboxCache.cacheNext();

        //激活
        data.gameObj.SetActive(true);

        return data;
    }

    //回收背包格子
    public void cacheRecycleItembox(CommonCacheData<ItemBox> data)
    {
        // Renames the object before it goes back to the pool, so pooled entries can be told apart
        // in the hierarchy from ones in use.
        data.gameObj.name = "XXX";
        itemboxCache.cacheRecycle(data);
    }

    public void initHeroItemboxCache()
    {
        //初始化创建缓存
        if (heroItemboxCache == null)
        {
            //物品格子预制件
            GameObject itemboxPerfab = Resources.Load("UI/Prefab/HeroBagPrefab") as GameObject;
            //游戏体容器
            GameObject gameObj = null;
            gameObj = GameObject.Instantiate(Resources.Load("UI/Prefab/CacheNode")) as GameObject;
            gameObj.transform.parent = rootNode.transform;
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            gameObj.transform.localPosition = new Vector3(0, 0, 0);
            gameObj.name = "HeroBagPrefab";

            heroItemboxCache = new CommonCache<HeroBagPrefab>(gameObj, itemboxPerfab, 64, 32);
        }

    }

    //获取英雄背包格子
    public CommonCacheData<HeroBagPrefab> getHeroItembox()
    {
        initHeroItemboxCache();
        CommonCacheData<HeroBagPrefab> data = heroItemboxCache.cacheNext();

        //激活
        data.gameObj.SetActive(true);

        return data;
    }

    //回收英雄背包格子
    public void cacheRecycleHeroItembox(CommonCacheData<HeroBagPrefab> data)
    {
        //清空数据
        data.component.cacheRecycle();

        // Runs after the component's own cacheRecycle has cleared its data, so the pooled entry is
        // empty when it is next handed out.
        heroItemboxCache.cacheRecycle(data);


    }


    //初始化创建缓存 传递的物件为父节点
    public void initBloodCache(GameObject parentNode)
    {
        //初始化创建缓存
        bloodCache = null;

        // Always true, since bloodCache was set to null just above, so each call replaces any
        // earlier blood pool.
        if (bloodCache == null)
        {
            //物品格子预制件
            GameObject itemboxPerfab = Resources.Load("UI/Prefab/bloodNode") as GameObject ;
            //游戏体容器
            GameObject gameObj = null;

            //只有父窗口存在才初始化创建缓存
            if (parentNode != null)
            {
                // With a null parentNode this block is skipped and gameObj stays null when it is
                // passed to CommonCache.
                gameObj = GameObject.Instantiate(Resources.Load("UI/Prefab/CacheNode")) as GameObject;
                gameObj.transform.parent = parentNode.transform;
                gameObj.transform.localScale = new Vector3(1, 1, 1);
                gameObj.transform.localPosition = new Vector3(0, 0, 0);
                gameObj.name = "bloodNode";
            }

            bloodCache = new CommonCache<ComLabelManage>(gameObj, itemboxPerfab, 32, 0);
        }
    }

    //获取血量
    public CommonCacheData<ComLabelManage> getBlood()
    {
        // Unlike the other get methods, this neither builds the pool nor activates the entry, so
        // initBloodCache must have run first.
        CommonCacheData<ComLabelManage> data = bloodCache.cacheNext();
        
        return data;
    }

    //回收
    public void cacheRecycleBlood(CommonCacheData<ComLabelManage> data)
    {
        bloodCache.cacheRecycle(data);
    }

}
