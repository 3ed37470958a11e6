// Stand-in for Unity's GameObject (Unity 3 style): own active flag, components, Find.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeSelf = true;
		internal bool isAsset;
		internal bool loading;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.creatingAssets;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformComponent; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// Unity 3: the object's own flag; children keep theirs.
		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value)
					return;
				activeSelf = value;
				Engine.Refresh(this);
			}
		}

		// Active itself and under active parents: only then does it update.
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parent)
				{
					if (!t.owner.activeSelf)
						return false;
				}
				// A destroyed object reads as inactive here, where Unity throws a
				// MissingReferenceException on access to it.
				return !destroyed;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transformComponent.Subtree())
				t.owner.activeSelf = state;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(System.Type type)
		{
			Component component = (Component)System.Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(System.Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		// The first active scene object of that name; prefab assets are never found.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}
}
