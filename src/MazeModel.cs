/*
 * Reads a maze summary from a network message in fixed order. It reads a short terrain sid, then
 * three bytes subtracted from the template's monster, box and event totals, then a byte count of
 * help strings. A template monster total of 5 with a read byte of 2 gives monsterCount 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class MazeModel
{
	public int terrainSID;

	public int boxCount;

	public int monsterCount;

	public int eventCount;

	public int difficult;

	public List<string> helpStrList = new List<string>();

	public static MazeModel readMaze(NetMessageModel message)
	{
		MazeModel mazeModel = new MazeModel();
		mazeModel.terrainSID = (int)message.ReadShort();
		Debug.Log(mazeModel.terrainSID);
		// The sid must exist in MazeTemplate.manager, or the indexer throws KeyNotFoundException.
		MazeTemplate mazeTemplate = (MazeTemplate)MazeTemplate.manager[mazeModel.terrainSID];
		mazeModel.difficult = mazeTemplate.difficult;
		mazeModel.monsterCount = mazeTemplate.monster - (int)message.ReadByte();
		mazeModel.boxCount = mazeTemplate.box - (int)message.ReadByte();
		mazeModel.eventCount = mazeTemplate.mazeevent - (int)message.ReadByte();
		mazeModel.helpStrList.Clear();
		byte b = message.ReadByte();
		for (int i = 0; i < (int)b; i++)
		{
			mazeModel.helpStrList.Add(message.ReadString());
		}
		return mazeModel;
	}
}
