/// <summary>
/// 这个类是武将招募接口
/// </summary>
public class SanguoNetZhaomu : BaseFPort
{

    /// <summary>
    /// A single callback is shared by all requests; a new request replaces it even if an earlier
    /// reply has not arrived yet.
    /// </summary>
    private Callback<NetMessageModel> _function;
   
   public  SanguoNetZhaomu()
    {
        
    }

   /// <summary>
   /// All recruit requests use port 2004, and their first byte selects the operation (4 here).
   /// </summary>
   public void getZhaomu(Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2004;

       msg.AddValue(new NetByte(4));
       access(msg, false);
   }

   /// <summary>
   /// isNum10 is sent as a bool after operation byte 7. The other draw methods follow the same
   /// shape with bytes 8 and 19.
   /// </summary>
   public void putongZhaomu(bool isNum10, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2004;

       msg.AddValue(new NetByte(7));
       msg.AddValue(new NetBool(isNum10));

       access(msg, false);
   }

   public void gaojiZhaomu(bool isNum10, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2004;

       msg.AddValue(new NetByte(8));
       msg.AddValue(new NetBool(isNum10));

       access(msg, false);
   }

   public void chaojiZhaomu(bool isNum10, Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2004;

       msg.AddValue(new NetByte(19));
       msg.AddValue(new NetBool(isNum10));

       access(msg, false);
   }

   /// <summary>
   /// Operation 18 carries no flag.
   /// </summary>
   public void youqingZhaomu(Callback<NetMessageModel> callback)
   {
       _function = callback;
       NetMessageModel msg = new NetMessageModel();
       msg.portId = 2004;
       msg.AddValue(new NetByte(18));

       access(msg, false);
   }

    /// <summary>
    /// Status 0 passes the message, already read past the status int, to the callback. Any other
    /// code is routed to handleErrorCode.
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
