using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PanelTests : EngineTest
{
	static WorldsTemplate Chapter(int sid, int citytype, string stages, string gifts)
	{
		WorldsTemplate w = new WorldsTemplate { sid = sid, citytype = citytype, checkpoints = stages, starGifts = gifts, chapterName = "1", name = "1" };
		w.postProcess();
		return w;
	}

	static SanguoStage Stage(int sid, params int[] stars)
	{
		return new SanguoStage { sid = sid, stars = stars };
	}

	[Fact]
	public void WorldMapListsOpenChaptersOfItsTypeAndMarksReadyStarGifts()
	{
		Dictionary<int, BaseTemplate> saved = WorldsTemplate.manager;
		WorldsTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			WorldsTemplate.manager[1] = Chapter(1, 1, "101,102", "3,9001;6,9002");
			WorldsTemplate.manager[2] = Chapter(2, 1, "201,202", "3,9003");
			WorldsTemplate.manager[3] = Chapter(3, 2, "1101", "3,9004");
			SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
			player.stageList[101] = Stage(101, 1, 1, 1);
			player.stageList[102] = Stage(102, 1, 1, 0);
			player.stageList[1101] = Stage(1101, 1, 1, 1);
			SanguoMapAward claimed = new SanguoMapAward();
			claimed.getStarAward.Add(3);
			player.mapAwardList[1] = claimed;

			WorldPanel panel = null;
			Frames.LoadScene("world", () => panel = new GameObject("world").AddComponent<WorldPanel>());
			panel.initWidget();
			Assert.Equal(1, panel.rootNode.transform.childCount); // chapter 2 has no stage opened yet
			Assert.Equal(0, panel.mapGiftData[1].type);           // 5 stars: the 3-star gift is claimed, 6 not reached
			Assert.Equal(1, panel.mapGiftData[3].type);

			player.stageList[102] = Stage(102, 1, 1, 1);
			player.stageList[201] = Stage(201, 0, 0, 0);
			UICamera.Tap(panel.NormalStageButton);
			Frames.Run(1);
			Assert.Equal(1, panel.mapGiftData[1].type);
			Assert.Equal(0, panel.mapGiftData[2].type);
			Assert.Equal(2, panel.rootNode.transform.childCount);
			UICamera.Tap(panel.EliteStageButton);
			Frames.Run(1);
			Assert.Empty(EngineHost.Exceptions);
			Assert.Equal(1, panel.rootNode.transform.childCount);
			Assert.True(panel.eliteHiSprite.activeSelf);
			Assert.False(panel.normalHiSprite.activeSelf);
		}
		finally
		{
			WorldsTemplate.manager = saved;
		}
	}

	[Fact]
	public void ChatLineGoesOutOnPort2017AndShowsOnceTheServerTakesIt()
	{
		SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
		player.heroList[501] = new SanguoHero { id = 501, sid = 11 };
		player.duizhangId = 501; // a line of the player's own shows the captain
		SystemChatPanel panel = null;
		Frames.LoadScene("chat", () =>
		{
			panel = new GameObject("chat").AddComponent<SystemChatPanel>();
			panel.pageHiSprites = new GameObject[0]; // prefab data
		});
		using (Peer peer = new Peer())
		{
			panel.initWidget(0, string.Empty, SystemChatPanel.SystemChatPageType.SCPT_Juntuan);
			panel.chatInput.value = "hello";
			panel.OnSendClicked(); // no guild: nothing is sent
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);

			panel.initWidget(555, "Cao Cao", SystemChatPanel.SystemChatPageType.SCPT_Shiliao);
			panel.chatInput.value = "  ";
			panel.OnSendClicked(); // empty: nothing is sent
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);
			panel.chatInput.value = " hi ";
			panel.OnSendClicked();
			byte[] sent = peer.ReadRequest();
			byte[] body = new Wire().Byte(1).Short(4).Str("hi").Str("Cao Cao").Long(555).Body;
			Assert.Equal(new byte[] { 0x07, 0xE1 }, sent[1..3]);
			Assert.Equal(body, sent[9..]);
			Assert.Equal(0, panel.rootNode.transform.childCount);

			peer.Send(Wire.Reply(2017).Int(0).Framed());
			Assert.True(Frames.Until(() => panel.chatInput.value == string.Empty));
			Assert.Equal(1, panel.rootNode.transform.childCount);
		}
	}
}
