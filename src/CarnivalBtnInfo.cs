/*
 * Plain data holder: public day, index, type and type-list fields, with no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarnivalBtnInfo : MonoBehaviour
{
	public int m_curDay;

	public int m_funIndex;

	public int m_AchType;

	public List<int> m_InsideType = new List<int>();

	private void Start()
	{
	}

	private void Update()
	{
	}
}
