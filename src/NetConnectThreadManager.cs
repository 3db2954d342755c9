using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings network events onto the main thread. Received messages (NetConnect.receive calls
/// StartThread) and the "connection open" event of connect() are queued, possibly from a socket
/// thread, and handled in order in Update. Update also drives the network timers. One persistent
/// object, made on first use; it also carries the ConnectFactory that ConnectManager.init adds.
/// </summary>
public class NetConnectThreadManager : MonoBehaviour
{
	private static NetConnectThreadManager _instance;

	private Queue<Callback> _mainThreadQueue = new Queue<Callback>();

	/// <summary>
	/// Set by connect() while it waits for the game-server connection to open.
	/// </summary>
	private bool _connecting;

	/// <summary>
	/// The connection connect() asked for. On a fast network it may open before GetNetConnect has
	/// given it its callback; NetConnect then reports isNoConnected although it is open.
	/// </summary>
	private NetConnect _pending;

	public static NetConnectThreadManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("NetConnectThreadManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<NetConnectThreadManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Opens (or reuses) the connection to the selected game server. When it is open,
	/// LoginPanel.connectFinished runs on the main thread; when it cannot be opened, error 2000 is
	/// shown.
	/// </summary>
	public static void connect()
	{
		NetConnectThreadManager manager = Instance;
		if (ConnectManager.factory == null)
		{
			ConnectManager.manager().init(manager.gameObject);
		}
		BaseFPort.isNoConnected = false;
		manager._connecting = true;
		manager._pending = ConnectManager.factory.GetNetConnect(BaseFPort.serverIP, BaseFPort.serverPort, manager.connectOpened);
	}

	/// <summary>
	/// Closes every connection and drops what was queued from them.
	/// </summary>
	public static void disconnect()
	{
		if (_instance != null)
		{
			_instance._connecting = false;
			lock (_instance._mainThreadQueue)
			{
				_instance._mainThreadQueue.Clear();
			}
		}
		if (ConnectManager._manager != null)
		{
			ConnectManager._manager.CloseAllConnections();
		}
	}

	/// <summary>
	/// Queues a received message for its handler; it is handled in the next Update.
	/// </summary>
	public void StartThread(NetConnect connect, PortHandler handler, ByteBuffer data)
	{
		enqueue(delegate() { handler.receive(connect, data); });
	}

	// Runs on the socket thread when the connection is new, at once when it was already open.
	private void connectOpened(NetConnect connect)
	{
		enqueue(delegate()
		{
			if (!_connecting)
			{
				return;
			}
			_connecting = false;
			LoginPanel.connectFinished();
		});
	}

	private void enqueue(Callback work)
	{
		lock (_mainThreadQueue)
		{
			_mainThreadQueue.Enqueue(work);
		}
	}

	void Update()
	{
		// Taken one at a time: a handler may queue or clear work itself.
		while (true)
		{
			Callback work;
			lock (_mainThreadQueue)
			{
				if (_mainThreadQueue.Count == 0)
				{
					break;
				}
				work = _mainThreadQueue.Dequeue();
			}
			work();
		}

		// NetConnect sets isNoConnected when the connect attempt fails.
		if (_connecting && BaseFPort.isNoConnected)
		{
			BaseFPort.isNoConnected = false;
			if (_pending != null && _pending.isActieve)
			{
				connectOpened(_pending);
			}
			else
			{
				_connecting = false;
				BaseFPort.showErrorPopup(2000);  //连接服务器失败
			}
		}

		TimerManager.manager().update();
	}
}
