// Stand-in for Unity's Component: a part of a GameObject, with shortcuts to its siblings.
namespace UnityEngine
{
	public class Component : Object
	{
		[System.NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
	}
}
