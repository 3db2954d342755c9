using UnityEngine;

/// <summary>
/// Sets one sorting order on every child renderer so effects layer above or below other objects.
/// </summary>
public class SetRenderSort : MonoBehaviour
{
	
    /// <summary>
    /// OrderId 这个ID越大显示越往上反之更底层
    /// </summary>
    public int OrderId = -1;
	
    /// <summary>
    /// 为 true 时在下一帧刷新一次排序
    /// </summary>
    public bool isRefresh = true;
	
    // Use this for initialization
    void Start()
    {
		
    }
	
    // Update is called once per frame
    void Update()
    {
        // Sorting is applied once per request; set isRefresh to true again after adding renderers
        // or changing OrderId.
        if (isRefresh)
        {
            isRefresh = false;
            Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].sortingOrder = OrderId;
            }
        }
    }
}
