// Stand-in for Unity's Screen: a fixed size that the start may set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}
}
