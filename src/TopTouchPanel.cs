using UnityEngine;

/// <summary>
/// A panel that registers itself and starts hidden. It adds no other behaviour.
/// </summary>
public class TopTouchPanel : SanguoPanel {

    // Use this for initialization
	void Awake () {

        setSanguoPanelInitData();
        onExit(false);
    }
}
