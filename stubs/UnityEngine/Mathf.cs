// Stand-in for Unity's Mathf: float maths helpers with Unity's rounding rules.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		// Halves go to the even number, as in Unity.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float delta = target - current;
			delta = Math.Clamp(delta - Floor(delta / 360f) * 360f, 0f, 360f);
			if (delta > 180f)
				delta -= 360f;
			if (-maxDelta < delta && delta < maxDelta)
				return target;
			target = current + delta;
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}
}
