// Stand-in for Unity's AudioClip: a named sound of a length in seconds; no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float seconds = 1f;

		public float length { get { return seconds; } }
	}
}
