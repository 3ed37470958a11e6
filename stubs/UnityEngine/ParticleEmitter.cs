// Stand-in for Unity's (legacy) ParticleEmitter: simulates no motion, counts the live particles; each lives 3 s (Unity's default energy).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		const float Energy = 3f;
		// Unity's default minEmission and maxEmission: particles a burst gives, and per second while emitting.
		const float Emission = 50f;
		public bool enabled = true;
		public bool emit = true;
		// The particles emitted at once, as {age, count}.
		[System.NonSerialized] List<float[]> bursts = new List<float[]>();

		// Particles alive: emitted less than 3 s ago and since the last ClearParticles.
		public int particleCount
		{
			get
			{
				float count = 0f;
				foreach (float[] burst in bursts)
					count += burst[1];
				return (int)count;
			}
		}

		public void Emit() { bursts.Add(new float[] { 0f, Emission }); }
		public void ClearParticles() { bursts.Clear(); }

		// Called by Engine each frame: particles age and die; emission runs while emitting on an enabled, active emitter.
		internal void Tick(float deltaTime)
		{
			foreach (float[] burst in bursts)
				burst[0] += deltaTime;
			bursts.RemoveAll(burst => burst[0] >= Energy);
			if (emit && enabled && gameObject.activeInHierarchy)
				bursts.Add(new float[] { 0f, Emission * deltaTime });
		}
	}
}
