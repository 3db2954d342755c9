/*
 * Keeps a pool of inactive copies of one GameObject, each wrapped with a busy flag, a last-taken
 * timestamp and its T component. The constructor instantiates len copies under rootNode. cacheNext
 * hands out the first idle entry, marks it busy and activates it, and cacheRecycle returns it to
 * the pool. When every entry is busy, a step of 0 reuses the entry with the oldest timestamp even
 * though it is busy, while a nonzero step grows the pool by step copies and retries.
 */
using UnityEngine;
using System.Collections;

public class CommonCacheData<T> where T : Component
{
	//是否忙碌
	public bool isBusy;
	//使用过了的时间戳
	public long time;
	//gameObj
	public GameObject gameObj;
	//组件
	public T component;
}

public class CommonCache<T> where T : Component
{
	private T component;

	private GameObject rootNode;
	//缓存对象
	private GameObject cacheObject;
	//作为存储数组
	private ArrayList cacheArray = new ArrayList();
	//缓存步长
	private uint cacheStep;

	/// <summary>
	/// len is the number of copies made up front (32 by default); step 0 means the pool never
	/// grows.
	/// </summary>
	public CommonCache(GameObject node, GameObject obj, uint len = 32, uint step = 0)
	{
		rootNode = node;
		cacheObject = obj;
		cacheStep = step;
		create(len);
	}

	//创建 缓存入口
	void create(uint len)
	{
		// Every copy starts inactive and idle, stamped with the current time so it takes part in
		// the oldest-first search.
		for (int i = 0; i < len; i++)
		{
			CommonCacheData<T> data = new CommonCacheData<T>();
			GameObject gameObj = Object.Instantiate(cacheObject) as GameObject;
			gameObj.SetActive(false);
            //初始化层次node  和父级相对的位置关系
            if (rootNode != null)
            {
				gameObj.transform.parent = rootNode.transform;;
				gameObj.transform.localScale = new Vector3(1, 1, 1);
				gameObj.transform.localPosition = new Vector3(0, 0, 0);
            }
            //缓存基础组件
			T tempComponent = gameObj.GetComponent<T> ();
			data.isBusy = false;
			data.time = getNowTime();
			data.gameObj = gameObj;
			data.component = tempComponent;
            //增加数据到缓存中
			cacheArray.Add(data);
		}
	}

	/// <summary>
	/// 获取当前时间戳
	/// </summary>
	/// <returns>The now time.</returns>
	private long getNowTime()
	{
		// Ticks are only compared against each other to find the entry taken earliest.
		return System.DateTime.Now.Ticks;
	}

	/// <summary>
	/// 获得最少时间的那一个
	/// </summary>
	/// <returns>The over cache data.</returns>
	private CommonCacheData<T> getOverCacheData()
	{
		// Linear scan keeping the smallest time; on a tie the earlier index wins, and an empty
		// pool returns null.
		CommonCacheData<T> tempData = null;
		CommonCacheData<T> data = null;
		for (int i = 0; i < cacheArray.Count; i++)
		{
			data = (CommonCacheData<T>)cacheArray[i];
			if (tempData == null)
			{
				tempData = data;
			}
			else
			{
				//从最少的地方开始进行更新
				if (tempData.time > data.time)
				{
					tempData = data;
				}
			}
		}
		return tempData;
	}

	/// <summary>
	/// 下一个缓存开始
	/// </summary>
	/// <returns>The next.</returns>
	public CommonCacheData<T> cacheNext()
	{
		CommonCacheData<T> data = null;
		int i = 0;
		// If no idle entry is found, i ends equal to Count, which the check below relies on.
		for (; i < cacheArray.Count; i++)
		{
			data = (CommonCacheData<T>)cacheArray[i];
			//如果不繁忙 这是拿一个
			if (!data.isBusy)
			{
				break;
			}
		}
		if (i >= cacheArray.Count)
		{
			// Example: 32 entries all busy and step 0 returns the oldest-stamped busy entry to a
			// second caller; with step 8, eight copies are appended and the recursive call finds
			// index 32 idle.
			if (cacheStep == 0)
			{
				data = getOverCacheData();
			}
			else
			{
				create(cacheStep);
				data = cacheNext();
			}

		}
		//拿到数据进行锁定操作
		if (data != null)
		{
			//锁定缓存中的状态
			data.isBusy = true;
			// Restamping makes this entry the newest, so it is the last choice for oldest-first
			// reuse.
			data.time = getNowTime();
			data.gameObj.SetActive(true);
		}
		return data;
	}

	/// <summary>
	/// 缓存完毕回收
	/// </summary>
	/// <param name="data">Data.</param>
	public void cacheRecycle(CommonCacheData<T> data)
	{
		data.isBusy = false;
		data.gameObj.SetActive(false);
        //释放node
        if (rootNode != null)
        {
            // Reparents the object in case the caller moved it elsewhere while it was in use.
            data.gameObj.transform.parent = rootNode.transform;
            data.gameObj.transform.localPosition = new Vector3(0, 0, 0);
            data.gameObj.transform.localScale = new Vector3(1, 1, 1);
        }
	}

	/// <summary>
	/// 全部回收
	/// </summary>
	public void allRecycle(){
		CommonCacheData<T> data = null;
		for (int i = 0; i < cacheArray.Count; i++)
		{
			data = (CommonCacheData<T>)cacheArray[i];
			// Only the busy flag is cleared here; active state and transforms are left as they
			// are.
			data.isBusy = false;
		}
	}
}
