/*
 * Each frame, places the label 0.4 units below a battle helper in screen space, mapped onto a
 * 1280x720 layout centred on zero, and shows the whole seconds left. When that count reaches zero
 * it calls dieHelper. Once the anchor is gone, the label destroys itself.
 */
using UnityEngine;

public class HelperCountdown : MonoBehaviour
{
	public UILabel label;
	public BattleHelper anchor;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (anchor != null)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(anchor.transform.position - new Vector3(0, 0.4f, 0));
			Vector3 newpos = new Vector3(pos.x / Camera.main.pixelWidth * 1280 - 640, pos.y / Camera.main.pixelHeight * 720 - 360, 0);
			transform.localPosition = newpos;
			int time = (int)anchor.timeRest;
			if (time <= 0)
			{
				anchor.dieHelper();
			}
			else
			{
				label.text = time.ToString();
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
