/*
 * Scrolls a sequence of strings from right to left, one cloned label per string. showMarquee
 * resets the index and starts showAni, which schedules itself for each following string and
 * schedules hideMarquee after the last one.
 */
using UnityEngine;

public class UImarquee : MonoBehaviour {
	private GameObject labelTem;
	private float move_speed = 150;
	private float move_duration = 0;
	private int curIndex = 0;
	private string[] _list;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void showMarquee(string[] _inlist)
	{
		SanguoPlayer.getObjByName(this.gameObject,"LabelTitle").GetComponent<UILabel>().text=LocalizationLoader.getNS(40094);
		curIndex = 0;
		_list = _inlist;
		showAni();
	}
	
	public void showAni()
	{
		labelTem = SanguoPlayer.getObjByName(this.gameObject, "labelTem");
		if (labelTem && curIndex < _list.Length)
		{
			// Cancels pending tweens and delayed calls on this object, so a restarted sequence
			// does not keep the previous chain running.
			LeanTween.cancel(this.gameObject);
			
			GameObject item = Instantiate(labelTem) as GameObject;
			item.transform.parent = labelTem.transform.parent;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(350, -5, 0);
			item.SetActive(true);
			
			UILabel itemLabel = item.GetComponent<UILabel>();
			itemLabel.text = _list[curIndex];

			// Travel distance grows with text length times font size. For example, 10 characters
			// at size 20 give moveToX -508, which at 150 units per second is a 5.72 s move.
			float moveToX = 350 - _list[curIndex].Length * itemLabel.fontSize - 658;
			Vector3 moveTo = new Vector3(moveToX, -5, 0);
			
			move_duration = (350 - moveToX) / move_speed;


			// The next label starts partway through this move; with the same numbers the delay is
			// 5.72 × 529 / 858 ≈ 3.53 s.
			float delayTime = (float)(move_duration * (329.0 + _list[curIndex].Length * itemLabel.fontSize) / (658 + _list[curIndex].Length * itemLabel.fontSize));

         
			LeanTween.moveLocal(item, moveTo, move_duration);
			Destroy(item, move_duration);

			if (curIndex < _list.Length - 1)
			{
				curIndex++;
				LeanTween.delayedCall(this.gameObject, delayTime, showAni);
			}else
			{
				LeanTween.delayedCall(this.gameObject, move_duration, hideMarquee);
			}
		}
	}

	
	public void hideMarquee()
	{
		LeanTween.cancel(this.gameObject);
		SanguoHome.instance.isMarqueeShowing = false;
		
		UIDialogManager.getInstance().CloseMarqueeUI();
	}
	
	void OnDestroy()
	{
		SanguoHome.instance.isMarqueeShowing = false;
		hideMarquee();
	}
}
