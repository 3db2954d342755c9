/*
 * Static wrappers that forward game analytics events to the Java class com.reyun.sdk.ReYun through
 * Unity's Android JNI bridge. Each method creates a fresh AndroidJavaClass for that Java class and
 * makes one static call. Enum arguments are first turned into their member-name strings.
 * Game_SetEvent builds a java.util.HashMap entry by entry before passing it over.
 */
using UnityEngine;

public class ReYun : MonoBehaviour {

	public static void Game_Init(string appId, string channelId){
	}

	public static void Game_Register(string account, Gender gender, string age, string serverId, string accountType, string rolename){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");		
		// Enum.GetName yields the member's name, or null if the value is not a defined member;
		// that string is what the Java side receives.
		string gendersction = System.Enum.GetName(typeof(Gender), gender);
		// The Java argument order puts accountType before the gender string, unlike the C#
		// parameter order.
		ReYun_unity.CallStatic("setNRegisterWithAccountID", account, accountType, gendersction, age, serverId, rolename);
	}
	public static void Game_Login(string account, Gender genders, string age, string serverId, int level, string rolename){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");		
		string gendersction = System.Enum.GetName(typeof(Gender), genders);
		// The Java order here is account, level, serverId, rolename, gender, age, so any edit must
		// keep this mapping rather than follow the C# signature.
		ReYun_unity.CallStatic("setNLoginWithAccountID",account,level, serverId, rolename, gendersction, age);
	}

	//支付开始
	public static void Game_SetPaymentStart(string transactionId, string paymentType,string currencyType, float currencyAmount, float virtualCoinAmount, string iapName, int iapAmount){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");	
		// The float and int arguments cross JNI as Java primitive float and int.
		ReYun_unity.CallStatic("setPaymentStart",transactionId,paymentType,currencyType,currencyAmount,virtualCoinAmount,iapName,iapAmount);
	}

	//支付完成
	public static void Game_SetPayment(string transactionId, string paymentType, string currencyType, float currencyAmount, float virtualCoinAmount, string iapName, int iapAmount, int level){	
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");
		ReYun_unity.CallStatic("setPayment",transactionId,paymentType,currencyType,currencyAmount,virtualCoinAmount,iapName,iapAmount, level);
	}

	public static void Game_SetEconomy(string itemName, int itemAmount, float itemTotalPrice, int level){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");
		ReYun_unity.CallStatic("setEconomy", itemName, itemAmount, itemTotalPrice);
	}
	
	public static void Game_Quest(string questId, QuestStatus questStatu, string questType){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");
		string questStatuction = System.Enum.GetName(typeof(QuestStatus), questStatu);        			
		ReYun_unity.CallStatic("setNQuest", questId, questStatuction, questType);
	}
	
	public static void Game_SetEvent(string eventName, System.Collections.Generic.Dictionary<string, string> dict){
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");

		// The using block disposes the Java map reference only after setEvent below has received
		// it.
		using(AndroidJavaObject obj_HashMap = new AndroidJavaObject("java.util.HashMap")) {
			// The put(Object,Object) method ID is looked up once and reused for every dictionary
			// entry.
			System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(obj_HashMap.GetRawClass(), "put", 
			                                                        "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			
			// One argument array is reused across iterations; each pass overwrites both slots
			// before the JNI array is built.
			object[] args = new object[2];
			foreach (var kvp in dict)
			{
				// Key and value become java.lang.String objects; their C# wrappers are disposed
				// after put, while the map keeps its own reference on the Java side.
				using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
				{
					using(AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
					{
						args[0] = k;
						args[1] = v;
						// The previous value that put returns is discarded.
						AndroidJNI.CallObjectMethod(obj_HashMap.GetRawObject(), method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			
			// The call happens inside the using, so Java sees every entry while the map reference
			// is still valid.
			ReYun_unity.CallStatic("setEvent", eventName, obj_HashMap);
		}
	}
	
	public static string Game_getDeviceId (){
		string result = "unkonow";
		AndroidJavaClass ReYun_unity = new AndroidJavaClass("com.reyun.sdk.ReYun");
		// The initial placeholder is always replaced by whatever the Java getDeviceId returns.
		result = ReYun_unity.CallStatic<string>("getDeviceId");
		return result;
	}

	void Start () {
		
	}
}
