/*
 * Sends real requests to a local ServerPeer and checks the bytes on the wire, the handling of
 * replies, error codes and unsolicited frames, and how a stream split into reads is put back into
 * frames. Reply handlers run only while Loop runs frames, always on the test thread, and a mask
 * panel stays shown while a request waits for its reply.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests : EngineTest
{
	[Fact]
	public void RequestGoesOutInWireLayoutAndReplyReachesItsHandlerOnTheFrameLoop()
	{
		using (ServerPeer peer = new ServerPeer())
		{
			int testThread = Thread.CurrentThread.ManagedThreadId;
			int answered = -1;
			int answerThread = -1;
			// The mail id 0x0102030405060708 has distinct bytes, so the body check below shows it
			// is sent big-endian.
			new SanguoNetMail().getMailGet(0x0102030405060708L, m => { answered = m.ReadInt(); answerThread = Thread.CurrentThread.ManagedThreadId; }, null);
			// The mask panel is shown as soon as the request goes out and hides again once the
			// reply is handled.
			Assert.True(LoginInterceptPanel.instance.maskObj.activeSelf);

			byte[] sent = peer.ReadRequest();
			// length 17: port twice, the count, byte 2 (one attachment), the mail id; all big-endian
			Assert.Equal(18, sent.Length);
			Assert.Equal(17, sent[0]);
			Assert.Equal(new byte[] { 0x07, 0xD3, 0x07, 0xD3 }, sent[1..5]);
			int count = (sent[5] << 24) | (sent[6] << 16) | (sent[7] << 8) | sent[8];
			// Only the count's sign is checked, so its exact value can change.
			Assert.True(count < 0);
			Assert.Equal(new byte[] { 2, 1, 2, 3, 4, 5, 6, 7, 8 }, sent[9..]);

			// A reply's first int is the result code (0 means success), and the handler then reads
			// 77 from what follows.
			peer.Send(WireBytes.Reply(2003).Int(0).Int(77).Framed());
			Thread.Sleep(200);
			// The reply has had time to arrive, but no frame has run yet, so its handler must not
			// have been called.
			Assert.Equal(-1, answered); // nothing is handled off the frame loop
			Assert.True(Loop.Until(() => answered != -1));
			Assert.Equal(77, answered);
			// The handler ran on the test thread, the one that runs the frame loop, not on the
			// socket's thread.
			Assert.Equal(testThread, answerThread);
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);
		}
	}

	/// <summary>
	/// A non-zero result code runs only the error callback and shows the error text (code + 60000)
	/// in SanguoHome's popup layer.
	/// </summary>
	[Fact]
	public void ErrorCodeShowsTheErrorTextAndRunsTheErrorCallbackOnly()
	{
		SanguoPlayer.instance = new SanguoPlayer();
		LocalizationLoader.manager[60000 + 33] = "not enough mail";
		Loop.LoadScene("home", () =>
		{
			SanguoHome home = new GameObject("home").AddComponent<SanguoHome>();
			home.enabled = false; // only its popup layer is needed
		});
		using (ServerPeer peer = new ServerPeer())
		{
			bool ok = false, failed = false;
			new SanguoNetMail().getMailAllGet(m => ok = true, m => failed = true);
			peer.ReadRequest();
			peer.Send(WireBytes.Reply(2003).Int(33).Framed());
			Assert.True(Loop.Until(() => failed));
			Assert.False(ok);
			PopupLayer popup = SanguoHome.instance.popupLayer.GetComponent<PopupLayer>();
			Assert.True(popup.gameObject.activeInHierarchy);
			Assert.Equal("not enough mail", popup.contentLabel.text);
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);
		}
	}

	[Fact]
	public void Port4444FrameGoesToThePlayersBroadcastHandler()
	{
		SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
		player.level = 5;
		player.exp = 10;
		int stateCalls = 0;
		player.stateCallbackList.Add(() => stateCalls++);
		using (ServerPeer peer = new ServerPeer())
		{
			new SanguoNetMail().getMailInit(m => { });
			peer.ReadRequest();
			// kind 1: level, exp, money, diamond, stamina, TiliMax, TiliMaxMax, vip, honor, fragment, friendship, skillDot
			WireBytes numbers = new WireBytes().Short(4444).Short(1);
			foreach (int v in new[] { 6, 40, 1234, 56, 70, 80, 150, 2, 0, 0, 0, 0 }) numbers.Int(v);
			peer.Send(numbers.Framed());
			Assert.True(Loop.Until(() => stateCalls > 0));
			Assert.Equal(1234, player.money);
			Assert.Equal(56, player.diamond);
			Assert.Equal(70, player.stamina);
			// a level-up waits for the award popup to show it
			Assert.Equal(5, player.level);
			Assert.Equal(10, player.exp);
			// The new level is held in bufferLevel; level and exp keep their old values until the
			// award popup applies them.
			Assert.Equal(6, player.bufferLevel);

			// without a level change the exp shows at once
			WireBytes same = new WireBytes().Short(4444).Short(1);
			// The level 5 matches player.level, which is still 5, so this frame applies exp
			// directly.
			foreach (int v in new[] { 5, 90, 1234, 56, 70, 80, 150, 2, 0, 0, 0, 0 }) same.Int(v);
			peer.Send(same.Framed());
			Assert.True(Loop.Until(() => stateCalls > 1));
			Assert.Equal(90, player.exp);
		}
	}

	/// <summary>
	/// The first reply arrives in two reads, and its second part shares a read with a whole second
	/// frame. Each frame must be reassembled, split off and sent to its own handler.
	/// </summary>
	[Fact]
	public void LongReplySplitOverReadsAndTwoFramesInOneReadEachReachTheirHandler()
	{
		using (ServerPeer peer = new ServerPeer())
		{
			string init = null;
			int notice = -1;
			new SanguoNetMail().getMailInit(m => init = m.ReadString());
			peer.ReadRequest();
			new SanguoNetMail().getGameNotice(3, m => notice = m.ReadInt());
			byte[] second = peer.ReadRequest();
			// Same layout as the mail request: length 9, the port twice, then the count; the first
			// body byte at index 9 is the argument 3.
			Assert.Equal(new byte[] { 9, 0x07, 0xDC, 0x07, 0xDC }, second[0..5]);
			Assert.Equal(3, second[9]);

			string text = new string('m', 300); // needs the two-byte length header
			byte[] first = WireBytes.Reply(2003).Int(0).Str(text).Framed();
			// The top bit of the first byte marks the two-byte length form, which the
			// 300-character text needs.
			Assert.Equal(0x80 | 1, first[0]);
			byte[] other = WireBytes.Reply(2012).Int(0).Int(9).Framed();
			peer.Send(first[..100]);
			Loop.Run(10);
			// The pause lets the socket thread take in the partial frame, so if a partial frame
			// were handled early, it would show on the next frames.
			Thread.Sleep(100);
			Loop.Run(10);
			Assert.Null(init);
			// The rest of the first frame and the whole second frame are sent in one write, so one
			// read can hold both.
			byte[] rest = new byte[first.Length - 100 + other.Length];
			Array.Copy(first, 100, rest, 0, first.Length - 100);
			Array.Copy(other, 0, rest, first.Length - 100, other.Length);
			peer.Send(rest);
			Assert.True(Loop.Until(() => init != null && notice != -1));
			Assert.Equal(text, init);
			Assert.Equal(9, notice);
		}
	}
}
