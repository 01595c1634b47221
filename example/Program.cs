// The engine's part: builds the menu and game scenes that the scripts expect and plays them from typed input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Registers both scene builders (the game one as "scene"), clears the quit flag, builds the
	/// named scene, then runs one frame, since deltaTime / deltaTime rounds to 1, so every script's
	/// Start has run by the time this returns.
	/// </summary>
	public static void Start(string scene) {
		SceneManager.builders["menu"] = Menu;
		SceneManager.builders["scene"] = Game;
		Engine.quit = false;
		SceneManager.LoadScene(scene);
		Engine.Run(Time.deltaTime);
	}

	static void Main(string[] args) {
		// The first argument picks the scene, "menu" when none is given; commands are then read
		// one per line until input ends or something sets Engine.quit.
		Start(args.Length > 0 ? args[0] : "menu");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Play(line);
	}

	/// <summary>
	/// Any exception while parsing, such as an empty line, an unknown word or key, a bad number, an
	/// odd touch count or a click no script answers, only prints "can't read"; errors while running
	/// the action are not caught.
	/// </summary>
	public static void Play(string line) {
		Action act;
		try { act = Read(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
		catch (Exception) { Console.WriteLine("can't read: " + line); return; }
		act();
	}

	static Action Read(string[] w) {
		switch (w[0]) {
			case "wait":
				float seconds = float.Parse(w[1]);
				return () => Engine.Run(seconds);
			case "key":
				var key = Enum.Parse<KeyCode>(w[1]);
				// One frame with the key held makes GetKeyDown true; the second frame, after
				// release, makes GetKeyUp true.
				return () => { Input.keys.Add(key); Engine.Run(0.02f); Input.keys.Remove(key); Engine.Run(0.02f); };
			case "touch":
				// Numbers are read as x y pairs, so "touch 700 50" gives one touch; touches stay
				// held until the next touch command, and a bare "touch" releases all.
				var f = w.Skip(1).Select(float.Parse).ToArray();
				var touches = Enumerable.Range(0, f.Length / 2).Select(i => new Touch { position = new Vector2(f[2 * i], f[2 * i + 1]) }).ToArray();
				if (f.Length % 2 == 1) throw new FormatException();
				return () => Input.touches = touches;
			case "click":
				// Only public methods are found, checking the first MonoBehaviour of each object
				// in creation order, inactive ones included; the remaining words become int
				// arguments.
				var values = w.Skip(2).Select(v => (object)int.Parse(v)).ToArray();
				var target = Engine.objects.Select(g => g.GetComponent<MonoBehaviour>()).Where(b => b != null)
					.Select(b => (script: b, method: b.GetType().GetMethod(w[1]))).First(t => t.method != null);
				return () => target.method.Invoke(target.script, values);
		}
		throw new FormatException();
	}

	static GameObject Make(string name, GameObject parent, params Type[] components) {
		var g = new GameObject(name, components);
		if (parent) g.transform.parent = parent.transform;
		return g;
	}
	/// <summary>
	/// Kept inactive, so the engine neither updates it nor finds it by name or tag; clones made
	/// from it are active.
	/// </summary>
	static GameObject Prefab(string name, params Type[] components) {
		var g = Make(name, null, components);
		g.SetActive(false);
		return g;
	}
	static AudioClip Clip(string name) { return new AudioClip { name = name, length = 0.5f }; }

	static void Menu() {
		var canvas = Make("Canvas", null);
		Make("Image", Make("Loading", canvas)).transform.parent.gameObject.SetActive(false);
		Make("GroupQuit", canvas).SetActive(false);
		Make("Menu", null, typeof(MenuScript), typeof(StartAppBackPlugin));
	}

	static void Game() {
		var canvas = Make("Canvas", null);
		foreach (var text in new[] { "TextScore", "TextLevel", "TextToast", "TextBullet" }) Make(text, canvas, typeof(Text));
		canvas.transform.FindChild("TextToast").gameObject.SetActive(false);
		Make("Player", null, typeof(Rigidbody)).tag = "Player";
		var nodes = new[] { new Vector3(0, 0, 10), new Vector3(-8, 0, 14), new Vector3(8, 0, 14) }.Select(p => {
			var g = Make("Waypoint", null, typeof(Collider), typeof(WaypointNode));
			g.tag = "Waypoint";
			g.transform.position = p;
			return g.GetComponent<WaypointNode>();
		}).ToArray();
		// Each node's neighbors are the other two, so the three waypoints form a triangle.
		foreach (var node in nodes) node.neighbors = nodes.Where(n => n != node).ToList();
		var spawn = Make("Spawner", null, typeof(SpawEnemy)).GetComponent<SpawEnemy>();
		spawn.enemy = Prefab("Enemy", typeof(Collider), typeof(Rigidbody));
		spawn.enemy.tag = "Enemy";
		spawn.canvasText = Prefab("LevelUp");
		Make("Text", spawn.canvasText, typeof(Text));
		var touch = Make("Touch", null, typeof(TouchController)).GetComponent<TouchController>();
		// Zones are screen rectangles given as left, bottom, width, height: "touch 700 50" lands
		// in the fire zone, "touch 100 100" in the reload zone.
		touch.zones[WeaponPistolAndScar.ZONE_RELOAD] = new TouchZone(0, 0, 200, 200);
		touch.zones[WeaponPistolAndScar.ZONE_FIRE] = new TouchZone(600, 0, 200, 200);
		var weapon = Make("Weapon", null, typeof(WeaponPistolAndScar)).GetComponent<WeaponPistolAndScar>();
		weapon.touchCtrl = touch;
		weapon.bullet = Prefab("Bullet");
		weapon.Blood = Prefab("Blood");
		weapon.untagged = Prefab("BulletHole");
		weapon.weaponAnim = Make("Arms", weapon.gameObject, typeof(Animation));
		var flash = Make("MuzzleFlash", weapon.gameObject, typeof(Renderer), typeof(Light));
		weapon.muzzleFlash = flash.GetComponent<Renderer>();
		weapon.muzzleLight = flash.GetComponent<Light>();
		weapon.soundDraw = Clip("draw");
		weapon.soundEmpty = Clip("empty");
		weapon.soundFire = Clip("fire");
		weapon.soundReload = Clip("reload");
		weapon.layerMask = new LayerMask { value = -1 };
		var wall = Make("Wall", null, typeof(Collider));
		wall.tag = "Terrain";
		wall.transform.position = new Vector3(0, 0, 30);
	}
}
