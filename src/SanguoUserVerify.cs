/// <summary>
/// 这个类是主要接口交互类
/// </summary>
public class SanguoUserVerify : BaseFPort
{
    private Callback<string> _function;
   
   public  SanguoUserVerify()
    {
        
    }

   /// <summary>
   /// 用户验证
   /// </summary>
   public void userVerify(string name, string password, Callback<string> callback)
   {
   }

    /// <summary>
    /// Unlike the other ports, a successful reply here carries one string. After a status of 0 it
    /// is read and passed to the callback; nonzero codes go to handleErrorCode.
    /// </summary>
    public override void read(NetMessageModel message)
    {
        int code = message.ReadInt();
        if (code == 0)
        {
            string data = message.ReadString();
            if (_function != null) _function(data);
        }
        else
        {
            this.handleErrorCode(code);
        }
    }
}
