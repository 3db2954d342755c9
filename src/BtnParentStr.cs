/*
 * Holds the names of the bottom-left and bottom-right widget objects as shared strings.
 */
using UnityEngine;
public class BtnParentStr
{
	public static string bottomLeft = "DownLeftWidget";
	public static string bottomRight = "DownRightWidget";
}
