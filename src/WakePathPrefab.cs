/*
 * One node on a hero's awakening path. initWidget stores the hero and the node index and rebuilds
 * the node. Every tenth node (index 9, 19, …) is a big awakening that shows a skill item cell;
 * other nodes show an attribute bonus on alternating sides. Nodes with an index below
 * hero.awakenCount are drawn as reached. The node whose index equals awakenCount gets an effect
 * and stores its icon in the static wakeMoveStartPosGame, which getWakeMoveStartPos converts to UI
 * coordinates.
 */
using UnityEngine;
using System.Collections;

public class WakePathPrefab : MonoBehaviour {

	//物体变量
	public static GameObject wakeMoveStartPosGame;

	public GameObject iconNode;
	public UISprite iconSprite;

	public GameObject rootNode;
	public GameObject cellObject;
	private GameObject fxGame;
	public GameObject attrNode;
	public UILabel attrName;
	public UILabel attrValue;

	public UISprite pathSprite;

	//居中提示字样
	public UILabel tishiLabel;
	//数据变量
	private SanguoHero m_hero;
	private int m_index;

	/// <summary>
	/// Holds the item cells this node instantiated, so a rebuild can destroy the old ones first.
	/// </summary>
	private ArrayList cellArray = new ArrayList();

	public void initWidget(SanguoHero hero,int index){
		m_hero = hero;
		m_index = index;
		updateUI ();
	}
	//Wake/wake1/Box Scroll View/Grid/Panel(10*N)/ItemCell
	private void updateUI(){
		//清楚缓存
		for (int i = 0; i < cellArray.Count; i++) {
			Destroy((GameObject)cellArray[i]);
		}
		cellArray.Clear ();
		
		// The modulo test below makes index 9, 19, 29 and so on the big nodes.
		HeroTemplate t = HeroTemplate.getTemplate (m_hero.sid);
		//是不是每10个英雄
		if ((m_index + 1) % 10 == 0) {
			//不居中提示
			tishiLabel.gameObject.SetActive(false);
			
			attrValue.gameObject.SetActive(false);
			attrNode.gameObject.SetActive(false);
			//图标
			iconSprite.transform.localScale = new Vector3(1,1,1);
			
			//加格子
			GameObject obj = Instantiate (cellObject)as GameObject;
			obj.transform.parent = rootNode.transform;
			// Shrinks the item cell to 0.36 scale so it fits inside the node.
			obj.transform.localScale = new Vector3(0.36f,0.36f,1);
			obj.transform.localPosition = new Vector3(0,0,0);
			
			//找到技能表
			int sid = t.wakeSkillsInts[SanguoPlayer.getHeroBigWakeCount(m_index + 1) - 1];
			SanguoItem item = new SanguoItem();
			item.sid = sid;
			item.type = 32;
			ItemBox box = obj.GetComponent<ItemBox>();
			box.setItem(item,-1);
			box.setNumberLabel(false);
			box.setLvlLabel(false);
			
			//加入数组
			cellArray.Add(obj);
			
			//当英雄等级小于该觉醒等级
			if(m_hero.level < SanguoPlayer.getPalyerWakeLvl(m_index + 1)){
				// Shows the required level, as "Lv.N" inside localized text in parentheses, while
				// the hero is below it.
				tishiLabel.gameObject.SetActive(true);
				
				string lvStr = "Lv."+SanguoPlayer.getPalyerWakeLvl(m_index + 1);
				tishiLabel.text = "(" +string.Format(LocalizationLoader.getNS(40082),lvStr)+ ")";
			}
			
		} else {
			//不居中提示
			tishiLabel.gameObject.SetActive(false);
			iconSprite.transform.localScale = new Vector3(1,1,1);
			
			//重起父节点layout
			if(m_index%2 == 0){
				// Even indexes put the icon at x 51 with left-pivoted labels at 82; odd indexes
				// mirror this to negative x. The path rotates 140° or 40°, which gives the zigzag.
				iconNode.transform.localPosition = new Vector3(51,0,0);
				pathSprite.transform.localRotation = Quaternion.Euler(new Vector3(0,0,140));

				attrNode.transform.localPosition = new Vector3(82,0,0);
				attrValue.pivot = UIWidget.Pivot.Left;
				attrName.pivot = UIWidget.Pivot.Left;
				attrValue.transform.localPosition = new Vector3(0,-10,0);
				attrName.transform.localPosition = new Vector3(0,10,0);
				
			}else{
				iconNode.transform.localPosition = new Vector3(-51,0,0);
				pathSprite.transform.localRotation = Quaternion.Euler(new Vector3(0,0,40));
				
				attrNode.transform.localPosition = new Vector3(-82,0,0);
				attrValue.pivot = UIWidget.Pivot.Right;
				attrName.pivot = UIWidget.Pivot.Right;
				attrValue.transform.localPosition = new Vector3(0,-10,0);
				attrName.transform.localPosition = new Vector3(0,10,0);
			}
			
			//Icon
			int wakeId = 0; int wakeValue = 0;
			// wakeId and wakeValue are filled by ref; wakeId then indexes attrList.
			SanguoPlayer.getOccInWakeAttr(t.profession,m_index,ref wakeId,ref wakeValue);
			
			//属性
			if(m_hero.awakenCount > m_index){
				// Reached nodes use orange [F79229] and the rest a pale tone; [-] closes the NGUI
				// color tag.
				attrName.text = "[F79229]" + SanguoPlayer.instance.attrList[wakeId] + "[-]";
				attrValue.text = "[F79229]+" + wakeValue + "[-]";
			}else{
				attrName.text ="[D6C7A5]" +  SanguoPlayer.instance.attrList[wakeId] +"[-]";
				attrValue.text ="[D6C7A5]+" + wakeValue +"[-]";
			}
		}
		
		
		//特效
		if (m_hero.awakenCount == m_index) {
			// The node at index awakenCount is the first one not yet reached; the big or small
			// effect is chosen by the same every-tenth test.
			if((m_index + 1) % 10 == 0){
				fxGame = Instantiate(Resources.Load("FX/UI_awakenpoint2")) as GameObject;
			}else{
				fxGame = Instantiate(Resources.Load("FX/UI_awakenpoint1")) as GameObject;
			}
			fxGame.transform.parent = iconSprite.transform;
			fxGame.transform.localScale = new Vector3(1,1,1);
			fxGame.transform.localPosition = new Vector3(0,0,0);
			
			// A static field, so the last node built at index awakenCount supplies the start
			// position.
			wakeMoveStartPosGame = iconSprite.gameObject;
		}
		
		//连接图标
		if (m_index > 0) {
			// Every node except the first shows the path segment leading into it.
			pathSprite.gameObject.SetActive (true);
			//判断是否显示继续
			if(m_index <= m_hero.awakenCount){
				// The test uses <=, so the segment into the current node is lit too; with
				// awakenCount 3, segments 1–3 are lit.
				pathSprite.spriteName = "juexingxianduan1";
			}else{
				pathSprite.spriteName = "juexingxianduan";
			}
		} else {
			pathSprite.gameObject.SetActive (false);
		}

		
		//判断 大重生
		if((m_index + 1) % 10 == 0){
			// Big nodes use >= where small nodes use >, so a current big node already shows the
			// lit icon; with awakenCount 9, node 9 is lit.
			if(m_hero.awakenCount >= m_index){
				iconSprite.spriteName = "juexingtubiao2";
			}else{
				iconSprite.spriteName = "juexingtubiao1_1";
			}
			iconSprite.width = 76;
			iconSprite.height = 76;
		}else{
			if(m_hero.awakenCount > m_index){
				iconSprite.spriteName = "juexingtubiao2";
			}else{
				iconSprite.spriteName = "juexingtubiao1";
			}
			iconSprite.width = 64;
			iconSprite.height = 64;
		}
	}
	
	public void setFXGame(bool b){
		// Unity's object test is false if the effect was never created or has been destroyed.
		if (fxGame) {
			fxGame.SetActive(b);
		}
	}
	
	public static Vector3 getWakeMoveStartPos(){
		Vector3 res = new Vector3(0,0,0);
		//等于 UIROOT 坐标
		Vector3 wPos = SanguoHome.instance.UI_camera.WorldToScreenPoint (wakeMoveStartPosGame.transform.position);
		// Maps screen pixels to a 1280×720 space centered on the origin: on a 1920×1080 screen,
		// (960,540) becomes (0,0) and (1920,1080) becomes (640,360). The projection uses
		// UI_camera, but the pixel size comes from thisCamera.
		res = new Vector3 (wPos.x / SanguoHome.instance.thisCamera.pixelWidth * 1280 - 640, wPos.y / SanguoHome.instance.thisCamera.pixelHeight * 720 - 360, wPos.z);
		return res;
	}
}
