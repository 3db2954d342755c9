/*
 * Shows the server picker as a grid built from LoginPanel.serverList. create fills the
 * recent-server labels from the saved server id, stores the callback and lays out one ServerButton
 * cell per server. Picking a cell or the recent entry destroys the cells and passes the server to
 * the stored callback. Clicking the background moves the panel off screen, rebuilds the cells and
 * shows the login panel again.
 */
using UnityEngine;
using System;
using System.Collections;

public class ServerList : MonoBehaviour  {
	
	public GameObject cell;
	public GameObject RootNode;

	public UILabel zuijinLabel;
	public UILabel quanbuLabel;

	public UILabel quLabel;
	public UILabel quNameLabel;

	/// <summary>
	/// The grid has listNumber columns of cellSize cells.
	/// </summary>
	private int listNumber = 2;
	private Vector2 cellSize = new Vector2(337,80);
	
	private ArrayList serverObj = new ArrayList();
	public Callback<SanguoServerTemplate> function;
	public GameObject BgCollider;

    private void Start()
    {
        BgCollider = SanguoPlayer.getObjByName(gameObject, "BgCollider");
        UIEventListener.Get(BgCollider).onClick = CloseServerList;
    }
    public void CloseServerList(GameObject obj)
    {
		// The panel is moved off screen rather than deactivated, and the cells are rebuilt right
		// away.
		gameObject.transform.localPosition = new Vector3 (1280, 0, 0);
        initUI();
        gameObject.transform.parent.gameObject.GetComponent<LoginPanel>().setDengluUI(true);
    }
	
	public void create(Callback<SanguoServerTemplate> fun)
	{
		zuijinLabel.text = SanguoPlayer.getColor10To16 ("243.241.227") + LocalizationLoader.getNS(40474) + "[-]";
		quanbuLabel.text = SanguoPlayer.getColor10To16 ("243.241.227") + LocalizationLoader.getNS(40475) + "[-]";
        gameObject.SetActive(true);
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
		if (LoginPanel.defaultServerIndex != string.Empty)
		{
			quLabel.text = "[94E134]*[-]";
			quNameLabel.text = "[94E134]*[-]";
			// int.Parse throws if the saved text is not numeric. If no server matches, the labels
			// keep the placeholder text set just above.
			int serIndex1 = int.Parse(LoginPanel.defaultServerIndex);
			
			for (int i = 0; i < LoginPanel.serverList.Count; ++i)
            {
				SanguoServerTemplate ste = LoginPanel.serverList[i];
				if (ste.serverId == serIndex1)
				{
					quLabel.text = "[94E134]S" + ste.regionIndex + "[-]";
					quNameLabel.text = "[94E134]" + ste.serverName + "[-]";
					break;
				}
			}
		}
		else
		{
			quLabel.text = string.Empty;
			quNameLabel.text = string.Empty;
		}
		function = fun;
		initUI();
	}

	private void initUI()
	{
        // Old cells are destroyed first so that repeated create calls don't stack grids.
        for (int i = 0; i < serverObj.Count; i++)
        {
            UnityEngine.Object.Destroy((GameObject)serverObj[i]);
        }
        serverObj.Clear();

        for(int k = 0; k < LoginPanel.serverList.Count; ++k)
		{
            GameObject obj = UnityEngine.Object.Instantiate(cell) as GameObject;
			obj.transform.parent = RootNode.transform;//根
			obj.transform.localScale = new Vector3(1, 1, 1);
			// With two columns, k = 3 gives column 1 and row 1; -3 / 2 truncates to -1, so the
			// cell sits at (337, -80).
			obj.transform.localPosition = new Vector3((k % listNumber) * cellSize.x, -k / listNumber * cellSize.y, 0);
			
			ServerButton sb = obj.GetComponent<ServerButton>();
			sb.create(LoginPanel.serverList[k], k);
			sb.setCallback(OnCallClicked);          
			
			serverObj.Add(obj);
		}
	}

	public void OnCallClicked(SanguoServerTemplate da)
	{
        for (int i = 0; i < serverObj.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)serverObj[i]);
		}
		serverObj.Clear();
		
		// function must already be set by create before any cell can be clicked.
		function(da);
	}

	public void OnZuijinClicked()
	{
		SanguoServerTemplate sst= null;
		if (LoginPanel.defaultServerIndex == string.Empty)
		{
			return;
		}
		int serIndex = int.Parse(LoginPanel.defaultServerIndex);
		for (int i = 0; i < LoginPanel.serverList.Count; ++i)
        {
			SanguoServerTemplate cur = LoginPanel.serverList[i];
			if (cur.serverId == serIndex)
			{
				sst = cur;
				quLabel.text = "[94E134]" + sst.regionIndex + "S[-]";
				quNameLabel.text = "[94E134]" + sst.serverName  + "[-]";
                break;
			}
		}
		// When the saved server is not in the current list, nothing is selected and the callback
		// is not called.
		if (sst != null)
		{
			function(sst);
		}
	}
}
