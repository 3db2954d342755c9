/*
 * Lets the player enter a code and claim its reward. Awake hides the panel by moving it far off
 * screen. initWidget brings it back, sets the texts and binds the claim button. A non-blank code
 * is sent to the server, while a blank one raises a popup with only one button. The reply is read
 * as a byte and then a reward, which is shown in the reward popup before the input text is
 * cleared.
 */
using UnityEngine;
using System.Collections;

public class ActivityAwardCodeWidget : MonoBehaviour {
    public static ActivityAwardCodeWidget instance = null;
    UIInput InputACode; GameObject LQButton;
    void Awake()
    {
        instance = this;
        // Hidden by offset, not deactivation, so the object stays active; OnBackClicked uses the
        // same offset.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
    void Start()
    {

    }

    public void initWidget()
    {
        SanguoPlayer.getObjByName(this.gameObject, "Label_DES1").GetComponent<UILabel>().text = LocalizationLoader.getNS(30314);
		this.gameObject.transform.localPosition = new Vector3(0,0,0);
		
		LQButton = SanguoPlayer.getObjByName(this.gameObject, "LQButton");
		UILabel btn_label = LQButton.GetComponentInChildren<UILabel>();
		if(btn_label != null){
			btn_label.text = LocalizationLoader.getNS(30032);
		}
		InputACode = SanguoPlayer.getObjByName(this.gameObject, "InputACode").GetComponent<UIInput>();
		// Assigning onClick replaces any handler from an earlier initWidget call instead of
		// stacking another.
		UIEventListener.Get(LQButton).onClick = FunBtnClick;
	}
	
	
    void Update()
    {

    }

    public void FunBtnClick(GameObject obj)
    {
        string t_code = InputACode.label.text.ToString();
         // Trim is used only for the blank check; the untrimmed text is what gets sent.
         if (t_code.Trim().Length > 0)
         {
             SanguoNetFormations netFormations = new SanguoNetFormations();
             netFormations.getCodeAward(t_code,HandleMsgGetAward);
         }
         else
         {
             PopupLayer.instance.initWidget(LocalizationLoader.getNS(30244), null, null);
             PopupLayer.instance.setShow2Button(false);
         }
    }

    public void HandleMsgGetAward(NetMessageModel message)
    {
        Debug.Log("请求获取奖励码奖励返回");
        // This byte is read only to move past it to the reward that follows.
        byte type = message.ReadByte();
        SanguoReward templateToReward = message.ReadReward();
        ArrayList arr = new ArrayList();
        arr.Add(templateToReward);
        AwardPopupPanel.instance.initWidget(arr,null,AwardPopupPanel.AwakePopupType.APT_Node);
        InputACode.label.text = string.Empty;
    }

    public void OnBackClicked()
    {
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
}
