/*
 * Fills one invasion list entry's labels, sprites and finder box from m_invasionInfo, then keeps
 * its escape countdown ticking. RefreshItemInfo must run first. It looks up the child widgets by
 * name and picks the escape window from the entry type. It then chooses one of three states
 * (counting down, escaped or killed) from the remaining blood and the time since discovery.
 * FixedUpdate does nothing until labelTime has been found, then recomputes the remaining time
 * about once a second while CanTimeCountDown is set. Both paths write isRunAway or iskilled back
 * onto the shared InvasionInfo.
 */
using UnityEngine;
using System;

public class InvasionItemStatue : MonoBehaviour
{
		/// <summary>
		/// Discovery moment as a local DateTime, rebuilt from m_invasionInfo.m_findTime on every
		/// refresh and every countdown tick.
		/// </summary>
		private DateTime findtime;
		/// <summary>
		/// Escape window in seconds that RefreshItemInfo sets from the entry's type and copies into
		/// the entry's own escapeLimit. 5400 is 1h30m and 7200 is 2h.
		/// </summary>
		public static int EscapeLimit = 7200;
		/// <summary>
		/// Escape window in seconds for this entry only, taken from EscapeLimit on each refresh.
		/// </summary>
		private int escapeLimit = EscapeLimit;
		public InvasionInfo m_invasionInfo;
		/// <summary>
		/// Set only by RefreshItemInfo when the entry is alive and still inside its window;
		/// FixedUpdate clears it once the window runs out.
		/// </summary>
		private bool CanTimeCountDown = false;
		private UILabel labelTitle;
		private UILabel labelLevel;
		private UILabel labelBlood;
		private UILabel labelTime;
		private UILabel labelFinder;
		private UILabel labelKiller;
		private GameObject itemBox;
		private UILabel labelTz;
		private UILabel labefinderltitle;
		private UILabel labelKillertitle;

		private GameObject spriteKilled;
		private GameObject spriteRunAway;
		private UISprite spriteKorR;

		/// <summary>
		/// Seconds left until FixedUpdate next redraws the countdown; reset to 1 after each redraw.
		/// </summary>
		private float CDfixTime = 1f;

		private string ITEMBOX_PATH = "UI/prefab/itembox";

		void Start ()
		{

		}
        
		
		// Update is called once per frame
		void Update ()
		{
	
		}
	
