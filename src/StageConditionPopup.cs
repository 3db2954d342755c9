/*
 * Shows up to three star conditions for a stage and turns on the marker for each one the player's
 * saved stage record has earned; OnBackClicked just deactivates the popup.
 */
using UnityEngine;

public class StageConditionPopup : MonoBehaviour 
{
	public UILabel[] textLabel; //0.1.2
	public GameObject[] hiStageObj; // 0.1.2
	public UILabel tishiLabel;
	
	public void OnBackClicked()
	{
		this.gameObject.SetActive(false);
	}
	
	/*设置当前关卡的限制信息*/
	public void initWidget(int stage)
	{
		tishiLabel.text = LocalizationLoader.getNS(40202);
		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = new Vector3(0, 0, -800);
		StageTemplate tmp = StageTemplate.getTemplate(stage);
		SanguoStage Stage;
		if(SanguoPlayer.instance.stageList.ContainsKey(stage))
		{
			Stage= SanguoPlayer.instance.stageList[stage]; 
		}
		else 
		{				
			Stage = null;
		}
		// A slot past the template's condition count gets fixed text and its marker is left as it
		// was; a missing stage record or a star value of 0 hides the marker.
		for(int i = 0; i < 3; i ++)
		{
			if(i<tmp.starConditionSids.Length)
			{
				textLabel[i].text = LocalizationLoader.getNS(tmp.starConditionSids[i]);
				if(Stage == null || Stage.stars[i] == 0)
				{
					hiStageObj[i].SetActive(false);
				}
				else
				{
					hiStageObj[i].SetActive(true);
				}
			}
			else
			{
				textLabel[i].text =LocalizationLoader.getNS(30084);
			}
		}
	}
}
