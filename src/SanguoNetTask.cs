/// <summary>
/// 这个类是主要接口交互类
/// </summary>
public class SanguoNetTask : BaseFPort
{

    /// <summary>
    /// Holds the callback from the most recent request; each request method overwrites it, so a
    /// reply goes to whichever callback was set last.
    /// </summary>
    private Callback<NetMessageModel> _function;

   public  SanguoNetTask()
    {

    }

   /// <summary>
   /// Every request here goes to port 2009 and differs only in its leading byte, which selects the
   /// operation (1 here), and in any argument written after it.
   /// </summary>
   public void getTaskLoad(Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;
       msg.AddValue(new NetByte(1));
       access(msg, false);
   }



   public void getTaskWait(Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;

       msg.AddValue(new NetByte(2));
       access(msg, false);
   }

   /// <summary>
   /// sid is cast to a short before writing; in the default unchecked context a value like 40000
   /// wraps to -25536.
   /// </summary>
   public void getTaskGet(int sid,Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;

       msg.AddValue(new NetByte(3));
       msg.AddValue(new NetShort((short)sid));
       access(msg, false);
   }



   public void getTaskSubmit(int sid, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;

       msg.AddValue(new NetByte(4));
       msg.AddValue(new NetShort((short)sid));
       access(msg, false);
   }

   public void getTaskCancel(int sid, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;

       msg.AddValue(new NetByte(5));
       msg.AddValue(new NetShort((short)sid));
       access(msg, false);
   }

   /// <summary>
   /// index is written as a single byte after operation byte 6.
   /// </summary>
   public void getActivityReward(byte index, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;

       msg.AddValue(new NetByte(6));
       msg.AddValue(new NetByte(index));
       access(msg, false);
   }

   /// <summary>
   /// Operation 10 sends no argument after its byte.
   /// </summary>
   public void getDalyMissionList(Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;
       msg.AddValue(new NetByte(10));

       access(msg, false);
   }

   /// <summary>
   /// sid is already a short, so it is written unchanged after operation byte 11.
   /// </summary>
   public void getDalyMissionAward(short sid, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2009;
       msg.AddValue(new NetByte(11));
       msg.AddValue(new NetShort(sid));

       access(msg, false);
   }

    /// <summary>
    /// The reply starts with an int status. If it is 0, the message, now positioned past that int,
    /// goes to the stored callback. Any other code goes to handleErrorCode and no callback runs.
    /// </summary>
    public override void read(NetMessageModel message)
    {
        int code = message.ReadInt();
        if (code == 0)
        {
            if (_function != null) _function(message);
        }
        else
        {
            this.handleErrorCode(code);
        }
    }
    
}
