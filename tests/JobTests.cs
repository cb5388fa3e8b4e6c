/*
 * xUnit tests that drive a freshly started farm game through text commands such as clicks, keys,
 * waits and purchases, then check scene objects, the World state and the log of played sounds.
 * Each test builds on the shared helpers: Play enters the farm, At aims a click at an object on
 * screen, WaitUntil steps frames until a condition holds, and Catch sets up a farmer already
 * holding a sheep.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests
{
	static World World => World.Instance;
	static UIFunctions UI => Object.FindObjectOfType<UIFunctions>();
	static ManMovement[] Men => Object.FindObjectsOfType<ManMovement>();
	static SheepMovement[] Sheep => Object.FindObjectsOfType<SheepMovement>();

	/// <summary>
	/// Runs before each test. The time scale is reset because the pause test leaves it at 0. The
	/// sound log is cleared after Game.Start, so startup sounds never reach a test's assertions.
	/// </summary>
	public JobTests()
	{
		Time.timeScale = 1;
		Game.Start();
		AudioSource.played.Clear();
	}

	static void Play() => Game.Command("click 400 420");

	static void Do(params string[] commands)
	{
		foreach(string command in commands)
			Game.Command(command);
	}

	/// <summary>
	/// Projects the target's world position to screen space and rounds each coordinate to a whole
	/// number, giving a command such as "rclick 412 388".
	/// </summary>
	static string At(string button, Component target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		return $"{button} {p.x:0} {p.y:0}";
	}

	/// <summary>
	/// Checks the condition before each frame and stops at seconds * 50 frames, so 5 seconds allows
	/// at most 250 frames. The final call to done() means a condition met on the last frame still
	/// counts.
	/// </summary>
	static bool WaitUntil(Func<bool> done, float seconds)
	{
		for(int i = 0; i < seconds * 50 && !done(); i++)
			Game.Frames(1);
		return done();
	}

	/// <summary>
	/// Measures 3D distance to a point with y = 0, so an object standing above the ground plane is
	/// never counted as near.
	/// </summary>
	static bool Near(Component c, float x, float z) => Vector3.Distance(new Vector3(x, 0, z), c.transform.position) < 0.1f;

	static Vector3[] Positions() => Object.FindObjectsOfType<Collider>().Select(c => c.transform.position).ToArray();

	/// <summary>
	/// The farmer and sheep are taken by index from the order FindObjectsOfType returns. The method
	/// asserts that the grab finishes within 5 seconds, so every test that uses it fails at this
	/// point if the catch does not happen.
	/// </summary>
	static (ManMovement, SheepMovement) Catch()
	{
		Play();
		ManMovement farmer = Men[0];
		SheepMovement sheep = Sheep[1];
		Do(At("rclick", farmer), "toggle grab", At("click", sheep));
		Assert.True(WaitUntil(() => farmer.isHoldingObj, 5));
		return (farmer, sheep);
	}

	[Fact]
	public void MenuPlaysTheFarmKeepsOneMusicAndExits()
	{
		DontDestroy music = Object.FindObjectOfType<DontDestroy>();
		bool quit = false;
		Application.quitting += () => quit = true;
		Play();
		Assert.Equal("Farm", Game.scene);
		Do("click 760 555");
		// Only the DontDestroy object that existed before Play may remain after returning to the
		// menu. A second copy would make Assert.Single fail.
		Assert.Same(music, Assert.Single(Object.FindObjectsOfType<DontDestroy>()));
		Do("click 400 180");
		Assert.True(quit);
	}

	[Fact]
	public void PauseFreezesTheFarmUntilClickedAgain()
	{
		Play();
		Do(At("rclick", Men[0]), "click 475 375", "click 40 555");
		Assert.True(World.isPauzed && Time.timeScale == 0);
		Vector3[] before = Positions();
		Do("wait 2");
		// Compares the positions of every collider in the scene. While paused, nothing may move
		// during the 2-second wait.
		Assert.Equal(before, Positions());
		Do("click 40 555", "wait 1");
		Assert.NotEqual(before, Positions());
	}

	[Fact]
	public void CameraSwitchesViewsAndZoomIsClamped()
	{
		Play();
		Camera camera = Camera.main;
		Do("key q");
		Assert.Equal(camera.GetComponent<CameraController>().cameraPos2.position, camera.transform.position);
		Do("key e");
		Assert.Equal(camera.GetComponent<CameraController>().cameraPos1.position, camera.transform.position);
		Do("click 40 555");
		// Wheel steps add up across iterations. One step gives a size of 17, ten more stop at the
		// lower bound of 5, and -100 stops at the upper bound of 50.
		foreach(var (steps, size) in new[] { (1, 17), (10, 5), (-100, 50) })
		{
			Do($"wheel {steps}");
			Assert.Equal(size, camera.orthographicSize);
		}
	}

	[Fact]
	public void CloudsAppearDriftAndVanish()
	{
		Play();
		CloudBehaviour first = Object.FindObjectOfType<CloudBehaviour>();
		float x = first.transform.position.x;
		Do("wait 11");
		CloudBehaviour[] clouds = Object.FindObjectsOfType<CloudBehaviour>();
		Assert.Equal(3, clouds.Length);
		Assert.All(clouds, c => Assert.Single(c.cloudObjects, o => o.activeSelf));
		Assert.InRange(first.transform.position.x - x, 32, 34);
		Do("wait 50");
		// A destroyed Unity object evaluates as false, so this asserts that the first cloud was
		// destroyed within the longer wait.
		Assert.False(first);
	}

	[Fact]
	public void SheepGrazeAndGrassGrowsBack()
	{
		Play();
		GrassTile eaten = null;
		// The assignment inside the lambda keeps the first tile found with isGrown false, so the
		// test can inspect that tile's renderer after waiting up to 30 seconds.
		Assert.True(WaitUntil(() => (eaten = Object.FindObjectsOfType<GrassTile>().FirstOrDefault(t => !t.isGrown)) != null, 30));
		SpriteRenderer patch = eaten.GetComponent<SpriteRenderer>();
		Assert.True(patch.enabled);
		Assert.Equal("Materials/grass", patch.material.name);
		Do("wait 301");
		Assert.False(patch.enabled);
	}

	[Fact]
	public void SelectingAFarmerOpensThePopupAndPressingElsewhereClosesIt()
	{
		Play();
		ManMovement farmer = Men[0];
		Do(At("rclick", farmer));
		Assert.True(UI.popupPanel.activeSelf && farmer.selectionCube.activeSelf);
		Assert.Contains(AudioSource.played, s => s.StartsWith("Farmer "));
		Do("rclick 700 100");
		Assert.False(UI.popupPanel.activeSelf || farmer.selectionCube.activeSelf);
		Do("key space");
		Assert.True(UI.popupPanel.activeSelf && farmer.selectionCube.activeSelf);
	}

	[Fact]
	public void FarmerWalksToTheClickedPoint()
	{
		Play();
		Do(At("rclick", Men[0]), "click 475 375", "wait 4");
		Assert.True(Near(Men[0], 5, 5));
	}

	[Fact]
	public void FarmerPatrolsBetweenTwoPoints()
	{
		Play();
		ManMovement farmer = Men[0];
		Do(At("rclick", farmer), "toggle patrol", "click 325 300", "click 325 225");
		foreach(float z in new[] { 0, -5, 0 })
			Assert.True(WaitUntil(() => Near(farmer, -5, z), 5));
	}

	[Fact]
	public void FarmerCatchesAndCarriesASheep()
	{
		var (farmer, sheep) = Catch();
		Assert.True(sheep.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal("let go", UI.grabReleaseImage.sprite.name);
		Assert.True(Game.toggles[0].isOn && !Game.toggles[1].isOn);
		Do("click 475 375", "wait 4");
		Assert.True(Near(farmer, 5, 5));
		Assert.True(Vector3.Distance(sheep.transform.position, farmer.transform.position) < 1.5f);
	}

	[Fact]
	public void LettingGoFreesTheSheep()
	{
		var (farmer, sheep) = Catch();
		Do("toggle grab");
		Assert.False(farmer.isHoldingObj || sheep.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal("grab", UI.grabReleaseImage.sprite.name);
		Assert.True(Game.toggles[0].isOn && !Game.toggles[1].isOn);
		Vector3 dropped = sheep.transform.position;
		Do("wait 1");
		Assert.NotEqual(dropped, sheep.transform.position);
	}

	[Fact]
	public void ShearingInTheBarnEarnsMoneyAndWoolGrowsBack()
	{
		var (_, sheep) = Catch();
		Do("click 490 243");
		Assert.True(WaitUntil(() => AudioSource.played.Contains("Clipping"), 5));
		// The money is still 100 when the clipping sound plays. The payment lands within 3 seconds
		// after that, raising it to 120.
		Assert.Equal(100, World.Money);
		Assert.True(WaitUntil(() => World.Money == 120, 3));
		Assert.True(sheep.sheepNaked.activeSelf && !sheep.sheepWool.activeSelf);
		FloatingParticle particle = Assert.Single(Object.FindObjectsOfType<FloatingParticle>());
		float y = particle.transform.position.y;
		Do("wait 1");
		Assert.True(particle.transform.position.y > y);
		Do("wait 2");
		Assert.False(particle);
		Do("wait 7");
		Assert.True(sheep.sheepWool.activeSelf && !sheep.sheepNaked.activeSelf);
	}

	[Fact]
	public void SheepInTheDeathPlaneDiesOnce()
	{
		Play();
		SheepMovement sheep = Sheep[0];
		sheep.transform.position = new Vector3(20, 0, 20);
		// One frame is enough for the sheep to be destroyed and for the counter to drop from 3 to
		// 2.
		Game.Frames(1);
		Assert.False(sheep);
		Assert.Equal("2", UI.sheepText.text);
		Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Death particle");
	}

	[Fact]
	public void BuyingASheepCostsItsPriceAndTooLittleMoneyBuzzes()
	{
		Play();
		Do("buy sheep", "buy farmhand");
		// Starting with 100, the sheep costs 50 and leaves 50, which is not enough for a 100
		// farmhand. The log therefore shows "Baa" followed by the error buzz.
		Assert.Equal((4, 50, 1), (World.NrOfSheep, World.Money, World.NrOfFarmhands));
		Assert.Single(Sheep, s => Vector3.Distance(s.transform.position, UI.sheepSpawn.position) < 0.5f);
		Assert.Equal(new[] { "Baa", "Error buzz" }, AudioSource.played);
	}

	[Fact]
	public void BoughtFarmhandIsCycledWithSpaceAndTakesOrders()
	{
		Play();
		Do("buy farmhand", "key space", "key space", "click 475 375", "wait 5");
		// Buying the farmhand spends all 100. The first space press selects the new man, and the
		// second space press cycles back to it.
		Assert.Equal((2, 0), (World.NrOfFarmhands, World.Money));
		Assert.Equal("Hmm", AudioSource.played[0]);
		ManMovement[] men = Men;
		Assert.True(Near(men[1], 5, 5) && men[1].selectionCube.activeSelf && !men[0].selectionCube.activeSelf);
		Do("key space");
		Assert.True(men[0].selectionCube.activeSelf);
	}

	[Fact]
	public void HudShowsTheWorldAndFollowsItsChanges()
	{
		Play();
		Assert.Contains("money 100, sheep 3, farmhands 1; prices: sheep 50, farmhand 100, hay 10", Game.Command("look"));
		World.Money = 7;
		Assert.Contains("money 7,", Game.Command("look"));
		World.NrOfFarmhands = 9;
		Assert.Contains("farmhands 9;", Game.Command("look"));
	}

	[Fact]
	public void GetTileAtFindsTheGrassUnderAPointOrNothingOffIt()
	{
		Play();
		// The point (2.4, -3.6) lies on the tile at (2, 0, -4). A point at x = 15 is off the
		// grass, so the lookup returns null.
		Assert.Equal(new Vector3(2, 0, -4), World.GetTileAt(new Vector3(2.4f, 0, -3.6f)).transform.position);
		Assert.Null(World.GetTileAt(new Vector3(15, 0, 0)));
	}
}
