/*
 * A scene singleton that hands out floating blood labels. Awake records the instance and prepares
 * the label cache under rootNode. initWidget takes a cached label, parents it and starts its
 * animation. callComBlood returns the label to the cache when the animation ends.
 */
using UnityEngine;

/**
 * 飘血数字管理器
 */
public class BloodLabelManage : MonoBehaviour {
	public static BloodLabelManage instance = null;
	
	// 飘血数字加血或者掉血模板
	public GameObject bloodLabel;
	public GameObject rootNode;

	private BloodLabelManage() {
	}

	// Awake is called when the script instance is being loaded.
	void Awake () {
		instance = this;
		CacheManage.getInstance.initBloodCache(rootNode);
	}
		
	public void initWidget(ShowBloodType type, string str, Vector3 begin, Character.Side side)
	{
		CommonCacheData<ComLabelManage> data = CacheManage.getInstance.getBlood();
		data.gameObj.transform.parent = rootNode.transform;
        data.component.initWidget(begin, str,type, side);
		data.component.setData(data,callComBlood);
	}
	public void callComBlood(CommonCacheData<ComLabelManage> data)
	{
		CacheManage.getInstance.cacheRecycleBlood(data);
	}
}
