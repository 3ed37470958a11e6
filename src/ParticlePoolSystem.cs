using UnityEngine;

/// <summary>
/// Keeps a few copies of each particle prefab and hands them out in turn, so the oldest copy of a
/// type is the one moved to the next request.
/// </summary>
public class ParticlePoolSystem : MonoBehaviour {
	
	public enum ParticleType { RING_COLLECT, BLOCK_EXPLOSION, PLAYER_DEATH }
	
	private const int poolSize = 5;
	
	// Index into LevelData.ParticlePrefabs for each ParticleType
	private int[] prefabIndex = { 1, 0, 2 };
	private GameObject[,] particles = new GameObject[3, poolSize];
	private int[] nextParticle = new int[3];
	
	public void CreateParticles() {
		for(int type = 0; type < 3; type++) {
			for(int i = 0; i < poolSize; i++) {
				particles[type, i] = (GameObject)Instantiate(LevelData.ParticlePrefabs[prefabIndex[type]]);
				particles[type, i].GetComponent<ParticleEmitter>().emit = false;
			}
		}
	}
	
	public void RequestParticle(ParticleType type, Vector3 position, Vector3 eulerAngles) {
		GameObject particle = particles[(int)type, nextParticle[(int)type]];
		nextParticle[(int)type] = (nextParticle[(int)type] + 1) % poolSize;
		
		particle.transform.position = position;
		particle.transform.eulerAngles = eulerAngles;
		particle.GetComponent<ParticleEmitter>().Emit();
	}
	
	public void ClearAllParticles() {
		for(int type = 0; type < 3; type++) {
			for(int i = 0; i < poolSize; i++) {
				particles[type, i].GetComponent<ParticleEmitter>().emit = false;
				particles[type, i].GetComponent<ParticleEmitter>().ClearParticles();
			}
		}
	}
}
