/*
 * Drives several shop screens over one port. For the gem, gift and tool shops it parses replies
 * into SanguoPlayer's shared lists itself. Requests that take a Callback<NetMessageModel> store it
 * and pass the raw reply through. Requests that take a Callback<int> store a private parser as the
 * message callback and keep the caller's callback in _backFunction, which the parser invokes with
 * 0 once the list is rebuilt. read strips the leading error code and calls the stored callback
 * only on zero. On failure neither the parser nor _backFunction runs and the lists keep their
 * previous contents. Both callback fields are shared by all requests, so a newer request replaces
 * a pending one.
 */
using System;
using UnityEngine;

public class GameShopData
{
    public long dataTime;
    public int sid;
    public int num;
    public int money1;
    public int money2;
    public int disc;
    public bool isBuy;
    public int ttype;
}
/// <summary>
/// 神秘商店端口
/// </summary>
public class SanguoNetShop : BaseFPort
{
	private Callback<NetMessageModel> _function;
    /// <summary>
    /// Holds the caller's completion callback for requests whose replies are parsed in this class;
    /// it receives 0 after parsing.
    /// </summary>
    private Callback<int> _backFunction;
	public SanguoNetShop()
	{

	}

    /// <summary>
    /// 获取勇者之证商店界面
    /// </summary>
	public void getGemShopInit(Callback<int> callback)
	{
        // The parser, not the caller, becomes the message callback; it fills the gem list and then
        // calls _backFunction.
        this._function = this.returnGemShopInit;
        _backFunction = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2004;
		msgModel.AddValue(new NetByte(1));
        access(msgModel);
	}
    private void returnGemShopInit(NetMessageModel message)
    {
        // The list is cleared before parsing, so afterwards it holds only this reply's items.
        SanguoPlayer.instance.gameShopGem.Clear();

        // A leading byte precedes the item count and is read only to step past it; the count here
        // is a short, while the gift and tool replies use a byte.
        message.ReadByte();
        int size = message.ReadShort();
        for (int i = 0; i < size; i++)
        {
            ShopTemplate _shop = new ShopTemplate();
            _shop.sid = message.ReadShort();
            _shop.name = message.ReadInt();
            _shop.desc = message.ReadInt();
            _shop.str = message.ReadString();
            _shop.ttype = message.ReadInt();
            _shop.index = message.ReadInt();
            _shop.moneyType = message.ReadInt();
            _shop.money1 = message.ReadInt();
            _shop.money2 = message.ReadInt();
            _shop.historyMaxCount = message.ReadInt();
            _shop.historyBuy = message.ReadInt();
            _shop.todayMaxCount = message.ReadInt();
            _shop.todayBuy = message.ReadInt();
            _shop.iconType = message.ReadInt();
            _shop.pingzi = message.ReadInt();
            // The ttype read from the message is overwritten with 4, so every entry in this list
            // is tagged 4 regardless of the value received.
            _shop.ttype = 4;

            // The begin and end times are in the stream only when this flag is true; otherwise
            // nothing is read and the fields keep their defaults.
            bool isTime = message.ReadBool();
            if (isTime)
            {
                _shop.timeBeg = message.ReadInt();
                _shop.timeEnd = message.ReadInt();
            }
            SanguoPlayer.instance.gameShopGem.Add(_shop);
        }

        if (_backFunction != null)
        {
            _backFunction(0);
        }
    }
    /// <summary>
    /// 购买神秘商店物品
    /// </summary>
    public void getGemShopBuy(int sid, int num, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(2));
        // sid is narrowed to a short, matching the short sids read by the parsers; values above
        // 32767 wrap, e.g. 40000 becomes -25536.
        msgModel.AddValue(new NetShort((short)sid));
        msgModel.AddValue(new NetInt32(num));
        access(msgModel);
    }

    /// <summary>
    /// 获取礼包商店界面
    /// </summary>
	public void getGiftShopInit(Callback<int> callback)
	{
        this._function = this.returnGiftShopInit;
        _backFunction = callback;
		NetMessageModel msgModel = new NetMessageModel();
		msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(20));
        access(msgModel);
	}
    /// <summary>
    /// Reads two byte-counted sections: first the offered items, then the sids already bought,
    /// which are used to flag matching entries.
    /// </summary>
    private void returnGiftShopInit(NetMessageModel message)
    {
        message.ReadByte();
        SanguoPlayer.instance.gameShopGift.Clear();
        int songShopCnt = message.ReadByte();
        // One timestamp is taken before the loop, so all entries from this reply share the same
        // dataTime.
        long tm = SanguoPlayer.getCurrentTimestamp();
        for (int i = 0; i < songShopCnt; i++)
        {
            ShopTemplate sh = new ShopTemplate();
            sh.dataTime = tm;
            sh.sid = message.ReadShort();
            sh.num = message.ReadInt();
            sh.money1 = message.ReadInt();
            sh.disc = message.ReadInt();
            // The discounted price rounds up. money1 150 with disc 75 gives 150 × 0.75 = 112.5,
            // stored as 113, and a disc of 100 leaves the price unchanged.
            sh.money2 = (int)(Math.Ceiling(sh.money1 * (sh.disc / 100.0f)));
            sh.ttype = 2;
            // Display fields come from the equipment template returned for the sid; name and desc
            // are parsed as integers, so a non-numeric template string makes int.Parse throw.
            BaseEquipTemplate template = SanguoPlayer.getSidOnBaseEquipTemplate(sh.sid);
            sh.name = int.Parse(template.name);
            sh.desc = int.Parse(template.desc);
            sh.str = template.sprite;
            sh.index = 0;
            // Entries built here use fixed values for the fields that the gem shop reads from the
            // message.
            sh.moneyType = 2;
            sh.historyMaxCount = 0;
            sh.historyBuy = 0;
            sh.todayMaxCount = 0;
            sh.todayBuy = 0;
            sh.iconType = 0;
            sh.pingzi = template.quality;
            SanguoPlayer.instance.gameShopGift.Add(sh);
        }
        songShopCnt = message.ReadByte();
        for (int j = 0; j < songShopCnt; j++)
        {
            int fsid = message.ReadShort();
            // A bought sid flags only the first entry with that sid, and a sid not in the list is
            // skipped.
            for (int m = 0; m < SanguoPlayer.instance.gameShopGift.Count; m++)
            {
                if (SanguoPlayer.instance.gameShopGift[m].sid == fsid)
                {
                    SanguoPlayer.instance.gameShopGift[m].isBuy = true;
                    break;
                }
            }
        }
        if (_backFunction != null)
        {
            _backFunction(0);
        }
    }
    /// <summary>
    /// 购买礼包商店物品
    /// </summary>
    public void getGiftShopBuy(int sid, Callback<int> callback)
    {
        this._function = this.returnGiftShopBuy;
        _backFunction = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(21));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }
    /// <summary>
    /// The purchase reply carries one byte that is read and discarded; gameShopGift is not updated
    /// here.
    /// </summary>
    private void returnGiftShopBuy(NetMessageModel message)
    {
        message.ReadByte();

        if (_backFunction != null)
        {
            _backFunction(0);
        }
    }
    /// <summary>
    /// 刷新礼包商店
    /// </summary>
    public void getGiftShopUp(Callback<int> callback)
    {
        this._function = this.returnGiftShopUp;
        _backFunction = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(22));
        access(msgModel);
    }
    private void returnGiftShopUp(NetMessageModel message)
    {
        // The refresh reply has the same layout as the initial gift shop reply, so the same code
        // parses it and rebuilds gameShopGift.
        returnGiftShopInit(message);
    }

    /// <summary>
    /// 获取道具商店界面
    /// </summary>
    public void getToolShopInit(Callback<int> callback)
    {
        this._function = this.returnToolShopInit;
        _backFunction = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(23));
        access(msgModel);
    }
    /// <summary>
    /// Follows the same layout and rules as returnGiftShopInit, but fills gameShopTool and tags its
    /// entries with ttype 8.
    /// </summary>
    private void returnToolShopInit(NetMessageModel message)
    {
        message.ReadByte();
        SanguoPlayer.instance.gameShopTool.Clear();
        long tm = SanguoPlayer.getCurrentTimestamp();
        int songShopCnt = message.ReadByte();
        for (int i = 0; i < songShopCnt; i++)
        {
            ShopTemplate sh = new ShopTemplate();
            sh.dataTime = tm;
            sh.sid = message.ReadShort();
            sh.num = message.ReadInt();
            sh.money1 = message.ReadInt();
            sh.disc = message.ReadInt();
            sh.money2 = (int)(Math.Ceiling(sh.money1 * (sh.disc / 100.0f)));
            sh.ttype = 8;
            BaseEquipTemplate template = SanguoPlayer.getSidOnBaseEquipTemplate(sh.sid);
            sh.name = int.Parse(template.name);
            sh.desc = int.Parse(template.desc);
            sh.str = template.sprite;
            sh.index = 0;
            sh.moneyType = 2;
            sh.historyMaxCount = 0;
            sh.historyBuy = 0;
            sh.todayMaxCount = 0;
            sh.todayBuy = 0;
            sh.iconType = 0;
            sh.pingzi = template.quality;
            SanguoPlayer.instance.gameShopTool.Add(sh);
        }
        songShopCnt = message.ReadByte();
        for (int j = 0; j < songShopCnt; j++)
        {
            int fsid = message.ReadShort();
            for (int m = 0; m < SanguoPlayer.instance.gameShopTool.Count; m++)
            {
                if (SanguoPlayer.instance.gameShopTool[m].sid == fsid)
                {
                    SanguoPlayer.instance.gameShopTool[m].isBuy = true;
                    break;
                }
            }
        }
        if (_backFunction != null)
        {
            _backFunction(0);
        }
    }
    /// <summary>
    /// 购买道具商店物品
    /// </summary>
    public void getToolShopBuy(int sid, Callback<int> callback)
    {
        this._function = this.returnToolShopBuy;
        _backFunction = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(24));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }
    /// <summary>
    /// As with the gift shop, the one-byte reply is discarded and gameShopTool is left as it was.
    /// </summary>
    private void returnToolShopBuy(NetMessageModel message)
    {
        message.ReadByte();

        if (_backFunction != null)
        {
            _backFunction(0);
        }
    }
    /// <summary>
    /// 刷新道具商店
    /// </summary>
    public void getToolShopUp(Callback<int> callback)
    {
        this._function = this.returnToolShopUp;
        _backFunction = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(25));
        access(msgModel);
    }
    private void returnToolShopUp(NetMessageModel message)
    {
        // The tool shop refresh reuses the tool shop parser for its reply.
        returnToolShopInit(message);
    }
    /// <summary>
    /// 获取竞技场商店界面
    /// </summary>
    public void getArenaShop(Callback<NetMessageModel> callback)
    {
        // From here on, requests pass the raw reply to the caller, who reads the body after the
        // error code.
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(3));
        access(msgModel);
    }
    /// <summary>
    /// 购买商店物品
    /// </summary>
    public void getArenaShopBuy(int sid, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(5));
        msgModel.AddValue(new NetShort((short)sid));
        access(msgModel);
    }
    public void getArenaShopUpdate(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(9));
        access(msgModel);
    }

    public void requestRefreshShopList(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(13));
        access(msgModel);
    }
    public void requestGetShopList(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(11));
        access(msgModel);
    }
    public void requestBuy(byte _index, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(12));
        // The item is chosen by a one-byte index rather than a sid.
        msgModel.AddValue(new NetByte(_index));
        access(msgModel);
    }
    public void requestBuyGold(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(10));
        access(msgModel);
    }
    public void requestBuyTili(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(6));
        access(msgModel);
    }
    /// <summary>
    /// 专属商品购买
    /// </summary>
    public void getBuySkill(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(14));
        access(msgModel);
    }

    /// <summary>
    /// 获取公会商店界面
    /// </summary>
    public void getGuildShopInit(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(15));
        access(msgModel);
    }

    /// <summary>
    /// 购买公会商店物品
    /// </summary>
    public void getBuyGuildShop(byte index, Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(16));
        msgModel.AddValue(new NetByte(index));
        access(msgModel);
    }

    /// <summary>
    /// 更新公会商店物品
    /// </summary>
    public void getUpdateGuildShop(Callback<NetMessageModel> callback)
    {
        this._function = callback;
        NetMessageModel msgModel = new NetMessageModel();
        msgModel.portId = 2004;
        msgModel.AddValue(new NetByte(17));
        access(msgModel);
    }

	public override void read(NetMessageModel message)
	{
		int errorCode = message.ReadInt();
		if (errorCode == 0)
		{
			if (_function != null)
			{
				_function(message);
			}
		}
		else
		{
			// On a nonzero code neither the parser nor _backFunction is called, so Callback<int>
			// callers get no completion call.
			handleErrorCode(errorCode);
		}
	}
}
