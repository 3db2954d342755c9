/*
 * Lists arena battle reports with the latest battle first. initWidget stores the array and calls
 * updateUI. updateUI calls sortReport to fill m_listReport, destroys the previous cells and
 * creates one cell per report, stacked by cell height.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ArenaReportPanel : SanguoPanel {
	private Vector2 cellSize = new Vector2(682, 94);
	public UIScrollView scrollView;
	public GameObject reportPrefab;
	public GameObject rootNode;
	
	private SanguoArenaReport[] arenaReport;
	ArrayList reportArray = new ArrayList();

	public UILabel zhandoujiluLabel;

	private void initLabel() {
		zhandoujiluLabel.text = LocalizationLoader.getNS(40158);
	}
	
	void Start() {
		initLabel();
	}
	
	public void initWidget(SanguoArenaReport[] arenaReport) {
		onEnter(false, false);
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		
		this.arenaReport = arenaReport;
		updateUI();
	}
	
	public void updateUI() {
		sortReport();
		// 删除战报cell
		for (int i=0; i<reportArray.Count; i++) {
			Destroy((GameObject)reportArray[i]);
		}
		reportArray.Clear();
		
		for (int i=0; i<m_listReport.Count; i++) {
			GameObject reportObj = Instantiate(reportPrefab) as GameObject;
			reportObj.transform.parent = rootNode.transform;
			reportObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Row i is placed at y = -94 * i.
			reportObj.transform.localPosition = new Vector3(0, -cellSize.y * i, 0);
			
			ReportPrefab reportPrefabScript = reportObj.GetComponent<ReportPrefab>();
			reportPrefabScript.initWidget(m_listReport[i]);
			
			reportArray.Add(reportObj);
		}
	}

	private List<SanguoArenaReport> m_listReport = new List<SanguoArenaReport>();
	private void sortReport() {
	    m_listReport.Clear();
	    // A null array leaves m_listReport empty, so no cells are drawn.
	    if (arenaReport != null) {
	        List<SanguoArenaReport> sortedList = new List<SanguoArenaReport>();
  		    for (int i=0; i<arenaReport.Length; i++) {
			    SanguoArenaReport item = arenaReport[i];
			    sortedList.Add(item);
		    }
	        // Returning 1 when s1 is earlier puts later battleTime values first; times 100 and 200
	        // end up ordered 200, then 100.
	        SanguoPlayer.mySortList(sortedList, delegate (SanguoArenaReport s1, SanguoArenaReport s2) {
                if (s1.battleTime < s2.battleTime) {
                    return 1;
                }
                return -1;
	        });
		    m_listReport = sortedList;
	    }
	}

	public void OnBackClicked() {
		onExit(false);
	}
}
