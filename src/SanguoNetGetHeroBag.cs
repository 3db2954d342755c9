/*
 * Sends hero and equipment requests on port 2000, each a leading byte code plus ids or counts, and
 * routes each reply to one of three stored callbacks. Most methods set either _function, which
 * gets the reply, or _function2, which only signals success, and null the other. wakeHero instead
 * clears both and sets topCallback. read checks topCallback first and hands it the raw reply
 * without reading any status. The other methods leave topCallback alone, so it keeps priority for
 * the next reply until it fires.
 */
using UnityEngine;
using System.Collections;

public class SanguoNetGetHeroBag : BaseFPort {

	private Callback<NetMessageModel> _function;
	/// <summary>
	/// No-argument handler used by the equip and shortcut methods, with codes 8, 9, 7 and 10.
	/// </summary>
	private Callback _function2;
	/// <summary>
	/// Handler from wakeHero; while it is set, it takes the next reply of any kind and is then
	/// cleared.
	/// </summary>
	private Callback<NetMessageModel> topCallback;

	public void getHeroBag(Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)1));
		access (mm, false);
	}

	public void setHeroEquip(long heroid, long equipid, long oldheroid, Callback callback) {
		_function = null;
		_function2 = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)8));
		mm.AddValue<NetLong> (new NetLong (heroid));
		mm.AddValue<NetLong> (new NetLong (equipid));
		mm.AddValue<NetLong> (new NetLong (oldheroid));
		access (mm, false);
	}

	public void unequip(long heroid, int position, Callback callback) {
		_function = null;
		_function2 = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)9));
		mm.AddValue<NetLong> (new NetLong (heroid));
		// position is sent as a full int, unlike the byte-sized values used elsewhere in this
		// class.
		mm.AddValue<NetInt32> (new NetInt32 (position));
		access (mm, false);
	}

	public void setHeroUpStar(long heroid, Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)5));
		mm.AddValue<NetLong> (new NetLong (heroid));
		access (mm, false);
	}

	public void setHeroEquipShortcut(long heroid, ArrayList equipids, Callback callback) {
		_function = null;
		_function2 = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)7));
		mm.AddValue<NetLong> (new NetLong (heroid));
		// equipids must hold boxed longs, because the (long) unboxing below throws
		// InvalidCastException for a boxed int. The count is a byte and wraps above 255.
		mm.AddValue<NetByte> (new NetByte ((byte)equipids.Count));
		for (int i = 0; i < equipids.Count; i++) {
			mm.AddValue<NetLong> (new NetLong ((long)equipids[i]));
		}
		access (mm, false);
	}

	public void unsetHeroEquipShortcut(long heroid, Callback callback) {
		_function = null;
		_function2 = callback;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)10));
		mm.AddValue<NetLong> (new NetLong (heroid));
		access (mm, false);
	}

	public void setHeroUplvl(long heroid, int sid, int count, Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();	
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)11));
		mm.AddValue<NetLong> (new NetLong (heroid));
		// sid is narrowed to a short while count stays an int, the same sid and count layout as
		// getFuse in SanguoNetGameActivity.
		mm.AddValue<NetShort> (new NetShort ((short)sid));
		mm.AddValue<NetInt32> (new NetInt32 (count));
		access (mm, false);
	}

	public void getFormation(long heroid, Callback<NetMessageModel> callback) {
		_function = callback;
		_function2 = null;

		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte ((byte)12));
		mm.AddValue<NetLong> (new NetLong (heroid));
		access (mm, false);
	}

    /// <summary>
    /// 武将复活
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
	public void wakeHero(long id, Callback<NetMessageModel> callback)
    {
		this._function = null;
		this._function2 = null;

        // Both other fields are null, so after topCallback fires, a later reply finds no handler
        // unless a new request sets one.
        this.topCallback = callback;
		NetMessageModel mm = new NetMessageModel ();
        mm.portId = 2000;
        mm.AddValue<NetByte> (new NetByte((byte)2));
		mm.AddValue<NetLong> (new NetLong (id));
        this.access(mm, false);
    }

	/// <summary>
	/// 武将分解
	/// </summary>
	/// <param name="list"></param>
	/// <param name="callback"></param>
	public void setHeroFenjie(ArrayList list, Callback<NetMessageModel> callback)
	{
		this._function = callback;
		this._function2 = null;
		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte((byte)4));
		// Here the count is a full int, so it does not wrap at 255 the way the byte counts do. The
		// elements must still be boxed longs for the cast below.
		mm.AddValue<NetInt32> (new NetInt32 (list.Count));
		for (int i = 0; i < list.Count; i++) {
			mm.AddValue<NetLong> (new NetLong ((long)list [i]));
		}
		this.access(mm, false);
	}

	/// <summary>
	/// 武将合成
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="callback">Callback.</param>
	public void getCompHero(long id, Callback<NetMessageModel> callback)
	{
		this._function = callback;
		this._function2 = null;
		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte((byte)6));
		mm.AddValue<NetLong> (new NetLong (id));
		this.access(mm, false);
	}

	/// <summary>
	/// 升级武将用
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="callback">Callback.</param>
	public void getUpSkillLevel(long id, int index, Callback<NetMessageModel> callback)
	{
		this._function = callback;
		this._function2 = null;
		NetMessageModel mm = new NetMessageModel ();
		mm.portId = 2000;
		mm.AddValue<NetByte> (new NetByte((byte)13));
		mm.AddValue<NetLong> (new NetLong (id));
		mm.AddValue<NetByte> (new NetByte ((byte)index));
		this.access(mm, false);
	}

	public override void read(NetMessageModel message) {
        if (topCallback != null)
        {
            // topCallback is cleared before the call, so a wakeHero issued from inside the
            // callback keeps its new handler.
            Callback<NetMessageModel> callback = this.topCallback;
            this.topCallback = null;
            // This path reads no status int, so the callback gets the whole reply and must check
            // the status itself; handleErrorCode is not called here.
            callback(message);
        }
        else
        {
            int errorCode = message.ReadInt();
            if (errorCode == 0)
            {
                if (_function != null)
                {
                    _function(message);
                }
                // _function2 runs only on a zero status and receives nothing from the reply.
                if (_function2 != null)
                {
                    _function2();
                }
            }
            else
            {
                // A nonzero status skips both handlers, and they remain set until the next request
                // replaces them.
                handleErrorCode(errorCode);
            }
        }
	}
}
