/*
 * Shows a single-instance hint panel with a localized title and a caller-supplied description.
 * Awake registers the static instance and parks the panel far off screen. initWidget moves it to
 * the origin, looks up its child widgets the first time only, and fills the labels. The back
 * button parks it off screen again.
 */
using System;
using UnityEngine;

/// <summary>
/// UI function hint panel.
/// 界面提示面板.点击显示,弹出提示
/// </summary>
public class UIFunctionHintPanel : MonoBehaviour {

    public static UIFunctionHintPanel instance = null;


    private GameObject BackButtonSprite;
    private UILabel TitleLabel;
    private UILabel FunctionDescLabel;

    /// <summary>
    /// Guards initUI, so the child lookups and click binding happen once per instance however often
    /// initWidget is called.
    /// </summary>
    private bool isRead = false;
    private string descStr = string.Empty;
    private void Awake()
    {
        instance = this;
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
    /// <summary>
    /// Inits the widget.
    /// </summary>
    public void initWidget(string str)
    {
        gameObject.transform.localPosition = Vector3.zero;
        descStr = str;
        initUI();
        updateUI();
    }
    /// <summary>
    /// Inits the user interface.
    /// </summary>
    private void initUI()
    {
        if (isRead == false)
        {
            BackButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "BackButtonSprite");
            TitleLabel = SanguoPlayer.getObjByName(this.gameObject, "TitleLabel").GetComponent<UILabel>();
            FunctionDescLabel = SanguoPlayer.getObjByName(this.gameObject, "FunctionDescLabel").GetComponent<UILabel>();

            UIEventListener.Get(BackButtonSprite).onClick = ButClicked;
            
            isRead = true;
        }
    }
    /// <summary>
    /// Updates the user interface.
    /// </summary>
    private void updateUI()
    {
        TitleLabel.text = LocalizationLoader.getNS(40423);
        // The description is wrapped in NGUI colour markup: the leading hex tag sets the colour
        // and [-] restores the previous one.
        FunctionDescLabel.text = "[C69E6B]" + descStr + "[-]";
    }
    /// <summary>
    /// Buts the clicked.
    /// </summary>
    /// <param name="obj">Object.</param>
    private void ButClicked(GameObject obj)
    {
        AudioSourcePrefab.instance.audio[12].Play();
        // Hiding is done by moving, not deactivating, so the GameObject stays active and its
        // cached widgets and listener remain in place.
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
}
