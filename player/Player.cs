using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene the game expects, runs its frames and takes a user's commands.
/// </summary>
public class Player
{
	public static readonly string Help = "commands: click X Y | click NAME [N] | hold SECONDS [X Y | NAME [N]] | drag X Y X2 Y2 | key KEY | type TEXT | wait SECONDS | screen | quit";

	TextWriter output;

	public Player(TextWriter _output)
	{
		output = _output;
	}

	// Creates the scene's objects as the game's scene holds them, then wakes them in that order.
	public static void BuildScene()
	{
		Engine.Reset();
		Engine.BeginScene();

		// The scene's camera is set up as the game sets it everywhere: orthographic, size 2.5, at z -10.
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographic = true;
		camera.GetComponent<Camera>().orthographicSize = 2.5f;

		GameObject gameManager = new GameObject("GameManager");
		gameManager.AddComponent<GameManager>();
		gameManager.AddComponent<TimerSystem>();
		gameManager.AddComponent<InputSystem>();
		gameManager.AddComponent<LevelSystem>();
		gameManager.AddComponent<ThumbnailSystem>();
		gameManager.AddComponent<ObjectPoolSystem>();
		gameManager.AddComponent<ParticlePoolSystem>();
		gameManager.AddComponent<InAppPurchaseSystem>();
		gameManager.AddComponent<AdvertSystem>();
		gameManager.AddComponent<FacebookSystem>();
		new GameObject("Database").AddComponent<Database>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("LevelEditorManager").AddComponent<LevelEditorManager>();
		new GameObject("MenuManager").AddComponent<MenuManager>();

		Engine.EndScene();
	}

	// Runs one command line; false when the user quits.
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;

		switch (words[0].ToLowerInvariant())
		{
			case "click":
				Press(Target(words, 1));
				Engine.Step();
				Release();
				break;
			case "hold":
				Press(Target(words, 2));
				Engine.Run(Number(words[1]));
				Release();
				break;
			case "drag":
				Press(new Vector3(Number(words[1]), Number(words[2]), 0));
				// Moves the held pointer to the end point over a few frames, as a finger does.
				Vector3 from = Input.mousePosition, to = new Vector3(Number(words[3]), Number(words[4]), 0);
				for (int step = 1; step <= 10; step++)
				{
					Input.SetMousePosition(from + (to - from) * (step / 10f));
					Engine.Step();
				}
				Release();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Engine.Run(0.1f);
				break;
			case "type":
				Input.Type(line.Trim().Substring(4).Trim().Replace("\\n", "\n").Replace("\\b", "\b"));
				Engine.Step();
				break;
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "screen":
				PrintScreen();
				break;
			case "quit":
				return false;
			default:
				output.WriteLine(Help);
				break;
		}
		return !Engine.QuitRequested;
	}

	void Press(Vector3 position)
	{
		Input.SetMousePosition(position);
		Input.SetMouseButton(0, true);
		Engine.Step();
	}

	void Release()
	{
		Input.SetMouseButton(0, false);
		// Gives the release and the screen change it starts time to show.
		Engine.Run(1f);
	}

	// A screen point "X Y" or a visible object "NAME [N]" from words[start] on; none keeps the mouse where it is.
	Vector3 Target(string[] words, int start)
	{
		if (words.Length <= start)
			return Input.mousePosition;

		float x, y;
		if (words.Length > start + 1 && float.TryParse(words[start], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(words[start + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return new Vector3(x, y, 0);

		// A name may hold spaces ("Best Rated"); a number after it is N.
		int index = 0;
		int end = words.Length > start + 1 && int.TryParse(words[words.Length - 1], out index) ? words.Length - 1 : words.Length;
		string name = string.Join(" ", words, start, end - start);
		foreach (Visible item in VisibleObjects())
		{
			if (item.Object.name == name && index-- == 0)
				return item.Center;
		}
		output.WriteLine("nothing visible named " + name);
		return Input.mousePosition;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public class Visible
	{
		public GameObject Object;
		public Vector3 Center;
		public Vector3 Size;
		public string Content;
	}

	// The objects a camera would draw: active, with an enabled renderer, not fully transparent, inside the screen, nearest first.
	public static List<Visible> VisibleObjects()
	{
		List<Visible> list = new List<Visible>();
		Camera camera = Camera.main;
		foreach (GameObject obj in Engine.SceneObjects)
		{
			if (!obj.activeInHierarchy)
				continue;
			Renderer renderer = obj.renderer;
			TextMesh text = obj.GetComponent<TextMesh>();
			if ((renderer == null || !renderer.enabled) && text == null)
				continue;
			// The game hides some items with a colour of alpha 0: a text's colour, a material's colour or its tint.
			Material material = renderer != null ? renderer.sharedMaterial : text.font != null ? text.font.material : null;
			if (material != null && (material.color.a == 0f || material.GetColor("_TintColor").a == 0f))
				continue;

			Vector3 center = camera.WorldToScreenPoint(obj.transform.position);
			Vector3 corner = camera.WorldToScreenPoint(obj.transform.position + obj.transform.lossyScale * GlobalData.INGAME_TILE_SIZE.x * 0.5f);
			Vector3 size = new Vector3(Mathf.Abs(corner.x - center.x) * 2, Mathf.Abs(corner.y - center.y) * 2, 0);
			if (center.x + size.x * 0.5f < 0 || center.x - size.x * 0.5f > Screen.width || center.y + size.y * 0.5f < 0 || center.y - size.y * 0.5f > Screen.height)
				continue;

			string content;
			if (text != null)
				content = "\"" + text.text + "\"";
			else if (renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null)
				content = renderer.sharedMaterial.mainTexture.name;
			else
				content = renderer.sharedMaterial != null ? renderer.sharedMaterial.name : string.Empty;
			list.Add(new Visible { Object = obj, Center = center, Size = size, Content = content });
		}
		list.Sort((a, b) => a.Object.transform.position.z.CompareTo(b.Object.transform.position.z));
		return list;
	}

	// The sounds playing now (muted ones too), in creation order.
	public static List<AudioSource> PlayingSounds()
	{
		return Engine.Components<AudioSource>().FindAll(source => source.isPlaying);
	}

	// The particle emitters on active objects that hold live particles: their screen position and particle count.
	public static List<Visible> Particles()
	{
		List<Visible> list = new List<Visible>();
		foreach (ParticleEmitter emitter in Engine.Components<ParticleEmitter>())
		{
			if (emitter.gameObject.activeInHierarchy && emitter.particleCount > 0)
				list.Add(new Visible { Object = emitter.gameObject, Center = Camera.main.WorldToScreenPoint(emitter.transform.position), Content = emitter.particleCount.ToString() });
		}
		return list;
	}

	void PrintScreen()
	{
		output.WriteLine("screen " + Screen.width + "x" + Screen.height + ":");
		foreach (Visible item in VisibleObjects())
		{
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1:0},{2:0} {3:0}x{4:0}] {5}",
				item.Object.name, item.Center.x, item.Center.y, item.Size.x, item.Size.y, item.Content));
		}
		foreach (AudioSource source in PlayingSounds())
			output.WriteLine("  sound " + source.clip.name + (source.mute ? " (muted)" : string.Empty));
		foreach (Visible item in Particles())
		{
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  particles {0} [{1:0},{2:0}] {3}",
				item.Object.name, item.Center.x, item.Center.y, item.Content));
		}
	}
}
