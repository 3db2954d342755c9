/*
 * Holds sprite references for a player's battle portrait for other code to fill; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class BattlePlayerUI : MonoBehaviour {
    public UISprite cover;
    public UISprite smallSprite1;
    public UISprite smallSprite2;
    public UISprite bigSprite;
    public UISprite hpSprite;
    public UISprite avatarSprite;
    public UISprite zhiyeSprite;
    public UISprite bgSprite;

	void Start () {
	}
	
	void Update () {
	}
}
