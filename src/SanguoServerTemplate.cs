/// <summary>
/// Describes one game server: its position, name, address, port counts, account-creation state,
/// merge type, unique id and the allowed client version.
/// </summary>
public class SanguoServerTemplate
{
    public int serverIndex;			// 服务器编号，从0开始
    public int regionIndex;			// 大区编号，从0开始

    public string serverName;		// 服务器名字
    public string IP;				// 服务器的IP
    public int loginNumber;			// Login占用的端口数量（由Login分配唯一ID使用）
    public int portNumber;			// 每个服务器占用的端口数量
    public int state;				// 服务器当前状态:0可以创建新账号，1不能创建新账号
    public int online;				// 服务器当前集群id: 合服类型: 0 不合服， 1合服

    public int serverId;			// 服务器唯一标识
    public int serevrHttp;			//通过http 获取一次信息
    public string allowPackageVersion;	//允许请求的客户端版本号
}
