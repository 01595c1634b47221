/*
 * xUnit tests build a scene with Program.Start, drive it with Program.Play and check the lines the
 * engine prints, which the constructor captures per test. Parallel runs are off because the
 * engine, Input, Time, the console and static script fields are shared. Program.Start clears
 * objects and the quit flag but not Time, Input or statics, so tests set what they depend on
 * first.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// ApplyDamage is private yet still reached, since SendMessageUpwards looks up non-public methods;
/// taken sums every hit.
/// </summary>
public class Hurt : MonoBehaviour {
	public int taken;
	void ApplyDamage(int damage) { taken += damage; }
}

public class Jobs {
	StringWriter said = new StringWriter();

	public Jobs() { System.Console.SetOut(said); }
	/// <summary>
	/// Splitting on the text gives one more piece than it has matches: "a x b x" split on "x" is
	/// three pieces, so 2.
	/// </summary>
	int Count(string text) { return said.ToString().Split(text).Length - 1; }
	static Transform Canvas(string child) { return GameObject.Find("Canvas").transform.FindChild(child); }
	static WeaponPistolAndScar Weapon() { return GameObject.Find("Weapon").GetComponent<WeaponPistolAndScar>(); }
	static float Spread() {
		return (float)typeof(WeaponPistolAndScar).GetField("triggerTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Weapon());
	}

	[Fact]
	public void OpeningTheMenuResetsAndShowsAdsAndFetchesThePluginOnce() {
		// timeScale and score are moved away from 1 and 0 first, so the asserts show the menu
		// resetting them.
		MenuScript.toastExample = null;
		Time.timeScale = 0;
		SpawEnemy.score = 7;
		Program.Start("menu");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, SpawEnemy.score);
		Assert.Contains("ad banner shown at BOTTOM\nad loaded\nad shown\nad loaded\n", said.ToString());
		Program.Start("menu");
		// One match over two menu loads shows the second load does not fetch the plugin again.
		Assert.Equal(1, Count("ToastExample.instance().setContext(com.unity3d.player.UnityPlayer.currentActivity)"));
	}

	[Fact]
	public void EscapeShowsTheQuitDialogAndAnUnreadableLineIsSkipped() {
		Program.Start("menu");
		Program.Play("key Home");
		Program.Play("key Escape");
		Assert.Contains("can't read: key Home", said.ToString());
		Assert.True(Canvas("GroupQuit").gameObject.activeSelf);
	}

	[Fact]
	public void StartGameShowsLoadingTurnsTheImageAndLoadsTheScene() {
		Program.Start("menu");
		var image = Canvas("Loading").FindChild("Image");
		Program.Play("click startGame");
		Program.Play("wait 0.02");
		Assert.Contains("show Loading\nad banner hidden at BOTTOM\n", said.ToString());
		Assert.NotEqual(0, image.rotation.z);
		// The load advances 0.25 per frame and builds the game scene once it reaches 1, within
		// these five frames.
		Program.Play("wait 0.1");
		Assert.Contains("scene scene", said.ToString());
		Assert.NotNull(GameObject.FindWithTag("Player"));
	}

	[Fact]
	public void RateAndMoreGamesCallThePluginAndNoQuits() {
		Program.Start("menu");
		Program.Play("key Escape");
		Program.Play("click rateGame");
		Assert.Contains("hide GroupQuit\nandroid com.plugins.lanronix.ToastExample.instance().rate()\n", said.ToString());
		Program.Play("click yes");
		Assert.Contains("android com.plugins.lanronix.ToastExample.instance().moreGame(NORTH PIXEL)", said.ToString());
		Assert.False(Engine.quit);
		Program.Play("click no");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void BackClosesAShowingAdFirstThenQuits() {
		Program.Start("menu");
		// The menu shows an ad on start, so the first back closes it and only the second quits.
		Program.Play("key Escape");
		Assert.Contains("ad closed by back", said.ToString());
		Assert.False(Engine.quit);
		Program.Play("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void EnemiesComeEachWaveOnePerLevelAndTheLevelRises() {
		Program.Start("scene");
		Program.Play("wait 8.1");
		Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
		Program.Play("wait 172");
		Assert.Contains("text TextLevel \"Level 2\"", said.ToString());
		var text = GameObject.Find("LevelUp(Clone)").transform.FindChild("Text");
		int enemies = GameObject.FindGameObjectsWithTag("Enemy").Length;
		Program.Play("wait 2");
		Assert.True(text.position.y > 90);
		Program.Play("wait 1.1");
		Assert.Null(GameObject.Find("LevelUp(Clone)"));
		Program.Play("wait 5");
		Assert.Equal(enemies + 2, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void AddScoreShowsTheScoreAndAToast() {
		Program.Start("scene");
		SpawEnemy.score = 0;
		SpawEnemy.addScore(10);
		Assert.Contains("text TextScore \"Score 10\"\nshow TextToast\n", said.ToString());
		Program.Play("wait 2.1");
		Assert.Contains("hide TextToast", said.ToString());
	}

	[Fact]
	public void TheWeaponDrawsThenShootsTheWallAndEnemies() {
		Program.Start("scene");
		Assert.Contains("text TextBullet \"50\"\nsound draw\n", said.ToString());
		Assert.Equal("mdraw", Weapon().weaponAnim.GetComponent<Animation>().playing);
		Program.Play("touch 700 50");
		Program.Play("wait 1.4");
		Assert.Equal(0, Count("sound fire"));
		Program.Play("wait 0.14");
		Program.Play("touch");
		Assert.Equal(1, Count("sound fire"));
		Assert.Equal("Wall", GameObject.Find("BulletHole(Clone)").transform.parent.gameObject.name);
		// The enemy clone stands at z 10, between the weapon and the wall at z 30, and Hurt
		// records the damage it receives.
		var enemy = (GameObject)Object.Instantiate(GameObject.Find("Spawner").GetComponent<SpawEnemy>().enemy, new Vector3(0, 0, 10), Quaternion.identity);
		var hurt = enemy.AddComponent<Hurt>();
		Program.Play("touch 700 50");
		int lit = 0;
		for (int i = 0; i < 20; i++) {
			Engine.Run(0.02f);
			if (Weapon().muzzleFlash.enabled) lit++;
		}
		// Each frame with the flash lit counts one shot; the total is those plus the earlier wall
		// shot, each dealing 50 damage and using one of the 49 bullets left.
		Assert.Equal(Count("sound fire"), lit + 1);
		Assert.Equal(lit * 50, hurt.taken);
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.z > 0);
		Assert.NotNull(GameObject.Find("Blood(Clone)"));
		Assert.Contains("text TextBullet \"" + (49 - lit) + "\"", said.ToString());
	}

	[Fact]
	public void AnEmptyGunClicksAndReloadRefillsUnlessFull() {
		Program.Start("scene");
		Program.Play("touch 700 50");
		Program.Play("wait 6.6");
		Assert.Contains("text TextBullet \"0\"", said.ToString());
		int clicks = Count("sound empty");
		Program.Play("wait 1");
		// While empty, holding fire clicks 4 or 5 times a second.
		Assert.InRange(Count("sound empty") - clicks, 4, 5);
		Program.Play("touch 100 100");
		Program.Play("wait 0.02");
		Program.Play("touch");
		// "50" shows once (from the draw) 2.92 s after the reload tap and twice by 3.12 s, so the
		// reload finishes in between.
		Program.Play("wait 2.9");
		Assert.Equal(1, Count("text TextBullet \"50\""));
		Program.Play("wait 0.2");
		Assert.Equal(2, Count("text TextBullet \"50\""));
		Program.Play("touch 100 100");
		Program.Play("wait 3.1");
		Assert.Equal(1, Count("sound reload"));
		Assert.Equal(4, Weapon().magazines);
	}

	[Fact]
	public void SpreadGrowsWhileFiringOrRunningAndShrinksWhenIdle() {
		Program.Start("scene");
		Program.Play("wait 1.6");
		Assert.Equal(1.5f, Spread());
		Program.Play("touch 700 50");
		Program.Play("wait 0.04");
		// Two frames of firing raise it from 1.5 to 1.7; a second more reaches 5.0, where it
		// stays.
		Assert.Equal(1.7f, Spread(), 3);
		Program.Play("wait 1");
		Assert.Equal(5.0f, Spread());
		Program.Play("touch");
		Program.Play("wait 0.5");
		Assert.Equal(1.5f, Spread());
		GameObject.FindWithTag("Player").GetComponent<Rigidbody>().velocity = new Vector3(4, 0, 0);
		Program.Play("wait 0.5");
		Assert.Equal(5.0f, Spread());
	}

	[Fact]
	public void WaypointsLetShotsThroughAndDrawTheirGizmos() {
		Program.Start("scene");
		RaycastHit hit;
		// The waypoint at z 10 lies on this ray, so hitting the Wall at z 30 shows waypoints do
		// not block shots.
		Assert.True(Physics.Raycast(new Vector3(), Vector3.forward, out hit, 250, -1));
		Assert.Equal("Wall", hit.transform.gameObject.name);
		var node = GameObject.FindWithTag("Waypoint").GetComponent<WaypointNode>();
		node.isActive = true;
		typeof(WaypointNode).GetMethod("OnDrawGizmosSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(node, null);
		Assert.Contains("gizmo cube (0.0, 0.0, 10.0) size (1.0, 1.0, 1.0) RGBA(1.000, 0.920, 0.016, 1.000)\n"
			+ "gizmo line (0.0, 0.5, 10.0) to (-8.0, 0.5, 14.0) RGBA(1.000, 0.920, 0.016, 1.000)\n", said.ToString());
		Assert.Equal(2, Count("gizmo line"));
	}
}
