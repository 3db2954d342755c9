/*
 * Displays a list of entries from mail, loot or tool sources as stacked cells added one at a time.
 * initWidget resets the scroll state and calls updateUI, which clears old cells, picks the title
 * by source type and starts a chain. Each MailAllLQPrefab gets updateCellUI as its callback, and
 * every run of that callback builds the next cell. isBackLock blocks closing and the operation
 * buttons until the chain ends. If a level-up is pending, an effect plays and the lock lifts two
 * seconds later; otherwise it lifts at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class MailAllLQPanel : MonoBehaviour
{
	/// <summary>
	/// Selects the title text in updateUI and is passed to each cell.
	/// </summary>
	public enum DataSourceType
	{
		DST_Mail,
		DST_Loot,
		DST_Tool
	}

	public int awardExp;

	public GameObject OperationButton1;

	public GameObject OperationButton2;

	public UILabel OperationLabel1;

	public UILabel OperationLabel2;

	public UILabel OperationTishiLabel;

	private Callback callOperation1;

	private Callback callOperation2;

	private string nameOperation1;

	private string nameOperation2;

	public UILabel titleLabel;

	public UIPanel scrollPanel;

	public UIScrollView scrollView;

	public SpringPanel m_springPanel;

	public GameObject cellObject;

	public GameObject rootNode;

	private int cellListNumber;

	private GameObject playerUpgradeFX;

	private ArrayList m_list;

	private MailAllLQPanel.DataSourceType m_type;

	/// <summary>
	/// Set while cells are still being added or the level-up effect plays. Back and operation
	/// clicks are ignored while it is set.
	/// </summary>
	private bool isBackLock;

	public UILabel yijianlingquLabel;

	private ArrayList cellArray = new ArrayList();

	/// <summary>
	/// Index of the next list entry that updateCellUI will build.
	/// </summary>
	private int cellIndex;

	/// <summary>
	/// Visible scroll area; its height of 410 decides when the spring target starts following the
	/// content.
	/// </summary>
	private Vector2 scrollSize = new Vector2(600f, 410f);

	/// <summary>
	/// pp is the gap between cells, and HH is the total height of the cells placed so far.
	/// </summary>
	private float pp;

	private float HH;

	public static MailAllLQPanel instance = null;

	private void initLabel()
	{
		this.yijianlingquLabel.text = LocalizationLoader.getNS(40176);
	}

	private void Start()
	{
		this.initLabel();
	}

	private void Awake()
	{
		MailAllLQPanel.instance = this;
	}

	/// <summary>
	/// A button shows when it has a name or a callback. With only button 1 it is centred at x 0;
	/// with button 2 present, the two sit at x -130 and 130. A null tishi hides the hint label.
	/// </summary>
	public void setOperation(string tishi, string name1 = null, Callback call1 = null, string name2 = null, Callback call2 = null)
	{
		this.nameOperation1 = name1;
		this.callOperation1 = call1;
		this.nameOperation2 = name2;
		this.callOperation2 = call2;
		if (tishi == null)
		{
			this.OperationTishiLabel.gameObject.SetActive(false);
		}
		else
		{
			this.OperationTishiLabel.gameObject.SetActive(true);
			this.OperationTishiLabel.text = tishi;
		}
		if (this.nameOperation1 == null && this.callOperation1 == null)
		{
			this.OperationButton1.SetActive(false);
		}
		else
		{
			this.OperationButton1.SetActive(true);
			this.OperationLabel1.text = this.nameOperation1;
		}
		if (this.nameOperation2 == null && this.callOperation2 == null)
		{
			this.OperationButton2.SetActive(false);
		}
		else
		{
			this.OperationButton2.SetActive(true);
			this.OperationLabel2.text = this.nameOperation2;
		}
		if (this.nameOperation2 == null && this.callOperation2 == null)
		{
			if (this.nameOperation1 != null || this.callOperation1 != null)
			{
				this.OperationButton1.transform.localPosition = new Vector3(0f, -240f, 0f);
			}
		}
		else
		{
			this.OperationButton1.transform.localPosition = new Vector3(-130f, -240f, 0f);
			this.OperationButton2.transform.localPosition = new Vector3(130f, -240f, 0f);
		}
	}

	public void initWidget(ArrayList list, MailAllLQPanel.DataSourceType type)
	{
		if (this.playerUpgradeFX == null)
		{
			// The level-up effect is created once, reused across openings, and kept hidden until
			// showPlayerUpgrade.
			this.playerUpgradeFX = SanguoPlayer.getAreaFXName("主角升级特效", base.gameObject, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 380f));
		}
		this.playerUpgradeFX.SetActive(false);
		this.m_type = type;
		this.m_list = list;
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, -800f);
		this.cellIndex = 0;
		this.HH = 0f;
		this.pp = 8f;
		// (410 + 8) / 2 = 209; the panel position, the clip offset and the spring target all start
		// from this value.
		float num = (this.scrollSize.y + this.pp) / 2f;
		this.scrollPanel.transform.localPosition = new Vector3(0f, num, 0f);
		this.scrollPanel.clipOffset = new Vector2(0f, -1f * num);
		this.m_springPanel.target = new Vector3(0f, num, 0f);
		// Clears buttons and the hint left over from an earlier use.
		this.setOperation(null, null, null, null, null);
		this.updateUI();
	}

	private void updateUI()
	{
		for (int i = 0; i < this.cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.cellArray[i]);
		}
		this.cellArray.Clear();
		if (this.m_type == MailAllLQPanel.DataSourceType.DST_Mail)
		{
			this.titleLabel.text = LocalizationLoader.getNS(40176);
		}
		if (this.m_type == MailAllLQPanel.DataSourceType.DST_Loot)
		{
			this.titleLabel.text = LocalizationLoader.getNS(40216);
		}
		if (this.m_type == MailAllLQPanel.DataSourceType.DST_Tool)
		{
			this.titleLabel.text = LocalizationLoader.getNS(40703);
		}
		this.isBackLock = true;
		this.updateCellUI();
	}

	private void updateCellUI()
	{
		// Each call builds a single cell, and that cell calls this method again to ask for the
		// next one.
		if (this.cellIndex < this.m_list.Count)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.cellObject) as GameObject;
			gameObject.transform.parent = this.rootNode.transform;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			// Cells stack downward below the height used so far, offset by half a gap; the first
			// cell sits at y -4.
			gameObject.transform.localPosition = new Vector3(0f, -1f * this.HH - this.pp / 2f, 0f);
			MailAllLQPrefab component = gameObject.GetComponent<MailAllLQPrefab>();
			component.initWidget(this.m_list[this.cellIndex], new Callback(this.updateCellUI), this.m_type);
			Vector2 size = component.getSize();
			this.HH += size.y + this.pp;
			this.cellArray.Add(gameObject);
			float y;
			// Until the content is taller than the 410 view, the target stays at 209. After that
			// it follows the bottom: HH 600 gives 600 - 209 = 391.
			if (this.HH < this.scrollSize.y)
			{
				y = (this.scrollSize.y + this.pp) / 2f;
			}
			else
			{
				y = this.HH - (this.scrollSize.y + this.pp) / 2f;
			}
			this.m_springPanel.target = new Vector3(0f, y, 0f);
			// Re-enabling the spring component makes it move again toward the new target.
			this.m_springPanel.enabled = false;
			this.m_springPanel.enabled = true;
			// The index advances before play, so a callback fired from play builds the next entry
			// rather than this one again.
			this.cellIndex++;
			component.play();
		}
		else if (this.IsPlayerUpgrade())
		{
			// A short delay comes before the level-up effect, and the back lock stays on until
			// noTouch runs.
			LeanTween.delayedCall(base.gameObject, 0.1f, new Action(this.showPlayerUpgrade));
		}
		else
		{
			this.isBackLock = false;
		}
	}

	private void scrollViewClear()
	{
		for (int i = 0; i < this.cellArray.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.cellArray[i]);
		}
		this.cellArray.Clear();
	}

	public void OnBackClicked()
	{
		if (!this.isBackLock)
		{
			base.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
		}
	}

	public void OnOperation1Clicked()
	{
		if (!this.isBackLock)
		{
			if (this.callOperation1 != null)
			{
				this.callOperation1();
			}
			this.OnBackClicked();
		}
	}

	public void OnOperation2Clicked()
	{
		if (!this.isBackLock)
		{
			if (this.callOperation2 != null)
			{
				this.callOperation2();
			}
			this.OnBackClicked();
		}
	}

	private bool IsPlayerUpgrade()
	{
		// A level below bufferLevel means a level-up is pending. Otherwise the deferred exp update
		// is applied right here, so this check has that side effect.
		if (SanguoPlayer.instance.level < SanguoPlayer.instance.bufferLevel)
		{
			return true;
		}
		SanguoPlayer.instance.DelayUpdatePlayerExp();
		return false;
	}

	private void showPlayerUpgrade()
	{
		this.playerUpgradeFX.SetActive(true);
		SanguoPlayer.instance.DelayUpdatePlayerExp();
		// The lock lifts two seconds after the effect starts.
		LeanTween.delayedCall(base.gameObject, 2f, new Action(this.noTouch));
		SanguoPlayer.PlayMusic(AudioSourcePrefab.AudioSourceIndex.ASI_主角升级, 1);
	}

	private void noTouch()
	{
		this.isBackLock = false;
	}
}
