using UnityEngine;

/// <summary>
/// Screen that covers the interface while a request waits for its reply, so nothing else can be
/// tapped: BaseFPort shows it on access and hides it when the reply comes. Shown "not silent" it
/// also shows the waiting sign. One persistent object, made on first use.
/// </summary>
public class LoginInterceptPanel : MonoBehaviour
{
	private static LoginInterceptPanel _instance;

	/// <summary>
	/// Blocks taps.
	/// </summary>
	public GameObject maskObj;
	/// <summary>
	/// The visible waiting sign.
	/// </summary>
	public GameObject waitingObj;

	private volatile bool _restartLogin;

	public static LoginInterceptPanel instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("LoginInterceptPanel");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<LoginInterceptPanel>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		if (maskObj == null)
		{
			maskObj = new GameObject("Mask");
			maskObj.transform.parent = transform;
		}
		if (waitingObj == null)
		{
			waitingObj = new GameObject("Waiting");
			waitingObj.transform.parent = transform;
		}
		maskObj.SetActive(false);
		waitingObj.SetActive(false);
	}

	/// <summary>
	/// showWaiting false is the silent form: taps are blocked but no waiting sign is shown.
	/// </summary>
	public void showLoginPanel(bool showWaiting)
	{
		maskObj.SetActive(true);
		waitingObj.SetActive(showWaiting);
	}

	public void hideLoginPanel1()
	{
		maskObj.SetActive(false);
		waitingObj.SetActive(false);
	}

	/// <summary>
	/// A send failed: the connection is gone. May be called from a socket thread, so the work is
	/// done in the next Update.
	/// </summary>
	public void restartLogin()
	{
		_restartLogin = true;
	}

	void Update()
	{
		if (!_restartLogin)
		{
			return;
		}
		_restartLogin = false;
		hideLoginPanel1();
		// As for a network switch (BlyCallBack): on the login screen its flow starts again, in the
		// game the account logs in again on new connections.
		if (Application.loadedLevelName.Equals("gameouter"))
		{
			LoginPanel.instance.StopAllCoroutines();
			LoginPanel.instance.Start();
		}
		else if (!Application.loadedLevelName.Equals("HotCheckScene"))
		{
			ConnectManager.factory.ReConnectAllSocket();
		}
	}
}
