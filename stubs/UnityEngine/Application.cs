// Stand-in for UnityEngine.Application on an Android device: folders from EngineHost settings,
// scene loading by name or build index (done at the end of the frame by EngineHost), and the
// level, network and quit queries.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string persistentDataPath { get { return EngineHost.PersistentDataPath.Replace('\\', '/'); } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static int targetFrameRate = -1;

		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string name)
		{
			int index = EngineHost.sceneNames.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the scene list");
				return;
			}
			EngineHost.RequestLevel(index);
		}

		public static void LoadLevel(int index) { EngineHost.RequestLevel(index); }

		public static int loadedLevel { get { return EngineHost.loadedLevel; } }

		public static string loadedLevelName
		{
			get { return EngineHost.loadedLevel >= 0 ? EngineHost.sceneNames[EngineHost.loadedLevel] : string.Empty; }
		}

		/// <summary>No browser here: nothing happens.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		/// <summary>Asks the host to stop (EngineHost.QuitRequested).</summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
	}
}
