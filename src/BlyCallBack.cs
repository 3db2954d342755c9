/*
 * Keeps a single persistent object across scenes that watches network reachability and offers
 * debug keys. On a reachability change it reconnects all sockets in game scenes, or restarts the
 * login or resource-update controller in those two scenes. When offline it shows a one-button
 * popup that logs out. Key A logs textures of 100 KB or more and which ones are new or gone since
 * the last press, and key B unloads unused assets. appEnterBackground and appEnterForground take a
 * string argument they ignore.
 */
using UnityEngine;
using System.Collections.Generic;
public class BlyCallBack : MonoBehaviour
{
	public static bool isReconnecting = false;


	/// <summary>
	/// Last seen reachability as text; Update compares against it every frame.
	/// </summary>
	private string YetNetType = string.Empty;
	/// <summary>
	/// Texture names reported by earlier presses of A, used to mark which textures are new and
	/// which have disappeared.
	/// </summary>
	private List<string> lastTextureNameList = new List<string>();
	// Use this for initialization
	private static bool isParentInited = false;
	void Start()
	{
		if (!isParentInited)
		{
			YetNetType = Application.internetReachability.ToString();
			Debug.Log("---" + YetNetType);

			isParentInited = true;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Any later instance disables itself and destroys its object, so only the first one
			// survives.
			enabled = false;
			Destroy(gameObject);
		}
	}
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.A))
		{
			Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
			List<string> newTextures = new List<string>();
			List<string> destroyTextures = new List<string>();
			string tt = string.Empty;
			float tt_count = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				// Estimate in KB assuming 4 bytes per pixel, e.g. 256 x 256 gives 262144 bytes,
				// which is 256 KB.
				float texMemourySize = textures[i].width * textures[i].height * 4 / 1024.0f;

				// Only textures of 100 KB or more are listed and tracked, but every texture counts
				// toward the total.
				if (texMemourySize >= 100)
				{
					//一般情况下，资源池里存的都是工程里可以找到的图，如果没有命名，那么他就是还没读到工程中的图
					if (textures[i].name != string.Empty && !lastTextureNameList.Contains(textures[i].name))
						newTextures.Add(textures[i].name);
					tt += i + ". " + textures[i].name + " \t\t\t" + texMemourySize + " kb\n";
				}
				tt_count += texMemourySize;

			}

			// Names from earlier reports that no longer match any loaded texture are reported as
			// removed and then dropped from the list.
			for (int i = 0; i < lastTextureNameList.Count; i++)
			{
				string oldTokenName = lastTextureNameList[i] as string;
				bool able = false;
				for (int j = 0; j < textures.Length; j++)
				{
					if (textures[j].name == oldTokenName)
					{
						able = true;
						break;
					}
				}
				if (!able)
				{
					destroyTextures.Add(oldTokenName);
				}
			}

			Debug.Log("<color=green>current textures:\n" + tt + "</color>");
			// The sum is in KB, so dividing by 1024 gives MB.
			Debug.Log("<color=green>texture total size : " + tt_count / 1024.0f + " Mb</color>");
			string datass = string.Empty;
			for (int i = 0; i < newTextures.Count; i++)
			{
				datass += newTextures[i] + "\n";
			}
			Debug.Log("<color=blue>new textures :\n" + datass + "</color>");
			lastTextureNameList.AddRange(newTextures);

			string destroydatass = string.Empty;
			for (int i = 0; i < destroyTextures.Count; i++)
			{
				destroydatass += destroyTextures[i] + "\n";
			}

			Debug.Log("<color=red>removed:\n" + destroydatass + "</color>");

			for (int i = 0; i < destroyTextures.Count; i++)
			{
				lastTextureNameList.Remove(destroyTextures[i]);
			}
		}
		if (Input.GetKeyUp(KeyCode.B))
		{
			Resources.UnloadUnusedAssets();
			Debug.Log("<color=red>UnloadUnusedAssets</color>");
		}

		// Any change, including a change to NotReachable, triggers DoThingsWhenSwitchInternet.
		if (!Application.internetReachability.ToString().Equals(YetNetType))
		{
			YetNetType = Application.internetReachability.ToString();
			DoThingsWhenSwitchInternet(string.Empty);
		}
	}


	private void appEnterBackground(string str)
	{
		HeartbeatFPort.disable();
	}

	private void appEnterForground(string str)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (Application.loadedLevelName.Equals("gameouter") || Application.loadedLevelName.Equals("HotCheckScene"))
				return;
			// In the sanguofx scene, if the field is paused, the time scale is set to 0.0001
			// before reconnecting.
			if (Application.loadedLevelName.Equals("sanguofx") && Field.instance.isPausing)
			{
				Time.timeScale = 0.0001f;
			}
			ConnectManager.factory.ReConnectAllSocket();
		}
		else
		{
			// While offline, the only button on the popup calls SureToReLogin.
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(30254), SureToReLogin, null);
			PopupLayer.instance.setShow2Button(false);
		}
	}



	/// <summary>
	/// Does the things when switch internet.
	/// </summary>
	/// <param name="str">String.</param>
	public void DoThingsWhenSwitchInternet(string str)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Debug.LogError("---DoThingsWhenSwitchInternet");
			
			// Outside the login and update scenes, sockets are reconnected. In those two scenes,
			// the controller's coroutines are stopped and its Start is called directly to rerun
			// its flow.
			if (!Application.loadedLevelName.Equals("gameouter") && !Application.loadedLevelName.Equals("HotCheckScene"))
			{
				ConnectManager.factory.ReConnectAllSocket();
			}
			else //此时不在游戏里 而是在登录界面 或者检查更新
			{
				if (Application.loadedLevelName.Equals("gameouter"))
				{
					LoginPanel.instance.StopAllCoroutines();
					LoginPanel.instance.Start();
				}
				else if (Application.loadedLevelName.Equals("HotCheckScene"))
				{
					ResUpdateManager.instance.StopAllCoroutines();
					ResUpdateManager.instance.Start();
				}
			}
		}
		else
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(30254), SureToReLogin, null);
			PopupLayer.instance.setShow2Button(false);
		}
	}
	public void SureToReLogin()
	{
		// Cancels the pending empty tween, if one exists, before logging out through the channel
		// SDK.
		if(LeanTween.tweenEmpty!=null)LeanTween.cancel(LeanTween.tweenEmpty);
		ChannelSdkManager.logout();
	}
}
