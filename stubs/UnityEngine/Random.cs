// Stand-in for Unity's Random: a shared System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rnd = new System.Random();

		// max is exclusive.
		public static int Range(int min, int max)
		{
			return min < max ? rnd.Next(min, max) : min;
		}

		// max is inclusive.
		public static float Range(float min, float max)
		{
			return min + (float)(rnd.Next() / (double)(int.MaxValue - 1)) * (max - min);
		}
	}
}
