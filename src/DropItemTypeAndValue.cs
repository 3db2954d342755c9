using UnityEngine;

/// <summary>
/// Kept on a drop-source list entry so its click knows where to go (type 1: a stage sid).
/// </summary>
public class DropItemTypeAndValue : MonoBehaviour
{
	public int m_type;
	public int m_value;
}
