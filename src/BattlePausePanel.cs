/*
 * Fills and opens the pause panel. show localizes the titles and buttons on every call, then
 * writes the stage name, wave, combo and elapsed time. It then activates the panel and hides
 * winObj and fxObj while the guide is open.
 */
using UnityEngine;

public class BattlePausePanel : MonoBehaviour {
    // 关卡信息
    public UILabel stageNameLabel;
    public UILabel waveLabel;
    public UILabel maxComboLabel;
    public UILabel timeLabel;

    public GameObject winObj;
    public GameObject fxObj;

    // 多语化支持
    public UILabel mcTitleLabel;
    public UILabel timeTitleLabel;
    public UILabel skillWarnTitleLabel;
    public UILabel onLabel;
    public UILabel offLabel;
    public UILabel exitLabel;
    public UILabel resumeLabel;

    public void show(string name, int cw, int tw, int mc, int tins)
    {
        mcTitleLabel.text = LocalizationLoader.getNS(50024) + "   :";
        timeTitleLabel.text = LocalizationLoader.getNS(50028) + "      :";
        skillWarnTitleLabel.text = LocalizationLoader.getNS(50029);
        onLabel.text = LocalizationLoader.getNS(50030);
        offLabel.text = LocalizationLoader.getNS(50031);
        exitLabel.text = LocalizationLoader.getNS(50032);
        resumeLabel.text = LocalizationLoader.getNS(50033);

        stageNameLabel.text = name;
        // cw and tw are shown as current over total wave, for example WAVE    2/3.
        waveLabel.text = "WAVE    " + cw + "/" + tw;
        maxComboLabel.text = mc.ToString();

        // tins is in seconds and is split into zero-padded minutes and seconds. For example, 125
        // gives 2 and 5, shown as 02:05. A value of 6000 or more shows three minute digits.
        int minutes = tins / 60;
        int seconds = tins % 60;
        string minutesText = minutes >= 10 ? minutes.ToString() : "0" + minutes;
        string secondsText = seconds >= 10 ? seconds.ToString() : "0" + seconds;
        timeLabel.text = minutesText + ":" + secondsText;

        // 打开
        gameObject.SetActive(true);

        if(GuideManage.isOpenGuide)
        {
            winObj.SetActive(false);
            fxObj.SetActive(false);
        }
        else
        {
            winObj.SetActive(true);
            fxObj.SetActive(true);
        }
    }	
}
