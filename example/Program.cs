// The start: does the engine's part. It builds the game's scene in code, as the engine's scene
// file would, then runs its frames from commands typed one a line (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Flipped by each "home" command, whose new value goes out with OnApplicationPause: it starts
	/// false, so the first "home" sends true and the second sends false.
	/// </summary>
	static bool inBackground;
	/// <summary>
	/// Set only by Build to the sound button's sprite, so that Show can print which speaker sprite
	/// the title currently shows.
	/// </summary>
	static tk2dSprite speaker;

	/// <summary>
	/// A first argument of "demo" builds the demo scene instead. Commands are read until input ends
	/// or a line trims to "quit", and then every live behaviour gets OnApplicationQuit.
	/// </summary>
	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "demo") BuildDemo();
		else Build();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(line);
		Engine.Send("OnApplicationQuit", null);
	}

	/// <summary>
	/// The parent is set before localPosition, and parenting keeps the world position, so x and y
	/// end up relative to the parent; z is always 0.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component, new()
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// Called between Begin and Load, this sends no OnDisable, because Sync does nothing while
	/// loading; the object simply starts out inactive.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Begin must come first and Load last: until Load, behaviours get no Awake or OnEnable, so
	/// every field below is filled before any script runs. Load then wakes the root objects that
	/// are active.
	/// </summary>
	public static void Build()
	{
		Engine.Begin();
		// Taken from the assembly's metadata entry keyed "dataPath"; First throws if no such entry
		// exists.
		Application.dataPath = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "dataPath").Value;

		// WorldToScreenPoint measures from this camera's position, so at (0, 0) a world point maps
		// to screen (320 + 96x, 480 + 96y).
		Add<Camera>("Main Camera", null, 0, 0).gameObject.AddComponent<MyCameraFad>().transform.position = new Vector3(0, 0, -10);
		// Ten clips are named after soundName values 0 to 9. Each is one second long, so a clip
		// that does not loop stops counting as playing a second after Play.
		Add<SoundMng>("SoundMng", null).sound = Enumerable.Range(0, 10).Select(i => new AudioClip { name = ((SoundMng.soundName)i).ToString(), length = 1 }).ToArray();
		Add<EasySDK>("EasySDK", null).shareimg = new Texture2D(32, 32);
		SceneMng scenes = Add<SceneMng>("SceneMng", null);

		TitleMng title = Add<TitleMng>("gameStart", null);
		// Of the three screens, only the title screen stays active, and Show reports the first
		// active one.
		GameObject titleScreen = scenes.gameStart = title.gameObject;
		GameObject buttons = title.btnGameObj = Hidden(Obj("btnGameObj", titleScreen, 0, -2.095f));
		title.btn_Start = Add<tk2dUIItem>("btn_Start", buttons);
		title.btn_Sound = Add<tk2dUIItem>("btn_Sound", buttons, -1.5f, -1.5f);
		title.btn_WorldRank = Add<tk2dUIItem>("btn_WorldRank", buttons, 1.5f, -1.5f);
		title.btn_Start1 = Add<tk2dUIItem>("btn_Start1", buttons, 6.23f, 0.8f);
		title.btn_Start2 = Add<tk2dUIItem>("btn_Start2", buttons, 6.23f, -0.8f);
		speaker = title._soundSprite = Add<tk2dSprite>("_soundSprite", title.btn_Sound.gameObject);
		speaker.SetSprite("title_icon_speaker_on");
		title.moneyGameObj = Obj("moneyGameObj", titleScreen, 0, 1);
		title.titleGameObj = Obj("titleGameObj", titleScreen, 0, 3);
		title.moneyFly = Add<ParticleSystem>("moneyFly", titleScreen);
		title.moneyFly.gameObject.AddComponent<Renderer>();

		MainMng main = Add<MainMng>("gameMain", null);
		// Hidden before Load, so MainMng gets no Awake or OnEnable until something activates
		// gameMain.
		GameObject round = scenes.gameMain = Hidden(main.gameObject);
		main.mainMoneyMaker = Add<ParticleSystem>("mainMoneyMaker", round);
		main.mainMoneyMaker.gameObject.AddComponent<Renderer>();
		// Three note prefabs, built by Note and only cloned later.
		main.moneyPrefabs = Enumerable.Range(0, 3).Select(i => Note("moneyPrefabs" + i)).ToArray();
		main.cloudPrefab = Engine.Prefab(Add<tk2dSprite>("cloudPrefab", null).gameObject);
		main.cloudPrefab.AddComponent<Cloud>();
		main.FlyerPrefab = Engine.Prefab(Add<tk2dSprite>("FlyerPrefab", null).gameObject);
		main.FlyerPrefab.AddComponent<Flyer>();
		main.balloonPrefab = Engine.Prefab(Add<tk2dSprite>("balloonPrefab", null).gameObject);
		main.balloonPrefab.AddComponent<Ballon>();
		main.tip1 = Hidden(Obj("tip1", round));
		Add<HandCrl>("hand", main.tip1, 0, -1).volecityHand = 1;
		main.tip2 = Hidden(Obj("tip2", round));
		// The score, the pause button and the pause panel are children of this anchor, so moving
		// it moves them all: a child's position is its parent's position plus its local offset.
		GameObject anchor = Obj("AnthorMove", round);
		main.markMakeMoneyY = Obj("markMakeMoneyY", anchor, 0, 3).transform;
		main.textmeshScore = Add<tk2dTextMesh>("textmeshScore", anchor, 2, 4.4f);
		main.btn_pause = Add<tk2dUIItem>("btn_pause", anchor, -2.6f, 4.4f);
		main.pauseObject = Hidden(Obj("pauseObject", anchor));
		main.btn_BackToGame = Add<tk2dUIItem>("btn_BackToGame", main.pauseObject, 0, 1);
		main.btn_BackToMenu = Add<tk2dUIItem>("btn_BackToMenu", main.pauseObject);
		main.btn_Share = Add<tk2dUIItem>("btn_Share", main.pauseObject, 0, -1);
		main.textmeshFlyScore = Add<tk2dTextMesh>("textmeshFlyScore", round);
		// The renderer starts disabled, so Show leaves out this text until it is enabled.
		main.textmeshFlyScore.gameObject.AddComponent<Renderer>().enabled = false;
		main.backGroudSky = Add<tk2dSprite>("backGroudSky", round);
		main.backGroudSky.scale = new Vector3(1, 1.2f, 1);
		// A note that lands on the base stops there. Its box spans y -4.4 to -3.6 and x -1.2 to
		// 1.2, while the fall trigger at y -7 is 40 wide, so a note that misses the base keeps
		// falling until it reaches FallCrl.
		Add<BoxCollider2D>("base", round, 0, -4).size = new Vector2(2.4f, 0.8f);
		BoxCollider2D fall = Add<BoxCollider2D>("fall", round, 0, -7);
		fall.size = new Vector2(40, 1);
		fall.isTrigger = true;
		fall.gameObject.AddComponent<FallCrl>();

		EndMng end = Add<EndMng>("gameEnd", null);
		GameObject endScreen = scenes.gameEnd = Hidden(end.gameObject);
		end.btn_RePlay = Add<tk2dUIItem>("btn_RePlay", endScreen, 0, -2);
		end.btn_BackToMenu = Add<tk2dUIItem>("btn_BackToMenu", endScreen, -1.5f, -3);
		end.btn_Share = Add<tk2dUIItem>("btn_Share", endScreen, 1.5f, -3);
		end._score = Add<tk2dTextMesh>("_score", endScreen, 0, 2);
		end.rank1 = Add<tk2dTextMesh>("rank1", endScreen, 0, 0.6f);
		end.rank2 = Add<tk2dTextMesh>("rank2", endScreen, 0, 0);
		end.rank3 = Add<tk2dTextMesh>("rank3", endScreen, 0, -0.6f);
		end.newRecordIcon = Obj("newRecordIcon", endScreen, 1.5f, 2);

		Engine.Load();
	}

	// A note: kinematic until it is dropped, with a 1.6 x 0.8 box.
	static GameObject Note(string name)
	{
		// As a prefab the note gets no messages and takes no part in physics; only its clones do.
		GameObject note = Engine.Prefab(new GameObject(name));
		note.AddComponent<Rigidbody2D>().isKinematic = true;
		note.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 0.8f);
		note.AddComponent<tk2dSprite>();
		note.AddComponent<Renderer>();
		note.AddComponent<MoneyCrl>();
		return note;
	}

	/// <summary>
	/// Only EasySDK and Demo are built, so dataPath and speaker stay unset in this mode.
	/// </summary>
	static void BuildDemo()
	{
		Engine.Begin();
		new GameObject("EasySDK").AddComponent<EasySDK>();
		new GameObject("Demo").AddComponent<Demo>();
		Engine.Load();
	}

	/// <summary>
	/// Words are split on spaces with blanks dropped. Numbers are parsed with the invariant
	/// culture, so "1.5" means one and a half. A missing word or a bad number throws out of Run.
	/// </summary>
	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w.Length == 0 ? "" : w[0])
		{
			case "click":
				// Only active objects are found. btn_BackToMenu and btn_Share exist under both
				// gameMain and gameEnd, and the active one is chosen; if both are active, the
				// first created wins.
				GameObject found = GameObject.Find(w[1]);
				tk2dUIItem button = found == null ? null : found.GetComponent<tk2dUIItem>();
				if (button == null) Console.WriteLine("no active button " + w[1]);
				else
				{
					// A tap: the finger presses on the button for a frame, and OnClick comes with its release.
					Vector3 at = Camera.main.WorldToScreenPoint(button.transform.position);
					// For the title's btn_Start at world (0, -2.095), the press lands at screen
					// (320, 480 - 201.12 = 278.88).
					Input.Press(at.x, at.y);
					button.IsPressed = true;
					Engine.Frame();
					Input.Release();
					button.IsPressed = false;
					// Click comes after the release, between frames, and the frame below then runs
					// whether or not a button was found.
					button.Click();
				}
				Engine.Frame();
				break;
			case "press":
				Input.Press(number(1), number(2));
				Engine.Frame();
				break;
			case "move":
				Input.Move(number(1), number(2));
				Engine.Frame();
				break;
			case "release":
				Input.Release();
				Engine.Frame();
				break;
			case "key":
				// The name must be a KeyCode member. KeyDown holds for one frame, then KeyUp holds
				// for the next.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
				Input.KeyDown(key);
				Engine.Frame();
				Input.KeyUp(key);
				Engine.Frame();
				break;
			case "wait":
				// Frames are 1/30 s, so "wait 1" runs 30 frames; any value, even 0, runs at least
				// one.
				Engine.Run(number(1));
				break;
			case "home":
				inBackground = !inBackground;
				Engine.Send("OnApplicationPause", inBackground);
				Engine.Frame();
				break;
			case "config":
				// Passes the word to the SDK without running a frame.
				EasySDK.Instance.SSWSdkConfig(w[1]);
				break;
			case "show":
				Show();
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static void Show()
	{
		SceneMng scenes = SceneMng.Instance;
		// First throws if no screen is active.
		GameObject screen = new[] { scenes.gameStart, scenes.gameMain, scenes.gameEnd }.First(s => s.activeSelf);
		Console.WriteLine("screen: " + screen.name);
		foreach (tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			// A text mesh with no Renderer is always printed; one with a Renderer is printed only
			// while it is enabled. Inactive objects are never listed.
			if (t.renderer == null || t.renderer.enabled) Console.WriteLine(t.gameObject.name + ": " + t.text);
		}
		Console.WriteLine("speaker: " + speaker.spriteName);
		// While AudioListener.pause is set, the list is empty even for sources that are playing.
		Console.WriteLine("playing:" + string.Concat(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
			.Where(s => s.isPlaying && !AudioListener.pause).Select(s => " " + s.clip.name)));
	}
}
