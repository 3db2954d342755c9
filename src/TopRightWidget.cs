/*
 * Top-right panel that registers its instance at Awake and, in initWidget, enters and toggles its
 * GameObject off and on. Its updateUI has an empty body.
 */
using UnityEngine;


public class TopRightWidget : SanguoPanel
{
    public static TopRightWidget instance = null;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        setSanguoPanelInitData();
        onExit(false);
    }

    public void initWidget()
    {
        onEnter(true);
        updateUI();
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    void updateUI()
    {
    }
}
