/*
 * Runs the farm game without a screen: lines read from standard input become simulated input and
 * engine frames, and the look command answers with a text report of the scene. Main calls Start,
 * which installs Build as the scene builder and loads the menu. Main then passes each line to
 * Command until input ends or the application quits. Build creates each scene's objects in code
 * and keeps the farm's UIFunctions and order toggles in static fields that Command and Look read.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
	public static string scene;
	public static Toggle[] toggles;
	/// <summary>
	/// Set only by a farm build. Once the farm is unloaded its object is marked destroyed, so the
	/// bool tests in Command and Look read false and treat the scene as the menu.
	/// </summary>
	static UIFunctions ui;

	public static void Main()
	{
		bool running = true;
		// Application.Quit clears this, so the loop stops after the command that quit.
		Application.quitting += () => running = false;
		Start();
		for(string line; running && (line = Console.ReadLine()) != null;)
			Console.Write(Command(line));
	}

	public static void Start()
	{
		// Must be set before the load, because Engine.Frame calls this builder when a scene name
		// is pending.
		SceneManager.build = Build;
		SceneManager.LoadScene("Menu");
		// The first frame destroys the old roots and calls Build; the second runs Awake and Start
		// on the new objects.
		Frames(2);
	}

	public static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
			Engine.Frame();
	}

	public static string Command(string line)
	{
		// The two padding words let w[1] and w[2] be read on short lines; an empty line gives w[0]
		// "_" and the help text.
		string[] w = (line + " _ _").Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		if(w[0] == "look")
			return Look();
		// Frames are 0.02 s, so "wait 0.5" runs 25 frames; the cast drops fractions, so "wait
		// 0.03" runs 1.
		if(w[0] == "wait")
			Frames((int)(Number(1) * 50));
		else if(w[0] == "key")
			Input.keyUp = w[1];
		else if(w[0] == "wheel")
			Input.scrollWheel = Number(1) / 10;
		else if(w[0] == "click" || w[0] == "rclick")
		{
			int b = w[0] == "click" ? 0 : 1;
			// Screen pixels on the 800 by 600 screen that Camera.ScreenPointToRay assumes.
			Input.mousePosition = new Vector3(Number(1), Number(2), 0);
			// The press frame sees button and buttonDown, and Frame then clears buttonDown. The
			// release with buttonUp lands in the final frame below, so a click spans two frames.
			Input.button[b] = Input.buttonDown[b] = true;
			Engine.Frame();
			Input.button[b] = false;
			Input.buttonUp[b] = true;
		}
		else if(w[0] == "toggle" && ui && ui.popupPanel.activeSelf)
			foreach(Toggle t in toggles.OrderBy(t => t.gameObject.name == w[1]))
				t.isOn = t.gameObject.name == w[1];
		else if(w[0] == "buy" && ui)
			(w[1] == "sheep" ? (Action)ui.BuySheep : ui.BuyMan)();
		else
			return "commands: see README.md\n";
		// Every command except look ends with this frame, after which Frame clears keyUp,
		// scrollWheel and the down and up flags.
		Engine.Frame();
		return "";
	}

	/// <summary>
	/// Counts active objects only, so templates under the inactive Prefabs object are left out.
	/// </summary>
	static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);

	static string OnScreen(Component c)
	{
		// Gives the position in the same screen pixels that click takes, rounded to whole numbers.
		Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
		return $"({p.x:0}, {p.y:0})";
	}

	static string Flag(bool on, string flag) => on ? ", " + flag : "";

	static string Look()
	{
		if(!ui)
			return $"{scene}; music {Count("Music")}\n";
		string look = $"{scene}{Flag(World.Instance.isPauzed, "paused")}; money {ui.moneyText.text}, sheep {ui.sheepText.text}, farmhands {ui.farmhandText.text}; prices: sheep {ui.sheepPriceText.text}, farmhand {ui.manPriceText.text}, hay {ui.hayPriceText.text}\n"
			+ $"order {toggles.FirstOrDefault(t => t.isOn)?.gameObject.name}, button {ui.grabReleaseImage.sprite.name}{Flag(ui.popupPanel.activeSelf, "popup open")}; camera at {Camera.main.transform.position}, zoom {Camera.main.orthographicSize}\n";
		foreach(ManMovement m in Object.FindObjectsOfType<ManMovement>())
			look += $"farmer at {OnScreen(m)}{Flag(m.selectionCube.activeSelf, "selected")}{Flag(m.isHoldingObj, "carrying")}\n";
		foreach(SheepMovement m in Object.FindObjectsOfType<SheepMovement>())
			look += $"sheep at {OnScreen(m)}, {(m.sheepWool.activeSelf ? "woolly" : "naked")}{Flag(m.GetComponent<Rigidbody>().isKinematic, "caught")}\n";
		// Eaten tiles are grass tiles that are not grown. The sound list holds the AudioSource
		// names played since the last look, because the next line clears it.
		look += $"eaten tiles {Object.FindObjectsOfType<GrassTile>().Count(t => !t.isGrown)}, clouds {Count("Cloud")}, money particles {Count("Money")}, death particles {Count("Death particle")}\nsounds: {string.Join(", ", AudioSource.played)}\n";
		AudioSource.played.Clear();
		return look;
	}

	static T Add<T>(string name, Component parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new()
	{
		var g = new GameObject(name);
		g.transform.parent = parent ? parent.transform : null;
		g.transform.localPosition = new Vector3(x, y, z);
		// Reuses an existing component, so Add<Transform> returns the Transform the GameObject
		// constructor made instead of adding a second one.
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	static GameObject Inactive(Component c)
	{
		c.gameObject.SetActive(false);
		return c.gameObject;
	}

	static void Box(Component c, float x, float y, float z, string tag = "Untagged", bool trigger = false)
	{
		c.gameObject.tag = tag;
		Collider box = c.gameObject.AddComponent<Collider>();
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// The 2 by 2 by 2 box lets the click raycast hit the item; its name is also its destination.
	/// </summary>
	static void Item(string destination, Component parent, float x, float y, float z)
	{
		MainMenuFunctions item = Add<MainMenuFunctions>(destination, parent, x, y, z);
		item.destination = destination;
		Box(item, 2, 2, 2);
	}

	static Transform View(float y, float z, float angle)
	{
		Transform view = Add<Transform>("Camera view", null, 0, y, z);
		// An angle of 90 points the view straight down; 45 at y 30, z -30 looks at the origin at a
		// slant.
		view.rotation = Quaternion.Euler(new Vector3(angle, 0, 0));
		return view;
	}

	static Camera MainCamera(float orthographicSize, float y)
	{
		Camera camera = View(y, 0, 90).gameObject.AddComponent<Camera>();
		camera.gameObject.tag = "MainCamera";
		camera.orthographicSize = orthographicSize;
		return camera;
	}

	static void Build(string name)
	{
		scene = name;
		if(name == "Menu")
		{
			MainCamera(5, 10);
			Item("Farm", null, 0, 0, 2);
			Item("Exit", null, 0, 0, -2);
			Add<AudioSource>("Music").gameObject.AddComponent<DontDestroy>();
			return;
		}
		// Awake runs on the next frame in creation order, so World's Awake can already find the
		// tiles, UI and animals created below.
		Add<World>("World");
		Transform prefabs = Add<Transform>("Prefabs");
		// Inactive, so templates parented here get no messages and are not found by
		// FindObjectsOfType.
		Inactive(prefabs);
		Camera camera = MainCamera(20, 30);
		Item("Pauze", camera, -24, 17, 2);
		Item("Menu", camera, 24, 17, 2);
		CameraController cameraController = camera.gameObject.AddComponent<CameraController>();
		cameraController.cameraPos1 = View(30, 0, 90);
		cameraController.cameraPos2 = View(30, -30, 45);

		Box(Add<Transform>("Island", null, 0, -0.5f, 0), 39, 1, 39, "island");
		for(int x = -12; x <= 12; x++)
			for(int z = -12; z <= 12; z++)
			{
				SpriteRenderer patch = Add<SpriteRenderer>("Grass", null, x, 0, z);
				patch.enabled = false;
				patch.gameObject.AddComponent<GrassTile>();
			}
		Box(Add<Transform>("Barn", null, 6, 0, -6), 4, 3, 4, "barn", true);
		GameObject deathParticle = Add<Transform>("Death particle", prefabs).gameObject;
		foreach(var (x, z, width, depth) in new[] { (21, 0, 3, 45), (-21, 0, 3, 45), (0, 21, 45, 3), (0, -21, 45, 3) })
		{
			DeathPlane deathPlane = Add<DeathPlane>("Death plane", null, x, 0, z);
			deathPlane.deathParticle = deathParticle;
			Box(deathPlane, width, 2, depth, "Untagged", true);
		}

		ManMovement man = Add<ManMovement>("Farmer", prefabs);
		Box(man, 1, 1, 1, "farmer");
		man.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		man.childObject = Add<Transform>("Farmer body", man);
		man.selectionCube = Inactive(Add<Transform>("Selection cube", man));
		man.audioSources = new[] { Add<AudioSource>("Farmer hmm", man), Add<AudioSource>("Farmer yes", man) };
		// The copy gets its own children, and its fields point at them; this copy at (0, 0, -2) is
		// the only active farmer at the start.
		Object.Instantiate(man.gameObject, new Vector3(0, 0, -2), Quaternion.identity);

		SheepMovement sheep = Add<SheepMovement>("Sheep", prefabs);
		Box(sheep, 1, 1, 1, "sheep");
		sheep.gameObject.AddComponent<Rigidbody>();
		sheep.childSheepObject = Add<Transform>("Sheep body", sheep);
		sheep.sheepWool = Add<Transform>("Wool", sheep).gameObject;
		sheep.sheepNaked = Inactive(Add<Transform>("Naked", sheep));
		sheep.moneyParticle = Add<FloatingParticle>("Money", prefabs).gameObject;
		sheep.clippingAudio = Add<AudioSource>("Clipping", sheep);
		sheep.clippingAudio.clip = new AudioClip { length = 2 };
		foreach(int x in new[] { -3, 0, 3 })
			Object.Instantiate(sheep.gameObject, new Vector3(x, 0, 3), Quaternion.identity);

		ui = Add<UIFunctions>("UI");
		ui.sheepPrefab = sheep.gameObject;
		ui.manPrefab = man.gameObject;
		ui.sheepSpawn = Add<Transform>("Sheep spawn", null, -8, 0, -8);
		ui.manSpawn = Add<Transform>("Farmhand spawn", null, -6, 0, -8);
		ui.popupPanel = Add<Transform>("Popup").gameObject;
		ui.errorBuzzAudio = Add<AudioSource>("Error buzz");
		ui.hmmAudio = Add<AudioSource>("Hmm");
		ui.sheepAudio = Add<AudioSource>("Baa");
		toggles = new[] { "walk", "grab", "patrol" }.Select(order => Add<Toggle>(order, ui.popupPanel.transform)).ToArray();
		for(int mode = 0; mode < 3; mode++)
		{
			// A copy per pass, so each handler keeps its own index instead of the loop's final
			// value of 3.
			int m = mode;
			toggles[m].onValueChanged = isOn => { if(isOn) ui.SetMoveMode(m); };
		}
		ui.walkToggle = toggles[0];
		ui.grabReleaseToggle = toggles[1];
		// Turning this on fires its handler, so SetMoveMode(0) runs during Build.
		ui.walkToggle.isOn = true;
		ui.moneyText = Add<Text>("Money text");
		ui.sheepText = Add<Text>("Sheep count");
		ui.farmhandText = Add<Text>("Farmhand count");
		ui.sheepPriceText = Add<Text>("Sheep price");
		ui.manPriceText = Add<Text>("Farmhand price");
		ui.hayPriceText = Add<Text>("Hay price");
		ui.grabReleaseImage = Add<Image>("Grab image", ui.popupPanel.transform);
		ui.grabReleaseImage.sprite = ui.grabSprite = new Sprite { name = "grab" };
		ui.letGoSprite = new Sprite { name = "let go" };

		CloudBehaviour cloud = Add<CloudBehaviour>("Cloud", prefabs);
		cloud.cloudObjects = new[] { "Cloud 1", "Cloud 2", "Cloud 3" }.Select(n => Inactive(Add<Transform>(n, cloud))).ToArray();
		MeshRenderer cloudArea = Add<MeshRenderer>("Cloud area");
		cloudArea.bounds = new Bounds { min = new Vector3(-25, 10, -25), max = new Vector3(25, 15, 25) };
		cloudArea.gameObject.AddComponent<SpawnClouds>().cloudPrefab = cloud.gameObject;
	}
}
