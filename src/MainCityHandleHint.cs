/*
 * Shows guide arrows around the main city depending on which UI is on top of the WQPUIManage
 * stack. Start creates four copies of one arrow effect, 300 above and below and 600 to the left
 * and right, rotated 0, 180, 90 and -90 degrees. It then registers UIChangeCall with uiChangeCall
 * and applies the starting Center state. Each UI change maps the top id to a location, and
 * MainCityLocationChange toggles the arrows. OnDestroy removes the registration.
 */
using System;
using UnityEngine;

public class MainCityHandleHint : MonoBehaviour
{
	/// <summary>
	/// MCLT_Node shows no arrow; MCLT_Top and MCLT_Center also show none.
	/// </summary>
	public enum MainCityLocationType
	{
		MCLT_Node,
		MCLT_Top,
		MCLT_Down,
		MCLT_Left,
		MCLT_Right,
		MCLT_Center
	}

	private MainCityHandleHint.MainCityLocationType mainCityLocation;

	private GameObject animGameTop;

	private GameObject animGameDown;

	private GameObject animGameLeft;

	private GameObject animGameRight;

	private void Start()
	{
		this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Center;
		// Each Instantiate makes an independent copy, so the four arrows can be moved and toggled
		// separately.
		this.animGameTop = (UnityEngine.Object.Instantiate(Resources.Load("FX/UI_yingdaojiantou")) as GameObject);
		this.animGameTop.transform.parent = base.gameObject.transform;
		this.animGameTop.transform.localScale = new Vector3(1f, 1f, 1f);
		this.animGameTop.transform.localPosition = new Vector3(0f, 300f, 0f);
		this.animGameDown = (UnityEngine.Object.Instantiate(Resources.Load("FX/UI_yingdaojiantou")) as GameObject);
		this.animGameDown.transform.parent = base.gameObject.transform;
		this.animGameDown.transform.localScale = new Vector3(1f, 1f, 1f);
		this.animGameDown.transform.localPosition = new Vector3(0f, -300f, 0f);
		this.animGameDown.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
		this.animGameLeft = (UnityEngine.Object.Instantiate(Resources.Load("FX/UI_yingdaojiantou")) as GameObject);
		this.animGameLeft.transform.parent = base.gameObject.transform;
		this.animGameLeft.transform.localScale = new Vector3(1f, 1f, 1f);
		this.animGameLeft.transform.localPosition = new Vector3(-600f, 0f, 0f);
		this.animGameLeft.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
		this.animGameRight = (UnityEngine.Object.Instantiate(Resources.Load("FX/UI_yingdaojiantou")) as GameObject);
		this.animGameRight.transform.parent = base.gameObject.transform;
		this.animGameRight.transform.localScale = new Vector3(1f, 1f, 1f);
		this.animGameRight.transform.localPosition = new Vector3(600f, 0f, 0f);
		this.animGameRight.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
		// The registration is undone in OnDestroy so the manager stops holding a callback to this
		// component.
		WQPUIManage.Instance.uiChangeCall.Add(new Callback(this.UIChangeCall));
		this.MainCityLocationChange();
	}

	private void OnDestroy()
	{
		for (int i = 0; i < WQPUIManage.Instance.uiChangeCall.Count; i++)
		{
			// Delegates compare by target and method, so a new Callback for the same method equals
			// the registered one, and the first match is removed.
			if (WQPUIManage.Instance.uiChangeCall[i] == new Callback(this.UIChangeCall))
			{
				WQPUIManage.Instance.uiChangeCall.RemoveAt(i);
				break;
			}
		}
	}

	private void UIChangeCall()
	{
		// UIIDZhucheng maps to Center, UIIDZhenrong to Left, UIIDJiuguan to Down, UIIDTiejiangpu
		// to Right, and any other id to Node.
		if (WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDZhucheng)
		{
			this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Center;
		}
		else if (WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDZhenrong)
		{
			this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Left;
		}
		else if (WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDJiuguan)
		{
			this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Down;
		}
		else if (WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDTiejiangpu)
		{
			this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Right;
		}
		else
		{
			this.mainCityLocation = MainCityHandleHint.MainCityLocationType.MCLT_Node;
		}
		this.MainCityLocationChange();
	}

	private void MainCityLocationChange()
	{
		// Each location lights the arrow on the opposite side: Down shows the top arrow, Left the
		// right one and Right the left one. Node, Top and Center show none.
		if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Node)
		{
			this.animGameTop.SetActive(false);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(false);
			this.animGameRight.SetActive(false);
		}
		else if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Top)
		{
			this.animGameTop.SetActive(false);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(false);
			this.animGameRight.SetActive(false);
		}
		else if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Down)
		{
			this.animGameTop.SetActive(true);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(false);
			this.animGameRight.SetActive(false);
		}
		else if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Left)
		{
			this.animGameTop.SetActive(false);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(false);
			this.animGameRight.SetActive(true);
		}
		else if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Right)
		{
			this.animGameTop.SetActive(false);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(true);
			this.animGameRight.SetActive(false);
		}
		else if (this.mainCityLocation == MainCityHandleHint.MainCityLocationType.MCLT_Center)
		{
			this.animGameTop.SetActive(false);
			this.animGameDown.SetActive(false);
			this.animGameLeft.SetActive(false);
			this.animGameRight.SetActive(false);
		}
	}
}
