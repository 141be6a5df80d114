// The start: does Unity's part for the game's code. It registers what each scene holds, loads the boot scene,
// runs the frames and takes typed commands (tap, press, release, pan, back, wait, screen, pause, resume, quit).
using System;
using System.IO;
using System.Linq;
using System.Text;
using Alpha;
using SuperBlur;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.InputSources;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public static class Program
{
	/// <summary>
	/// The fixed frame step of one thirtieth of a second; every wait, touch and back moves the
	/// engine forward in steps of this size.
	/// </summary>
	private const float FRAME = 1f / 30f;

	public static int Main(string[] args)
	{
		// When --data is followed by a path, that path is the data directory; without it, or when
		// it is the last argument, a Data folder beside the program is used and created if
		// missing.
		int data = Array.IndexOf(args, "--data");
		Engine.DataPath = data >= 0 && data + 1 < args.Length ? Path.GetFullPath(args[data + 1]) : Path.Combine(AppContext.BaseDirectory, "Data");
		Directory.CreateDirectory(Engine.DataPath);
		// Registration comes first, so the name "Boot" has a builder when it is loaded.
		RegisterScenes();
		SceneManager.LoadScene("Boot");
		Run(Console.In, Console.Out);
		return 0;
	}

	public static void RegisterScenes()
	{
		SceneManager.Register("Boot", BuildBoot);
		// The menu and gameplay scenes hold only a root object with their controller component.
		SceneManager.Register("MainMenu", () => new GameObject("SceneRoot").AddComponent<MainMenuController>());
		SceneManager.Register("Gameplay", () => new GameObject("SceneRoot").AddComponent<Gameplay>());

		// What the prefabs that the code takes parts from hold; the other prefabs stay blank.
		Resources.Register("Particles/Bricks", go => go.AddComponent<ParticleSystem>());
		Resources.Register("Particles/Cars", go => go.AddComponent<ParticleSystem>());
		Resources.Register("Particles/Rain", go =>
		{
			Child(go, "Drops").AddComponent<ParticleSystem>();
			go.AddComponent<AudioSource>();
			go.AddComponent<Rain>();
		});
		Resources.Register("Particles/Clouds", go =>
		{
			// The Clouds component gets its four particle systems assigned directly from named
			// children.
			Clouds clouds = go.AddComponent<Clouds>();
			clouds.LeftBig = Child(go, "LeftBig").AddComponent<ParticleSystem>();
			clouds.LeftSmall = Child(go, "LeftSmall").AddComponent<ParticleSystem>();
			clouds.RightBig = Child(go, "RightBig").AddComponent<ParticleSystem>();
			clouds.RightSmall = Child(go, "RightSmall").AddComponent<ParticleSystem>();
		});
		Resources.Register("Prefabs/DerrickButton", go =>
		{
			Child(go, "Rotor").AddComponent<tk2dSprite>();
			Child(go, "Bucket").AddComponent<tk2dSprite>();
			go.AddComponent<DerrickAnimator>();
		});
		Resources.Register("Prefabs/VIP", go =>
		{
			VipButtonAnimation vip = go.AddComponent<VipButtonAnimation>();
			vip.Reflection = Child(go, "Reflection").AddComponent<SpriteRenderer>();
			vip.Mask = Child(go, "Mask").AddComponent<SpriteMask>();
		});
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Setting transform.parent attaches the new object under parent, keeping its world
		// placement.
		child.transform.parent = parent.transform;
		return child;
	}

	// The tk2dCamera prefab of the boot scene: the app root with its camera, sound and effects.
	private static void BuildBoot()
	{
		GameObject boot = new GameObject("tk2dCamera");
		// The root stays inactive while components are added and fields are set, and is activated
		// at the end, so its components' Awake runs with every field assigned.
		boot.SetActive(false);
		boot.AddComponent<AppDelegate>();
		SceneController controller = boot.AddComponent<SceneController>();
		controller.camera = boot.AddComponent<Camera>();
		controller.tk2dCamera = boot.AddComponent<tk2dCamera>();
		controller.MobileInput = boot.AddComponent<MobileInput>();
		controller.MouseInput = boot.AddComponent<MouseInput>();
		controller.GrayscaleEffect = boot.AddComponent<ColorCorrectionCurves>();
		controller.BlurEffect = boot.AddComponent<SuperBlur.SuperBlur>();
		boot.AddComponent<ScreenWater>();
		controller.BackSpot = new GameObject("BackSpot").AddComponent<GradientBack>();
		controller.BackSpot.transform.parent = boot.transform;

		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.MusicSource1 = sound.gameObject.AddComponent<AudioSource>();
		sound.MusicSource2 = sound.gameObject.AddComponent<AudioSource>();
		sound.SfxSource = sound.gameObject.AddComponent<AudioSource>();
		sound.DuckSource = sound.gameObject.AddComponent<AudioSource>();
		// New, plain snapshot objects fill the sound manager's four mixer snapshot fields.
		sound.Music1Snapshot = new AudioMixerSnapshot();
		sound.Music2Snapshot = new AudioMixerSnapshot();
		sound.Music1LPSnapshot = new AudioMixerSnapshot();
		sound.Music2LPSnapshot = new AudioMixerSnapshot();

		// The boot scene's content is the loading screen under its own SceneRoot.
		new GameObject("SceneRoot").AddComponent<LoadingScreen>();
		boot.SetActive(true);
	}

	public static void Run(TextReader input, TextWriter output)
	{
		// Lets the boot scene run for one second of frames before the first command is read.
		Frames(1f);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			// Text from # onward is ignored and a line that is blank after that is skipped; the
			// first word is the command and the rest of the line, trimmed, is its argument.
			int hash = line.IndexOf('#');
			string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "tap": Touch(output, arg, TouchManager.Tap); break;
				case "press": Touch(output, arg, TouchManager.Press); break;
				case "release": Touch(output, arg, TouchManager.Release); break;
				// pan takes a name and two offsets; for example, "pan Slider 10 -5" pans Slider by
				// (10, -5).
				case "pan": Pan(output, arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); break;
				case "back": Engine.PressKey(KeyCode.Escape); Frames(FRAME); break;
				case "wait": Frames(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
				// Printed without an added newline, because each entry already ends with one.
				case "screen": output.Write(Screen()); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				// quit returns at once; at the end of input or on an engine quit request the loop
				// exits and quits below instead.
				case "quit": Engine.Quit(); return;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
			if (Engine.QuitRequested)
			{
				break;
			}
		}
		Engine.Quit();
	}

	public static void Frames(float seconds)
	{
		// Runs whole frames while the accumulated time is below seconds, so a part frame rounds
		// up; for example, 0.05 gives two frames, since both 0 and 1/30 are below 0.05.
		for (float t = 0; t < seconds; t += FRAME)
		{
			Engine.Frame(FRAME);
		}
	}

	private static void Pan(TextWriter output, string[] args)
	{
		// args holds the name, then the x and y offsets, parsed in invariant culture.
		float dx = float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
		float dy = float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture);
		// The offsets are captured in the delegate that Touch calls with the object it finds.
		Touch(output, args[0], target => TouchManager.Pan(target, new Vector2(dx, dy)));
	}

	// The named object that can be touched; the newest one when several share the name (a dialog over a page).
	public static GameObject Touchable(string name)
	{
		// Only active objects with a Gesture component and exactly this name count; without one
		// the result is null.
		return UnityEngine.Object.FindObjectsOfType<Gesture>().Select(g => g.gameObject).LastOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	private static void Touch(TextWriter output, string name, Func<GameObject, bool> touch)
	{
		GameObject target = Touchable(name);
		// A false result from the touch delegate is reported the same way as a missing object.
		if (target == null || !touch(target))
		{
			output.WriteLine("nothing to touch: " + name);
		}
		// A frame runs whether or not the touch happened, so its effects are processed before the
		// next command.
		Frames(FRAME);
	}

	// The visible objects: each text label's text and each object that can be tapped, indented by hierarchy.
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		// Walks from each parentless transform, in the order FindObjectsOfType returns them.
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
		{
			Print(root, 0, text);
		}
		return text.ToString();
	}

	private static void Print(Transform node, int depth, StringBuilder text)
	{
		// An inactive object hides its whole subtree, so the walk stops there.
		if (!node.gameObject.activeInHierarchy)
		{
			return;
		}
		TextLabel label = node.GetComponent<TextLabel>();
		bool tappable = node.GetComponent<Gesture>() != null;
		// A label counts only when it is enabled and has text; its newlines become spaces, so each
		// entry stays on one line.
		bool shown = label != null && label.enabled && !string.IsNullOrEmpty(label.Text);
		if (tappable || shown)
		{
			text.Append(' ', depth * 2);
			// A tappable object prints as its name in brackets, followed by any label text; for
			// example, an object Play whose label reads Start prints "[Play] Start".
			text.AppendLine(tappable ? "[" + node.name + "]" + (shown ? " " + label.Text.Replace("\n", " ") : string.Empty) : label.Text.Replace("\n", " "));
			// Depth grows only under printed nodes, so objects that are not printed add no
			// indentation.
			depth++;
		}
		for (int i = 0; i < node.childCount; i++)
		{
			Print(node.GetChild(i), depth, text);
		}
	}
}
