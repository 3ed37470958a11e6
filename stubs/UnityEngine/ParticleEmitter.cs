// Stand-in for Unity's (legacy) ParticleEmitter: simulates nothing, counts the particles it has emitted.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		[System.NonSerialized] float emitted;

		// Particles emitted since the last ClearParticles.
		public int particleCount { get { return (int)emitted; } }

		public void Emit() { emitted += (int)((minEmission + maxEmission) * 0.5f); }
		public void Emit(int count) { emitted += count; }
		public void ClearParticles() { emitted = 0f; }

		// Called by Engine each frame: emission runs while emitting on an enabled, active emitter.
		internal void Tick(float deltaTime)
		{
			if (emit && enabled && gameObject.activeInHierarchy)
				emitted += (minEmission + maxEmission) * 0.5f * deltaTime;
		}
	}
}
