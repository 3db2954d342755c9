using UnityEngine;

/// <summary>
/// HP bar that follows a character. init links bar and character both ways, picks an element icon
/// for kinds 1 to 5 (other kinds leave the icon unchanged), and chooses the left-side or other bar
/// sprite. Update projects a point above the character into 1280×720 UI coordinates each frame.
/// </summary>
public class BattleHPBarOnCharacter : MonoBehaviour {
	private Character character;
	public UISprite hp;
	public UISprite shuxingIcon;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (character != null) {
			// The height scales with volumeFactor, e.g. 2 puts the bar 5.2 units up.
			Vector3 pos = Camera.main.WorldToScreenPoint(character.transform.position + new Vector3(0, 2.6f, 0) * character.volumeFactor);
			Vector3 pos2 = new Vector3(pos.x / Camera.main.pixelWidth * 1280 - 640, pos.y / Camera.main.pixelHeight * 720 - 360, 0);
			transform.localPosition = pos2;
		}
	}

	public void init(Character c) {
		character = c;
		c.setHPBar(this);

		switch (c.getKind()) {
		case 1:
			shuxingIcon.spriteName = "shuxingfeng";
			break;
		case 2:
			shuxingIcon.spriteName = "shuxingshui";
			break;
		case 3:
			shuxingIcon.spriteName = "shuxinghuo";
			break;
		case 4:
			shuxingIcon.spriteName = "shuxingguang";
			break;
		case 5:
			shuxingIcon.spriteName = "shuxingan";
			break;
		}

		if (c.side == Character.Side.SIDE_LEFT) {
			hp.spriteName = "renwuxuetiao";
		} else {
			hp.spriteName = "guaiwuxutiao";
		}
	}
}
