/*
 * Carries one network message in both directions. For sending, values are queued in a list and
 * serialized in insertion order into a ByteBuffer, with multi-byte numbers in network byte order.
 * GetMessageByte prefixes the payload with a length, the port id twice and a caller-supplied
 * number. For receiving, the buffer field holds the payload, and the Read methods consume it in
 * sequence and undo the byte-order swap. Composite readers such as ReadItem, ReadHero, ReadStage
 * and ReadReward are built only from these primitive reads, so their call order fixes the wire
 * layout.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetMessageModel
{
	private List<object> _value;
	private int _portId;
	/// <summary>
	/// Must be set before any Read call. Each read advances its position, so fields have to be read
	/// in the exact order they were written.
	/// </summary>
	public ByteBuffer buffer;
	
	public NetMessageModel()
	{
		_value = new List<object>();
	}
	
	
	public int portId
	{
		get{return _portId;}
		set{_portId = value;}
	}
	
	/// <summary>
	/// List.IndexOf compares with Equals, so adding a value the list already holds, such as the
	/// same instance, overwrites that slot instead of appending a second field.
	/// </summary>
	public void AddValue(object value)
	{
		int indexValue = _value.IndexOf(value);
		if(indexValue>=0)
		{
			_value[indexValue] = value;
		}
		else
		{
			_value.Add(value);
		}
	}
	
	/// <summary>
	/// Typed entry point limited to NetType values; it funnels into the object overload and its
	/// replace-if-present rule.
	/// </summary>
	public void AddValue<T>(T value) where T : NetType
	{
		AddValue((object)value);
	}
	
	
	/// <summary>
	/// Serializes the queued values in insertion order with no header; entries that are not NetType
	/// are logged and add no bytes.
	/// </summary>
	public ByteBuffer GetMessageBuffer()
	{
		ByteBuffer messageByte = new ByteBuffer();
		for(int i=0;i<_value.Count;i++)
		{
			bytesWriteValue(messageByte,_value[i]);
		}
		return messageByte;
	}
	//添加协议头
	public byte[] GetMessageByte(int num)
	{
		// Header layout: length, then the port id as a 16-bit value twice, then num as a 32-bit
		// value, all big-endian. The length counts those 8 header bytes plus the payload, so a
		// 12-byte payload gives 20.
		ByteBuffer messageByte = GetMessageBuffer();
		
		ByteBuffer sc_data = new ByteBuffer();
		sc_data.writeLength(8+Convert.ToInt32(messageByte.length));
		
		// Convert.ToInt16 throws OverflowException for a port id outside the short range.
		sc_data.write(IPAddress.HostToNetworkOrder(Convert.ToInt16(_portId)));//上层端口
		sc_data.write(IPAddress.HostToNetworkOrder(Convert.ToInt16(_portId)));//底层端口
		sc_data.write(IPAddress.HostToNetworkOrder(num));
		
		// An empty payload is skipped, leaving a message that is only the header.
		if(messageByte.length>0)
		{
			messageByte.ms.WriteTo(sc_data.ms);
		}
		byte[] data = sc_data.ToArray();
		return data;
	}
	
	
	
	
	public void ByteWrite(ByteBuffer data)
	{
		bytesWriteInfo(data);
	}
	
	/// <summary>
	/// Same loop as GetMessageBuffer, but it appends into a buffer owned by the caller.
	/// </summary>
	public void bytesWriteInfo(ByteBuffer data)
	{
		for(int i=0;i<_value.Count;i++)
		{
			bytesWriteValue(data,_value[i]);
		}
	}
	
	/// <summary>
	/// The objectType tag picks the encoding, and each case then casts with as, so the tag has to
	/// match the concrete NetType subclass.
	/// </summary>
	public void bytesWriteValue(ByteBuffer sc_data,object value)
	{
		NetType net = value as NetType;
		if(net==null)
		{
			Debug.LogError("netType is null");
			return;
		}
		switch(net.objectType)
		{
		case ObjectType.ObjectString:
			NetString ss = value as NetString;
			sc_data.writeUTF(ss._value);
			break;
		case ObjectType.ObjectInt:
			NetInt32 ss1 = value as NetInt32;
			sc_data.write(IPAddress.HostToNetworkOrder(ss1._value));
			break;
		case ObjectType.ObjectLong:
			NetLong ss2 = value as NetLong;
			sc_data.writeLong(IPAddress.HostToNetworkOrder(ss2._value));
			break;
		case ObjectType.ObjectBool:
			NetBool ss3 = value as NetBool;
			sc_data.write(ss3._value);
			break;
		case ObjectType.ObjectShort:
			NetShort ss4 = value as NetShort;
			sc_data.write(IPAddress.HostToNetworkOrder(ss4._value));
			break;
		case ObjectType.ObjectFloat:
			NetFloat ss5 = value as NetFloat;
			// The float's IEEE bits are reinterpreted as an int and byte-swapped, so the exact bit
			// pattern is sent big-endian; ReadFloat reverses both steps.
			sc_data.write(IPAddress.HostToNetworkOrder(BitConverter.ToInt32(BitConverter.GetBytes(ss5._value),0)));
			break;
		case ObjectType.ObjectByte:
			NetByte ss6 = value as NetByte;
			sc_data.writeByte(ss6._value);
			break;
		case ObjectType.ObjectDouble:
			NetDouble ss7 = value as NetDouble;
			// Doubles follow the same pattern through their 64-bit representation, and ReadDouble
			// mirrors it.
			sc_data.writeLong(IPAddress.HostToNetworkOrder(BitConverter.DoubleToInt64Bits(ss7._value)));
			break;
		default:
			Debug.LogError("**********************can't find this netType"+net.objectType);
			break;
		}
	}
	
	
	public string ReadString()
	{
		return buffer.readUTF();
	}
	
	public int ReadInt()
	{
		// Converts the big-endian int32 from the wire to host order; ReadLong and ReadShort do the
		// same for their widths.
		return IPAddress.NetworkToHostOrder(buffer.ReadInt32());
	}
	
	public long ReadLong()
	{
		return IPAddress.NetworkToHostOrder(buffer.readLong());
	}
	
	public bool ReadBool()
	{
		return buffer.ReadBoolean();
	}
	
	public short ReadShort()
	{
		return IPAddress.NetworkToHostOrder(buffer.ReadInt16());
	}
	
	public byte ReadByte()
	{
		return buffer.ReadByte();
	}
	
	public float ReadFloat()
	{
		// Reads 4 bytes as a host-order int, then reinterprets them as a float, which inverts the
		// float case of bytesWriteValue.
		return BitConverter.ToSingle(BitConverter.GetBytes(ReadInt()),0);
	}
	
	public double ReadDouble()
	{
		return BitConverter.Int64BitsToDouble(ReadLong());
	}
	
	public byte[] ReadData()
	{
		return buffer.readData();
	}
	
	/// <summary>
	/// Reads one item record. A leading sid of -1 marks an empty slot, and only those 2 bytes are
	/// consumed. Otherwise id, count and a raw type follow, and the raw type selects the subclass.
	/// Only raw type 3 (SanguoEquip) carries more data: level, exp, a byte count of nested items
	/// read recursively into drillGems, and a byte count of attribute pairs. An unrecognised raw
	/// type is logged and gives null after the common header.
	/// </summary>
	public SanguoItem ReadItem()
	{
		int type = this.ReadShort();
		if(type==-1)return null;
		SanguoItem item = null;
		long id = this.ReadLong();
		int num = this.ReadShort();
		int rawType = this.ReadInt();
		if(rawType==3)
		{
			item = new SanguoEquip();
			SanguoEquip equip = (SanguoEquip)item;
			equip.id = id;
			equip.sid = type;
			equip.num = num;
			equip.level = this.ReadInt();
			equip.exp = this.ReadInt();
			equip.drillCount = this.ReadByte();
			for(int j=0;j<equip.drillCount;j++)
			{
				equip.drillGems.Add(this.ReadItem());
			}
			int len = this.ReadByte();
			// Each attribute is stored as a two-element array, with [0] from a short and [1] from
			// an int; a count of 2 consumes 2 × 6 bytes.
			equip.randomAttr = new int[len][];
			for(int i=0;i<len;i++)
			{
				equip.randomAttr[i]=new int[2];
				equip.randomAttr[i][0]=this.ReadShort();
				equip.randomAttr[i][1]=this.ReadInt();
			}
		}
		else if(rawType==4)
		{
			item = new SanguoGift();
			SanguoGift gift = (SanguoGift)item;
			gift.id = id;
			gift.sid = type;
			gift.num = num;
		}
		else if(rawType==2)
		{
			item = new SanguoGem();
			SanguoGem gem = (SanguoGem)item;
			gem.id = id;
			gem.sid = type;
			gem.num = num;
		}
		else if(rawType==1)
		{
			item = new SanguoMaterial();
			SanguoMaterial material = (SanguoMaterial)item;
			material.id = id;
			material.sid = type;
			material.num = num;
		}
		else if(rawType==7)
		{
			item = new SanguoExpMaterial();
			SanguoExpMaterial material = (SanguoExpMaterial)item;
			material.id = id;
			material.sid = type;
			material.num = num;
		}
		else if(rawType==6)
		{
			item = new SanguoEquipFragment();
			SanguoEquipFragment material = (SanguoEquipFragment)item;
			material.id = id;
			material.sid = type;
			material.num = num;
		}
		else if(rawType==5)
		{
			item = new SanguoHeroFragment();
			SanguoHeroFragment material = (SanguoHeroFragment)item;
			material.id = id;
			material.sid = type;
			material.num = num;
		}
		else
		{
			SanguoPlayer.RENRELIODebug("type = "+rawType);
		}
		return item;
	}
	
	/// <summary>
	/// Reads a hero and its equipment slots, keeping slot positions: an empty slot is recorded as
	/// id -1 in equipList. Equipment objects go into SanguoPlayer.instance.equipList by id when
	/// writeToPlayerBag is true, and otherwise into outEquipList. outEquipList is always a new
	/// list, even when nothing is added.
	/// </summary>
	public SanguoHero ReadHero(bool writeToPlayerBag,out ArrayList outEquipList)
	{
		outEquipList = new ArrayList();
		SanguoHero hero = new SanguoHero();
		hero.sid = this.ReadShort();
		hero.id = this.ReadLong();
		hero.level = this.ReadShort();
		hero.exp = this.ReadInt();
		hero.star = this.ReadInt();
		hero.awakenCount = this.ReadInt();
		hero.equipList = new ArrayList();
		int len = this.ReadByte();
		for(int j=0;j<len;j++)
		{
			// A null from ReadItem survives the cast and is handled below as an empty slot.
			SanguoEquip equip = (SanguoEquip)this.ReadItem();
			if(equip!=null)
			{
				hero.equipList.Add(equip.id);
				if(writeToPlayerBag)
				{
					SanguoPlayer.instance.equipList[equip.id] = equip;
				}
				else
				{
					outEquipList.Add(equip);
				}
			}
			else
			{
				hero.equipList.Add((long)-1);
			}
		}
		len = this.ReadByte();
		for(int i=0;i<len;i++)
		{
			int sid = this.ReadShort();
			int level = this.ReadInt();
			// For robot heroes the wire level is still read, which keeps the stream aligned, but
			// the hero's own level replaces it.
			if(SanguoPlayer.getHeroIsRobot(hero.id))
			{
				level = hero.level;
			}
			hero.skillLevels.Add(sid,level);
		}
		return hero;
	}
	
	/// <summary>
	/// Ranking entry: name, level, value, a short sid and a byte-counted list of hero sids; the
	/// callers set rankType and rank.
	/// </summary>
	private StageRankData ReadStageRank()
	{
		StageRankData stageRankData = new StageRankData();
		stageRankData.name = this.ReadString();
		stageRankData.lvl = this.ReadInt();
		stageRankData.value = this.ReadInt();
		stageRankData.DZsid = this.ReadShort();
		int count = this.ReadByte();
		for(int i=0;i<count;i++)
		{
			stageRankData.heroSids.Add(this.ReadShort());
		}
		return stageRankData;
	}
	
	/// <summary>
	/// Stars are single bytes, one per counted entry. The hit list and then the time list are
	/// present only when the hasRank flag is true, and each entry's rank is its 1-based position.
	/// The player's own hit and time entries are read whether or not the flag is set.
	/// </summary>
	public SanguoStage ReadStage()
	{
		SanguoStage stage = new SanguoStage();
		stage.sid = this.ReadShort();
		stage.hasPlayed = this.ReadBool();
		stage.alreadyAttackTimes = this.ReadInt();
		stage.resetNum = this.ReadInt();
		stage.isLQBossGift = this.ReadBool();
		int count = this.ReadByte();
		stage.stars = new int[count];
		for(int i=0;i<count;i++)
		{
			stage.stars[i] = this.ReadByte();
		}
		bool hasRank = this.ReadBool();
		if(hasRank)
		{
			count =  this.ReadByte();
			for(int i=0;i<count;i++)
			{
				StageRankData stageRankData = this.ReadStageRank();
				stageRankData.rankType = 0;
				stageRankData.rank = i+1;
				stage.stageRankHit.Add(stageRankData);
			}
			count =  this.ReadByte();
			for(int i=0;i<count;i++)
			{
				StageRankData stageRankData = this.ReadStageRank();
				stageRankData.rankType = 1;
				stageRankData.rank = i+1;
				stage.stageRankTime.Add(stageRankData);
			}
		}
		stage.myRankHit = this.ReadStageRank();
		stage.myRankHit.rankType = 0;
		stage.myRankTime = this.ReadStageRank();
		stage.myRankTime.rankType = 1;
		return stage;
	}
	
	public GuildInfo ReadGuild()
	{
		// Object initializers run in textual order, so the member order here is the wire order,
		// and reordering members would misread the stream. The leader is read last as a full
		// ReadFriend record.
		return new GuildInfo()
		{
			m_guildId = this.ReadLong()
			,m_guildName = this.ReadString()
			,m_guildLevel = this.ReadInt()
			,m_currentExp = this.ReadLong()
			,m_currentTotalExp = this.ReadLong()
			,m_memberSize = this.ReadInt()
			,m_memberMaxSize = this.ReadInt()
			,m_guildRank = this.ReadInt()
			,m_checkHaveApp = this.ReadBool()
			,m_guildNotice = this.ReadString()
			,m_requestType = this.ReadInt()
			,m_innerNotice = this.ReadString()
			,m_selfPosition = this.ReadInt()
			,m_leaderInfo = this.ReadFriend()
		};
	}
	
	public SanguoFeast ReadFeast()
	{
		SanguoFeast feast = new SanguoFeast();
		feast.id = this.ReadLong();
		feast.time = this.ReadInt();
		byte count = this.ReadByte();
		for(int i=0;i<count;i++)
		{
			feast.canyuIds.Add(this.ReadLong());
		}
		feast.openTime = this.ReadLong();
		return feast;
	}
	
	public SanguoReward ReadReward()
	{
		SanguoReward rewardInfo = new SanguoReward();
		// The first int is read and discarded so that the following fields line up.
		this.ReadInt();
		rewardInfo.gold = this.ReadInt();
		rewardInfo.diamond = this.ReadInt();
		rewardInfo.exp = this.ReadInt();
		rewardInfo.stamina = this.ReadInt();
		rewardInfo.honor = this.ReadInt();
		rewardInfo.starchenPoint = this.ReadInt();
		rewardInfo.fragment = this.ReadInt();
		rewardInfo.friend = this.ReadInt();
		rewardInfo.contribution = this.ReadInt();
		rewardInfo.vipExp = this.ReadInt();
		int len = this.ReadByte();
		rewardInfo.subStageSIDs = new int[len];
		for(int i=0;i<len;i++)
		{
			rewardInfo.subStageSIDs[i] = this.ReadShort();
		}
		
		// Unlike the other lists here, the item list length is a 32-bit int rather than a byte.
		len = this.ReadInt();
		rewardInfo.itemSIDs = new int[len];
		for(int i=0;i<len;i++)
		{
			rewardInfo.itemSIDs[i] = this.ReadInt();
		}
		
		len = this.ReadByte();
		rewardInfo.stageSIDs = new int[len];
		for(int i=0;i<len;i++)
		{
			rewardInfo.stageSIDs[i] = this.ReadShort();
		}
		
		len = this.ReadByte();
		rewardInfo.heroSIDs = new int[len];
		for(int i=0;i<len;i++)
		{
			rewardInfo.heroSIDs[i] = this.ReadShort();
		}
		
		return rewardInfo;
	}
	
	public SanguoArenaEnemy readArenaEnemy()
	{
		SanguoArenaEnemy enemy = new SanguoArenaEnemy();
		enemy.id = this.ReadLong();
		enemy.name = this.ReadString();
		enemy.rank = this.ReadInt();
		enemy.liansheng = this.ReadInt();
		enemy.sid = this.ReadShort();
		enemy.level = this.ReadInt();
		enemy.zhanli = this.ReadInt();
		int count = this.ReadByte();
		enemy.heroSid = new int[count];
		enemy.capSid = new int[count];
		enemy.memlevel = new int[count];
		for(int i=0;i<count;i++)
		{
			enemy.heroSid[i] = this.ReadShort();
			enemy.capSid[i] = this.ReadShort();
			enemy.memlevel[i] = this.ReadInt();
		}
		return enemy;
	}
	
	public SanguoArenaReport readArenaReport()
	{
		return new SanguoArenaReport()
		{
			battleType = this.ReadByte()
			,attackerName = this.ReadString()
			,defenderName = this.ReadString()
			,attackerID = this.ReadLong()
			,defenderID = this.ReadLong()
			,attackerRank = this.ReadInt()
			,defenderRank = this.ReadInt()
			,attackerWin = this.ReadBool()
			,battleTime = this.ReadLong()
			,resourcePath = this.ReadString()
			,attackerSid = this.ReadShort()
		};
	}
	
	public SanguoFriend ReadFriend()
	{
		return new SanguoFriend()
		{
			id = this.ReadLong()
			,name = this.ReadString()
			,lvl = this.ReadInt()
			,sid = this.ReadShort()
			,rank = this.ReadInt()
			,teamId = this.ReadLong()
			,teamName = this.ReadString()
			,time = this.ReadInt()
			,isOnline = ReadBool()
		};
	}
	public SanguoTask ReadTask()
	{
		SanguoTask taskInfo = new SanguoTask();
		taskInfo.sid = this.ReadShort();
		taskInfo.num = this.ReadByte();
		taskInfo.value = new int[taskInfo.num];
		taskInfo.type = TaskEnumType.TET_Node;
		for(int i=0;i<taskInfo.num;i++)
		{
			taskInfo.value[i] = this.ReadShort();
		}
		return taskInfo;
	}
	
	public SanguoMail ReadMail()
	{
		SanguoMail mailInfo = new SanguoMail();
		mailInfo.id = this.ReadLong();
		mailInfo.type = this.ReadInt();
		mailInfo.read = this.ReadByte();
		mailInfo.addresserName = this.ReadString();
		mailInfo.recipientsName = this.ReadString();
		mailInfo.mailTime = this.ReadInt();
		mailInfo.title = this.ReadString();
		mailInfo.content = this.ReadString();
		mailInfo.title = GuideManage.getLanguage(mailInfo.title);
		mailInfo.content = GuideManage.getLanguage(mailInfo.content);
		// The reward block exists only when this flag is true; otherwise reward keeps its default
		// value.
		bool has = this.ReadBool();
		if(has)
		{
			mailInfo.reward = this.ReadReward();
		}
		return mailInfo;
	}
	
	
	public SanguoChat ReadChat()
	{
		return new SanguoChat()
		{
			type = this.ReadShort()
			,srcName = this.ReadString()
			,srcid = this.ReadLong()
			,text = this.ReadString()
			,destName = this.ReadString()
			,destid = this.ReadLong()
			,heroSid = this.ReadShort()
		};
	}
	
	public SanguoFormation ReadFormation()
	{
		SanguoFormation formation = new SanguoFormation();
		formation.name = this.ReadString();
		// Two byte-counted lists of long ids follow, memList first and then hbList, so each holds
		// at most 255 entries.
		byte count = this.ReadByte();
		for(int i=0;i<count;i++)
		{
			long id = this.ReadLong();
			formation.memList.Add(id);
		}
		count = this.ReadByte();
		for(int i=0;i<count;i++)
		{
			long id = this.ReadLong();
			formation.hbList.Add(id);
		}
		return formation;
	}
	
	public Helper ReadHelper()
	{
		return new Helper()
		{
			playerID = ReadLong()
			,playerNickname = ReadString()
			,heroSid = ReadInt()
			,heroLvl = ReadInt()
			,leaderSID = ReadShort()
			,leaderID = ReadLong()
			,leaderLevel=ReadShort()
		};
	}
	
	public DoubleXSActivityInfo ReadDoubleXSActivityInfo()
	{
		return new DoubleXSActivityInfo()
		{
			id = ReadInt()
			,name=GuideManage.getLanguage(ReadString())
			,des=GuideManage.getLanguage(ReadString())
			,state=ReadByte()
			,time_start=Convert.ToDateTime(ReadString())
			,time_end=Convert.ToDateTime(ReadString())
			,time_hide=Convert.ToDateTime(ReadString())
			,param=ReadString()
			,type=ReadInt()
		};
	}
}
