/*
 * Shows the equipment held in InlayWidget.instance.bufferEquip: its item box, three socket widgets
 * and the hero wearing it. updateEquipDetail passes each socket -1 when not drilled, 0 when
 * drilled but empty, and otherwise the gem's sid. Clicking the item box hands control back to
 * InlayWidget, and OnGemClicked queues a notice when the equipment's quality is too low for socket
 * 2 or 3.
 */
using System;
using UnityEngine;

public class EquipDetail : MonoBehaviour
{
	public static EquipDetail instance;
	public UIWidget widget1;
	public UIWidget widget2;
	public UILabel nameLabel;
	public UIWidget[] widget;
	public GameObject equipObjectNode;
	private GameObject equipObject;
	public UILabel tishiLabel;
	/// <summary>
	/// Highlighted socket index, where -1 means none; each refresh resets it, and updateHi forwards
	/// new values to all three sockets.
	/// </summary>
	public int hiIndex = -1;
	
	public EquipDetail ()
	{
	}
	
	private void initLabel ()
	{
		tishiLabel.text = LocalizationLoader.getNS (40335);
	}
	
	private void Start ()
	{
		initLabel ();
	}
	
	void Awake ()
	{
		instance = this;
	}
	
	public void updateEquipDetail ()
	{
		if (equipObject == null) {
			// The item box is created once and reused on later refreshes.
			equipObject = UnityEngine.Object.Instantiate (SanguoPlayer.getPrefabGameObject ("UI/Prefab/itembox")) as GameObject;
			equipObject.transform.parent = equipObjectNode.transform;
			
			equipObject.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
			equipObject.transform.localPosition = new Vector3 (0, 0, 0);
		}
		
		SanguoEquip equip = InlayWidget.instance.bufferEquip;
		hiIndex = -1;
		if (equip == null) {
			setShowAndHide (false);
			
			for (int i = 0; i < 3; i++) {
				GemWidget gw = widget [i].GetComponent<GemWidget> ();
				gw.setGemSid (-1, i, hiIndex);
			}
		} else {
			setShowAndHide (true);
			ItemBox itembox = equipObject.GetComponent<ItemBox> ();
			itembox.setItem (equip, -1);
			itembox.callback1 = callback;
			
			for (int j = 0; j < 3; j++) {
				// Only the first drillCount sockets are open, and any others are passed -1.
				if (j < equip.drillCount) {
					GemWidget gw = widget [j].GetComponent<GemWidget> ();
					if (equip.drillGems [j] != null) {
						SanguoGem gem = (SanguoGem)equip.drillGems [j];
						gw.setGemSid (gem.sid, j, hiIndex);
					} else {
						gw.setGemSid (0, j, hiIndex);
					}
				} else {
					GemWidget gw = widget [j].GetComponent<GemWidget> ();
					gw.setGemSid (-1, j, hiIndex);
				}
			}
			
			long heroId = SanguoPlayer.instance.getEquipOnHero (equip.id);
			// -1 means no hero wears the item, so the label pairs the localized caption with the
			// localized "none" text.
			if (heroId == -1) {
				nameLabel.text = LocalizationLoader.getNS (30077) + ":" + LocalizationLoader.getNS (30084);
			} else {
				SanguoHero hero = SanguoPlayer.instance.getHero (heroId);
				HeroTemplate ht = (HeroTemplate)HeroTemplate.manager [hero.sid];
				string s = LocalizationLoader.getNS (int.Parse (ht.name));
				nameLabel.text = LocalizationLoader.getNS (30077) + ":" + s;
			}
		}
	}
	
	private void callback (ItemBox ii)
	{
		InlayWidget.instance.OnEquipClicked ();
	}
	
	private void setShowAndHide (bool isShow)
	{
		nameLabel.gameObject.SetActive (isShow);
		equipObject.SetActive (isShow);
		// widget1 appears only when no equipment is selected, and widget2 appears otherwise.
		widget1.gameObject.SetActive (!isShow);
		widget2.gameObject.SetActive (isShow);
	}
	
	public void updateHi (int hiIn)
	{
		hiIndex = hiIn;
		
		for (int i = 0; i < 3; i++) {
			GemWidget gw = widget [i].GetComponent<GemWidget> ();
			gw.updateHi (hiIndex);
		}
	}
	
	public int getGemIndex ()
	{
		return hiIndex;
	}
	
	public void OnGemClicked (GameObject obj)
	{
		if (InlayWidget.instance.bufferEquip == null) {
			return;
		}
		
		EquipTemplate et = EquipTemplate.getTemplate (InlayWidget.instance.bufferEquip.sid);
		
		// The socket's tag must parse as an integer. Socket 2 needs quality 3 or higher and socket
		// 3 needs quality 5 or higher, otherwise a notice is queued.
		if (int.Parse (obj.tag) == 2 && et.quality < 3) {
			SanguoHome.xialaList.Add (LocalizationLoader.getNS (40789));
		}
		
		if (int.Parse (obj.tag) == 3 && et.quality < 5) {
			SanguoHome.xialaList.Add (LocalizationLoader.getNS (40790));
		}
	}
}
