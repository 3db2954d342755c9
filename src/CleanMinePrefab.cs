using UnityEngine;

/// <summary>
/// One cell of the guild minesweeper board: hidden until opened, then a mine, a count of adjacent
/// mines, or empty (the negative region labels below -1).
/// </summary>
public class CleanMinePrefab : MonoBehaviour
{
	public GameObject coverSprite;
	public GameObject mineSprite;
	public UILabel numberLabel;

	private Callback<int, int> m_call;
	private int m_x;
	private int m_y;
	private int m_value;
	private bool m_isOpen;

	/// <summary>
	/// value is the board value of the cell (-1 mine, above 0 adjacent mines, below -1 empty);
	/// open is 1 when the cell is already opened.
	/// </summary>
	public void initWidget(Callback<int, int> call, int x, int y, int value, int open)
	{
		m_call = call;
		m_x = x;
		m_y = y;
		m_value = value;
		m_isOpen = open == 1;
		updateUI();
	}

	/// <summary>
	/// Opens the cell.
	/// </summary>
	public void setState()
	{
		m_isOpen = true;
		updateUI();
	}

	private void updateUI()
	{
		coverSprite.SetActive(!m_isOpen);
		mineSprite.SetActive(m_isOpen && m_value == -1);
		numberLabel.gameObject.SetActive(m_isOpen && m_value > 0);
		if (m_value > 0)
		{
			numberLabel.text = m_value.ToString();
		}
	}

	public void OnClick()
	{
		if (m_call != null)
		{
			m_call(m_x, m_y);
		}
	}
}
