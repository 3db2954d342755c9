/*
 * Runs a shared minesweeper-style board and a ranking list for a guild activity, with the server
 * deciding whether each touch is accepted. A board reply is parsed by createCleanMineInit into
 * mineMap, setMineMap derives neighbour counts and empty regions and rebuilds the cell grid, and
 * updateUI redraws the ranking, touch totals and cooldown. A tap goes callLeiPre →
 * sendCleanMine(send true), which sends the indices of the cells to reveal. returnCleanMineTouch
 * then either rebuilds from a fresh board or replays sendCleanMine(send false) to reveal the same
 * cells locally. bufferX, bufferY, isLei and list carry the touched cell and its result between
 * request and reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIGuildCleanMineWidget : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake so other widgets can reach the panel.
	/// </summary>
	public static UIGuildCleanMineWidget instance = null;

    public UILabel touchMineLabel;
    public UILabel touchAllLabel;
    /// <summary>
    /// Scrolling is switched off in updateUI whenever there are fewer than 11 ranked players.
    /// </summary>
    public UIScrollView scrollView;

	public UnityEngine.GameObject cellObject;
	public UnityEngine.GameObject rootNode;
	/// <summary>
	/// Holds one cell per board square in x-major order, so square (x, y) is at index x * mineMapY
	/// + y; sendCleanMine and returnCleanMineTouch rely on this order.
	/// </summary>
	private System.Collections.ArrayList cellArray = new System.Collections.ArrayList();
	private Vector2 cellSize = new Vector2(63, 63);
	
	/// <summary>
	/// mineMapX columns are laid out left to right and mineMapY rows top to bottom, giving 96
	/// squares; every index fits in the byte sent by sendCleanMine.
	/// </summary>
	private int mineMapX = 12;
	private int mineMapY = 8;
	
	/// <summary>
	/// mineMap[x][y][0] is -1 for a mine, a positive neighbour-mine count, or a shared value of -2,
	/// -3 and so on for each connected area with no neighbouring mines; mineMap[x][y][1] is 1 once
	/// revealed and 0 while hidden.
	/// </summary>
	private int[][][] mineMap;
	
	private int mineCount = 16;
	
	/// <summary>
	/// getCleanMineGameOver sets the state after every board change, and callLeiPre accepts taps
	/// only in CMST_jinxinzhong.
	/// </summary>
	private enum CleanMineStateType
	{
		CMST_jinxinzhong,
		CMST_shengli,
		CMST_shibai
	}
	
	private CleanMineStateType m_cleanMineState;
	
	/// <summary>
	/// Totals of mine and non-mine squares touched by all players, summed from the rank data and
	/// then raised by local touches.
	/// </summary>
	private int touchMineCount;
	private int touchAllCount;

    public UILabel kaiqiLabel;

    public UnityEngine.GameObject cellObjectRank;
    public UnityEngine.GameObject rootNodeRank;
    public System.Collections.ArrayList rankData = new System.Collections.ArrayList();
    private System.Collections.ArrayList cellArrayRank = new System.Collections.ArrayList();
    private Vector2 cellSizeRank = new Vector2(320, 56);

    public UILabel LJjinbiLabel;
    public UILabel LJgongxianLabel;
    public UILabel KCjinbiLabel;
    public UILabel KCgongxianLabel;

    public UnityEngine.GameObject cdBg;
    public UILabel cdLabel;
    /// <summary>
    /// Seconds left before the player may tap again; bufferTime keeps the fraction of a second not
    /// yet counted.
    /// </summary>
    private int mineCd;
    private float bufferTime;
    private bool isShowMindeCd;

    public UnityEngine.GameObject topWidget;

	public UILabel saoleiPaihangLabel;
	public UILabel tishiLabel;
	public UILabel leijiLabel;
	public UILabel kouchuLabel;
	public UILabel dianjiCDLabel;
	public UILabel jiangliTishiLabel;

	private void initLabel()
	{
		saoleiPaihangLabel.text = LocalizationLoader.getNS(ns.n40380);
		leijiLabel.text = LocalizationLoader.getNS(ns.n40361);
		kouchuLabel.text = LocalizationLoader.getNS(ns.n40362);
		dianjiCDLabel.text = LocalizationLoader.getNS(ns.n40363);
		tishiLabel.text = LocalizationLoader.getNS(ns.n40378);
		jiangliTishiLabel.text = LocalizationLoader.getNS(ns.n40379);
		kaiqiLabel.text = LocalizationLoader.getNS(ns.n40382);
	}

    // Update is called once per frame
    void Update() 
    {
        // Each whole second of accumulated frame time removes one second from mineCd; the while
        // loop catches up after a long frame, so a 2.3 s frame takes 2 seconds off and leaves 0.3
        // s in bufferTime.
        if (isShowMindeCd)
        {
            bufferTime += Time.deltaTime;
            if (bufferTime >= 1.0f)
            {
                while (bufferTime >= 1.0f && mineCd > 0)
                {
                    bufferTime -= 1.0f;
                    mineCd -= 1;
                }
                updateTime();
            }
        }
    }

    private void updateTime()
    {
        // Formats seconds as hh:mm:ss, so 3725 shows 01:02:05.
        int h, m, s;
        h = mineCd / 3600;
        m = mineCd / 60 % 60;
        s = mineCd % 60;
        cdLabel.text = h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2");

        // At zero the countdown stops, its background is hidden and the hint label returns.
        if (mineCd <= 0)
        {
            isShowMindeCd = false;
            cdLabel.text = string.Empty;
            cdBg.SetActive(false);
            tishiLabel.gameObject.SetActive(true);
        }
    }

	void Awake()
	{
		instance = this;
        // Parks the panel at (5000, 5000) away from view; initWidget brings it back to the origin
        // and OnClickBack parks it again.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

    public void initWidget()
    {
		initLabel();
		
		this.gameObject.transform.localPosition = new Vector3(0,0,0);

		// Counters and state are reset before the request so the reply handled in
		// returnCleanMineInit starts from a clean panel.
		m_cleanMineState = CleanMineStateType.CMST_jinxinzhong;
		touchMineCount = 0;
		touchAllCount = 0;

		SanguoNetArmyGroupActivity provider =  new SanguoNetArmyGroupActivity();
        
		provider.getCleanMineInit(new Callback<NetMessageModel>(returnCleanMineInit));
    }
	
	public void updateUI()
	{
		setTouchLabel();

        cdLabel.text = string.Empty;

        // Rank rows are rebuilt from scratch each time, so old rows are destroyed before sortRank
        // reorders rankData.
        for(int i = 0; i < cellArrayRank.Count; i++)
        {
            Destroy((UnityEngine.GameObject)(cellArrayRank[i]));
        }
        cellArrayRank.Clear();

        sortRank();

        for (int i = 0; i < rankData.Count; i++)
        {
            UnityEngine.GameObject cell = (UnityEngine.GameObject)(Instantiate(cellObjectRank)) as UnityEngine.GameObject;
            cell.transform.parent = rootNodeRank.transform;
            cell.transform.localScale = new Vector3(1, 1, 1);
            // Rows are stacked downward 56 units apart.
            cell.transform.localPosition = new Vector3(0, -1 * cellSizeRank.y * i, 0);

            CleanMineRankPrefab mineRank = cell.GetComponent<CleanMineRankPrefab>() as CleanMineRankPrefab;
            mineRank.initWidget((CleanMineRankData)(rankData[i]), i);

            cellArrayRank.Add(cell);
        }

        scrollView.enabled = true;

        // With fewer than 11 players the list is padded with empty rows up to 11 so the panel
        // always shows a full column.
        if (rankData.Count < 11)
        {
            scrollView.enabled = false;

            for (int i = rankData.Count; i < 11; i++)
            {
                UnityEngine.GameObject cell = (UnityEngine.GameObject)(Instantiate(cellObjectRank)) as UnityEngine.GameObject;
                cell.transform.parent = rootNodeRank.transform;
                cell.transform.localScale = new Vector3(1, 1, 1);
                cell.transform.localPosition = new Vector3(0, -1 * cellSizeRank.y * i, 0);

                CleanMineRankPrefab mineRank = cell.GetComponent<CleanMineRankPrefab>() as CleanMineRankPrefab;
                mineRank.initWidget(null, i);

                cellArrayRank.Add(cell);
            }
        }

        isShowMindeCd = false;
        mineCd = 0;
        bufferTime = 0;
        int mineCdTime = SanguoPlayer.instance.getStageDictValue(DailyState.MINE_CD);
        
        if (mineCdTime > 0)
        {
            // MINE_CD holds a time in seconds and getCurrentTimestamp is compared in thousandths,
            // so 1000 s against 995500 gives (1000000 - 995500) / 1000 = 4 seconds after integer
            // division.
            mineCd = (int)((mineCdTime * 1000L - SanguoPlayer.getCurrentTimestamp()) / 1000L);
            if (mineCd <= 0)
            {
                cdBg.SetActive(false);

                tishiLabel.gameObject.SetActive(true);
            }
            else
            {
                cdBg.SetActive(true);

                tishiLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            cdBg.SetActive(false);

            tishiLabel.gameObject.SetActive(true);
        }

        // Counting is switched on even when mineCd is zero; updateTime then switches it straight
        // back off.
        isShowMindeCd = true;
        updateTime();
	}
	
	void setTouchLabel()
	{
		touchMineLabel.text = touchMineCount.ToString();
		touchAllLabel.text = touchAllCount.ToString();

        // The two reward columns always sum to 800000 and 800: each touched mine moves 80000 and
        // 80 from the first pair to the second, so 3 mines show 560000/560 and 240000/240.
        LJjinbiLabel.text = (800000 - 80000 * touchMineCount).ToString();
        LJgongxianLabel.text = (800 - 80 * touchMineCount).ToString();

        KCjinbiLabel.text = (80000 * touchMineCount).ToString();
        KCgongxianLabel.text = (80 * touchMineCount).ToString();
	}
	
	void setMineMap()
	{

		// First pass: every non-mine square gets its neighbour-mine count, and squares with none
		// keep 0.
		for(int i = 0; i < mineMapX; i++)
		{
			for(int j = 0; j < mineMapY; j++)
			{
				if(mineMap[i][j][0] == 0)
				{
					mineMap[i][j][0] = getNearbyMineCount(i, j) ;
				}
			}
		}
		
		// Second pass: each still-zero square starts a new area value (-2 first, then -3 …) and
		// setConnected spreads it to all 8-connected zero squares, so one area shares one value.
		int val = -1;
		for(int i = 0; i < mineMapX; i++)
		{
			for(int j = 0; j < mineMapY; j++)
			{
				if(mineMap[i][j][0] == 0)
				{
					val--;
					mineMap[i][j][0] = val;
					setConnected(i, j, val);
				}
			}
		}
		
		// The old grid is destroyed before the new one is built, so a board reply can arrive at
		// any time.
		for(int i = 0; i < cellArray.Count; i++)
        {
			Destroy((UnityEngine.GameObject)(cellArray[i]));
        }
        cellArray.Clear();
		
		for(int i = 0; i < mineMapX; i++)
		{
			for(int j = 0; j < mineMapY; j++)
			{
				UnityEngine.GameObject cell = (UnityEngine.GameObject)(Instantiate(cellObject)) as UnityEngine.GameObject;
            	cell.transform.parent = rootNode.transform;
            	cell.transform.localScale = new Vector3(1, 1, 1);
            	// Column x is drawn at x * 63 to the right and row y at y * 63 downward.
            	cell.transform.localPosition = new Vector3(cellSize.x * i, -1 * cellSize.y * j, 0);
				
				CleanMinePrefab mineCell =  cell.GetComponent<CleanMinePrefab>() as CleanMinePrefab;
				mineCell.initWidget(new Callback<int, int>(callLeiPre), i, j, mineMap[i][j][0], mineMap[i][j][1]);
				
				cellArray.Add(cell);
			}
		}
	}
	
	/// <summary>
	/// Counts mines in the 3×3 block around (x, y), skipping squares off the board; the square
	/// itself is never a mine here because only zero squares are passed in.
	/// </summary>
	private int getNearbyMineCount(int x, int y)
	{
		int count = 0;
		for(int i = x - 1; i <= x + 1; i++)
		{
			for(int j = y - 1; j <= y + 1; j++)
			{
				if((0 <= i && i < mineMapX) && (0 <= j && j < mineMapY))
				{
					if(mineMap[i][j][0] == -1)
					{
						count++;
					}
				}
			}
		}
		return(count);
	}
	
	/// <summary>
	/// Recursive flood fill: only squares still at 0 are relabelled, so already labelled squares
	/// stop the recursion and each square is visited once.
	/// </summary>
	private void setConnected(int x, int y, int val)
	{
		for(int i = x - 1; i <= x + 1; i++)
		{
			for(int j = y - 1; j <= y + 1; j++)
			{
				if(0 <= i && i < mineMapX && j >= 0 &&  j < mineMapY && (mineMap[i][j][0] == 0))
				{
					mineMap[i][j][0] = val;
					setConnected(i, j, val);
				}
			}
		}
	}
	
    private void callLeiPre(int x, int y)
    {   

        // Only hidden squares on a running board react; during the cooldown a popup is shown and
        // nothing is sent.
        if (m_cleanMineState == CleanMineStateType.CMST_jinxinzhong && mineMap[x][y][1] == 0)
		{
            if (mineCd > 0)
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(ns.n40545), null, null);
                return;
            }
			// Kept so returnCleanMineTouch can repeat the same reveal once the server accepts it.
			bufferX = x;
			bufferY = y;
			sendCleanMine(x, y, true);
        }
    }

	private System.Collections.ArrayList list = new System.Collections.ArrayList();
    
    private int bufferX;
    private int bufferY;
    private bool isLei;
    private UnityEngine.GameObject fxCleanMine;
	/// <summary>
	/// With send true only list is filled and sent; with send false the same squares are revealed
	/// locally. Both runs must see the same mineMap for the sent and revealed squares to match.
	/// </summary>
	private void sendCleanMine(int x, int y, bool send)
	{
		list.Clear();
		if(mineMap[x][y][0] < -1)
		{
			isLei = false;
			
			// The expansion is marked on a copy so mineMap stays unchanged while the send run
			// builds its list.
			int[][][] copyMap = new int[mineMapX][][];
			for(int i = 0; i < mineMapX; i++)
			{
				copyMap[i] = new int[mineMapY][];
				for(int j = 0; j < mineMapY; j++)
				{
					copyMap[i][j] = new int[2];
				}
			}
			
			for(int i = 0; i < mineMapX; i++)
			{
				for(int j = 0; j < mineMapY; j++)
				{
					copyMap[i][j][0] = mineMap[i][j][0];
					copyMap[i][j][1] = mineMap[i][j][1];
				}
			}
			
			for(int i = 0; i < mineMapX; i++)
			{
				for(int j = 0; j < mineMapY; j++)
				{
					// Every square of the tapped empty area marks all hidden squares around it
					// with 88, so the area and its numbered border are revealed together.
					if(copyMap[i][j][0] == mineMap[x][y][0])
					{
						for(int m = i - 1; m <= i + 1; m++)
						{
							for(int n = j - 1; n <= j + 1; n++)
							{
								if(0 <= m && m < mineMapX && n >= 0 && n < mineMapY && mineMap[m][n][1] == 0)
								{
									copyMap[m][n][1] = 88;
								}
							}
						}
					}
				}
			}
			
			for(int i = 0; i < mineMapX; i++)
			{
				for(int j = 0; j < mineMapY; j++)
				{
					if(copyMap[i][j][1] == 88)
					{
						// Sends the square as index x * mineMapY + y, for example (2, 3) becomes
						// 19.
						list.Add((byte)(i * mineMapY + j));
						if(!send)
						{
							UnityEngine.GameObject mineTemp = (UnityEngine.GameObject)cellArray[i * mineMapY + j];
							CleanMinePrefab mineCell =  mineTemp.GetComponent<CleanMinePrefab> () as CleanMinePrefab;
							mineCell.setState();
							mineMap[i][j][1] = 1;
						}
					}
				}
			}
			
			if(send)
			{
				SanguoNetArmyGroupActivity provider =  new SanguoNetArmyGroupActivity();
        
        		provider.getCleanMineTouch(list, new Callback<NetMessageModel>(returnCleanMineTouch));
			}
		}
		else
		{
			// A single mine or numbered square reveals only itself; isLei records which case
			// applied for the reply handler.
			if(mineMap[x][y][0] == -1)
			{
				isLei = true;
				
				list.Add((byte)(x * mineMapY + y));
				if(!send)
				{
					UnityEngine.GameObject mineTemp = (UnityEngine.GameObject)cellArray[x * mineMapY + y];
					CleanMinePrefab mineCell =  mineTemp.GetComponent<CleanMinePrefab> () as CleanMinePrefab;
					mineCell.setState();
					mineMap[x][y][1] = 1;
				}
			}
			else
			{
				isLei = false;
				
				list.Add((byte)(x * mineMapY + y));
				if(!send)
				{
					UnityEngine.GameObject mineTemp = (UnityEngine.GameObject)cellArray[x * mineMapY + y];
					CleanMinePrefab mineCell =  mineTemp.GetComponent<CleanMinePrefab> () as CleanMinePrefab;
					mineCell.setState();
					mineMap[x][y][1] = 1;	
				}
			}
			
			if(send)
			{
				SanguoNetArmyGroupActivity provider =  new SanguoNetArmyGroupActivity();
        
        		provider.getCleanMineTouch(list, new Callback<NetMessageModel>(returnCleanMineTouch));
			}
		}
	}
				
    private void getCleanMineGameOver()
	{
		// Starts as CMST_jinxinzhong and changes only if one of the searches below finds nothing.
		m_cleanMineState = CleanMineStateType.CMST_jinxinzhong;
		
		bool isFind = false;
		for(int i =0; i < mineMapX; i++)
		{
			for(int j =0; j < mineMapY; j++)
			{
				if(mineMap[i][j][1] == 0 && mineMap[i][j][0] == -1)
				{
					isFind = true;
					break;
				}
			}
			if(isFind)
			{
				break;
			}
		}
		
		// No hidden mine left gives CMST_shibai; otherwise no hidden safe square left gives
		// CMST_shengli.
		if(!isFind)
		{
			m_cleanMineState = CleanMineStateType.CMST_shibai;
		}
		else
		{
			isFind = false;
			for(int i =0; i < mineMapX; i++)
			{
				for(int j =0; j < mineMapY; j++)
				{
					if(mineMap[i][j][1] == 0 && mineMap[i][j][0] != -1)
					{
						isFind = true;
						break;
					}
				}
				if(isFind)
				{
					break;
				}
			}
			
			if(!isFind)
			{
				m_cleanMineState = CleanMineStateType.CMST_shengli;
			}
		}
		
		// topWidget is shown once the board is finished in either way and hidden while it runs.
		if(m_cleanMineState == CleanMineStateType.CMST_shibai)
		{
			SanguoPlayer.RENRELIODebug("游戏失败");
            topWidget.SetActive(true);
		}
		else if(m_cleanMineState == CleanMineStateType.CMST_shengli)
		{
			SanguoPlayer.RENRELIODebug("游戏胜利");
            topWidget.SetActive(true);
		}
        else
        {
            topWidget.SetActive(false);
        }
    }
    public void returnCleanMineInit(NetMessageModel message)
    {
        // The first byte of the reply is read and discarded before the board data.
        message.ReadByte();
        
		createCleanMineInit(message);
    }

    public void returnCleanMineTouch(NetMessageModel message)
    {
        message.ReadByte();

        // When the touch is refused the rest of the reply holds a full board, which replaces the
        // local one.
        bool isCanTouch = message.ReadBool();

		if(!isCanTouch)
		{
			createCleanMineInit(message);
		}
		else
		{
			// Replays the tapped square's reveal, which also rebuilds list with the revealed
			// indices.
			sendCleanMine(bufferX, bufferY, false);
			
			string fxPath = string.Empty;
			if(isLei)
			{
				fxPath = "FX/UI_winmine_landmine";
			}
			else
			{
				fxPath = "FX/UI_winmine_nonlandmine";
			}

            // Only one effect exists at a time; it is attached to the tapped cell.
            if (fxCleanMine != null)
            {
                Destroy(fxCleanMine);
            }
            fxCleanMine = Instantiate(Resources.Load(fxPath)) as UnityEngine.GameObject;
			fxCleanMine.transform.parent = ((UnityEngine.GameObject)(cellArray[bufferX * mineMapY + bufferY])).transform;
			fxCleanMine.transform.localScale = new Vector3(1, 1, 1);
			fxCleanMine.transform.localPosition = new Vector3(0, 0, 0);
			
			// The player's rank entry is found by nickname and credited with the revealed count;
			// if none matches, a new entry is added.
			int i = 0;
			for(; i < rankData.Count; i++)
			{
				CleanMineRankData temp = (CleanMineRankData)rankData[i];
				if(temp.name == SanguoPlayer.instance.nickname)
				{
					if(isLei)
					{
						temp.lei += list.Count;
					}
					else
					{
						temp.gezi += list.Count; 
					}
					break;
				}
			}
			
			if(i >= rankData.Count)
			{
				CleanMineRankData temp = new CleanMineRankData();
				temp.name = SanguoPlayer.instance.nickname;
				temp.gezi = 0;
				temp.lei = 0;
				if(isLei)
				{
					temp.lei = list.Count;
				}
				else
				{
					temp.gezi = list.Count;
				}
				rankData.Add(temp);
			}
			
			if(isLei)
			{
				touchMineCount += list.Count;
			}
			else
			{
				touchAllCount += list.Count;
			}			

           // The game-over check runs before updateUI so the new state is shown in the same
           // refresh.
           getCleanMineGameOver();	
		   
		   updateUI();
		}
		
		list.Clear();
    }
	
	private void createCleanMineInit( NetMessageModel message)
	{
		// The board is rebuilt from nothing, so every square starts hidden and mine-free until the
		// reply fills it.
		mineMap = new int[mineMapX][][];
		for(int i = 0; i < mineMapX; i++)
		{
			mineMap[i] = new int[mineMapY][];
			for(int j = 0; j < mineMapY; j++)
			{
				mineMap[i][j] = new int[2];
			}
		}	
		
		// Reply layout: short square count and one byte per square (1 = revealed), byte mine count
		// and a short index per mine, then short rank count with name, byte gezi and byte lei per
		// player.
		int temp = (int)message.ReadShort();
		
		for(int i = 0; i < temp; i++)
		{
			int type = (int)message.ReadByte();
			if(type == 1)
			{
				// Index i maps to column i / mineMapY and row i % mineMapY, the same order as
				// cellArray.
				mineMap[i / mineMapY][i % mineMapY][1] = 1;
			}
			else
			{
				mineMap[i / mineMapY][i % mineMapY][1] = 0;
			}
		}
		
		temp = (int)message.ReadByte();
		for(int i = 0; i < temp; i++)
		{
			int index = (int)message.ReadShort();
			mineMap[index / mineMapY][index % mineMapY][0] = -1;
		}
		
		setMineMap();
		showMap();
		
		// Touch totals are recomputed from the rank entries rather than kept from before.
		rankData.Clear();
		touchAllCount = 0;
		touchMineCount = 0;
		
		temp = message.ReadShort();
		for(int i = 0; i < temp; i++)
		{
			CleanMineRankData data = new CleanMineRankData();
			
			data.name = message.ReadString();
			data.gezi = (int)message.ReadByte();
			data.lei = (int)message.ReadByte();
			
			touchAllCount += data.gezi;
			touchMineCount += data.lei;
			
			rankData.Add(data);
		}
		
		getCleanMineGameOver();
		updateUI();
	}
	
	void showMap()
	{
		string temp = string.Empty;
		// Logs one text line per column; mines print as "*", counts with two leading spaces and
		// zero or area values with one space, since their minus sign takes the other column.
		for(int i =0; i<mineMapX; i++)
		{
			for(int j =0; j < mineMapY; j++)
			{
				if(mineMap[i][j][0] == -1)
				{
					temp += "  *";
				}
				else if(mineMap[i][j][0] > 0)
				{
					temp += "  " + mineMap[i][j][0];
				}
				else
				{
					temp += " " + mineMap[i][j][0];
				}
			}
			temp += "\n";
		}
		SanguoPlayer.RENRELIODebug(temp);
	}
	
	public void OnClickBack()
	{
		// Hands control back to the guild main panel and parks this one away from view.
		UiGuildMainUiWidget.instance.initWidget(false);
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

    /// <summary>
    /// One player's ranking entry: the nickname plus the gezi and lei counts added by
    /// returnCleanMineTouch.
    /// </summary>
    public class CleanMineRankData
    {
        public string name;
        public int gezi;
        public int lei;
    }

	void sortRank()
	{
		List<CleanMineRankData> list = new List<CleanMineRankData>();
		
		for(int i = 0; i < rankData.Count; i++)
		{
			list.Add((CleanMineRankData)rankData[i]);	
		}
		
		// Orders by gezi from high to low; on equal gezi the entry with fewer lei comes first.
		SanguoPlayer.mySortList<CleanMineRankData>(list, delegate(CleanMineRankData s1, CleanMineRankData s2)
													     {
															if(s1.gezi < s2.gezi)
															{
																return 1;
															}
															else if(s1.gezi > s2.gezi)
															{
																return -1;
															}
															else
															{
																if(s1.lei > s2.lei)
																{
																	return 1;
																}
																else
																{
																	return -1;
																}
															}
														});
		
		rankData.Clear();
		for(int i = 0; i < list.Count; i++)
		{
			rankData.Add(list[i]);
		}
	}
}
