/*
 * Sends a status heartbeat and handles its reply. A static flag set by enable and disable gates
 * heartbeat, which sends a port-212 message carrying one int per formation slot: the team force,
 * or -1 for an empty slot. On reply, status 0 hands the rest of the message to SanguoPlayer, and
 * any other status shows an error popup.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class HeartbeatFPort : BaseFPort
{
	
	static bool enableHearbeat = false;

	public HeartbeatFPort ()
	{
	}
	
	private static long serverRunTime = -1;
	public static long _serverMilliSecondFrom1970 = 0;
	/// <summary>
	/// The setter stores the value along with the current tick, and the getter adds the ticks
	/// elapsed since then: set 1000 at tick 500 and read at tick 800, and it returns 1300.
	/// </summary>
	public static long serverMilliSecondFrom1970{
		get{
			long currentRunTime = Environment.TickCount;
			long _deltRunTime = currentRunTime-serverRunTime;
			return _serverMilliSecondFrom1970+_deltRunTime;
		}
		set{
			serverRunTime = Environment.TickCount;
			_serverMilliSecondFrom1970 = value;
		}
	}
	
	public static void enable(){
		Debug.Log("enable heart beat");
		enableHearbeat = true;
	}
	
	public static void disable()
	{
		Debug.Log("diable heart beat");
		enableHearbeat = false;
	}

	
	public void heartbeat ()
	{
		if( !enableHearbeat )
		{
			return;
		}
		
		NetMessageModel readMessage = new NetMessageModel();
		readMessage.portId = 212;
		for(int i=0;i<SanguoPlayer.instance.formatioList.Count;i++)
		{
			if(SanguoPlayer.instance.formatioList[i]!=null)
			{
				int temp = ForceRegister.getForceForTeam(i,false);
				readMessage.AddValue(new NetInt32(temp));
			}
			else
			{
				readMessage.AddValue(new NetInt32(-1));
			}
			
		}
		
		accessHeartbeat(readMessage);
	}
	
	
	
	
	
	public static void heartbeatRead(NetConnect c,NetMessageModel message)
	{
		int nameStutes = message.ReadInt();
		if(nameStutes==0)
		{
			SanguoPlayer.SetDiaStatue(message);
		}
		else
		{
			BaseFPort.showErrorPopup(nameStutes);
		}
	}
}
