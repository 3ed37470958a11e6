// Stand-in for Unity's AudioSource: no sound device; a played clip counts as playing for its length in simulated (unscaled) time.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float startTime;

		public void Play()
		{
			playing = clip != null;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }

		public bool isPlaying
		{
			get
			{
				if (!playing)
					return false;
				if (loop)
					return true;
				float speed = pitch > 0f ? pitch : 1f;
				return Time.realtimeSinceStartup - startTime < clip.length / speed;
			}
		}
	}
}
