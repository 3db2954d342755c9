// Stand-ins for Unity's Android bridge (AndroidJavaClass/Object, AndroidJNI, AndroidJNIHelper). No
// Java here: calls on UnityPlayer.currentActivity go to the SDK stand-ins. Sign-in ("login") answers
// loginSuccess("<EngineHost.SdkAccount>") and "logout" answers logoutSuccess, sent on the next frame
// through UnitySendMessage to the object named EngineHost.SdkCallbackObject. The billing call answers
// unpaid (nothing) unless a test called EngineHost.SetPaid(true). "showCenter" (the user centre)
// writes a log line; the follow and share calls answer GzSuccess/FbShareSuccess to the panel of
// that name. Analytics and the other calls do nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			if (className != "currentActivity") return;
			string arg = args.Length > 0 && args[0] != null ? args[0].ToString() : string.Empty;
			switch (methodName)
			{
				case "login":
					UnitySendMessage(EngineHost.SdkCallbackObject, "loginSuccess", EngineHost.SdkAccount);
					break;
				case "logout":
					UnitySendMessage(EngineHost.SdkCallbackObject, "logoutSuccess", string.Empty);
					break;
				case "BuyThingsFromGooglePay":
					if (EngineHost.IsPaid) PayNotice(arg.Split(','));
					break;
				case "showCenter":
					Debug.Log("SDK user centre: " + arg);
					break;
				// The page followed / the game shared: the panel that asked hears of it.
				case "FaceBookGz":
					UnitySendMessage("ActivityFaceBookGZ", "GzSuccess", string.Empty);
					break;
				case "FaceBookShare":
					UnitySendMessage("ActivityFaceBookShare", "FbShareSuccess", string.Empty);
					break;
			}
		}

		/// <summary>The paid store's payment notice to the game server: a GET at the back URL (the last field
		/// of "product,player,payment,back URL") with the product, player and payment id, sent off the
		/// frame loop as a store's server would.</summary>
		static void PayNotice(string[] p)
		{
			string url = p[3] + "?product=" + Uri.EscapeDataString(p[0]) + "&player=" + Uri.EscapeDataString(p[1]) + "&payment=" + Uri.EscapeDataString(p[2]);
			System.Threading.Tasks.Task.Run(() =>
			{
				using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
				{
					Debug.Log("store: payment notice " + http.GetStringAsync(url).Result);
				}
			});
		}

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T Get<T>(string fieldName) { return default(T); }

		/// <summary>What the Java side's UnityPlayer.UnitySendMessage does, delivered on the next frame.</summary>
		static void UnitySendMessage(string objectName, string methodName, string message)
		{
			EngineHost.QueueNextFrame(() =>
			{
				GameObject target = GameObject.Find(objectName);
				if (target == null) Debug.LogWarning("UnitySendMessage: no object " + objectName);
				else target.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
			});
		}

		public IntPtr GetRawObject() { return IntPtr.Zero; }

		public IntPtr GetRawClass() { return IntPtr.Zero; }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		/// <summary>UnityPlayer.currentActivity is the SDK stand-in; other static fields are default.</summary>
		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject("currentActivity");
			}
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) { }

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
	}

	public class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }

		public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
	}

#pragma warning disable CS8981 // Unity's own lower-case name
	/// <summary>A JNI argument value.</summary>
	public struct jvalue
	{
		public IntPtr l;
	}
#pragma warning restore CS8981
}