		/// <summary>
		/// Call after m_invasionInfo is assigned. EscapeLimit is static, so setting it here changes
		/// the value every entry reads; a type other than 1 or 2 keeps whatever the last refreshed
		/// entry set.
		/// </summary>
		public void RefreshItemInfo ()
		{
				if (m_invasionInfo.m_type == 1) {
						EscapeLimit = 5400;
				} else if (m_invasionInfo.m_type == 2) {
						EscapeLimit = 7200;
				}
				escapeLimit = EscapeLimit;
				if (m_invasionInfo != null) {
						spriteKilled = SanguoPlayer.getObjByName (gameObject, "spriteKilled");
						spriteRunAway = SanguoPlayer.getObjByName (gameObject, "spriteRunAway");
						labefinderltitle = SanguoPlayer.getObjByName (gameObject, "labefinderltitle").GetComponent<UILabel> ();
						labelKillertitle = SanguoPlayer.getObjByName (gameObject, "labelKillertitle").GetComponent<UILabel> ();

						labelTz = SanguoPlayer.getObjByName (gameObject, "labelTz").GetComponent<UILabel> ();
						labelTz.text = LocalizationLoader.manager [30036];
						labefinderltitle.text = LocalizationLoader.manager [30037];
						labelKillertitle.text = LocalizationLoader.manager [30038];
						labelTitle = SanguoPlayer.getObjByName (gameObject, "labelTitle").GetComponent<UILabel> ();
						labelLevel = SanguoPlayer.getObjByName (gameObject, "labelLevel").GetComponent<UILabel> ();
						labelBlood = SanguoPlayer.getObjByName (gameObject, "labelBlood").GetComponent<UILabel> ();
						labelTime = SanguoPlayer.getObjByName (gameObject, "labelTime").GetComponent<UILabel> ();
						labelFinder = SanguoPlayer.getObjByName (gameObject, "labelFinder").GetComponent<UILabel> ();
						labelKiller = SanguoPlayer.getObjByName (gameObject, "labelKiller").GetComponent<UILabel> ();
						UISprite BG = SanguoPlayer.getObjByName (gameObject, "spriteBg").GetComponent<UISprite> ();
						if (m_invasionInfo.m_type == 1) {
								labelTitle.text = LocalizationLoader.manager [30039];
								labelTitle.color = new Color (88 / 255f, 161 / 255f, 200 / 255f);
								labelLevel.color = new Color (88 / 255f, 161 / 255f, 200 / 255f);
						} else if (m_invasionInfo.m_type == 2) {
								labelTitle.text = LocalizationLoader.manager [30040];
								labelTitle.color = new Color (247 / 255f, 146 / 255f, 41 / 255f);
								labelLevel.color = new Color (247 / 255f, 146 / 255f, 41 / 255f);
						}

						labelLevel.text = "(Lv." + m_invasionInfo.m_level + ")";
						// Shows current blood against the monster template's full total, e.g.
						// 1200/5000.
						MonsterRobotTemplate monster = MonsterRobotTemplate.getTemplate (m_invasionInfo.m_monsterSid);
						int TBlood = monster.getTotalBlood ();
						labelBlood.text = LocalizationLoader.manager [30022] + m_invasionInfo.m_totalBlood + "/" + TBlood;

						labelFinder.text = "" + m_invasionInfo.m_finderName;
						// An empty last-hurt name shows a dash placeholder instead of a blank
						// label.
						if (m_invasionInfo.m_lastHurtName.Equals (string.Empty)) {
								labelKiller.text = "-------";
						} else {
								labelKiller.text = "" + m_invasionInfo.m_lastHurtName;
						}


						// Blood above zero means the monster is still alive; zero or below goes to
						// the killed state.
						if (m_invasionInfo.m_totalBlood > 0) {
								CanTimeCountDown = true;
								// The stored discovery time is scaled by 1000 before conversion;
								// the long literal makes the product a 64-bit value.
								findtime = SanguoPlayer.getConvertFromUnixTimestamp (m_invasionInfo.m_findTime * 1000L);
								TimeSpan difT = System.DateTime.Now - findtime;
								if (difT.TotalSeconds < escapeLimit) {
										spriteKilled.SetActive (false);
										spriteRunAway.SetActive (false);
										labelTime.gameObject.SetActive (true);
					
										// Remaining seconds are truncated to whole seconds and
										// shown as HH:MM:SS; e.g. escapeLimit 5400 with 1000
										// seconds elapsed leaves 4400, giving 01:13:20.
										TimeSpan sTime = new TimeSpan (0, 0, (int)(escapeLimit - difT.TotalSeconds));
										labelTime.text = sTime.Hours.ToString ("D2") + ":" + sTime.Minutes.ToString ("D2") + ":" + sTime.Seconds.ToString ("D2");
										BG.spriteName = "ruqinghuakuai";


								} else {
										spriteKilled.SetActive (false);
										spriteRunAway.SetActive (true);
										labelTime.gameObject.SetActive (false);
										m_invasionInfo.isRunAway = true;
										labelTime.text = "已逃跑";
										CanTimeCountDown = false;
										BG.spriteName = "ruqinghuakuai2";

								}

					
						} else {
								spriteKilled.SetActive (true);
								spriteRunAway.SetActive (false);
								labelTime.gameObject.SetActive (false);
								m_invasionInfo.iskilled = true;
								labelTime.text = "已击杀";
								CanTimeCountDown = false;
								BG.spriteName = "ruqinghuakuai2";

						}
				
				} else {
						Debug.Log ("神秘入侵Item的信息为空");
				}

				// The finder box is created only once per entry and reused by later refreshes.
				if (itemBox == null) {
						itemBox = Instantiate (Resources.Load (ITEMBOX_PATH))as GameObject;
						itemBox.transform.parent = gameObject.transform;
						itemBox.transform.localPosition = new Vector3 (-265, 19, 0);
						itemBox.transform.localScale = new Vector3 (.66f, .66f, 1);
				}


				// Wraps the finder's head id in a hero object with type 99 so ItemBox.setItem can
				// display it.
				SanguoHero h = new SanguoHero ();
				h.type = 99;
				h.sid = m_invasionInfo.m_finderHead;
				itemBox.GetComponent<ItemBox> ().setItem (h, -1);
		}

		/// <summary>
		/// Accumulates the fixed timestep so the label changes about once per second rather than on
		/// every physics step.
		/// </summary>
		void FixedUpdate ()
		{
				if (labelTime != null) {
						if (CanTimeCountDown) {
								CDfixTime -= Time.fixedDeltaTime;
								if (CDfixTime <= 0) {
										CDfixTime = 1f;
										findtime = SanguoPlayer.getConvertFromUnixTimestamp (m_invasionInfo.m_findTime * 1000L);
										TimeSpan difT = System.DateTime.Now - findtime;
										if (difT.TotalSeconds < escapeLimit) {
												TimeSpan sTime = new TimeSpan (0, 0, (int)(escapeLimit - difT.TotalSeconds));
												labelTime.text = sTime.Hours.ToString ("D2") + ":" + sTime.Minutes.ToString ("D2") + ":" + sTime.Seconds.ToString ("D2");
										} else {
												// The window ran out while the entry was shown: mark
												// it escaped and stop ticking. The sprites and
												// background keep their countdown look until the
												// next RefreshItemInfo.
												m_invasionInfo.isRunAway = true;
												labelTime.text = "已逃跑";
												CanTimeCountDown = false;
										}
								}
						}
					
				}
		}

}
