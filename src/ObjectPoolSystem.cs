using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools the level objects that are rebuilt with every level: the background quad, the wall
/// pieces and the wall holder quads that show the wall edges and corners. A pool that runs out
/// makes another object.
/// </summary>
public class ObjectPoolSystem : MonoBehaviour {
	
	public enum ObjectType { BACKGROUND, WALL, WALL_HOLDER }
	
	private List<GameObject>[] freeObjects = new List<GameObject>[3];
	private Dictionary<GameObject, ObjectType> usedObjects = new Dictionary<GameObject, ObjectType>();
	
	public void CreateObjects() {
		freeObjects[(int)ObjectType.BACKGROUND] = new List<GameObject>();
		freeObjects[(int)ObjectType.WALL] = new List<GameObject>();
		freeObjects[(int)ObjectType.WALL_HOLDER] = new List<GameObject>();
		
		freeObjects[(int)ObjectType.BACKGROUND].Add(CreateObject(ObjectType.BACKGROUND));
		for(int i = 0; i < GlobalData.ROWS * GlobalData.COLUMNS; i++) {
			freeObjects[(int)ObjectType.WALL].Add(CreateObject(ObjectType.WALL));
			freeObjects[(int)ObjectType.WALL_HOLDER].Add(CreateObject(ObjectType.WALL_HOLDER));
		}
	}
	
	// Walls are made from the wall prefab, the background and wall holders from the quad prefab
	private GameObject CreateObject(ObjectType type) {
		GameObject obj;
		if(type == ObjectType.WALL) {
			obj = (GameObject)Instantiate(LevelData.LevelPrefabs[1]);
		}else {
			obj = (GameObject)Instantiate(LevelData.QuadPrefab);
		}
		obj.SetActiveRecursively(false);
		return obj;
	}
	
	public GameObject RequestObject(ObjectType type) {
		List<GameObject> pool = freeObjects[(int)type];
		GameObject obj;
		if(pool.Count > 0) {
			obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
		}else {
			obj = CreateObject(type);
		}
		usedObjects.Add(obj, type);
		obj.SetActiveRecursively(true);
		return obj;
	}
	
	// Hides the object and takes it out of the level hierarchy, so destroying the level keeps it
	public void ReleaseObject(GameObject obj) {
		freeObjects[(int)usedObjects[obj]].Add(obj);
		usedObjects.Remove(obj);
		obj.SetActiveRecursively(false);
		obj.transform.parent = null;
	}
	
	public void ReleaseAllObjects() {
		foreach(GameObject obj in new List<GameObject>(usedObjects.Keys)) {
			ReleaseObject(obj);
		}
	}
}
