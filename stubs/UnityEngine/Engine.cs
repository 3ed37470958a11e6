// Stand-in for the Unity engine runtime itself (no Unity API type): scene, frames, life cycle, Instantiate/Destroy, driven by the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<ParticleEmitter> emitters = new List<ParticleEmitter>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> pendingDestroy = new List<Object>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static bool creatingAssets;
		static bool loadingScene;
		internal static int frame;
		static float fixedTime;

		// Set by Application.Quit.
		public static bool QuitRequested;

		// The live scene objects, in creation order.
		public static IList<GameObject> SceneObjects
		{
			get
			{
				sceneObjects.RemoveAll(go => go.destroyed);
				return sceneObjects.ToArray();
			}
		}

		// The live scene objects' components of a type, in creation order (the start lists sounds and particles with it).
		public static List<T> Components<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in SceneObjects)
			{
				foreach (Component c in go.components)
				{
					if (c is T && !c.destroyed)
						list.Add((T)c);
				}
			}
			return list;
		}

		// A fresh start: no objects, time 0, no input, no cached resources, PlayerPrefs read again. No game code runs.
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			sceneObjects.Clear();
			behaviours.Clear();
			emitters.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			creatingAssets = false;
			loadingScene = false;
			frame = 0;
			fixedTime = 0f;
			Time.gameTime = 0f;
			Time.unscaledTime = 0f;
			Time.timeScale = 1f;
			Time.inFixedUpdate = false;
			Input.Clear();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			QuitRequested = false;
		}

		// Objects created from here to EndScene wake together, as a loaded scene does.
		public static void BeginScene()
		{
			loadingScene = true;
		}

		// Awake for every component of every object created since BeginScene, in creation order, then OnEnable.
		public static void EndScene()
		{
			loadingScene = false;
			List<GameObject> loaded = sceneObjects.FindAll(go => go.loading);
			foreach (GameObject go in loaded)
				go.loading = false;
			foreach (GameObject go in loaded)
			{
				foreach (MonoBehaviour m in Behaviours(go))
				{
					if (!m.awoken && !m.destroyed && go.activeInHierarchy)
					{
						m.awoken = true;
						Call(m, "Awake");
					}
				}
			}
			foreach (GameObject go in loaded)
			{
				foreach (MonoBehaviour m in Behaviours(go))
				{
					if (m.awoken && m.enabled && !m.onEnableCalled && !m.destroyed && go.activeInHierarchy)
					{
						m.onEnableCalled = true;
						Call(m, "OnEnable");
					}
				}
			}
		}

		// One frame of 1/60 s: Start, FixedUpdate steps due, Update, coroutines, then the pending Destroys.
		public static void Step()
		{
			frame++;
			Input.NextFrame();
			Time.unscaledTime += Time.FrameLength;
			Time.gameTime += Time.FrameLength * Time.timeScale;

			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				if (Updates(behaviours[i]) && !behaviours[i].started)
					Start(behaviours[i]);
			}

			// Every fixed step that is due is run, with no cap. Unity limits the catch-up in each
			// frame by Time.maximumDeltaTime, so a large timeScale gives more FixedUpdate calls
			// here than in Unity.
			while (fixedTime + Time.fixedDeltaTime <= Time.gameTime)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.inFixedUpdate = true;
				for (int i = 0; i < count; i++)
				{
					if (Updates(behaviours[i]) && behaviours[i].started)
						Call(behaviours[i], "FixedUpdate");
				}
				Time.inFixedUpdate = false;
			}

			// As in Unity, a script enabled during this pass gets its first Update next frame.
			foreach (MonoBehaviour m in behaviours.GetRange(0, count).FindAll(Updates))
			{
				if (!m.started)
					Start(m);
				if (Updates(m))
					Call(m, "Update");
			}

			foreach (ParticleEmitter emitter in emitters)
			{
				if (!emitter.destroyed && !emitter.gameObject.loading)
					emitter.Tick(Time.deltaTime);
			}

			foreach (Coroutine c in coroutines.ToArray())
			{
				// Only a WWW holds a coroutine back. Any other yielded value, such as a
				// WaitForSeconds or another Coroutine, resumes it next frame, where Unity waits
				// for the time to pass or for that coroutine to end.
				if (!c.done && c.lastFrame != frame && c.Ready)
					c.Advance();
			}
			coroutines.RemoveAll(c => c.done);

			while (pendingDestroy.Count > 0)
			{
				Object[] due = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in due)
					DestroyNow(obj);
			}
			behaviours.RemoveAll(m => m.destroyed);
			emitters.RemoveAll(e => e.destroyed);
			sceneObjects.RemoveAll(go => go.destroyed);
		}

		// Steps ceil(seconds * 60) frames.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(Math.Round(seconds / Time.FrameLength, 3));
			for (int i = 0; i < frames; i++)
				Step();
		}

		static bool Updates(MonoBehaviour m)
		{
			return !m.destroyed && m.awoken && m.enabled && !m.owner.loading && m.owner.activeInHierarchy;
		}

		static void Start(MonoBehaviour m)
		{
			m.started = true;
			Call(m, "Start");
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in go.components)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null)
					list.Add(m);
			}
			return list;
		}

		static bool Live(GameObject go)
		{
			return !go.isAsset && !go.destroyed && !go.loading;
		}

		internal static void Register(GameObject go)
		{
			if (go.isAsset)
				return;
			go.loading = loadingScene;
			sceneObjects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.owner.isAsset)
				return;
			Track(c);
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && Live(c.owner) && c.owner.activeInHierarchy)
				Wake(m);
		}

		static void Track(Component c)
		{
			if (c is MonoBehaviour)
				behaviours.Add((MonoBehaviour)c);
			else if (c is ParticleEmitter)
				emitters.Add((ParticleEmitter)c);
		}

		// Awake the first time, then OnEnable if enabled.
		static void Wake(MonoBehaviour m)
		{
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			if (m.enabled && !m.onEnableCalled && !m.destroyed && m.owner.activeInHierarchy)
			{
				m.onEnableCalled = true;
				Call(m, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour m)
		{
			if (m.onEnableCalled)
			{
				m.onEnableCalled = false;
				Call(m, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || b.owner == null || !Live(b.owner) || !b.owner.activeInHierarchy)
				return;
			if (m.enabled)
				Wake(m);
			else
				Disable(m);
		}

		// After an active flag or a parent changed: wakes what became active, disables what became inactive.
		internal static void Refresh(GameObject root)
		{
			foreach (Transform t in root.transform.Subtree())
			{
				GameObject go = t.owner;
				if (!Live(go))
					continue;
				bool active = go.activeInHierarchy;
				if (!active)
					StopCoroutines(go);
				foreach (MonoBehaviour m in Behaviours(go))
				{
					if (m.destroyed)
						continue;
					if (active && go.activeInHierarchy)
						Wake(m);
					else if (!active)
						Disable(m);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (Live(owner.owner) && !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner.owner == go)
					c.done = true;
			}
		}

		// Calls a life cycle method by name, public or private, declared by the script or a base script.
		static void Call(MonoBehaviour m, string name)
		{
			MethodInfo method = Method(m.GetType(), name);
			if (method == null)
				return;
			try
			{
				// A life cycle method declared as IEnumerator, such as an IEnumerator Start, is
				// invoked but its returned enumerator is dropped, so none of its body runs. Unity
				// runs such a Start as a coroutine.
				method.Invoke(m, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		static MethodInfo Method(Type type, string name)
		{
			Dictionary<string, MethodInfo> known;
			if (!methods.TryGetValue(type, out known))
				methods[type] = known = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			if (known.TryGetValue(name, out method))
				return method;
			for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			known[name] = method;
			return method;
		}

		// Like Unity, an exception in game code is logged and the frame goes on.
		internal static void LogException(Exception e)
		{
			// Unity logs uncaught exceptions as their own log type. Here they reach Debug.Logged
			// as an ordinary message beginning "Exception: ".
			Debug.Log("Exception: " + e);
		}

		internal static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = CloneTree(go ?? component.owner);
			return go != null ? (Object)map[go] : (Object)map[component];
		}

		// Copies the tree of objects and components; references into the tree point at the copies.
		static Dictionary<object, object> CloneTree(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Transform> nodes = original.transform.Subtree();
			List<GameObject> copies = new List<GameObject>();
			List<Component[]> pairs = new List<Component[]>();
			foreach (Transform node in nodes)
			{
				GameObject copy = new GameObject(node == original.transform ? original.name + "(Clone)" : node.owner.name);
				copy.activeSelf = node.owner.activeSelf;
				copy.transform.CopyLocal(node);
				if (node != original.transform)
					copy.transform.SetParentKeepLocal((Transform)map[node.parent]);
				map[node.owner] = copy;
				map[node] = copy.transform;
				copies.Add(copy);
				foreach (Component c in node.owner.components)
				{
					if (c is Transform)
						continue;
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.owner = copy;
					copy.components.Add(cc);
					map[c] = cc;
					pairs.Add(new Component[] { c, cc });
				}
			}
			foreach (Component[] pair in pairs)
				CopyFields(pair[0], pair[1], map);
			foreach (GameObject copy in copies)
			{
				foreach (Component c in copy.components)
					Track(c);
			}
			foreach (GameObject copy in copies)
			{
				if (!Live(copy) || !copy.activeInHierarchy)
					continue;
				foreach (MonoBehaviour m in Behaviours(copy))
				{
					if (!m.destroyed && copy.activeInHierarchy)
						Wake(m);
				}
			}
			return map;
		}

		// Serialized-like fields, private and inherited too: values, strings, Unity objects (remapped into the copy),
		// arrays and Lists of those. Other objects (timers, dictionaries ...) stay as the copy's constructor made them.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unlike Unity, private fields are copied here even without SerializeField,
					// and plain Serializable classes are not copied at all.
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || !Copyable(field.FieldType))
						continue;
					field.SetValue(to, CopyValue(field.GetValue(from), map));
				}
			}
		}

		static bool Copyable(Type type)
		{
			if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && Copyable(type.GetElementType());
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Copyable(type.GetGenericArguments()[0]);
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null)
				return;
			if (immediate)
				DestroyNow(obj);
			else if (!pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		// OnDisable, then OnDestroy (for what has woken), for the object and everything below it.
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<Transform> nodes = go.transform.Subtree();
				foreach (Transform t in nodes)
				{
					StopCoroutines(t.owner);
					foreach (MonoBehaviour m in Behaviours(t.owner))
						Disable(m);
				}
				foreach (Transform t in nodes)
				{
					foreach (MonoBehaviour m in Behaviours(t.owner))
					{
						if (m.awoken && !m.destroyed)
							Call(m, "OnDestroy");
					}
				}
				go.transform.SetParentKeepLocal(null);
				foreach (Transform t in nodes)
				{
					t.owner.destroyed = true;
					foreach (Component c in t.owner.components)
						c.destroyed = true;
				}
				return;
			}
			Component component = obj as Component;
			// Destroying a Transform does nothing here, silently. Unity also refuses, but it logs
			// an error telling the caller to destroy the game object instead.
			if (component is Transform)
				return;
			if (component != null)
			{
				MonoBehaviour m = component as MonoBehaviour;
				if (m != null)
				{
					foreach (Coroutine c in coroutines)
					{
						if (c.owner == m)
							c.done = true;
					}
					Disable(m);
					if (m.awoken)
						Call(m, "OnDestroy");
				}
				component.owner.components.Remove(component);
			}
			obj.destroyed = true;
		}
	}
}
