// Stand-in for Unity's Time: simulated frames of 1/60 s scaled by timeScale; nothing sleeps.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 60f;
		internal static float gameTime;
		internal static float unscaledTime;
		internal static bool inFixedUpdate;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : FrameLength * timeScale; } }
		public static float time { get { return gameTime; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
	}
}
