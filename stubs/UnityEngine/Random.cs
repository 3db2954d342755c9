// Stand-in for UnityEngine.Random: one shared generator.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Starts the sequence again from this seed (a test's fight then goes the same way each run).</summary>
		public static int seed
		{
			set { generator = new System.Random(value); }
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int in [min, max): the maximum is excluded; min when max is not above it.</summary>
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
	}
}
