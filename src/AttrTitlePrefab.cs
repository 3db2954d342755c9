/*
 * Sets the two text labels of an attribute title row.
 */
using UnityEngine;

public class AttrTitlePrefab : MonoBehaviour
{
	public UILabel label1;
	public UILabel label2;

	public void initWidget(string str1,string str2)
	{
		label1.text = str1;
		label2.text = str2;
	}
}
