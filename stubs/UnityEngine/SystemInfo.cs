// Stand-in for UnityEngine.SystemInfo: describes the machine as a handheld device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop,
	}

	public sealed class SystemInfo
	{
		static string uniqueId;

		/// <summary>Memory in MB; above the game's low-end limit, so the full-size art is chosen.</summary>
		public static int systemMemorySize { get { return 2048; } }

		public static DeviceType deviceType { get { return DeviceType.Handheld; } }

		/// <summary>32 hex digits, stable for a machine and user (hashed from their names).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uniqueId == null)
				{
					byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					uniqueId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return uniqueId;
			}
		}
	}
}
