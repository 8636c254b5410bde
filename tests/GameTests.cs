/*
 * Scene tests for the mobile shooter: each saves PlayerPrefs or sets Input axes and
 * Advertisement.ready, loads the "Menu" or "Game" scene, then alternates Press on UI handlers with
 * Wait to advance simulated time. It then checks scene objects, static game state, saved funds and
 * the log lines the stubs write, such as "[ad] interstitial" or "[hud] +1". Play and Die wrap the
 * usual start and death of a run. Several tests write static fields such as the MainMenuUI perk
 * flags or GamePlayUI.EnemysKill directly instead of going through the UI.
 */
using System.Linq;
using MobileFPS;
using SIS;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Host.Build;

public class GameTests : SceneTest
{
	static GamePlayUI UI => Find<GamePlayUI>();
	static MainMenuUI Menu => Find<MainMenuUI>();
	static playercontroller PC => Find<playercontroller>("Player");
	static Transform Player => Obj("Player").transform;
	/// <summary>
	/// Counts only active objects that have a MonsterHealth; callers that need a Zombie filter the
	/// GetComponent results, since a monster may not carry one.
	/// </summary>
	static GameObject[] Monsters => Engine.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<MonsterHealth>()).ToArray();
	/// <summary>
	/// The index is zero-based into weaponselector.weapons, so Gun(5) is the weapon saved as
	/// CurrentWeapon 5, the Rifle.
	/// </summary>
	static IAmmoHandler Gun(int i) => Find<weaponselector>("Player").weapons[i].GetComponent<IAmmoHandler>();

	/// <summary>The game opened and tapped, with the given weapon saved and no zombies unless asked.</summary>
	static void Play(int weapon = 0, int zombies = 0)
	{
		PlayerPrefs.SetInt("CurrentWeapon", weapon);
		Load("Game");
		var level = Find<LevelCreator>();
		level.zombieNumber = zombies;
		// With no zombies asked for, the coroutines LevelCreator has already started are stopped
		// as well, so nothing it scheduled at load can spawn.
		if (zombies == 0) level.StopAllCoroutines();
		Press(() => UI.TapToStartgame());
	}

	static void Die(int kills)
	{
		// Kills are set before the fatal hit so the finish screen reads them; 2000 is twice the
		// 1000 full health the other tests expect, and the short wait lets the death run.
		GamePlayUI.EnemysKill = kills;
		PC.Damage(2000);
		Wait(0.05f);
	}

	[Fact]
	public void StartGamePaysThePerksThatActInTheGame()
	{
		PlayerPrefs.SetInt("CurrentWeapon", 5);
		Load("Menu");
		foreach (var p in new[] { "Vest", "LessZombie", "SlowZombie", "AmmoBoost" }) Find<Toggle>(p).isOn = true;
		Wait(0.02f);
		Menu.StartGame();
		// StartGame switches the menu to Loading at once, but the scene index changes only after
		// the next step, because LoadLevel takes effect at the end of a frame.
		Assert.Equal(MenuStatus.Loading, MainMenuUI.menuStatus);
		Wait(0.02f);
		Assert.Equal(1, Application.loadedLevel);
		// A fresh save holds 10000 (see the free-perk test), so the four perks together cost 2000
		// here, leaving 8000.
		Assert.Equal(8000, DBManager.GetFunds("MyMoney"));
		Assert.Equal(1, Logged("[ad] interstitial"));
		Press(() => UI.TapToStartgame());
		Wait(3.5f);
		Assert.Equal(18, Monsters.Length);
		// runSpeed is read by reflection; with SlowZombie on, every Zombie among the monsters must
		// run at 1.3.
		Assert.All(Monsters.Select(m => m.GetComponent<Zombie>()).Where(z => z), z => Assert.Equal(1.3f, (float)Field(typeof(Zombie), "runSpeed").GetValue(z)));
		Assert.Equal(100, Gun(5).currentAmmoInStock);
		PC.ReceiveDamage(50);
		Assert.Equal(1000, PC.health);
		// A 50-point hit is taken wholly by the vest, leaving 50 of it and health at the full
		// 1000.
		Assert.Equal(50, PC.GetVest());
	}

	[Fact]
	public void StartGameWithoutTheFundsShowsNotEnoughMoney()
	{
		PlayerPrefs.SetInt("MyMoney", 1500);
		Load("Menu");
		foreach (var p in new[] { "Vest", "LessZombie", "SlowZombie", "AmmoBoost" }) Find<Toggle>(p).isOn = true;
		Wait(0.02f);
		Press(() => Menu.StartGame());
		// 1500 is short of the 2000 the four perks cost, so nothing loads and no money is taken.
		Assert.True(Active("NotEnoughMoney"));
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1500, DBManager.GetFunds("MyMoney"));
	}

	[Fact]
	public void EquipAllPerkGivesEveryPerkForFreeWithOrWithoutAnAd()
	{
		foreach (var ad in new[] { true, false })
		{
			Advertisement.ready = ad;
			Load("Menu");
			Press(() => Menu.EquipAllPerk());
			Wait(0.02f);
			// With an ad ready the rewarded video runs to the end; without one the interstitial is
			// shown, and the perks are granted either way.
			Assert.Equal(ad ? "[ad] rewardedVideo watched to the end" : "[ad] interstitial", log.Last(l => l.StartsWith("[ad]")));
			Assert.True(MainMenuUI.vestActive && MainMenuUI.lessZombieActive && MainMenuUI.slowZombieActive && MainMenuUI.ammoBoostActive);
			Assert.Equal("Free", Text("PerksCost"));
			Press(() => Menu.StartGame());
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal(10000, DBManager.GetFunds("MyMoney"));
			// The perk flags are static, so they are cleared by hand before the next pass.
			MainMenuUI.vestActive = MainMenuUI.lessZombieActive = MainMenuUI.slowZombieActive = MainMenuUI.ammoBoostActive = false;
		}
	}

	[Fact]
	public void TheGameOpensFrozenWithTheLevelsBestTimeOwnedWeaponsAndRainByQuality()
	{
		PlayerPrefs.SetInt("ChoosedLevel", 3);
		PlayerPrefs.SetFloat("BestTime3", 42.5f);
		PlayerPrefs.SetFloat("BestTime1", 7);
		foreach (var i in new[] { 0, 5, 9 }) PlayerPrefs.SetInt("BoughtWeapon" + i, 1);
		foreach (var quality in new[] { 3, 2 })
		{
			PlayerPrefs.SetInt("QualitySettings", quality);
			Load("Game");
			Wait(1);
			Assert.Equal(0, Time.timeScale);
			// Even after a second the game waits frozen at timeScale 0 behind the TapToStart
			// panel.
			Assert.True(Active("TapToStart") && !Active("Game"));
			Assert.Equal("42.5 s", Text("BestTime"));
			// WeaponButton numbers are one-based: saved BoughtWeapon0, 5 and 9 enable buttons 1, 6
			// and 10, since i % 5 == 0 picks 0 and 5 and i == 9 adds the last.
			for (int i = 0; i < 10; i++) Assert.Equal(i % 5 == 0 || i == 9, Find<Button>("WeaponButton" + (i + 1)).interactable);
			// Rain and its sound are on at quality 3 and off at 2.
			Assert.Equal(new[] { quality == 3, quality == 3 }, new[] { Obj("Rain").activeSelf, Obj("RainSound").activeSelf });
		}
	}

	[Fact]
	public void TapToStartEquipsTheSavedWeaponAndRunsTheClock()
	{
		Play(5);
		Wait(2);
		Assert.Equal(1, Time.timeScale);
		var weapons = Find<weaponselector>("Player").weapons;
		// Only the saved weapon, index 5, is shown after the tap.
		Assert.Equal(new[] { "Rifle" }, weapons.Where(w => w.gameObject.activeSelf).Select(w => w.name));
		Assert.True(Active("Game") && !Active("TapToStart"));
		// The clock runs only from the tap, which sets timeScale to 1, so two seconds of play read
		// "2.0 sec".
		Assert.Equal("2.0 sec", Text("Time"));
		Assert.Equal("0", Text("Kills"));
	}

	[Fact]
	public void ZombiesRiseAtTheSpawnPointsUpToTheCapStrongerAfterTheTenth()
	{
		foreach (var cap in new[] { 10, 12 })
		{
			Load("Game");
			var spawns = GameObject.FindGameObjectsWithTag("Waypoint").Select(o => o.transform.position).ToArray();
			Assert.Equal(4, spawns.Length);
			Find<LevelCreator>().zombieNumber = cap;
			Press(() => UI.TapToStartgame());
			// At 2.9 s only the RisingParticles clones exist, one per zombie to come; the zombies
			// themselves are up by 3.3 s.
			Wait(2.9f);
			Assert.Empty(Monsters);
			Assert.Equal(cap, Engine.AllObjects.Count(o => o.name == "RisingParticles(Clone)"));
			Wait(0.4f);
			Assert.Equal(cap, Monsters.Length);
			// Every zombie stands within 0.5 of one of the four Waypoint positions.
			Assert.All(Monsters, m => Assert.Contains(spawns, p => (p - m.transform.position).magnitude < 0.5f));
			// spawn is the one-based position in Monsters, which relies on Engine.AllObjects
			// listing them in spawn order.
			var zombies = Monsters.Select((m, i) => (zombie: m.GetComponent<Zombie>(), spawn: i + 1)).Where(z => z.zombie).ToArray();
			// With cap 12 at least one zombie must come after the tenth; with cap 10 the check
			// always passes.
			Assert.Contains(zombies, z => z.spawn > 10 || cap == 10);
			// The first ten have minDamage 15 and later ones 15 plus their number, so the 11th has
			// 26 and the 12th 27.
			Assert.All(zombies, z => Assert.Equal(z.spawn > 10 ? 15 + z.spawn : 15, z.zombie.minDamage));
			Wait(3);
			Assert.Equal(cap, Monsters.Length);
		}
	}

	[Fact]
	public void ThePlayerWalksRunsSidestepsJumpsCrouchesAndLooks()
	{
		Play();
		Wait(1);
		Input.SetAxis("Vertical", 1);
		Wait(1);
		// One second of full forward input moves about 4 units, so walking is about 4 per second.
		Assert.InRange(Player.position.z, 3.8f, 4.1f);
		Input.SetButton("Fire2", true);
		Wait(1);
		// Holding Fire2 runs: the next second adds about 8 units, from about 4 to about 12.
		Assert.InRange(Player.position.z, 11.5f, 12.1f);
		Input.SetButton("Fire2", false);
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 1);
		Wait(0.5f);
		Assert.InRange(Player.position.x, 1.8f, 2.1f);
		// The on-screen control at -1 cancels the axis at +1, so the player holds still; once the
		// axis returns to 0 the control alone moves about 2 units left in half a second.
		Press(() => UI.PlayerHorizontalControl(-1));
		var at = Player.position;
		Wait(0.5f);
		Assert.Equal(at.x, Player.position.x, 3);
		Input.SetAxis("Horizontal", 0);
		Wait(0.5f);
		Assert.InRange(Player.position.x, at.x - 2.1f, at.x - 1.8f);
		Press(() => UI.PlayerHorizontalControl(0));
		Input.SetButton("Jump", true);
		Wait(0.1f);
		Input.SetButton("Jump", false);
		Assert.True(Player.position.y > 0.1f);
		Wait(1);
		Assert.Equal(0, Player.position.y, 3);
		// Crouch acts as a toggle: the button is down for one 0.02 s step, since a press lasts one
		// frame, then released, and the height is read 0.1 s later.
		System.Func<float> crouch = () => { Input.SetButton("Crouch", true); Wait(0.02f); Input.SetButton("Crouch", false); Wait(0.1f); return Find<CharacterController>("Player").height; };
		Assert.Equal(1, crouch());
		// A sphere of radius 0.4 at 1.6 above the feet blocks standing, so the next toggle keeps
		// height 1; once it is moved 10 units up the player can stand at height 2.
		var beam = Sphere(Host.Build.Obj("Beam", null, Player.position + Vector3.up * 1.6f), 0.4f);
		Assert.Equal(1, crouch());
		beam.transform.position += Vector3.up * 10;
		Assert.Equal(2, crouch());
		Assert.Equal(1, crouch());
		Wait(1);
		// Crouched, the camera sits at about 0.9 local height, and walking slows to about 1 unit
		// per second.
		Assert.InRange(Obj("Camera").transform.localPosition.y, 0.85f, 0.95f);
		at = Player.position;
		Input.SetAxis("Vertical", 1);
		Wait(1);
		Assert.InRange((Player.position - at).magnitude, 0.9f, 1.1f);
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Mouse X", 1);
		Input.SetAxis("Mouse Y", 1);
		Wait(10 / 60f);
		// Ten 1/60 s frames at axis 1 give 30 degrees of yaw, 3 per frame; Mouse Y at +1 pitches
		// the camera up to 330, that is -30.
		Assert.Equal(30, Player.eulerAngles.y, 1);
		Assert.Equal(330, Obj("Camera").transform.localEulerAngles.x, 1);
	}

	[Fact]
	public void OffTheGroundTheLadderIsClimbedWithTheWeaponHidden()
	{
		Play(5);
		var pc = PC;
		pc.climbladder = true;
		pc.ladderposition = new Vector3(0, 10, 0.5f);
		pc.climbdirection = Vector3.up;
		pc.ladderforward = Vector3.left;
		Input.SetAxis("Vertical", 1);
		// On the ground the ladder does nothing and the rifle stays out.
		Wait(0.5f);
		Assert.Equal(0, Player.position.y, 3);
		Assert.True(Active("Rifle"));
		// Half a unit off the ground the climb starts: the player rises, turns to ladderforward
		// (left, yaw 270) and loses the weapon, weapon switching and playerrotate.
		Player.position = new Vector3(0, 0.5f, 0);
		Wait(1);
		Assert.True(Player.position.y > 3);
		Assert.Equal(270, Player.eulerAngles.y, 1);
		Assert.False(Active("Rifle") || Find<weaponselector>("Player").canswitch || Find<playerrotate>("Player").enabled);
		// The weapon screen does not open while climbing.
		Press(() => UI.WeaponSwitch());
		Assert.False(Active("Weapons"));
		pc.climbladder = false;
		// Once climbladder is off the player drops back to the ground and the rifle returns.
		Wait(2);
		Assert.Equal(0, Player.position.y, 3);
		Assert.True(Active("Rifle"));
	}

	[Fact]
	public void TheFireControlSpendsAmmoAndKillsAZombieWhoseSlotIsFreed()
	{
		Play(2, 1);
		Wait(3.2f);
		var zombie = Monsters.Single().GetComponent<MonsterHealth>();
		// The zombie is moved 4 units ahead, and the camera is pitched 15 degrees down (5 frames
		// at 3 per frame) to aim at it.
		zombie.transform.position = new Vector3(0, 0, 4);
		Input.SetAxis("Mouse Y", -1);
		Wait(5 / 60f);
		Input.SetAxis("Mouse Y", 0);
		Press(() => UI.PlayerShooting(true));
		Wait(0.3f);
		// After 0.3 s of fire the zombie is hurt but alive; after 1.8 s it is dead, with 10 to 24
		// rounds left in the clip.
		Assert.InRange(zombie.health, 1, 99);
		Wait(1.5f);
		Press(() => UI.PlayerShooting(false));
		Assert.Equal(0, zombie.health);
		Assert.InRange(Gun(2).currentAmmoInClip, 10, 24);
		Assert.Equal(1, Logged("[hud] +1"));
		Assert.Equal(1, GamePlayUI.EnemysKill);
		Assert.Equal("1", Text("Kills"));
		// The freed slot starts a second rising effect for a replacement.
		Assert.Equal(2, Engine.AllObjects.Count(o => o.name == "RisingParticles(Clone)"));
		Wait(3);
		Assert.Equal(2, Monsters.Length);
	}

	[Fact]
	public void AnEmptyGunOffersAVideoForAClipWithOrWithoutAnAd()
	{
		Play();
		// Twelve 0.2 s bursts empty the clip of weapon 0.
		for (int i = 0; i < 12; i++) { Press(() => UI.PlayerShooting(true)); Wait(0.2f); Press(() => UI.PlayerShooting(false)); }
		Assert.Equal(0, Gun(0).currentAmmoInClip);
		Assert.True(Active("WatchVideoAmmo"));
		Press(() => UI.WatchVideoAmmo());
		Assert.Equal(1, Logged("[ad] rewardedVideo"));
		Assert.True(Active("AddAmmo"));
		// The reward pauses the game behind AddAmmo and puts a clip in stock; the second reward,
		// through the interstitial, takes stock from 12 to 24.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(12, Gun(0).currentAmmoInStock);
		Press(() => UI.ResumeAmmoPick());
		Assert.Equal(1, Logged("[hud] +CLIP"));
		Assert.False(Active("AddAmmo") || Active("WatchVideoAmmo"));
		Assert.Equal(1, Time.timeScale);
		Advertisement.ready = false;
		Press(() => UI.WatchVideoAmmo());
		Assert.Equal(1, Logged("[ad] interstitial"));
		Assert.Equal(24, Gun(0).currentAmmoInStock);
	}

	[Fact]
	public void TheWeaponScreenShowsTabsOwnedAndSelectedWeapons()
	{
		foreach (var i in new[] { 0, 5, 9 }) PlayerPrefs.SetInt("BoughtWeapon" + i, 1);
		Play();
		Press(() => UI.WeaponSwitch());
		Assert.True(Active("Weapons") && !Active("Game"));
		Assert.Equal(0, Time.timeScale);
		for (int n = 1; n <= 4; n++)
		{
			Press(() => UI.SelectWeaponPanel(n));
			for (int i = 1; i <= 4; i++)
			{
				// Only the chosen tab's SlotsRoot is active, and that tab turns yellow while the
				// others turn black.
				Assert.Equal(i == n, Active("SlotsRoot" + i));
				Assert.Equal(i == n ? Color.yellow : Color.black, Find<Image>("Tab" + i).color);
			}
		}
		Assert.Equal("Pistol icon", Find<Image>("SelectedWeapon").sprite.name);
		Assert.Equal(Color.green, Find<Image>("Slot1").color);
		// Slots are one-based, so slot 6 saves CurrentWeapon 5 and moves the green mark from slot
		// 1 to slot 6.
		Press(() => UI.SelectCurrentWeapon(6));
		Assert.Equal(5, PlayerPrefs.GetInt("CurrentWeapon"));
		Assert.Equal(new[] { Color.white, Color.green }, new[] { 1, 6 }.Select(i => Find<Image>("Slot" + i).color));
		Press(() => UI.ChangeWeaponImage(Find<Image>("WeaponButton6")));
		Assert.Equal("Rifle icon", Find<Image>("SelectedWeapon").sprite.name);
		Assert.Equal("Rifle icon", Find<Image>("SelectedWeapon2").sprite.name);
	}

	[Fact]
	public void PauseStopsTheClockAndResumeRestartsIt()
	{
		PlayerPrefs.SetFloat("GameVolume", 0.7f);
		Play();
		Wait(1);
		Press(() => UI.PausedGame());
		// The horizontal control is ignored while paused, so HorizontalValue stays 0.
		Press(() => UI.PlayerHorizontalControl(1));
		Wait(1);
		Assert.True(Active("Pause") && !Active("Game"));
		Assert.Equal(0, Time.timeScale);
		// Pausing sets the listener volume to 0; resuming restores the saved GameVolume of 0.7.
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, PlayerControl.HorizontalValue);
		// The paused second is not counted: the clock reads 1.0 and then 2.0.
		Assert.Equal("1.0 sec", Text("Time"));
		Press(() => UI.ResumeGame());
		Wait(1);
		Assert.True(Active("Game") && !Active("Pause"));
		Assert.Equal(0.7f, AudioListener.volume);
		Assert.Equal("2.0 sec", Text("Time"));
	}

	[Fact]
	public void AGrenadeVideoGivesFiveWithOrWithoutAnAd()
	{
		Play();
		Press(() => UI.BuyGrenadeVideo());
		// Each grenade video adds 5, first from the rewarded video and then through the
		// interstitial when no ad is ready.
		Assert.Equal(5, Find<weaponselector>("Player").grenade);
		Assert.True(Active("AddGrenade"));
		Press(() => UI.ResumeGrenade());
		Assert.True(!Active("AddGrenade") && Active("Weapons"));
		Advertisement.ready = false;
		Press(() => UI.BuyGrenadeVideo());
		Assert.Equal(10, Find<weaponselector>("Player").grenade);
		Assert.Equal(new[] { "[ad] rewardedVideo watched to the end", "[ad] interstitial" }, log.Where(l => l.StartsWith("[ad]")));
	}

	[Fact]
	public void HitsTakeTheVestThenHealthAndFallsHurt()
	{
		MainMenuUI.vestActive = true;
		Play();
		var pc = PC;
		pc.ReceiveDamage(60);
		Press(() => pc.ReceiveDamage(60));
		// The vest absorbs both 60-point hits: health stays 1000 and the vest icon goes, so the
		// hit that empties the vest passes nothing on.
		Assert.Equal(1000, pc.health);
		Assert.False(Active("VestImage"));
		Press(() => pc.ReceiveDamage(30));
		// A 30-point hit reaches health: 970 of 1000 shows as 0.97, and the camera kicks to about
		// 350 degrees and settles back within 2 s.
		Assert.Equal(0.97f, Find<Slider>("Health").value, 3);
		Assert.InRange(Obj("Camera").transform.localEulerAngles.x, 345, 355);
		Wait(2);
		Assert.Equal(0, Mathf.DeltaAngle(0, Obj("Camera").transform.localEulerAngles.x), 1);
		Press(() => pc.ReceiveDamage(570));
		// 570 more leaves 400; the pain flash aims at alpha 0.6, and the hurt sound has played
		// once for each of the two hits that reached health.
		Assert.Equal(400, pc.health);
		Assert.Equal(0.6f, Find<RawImage>("PainFlash").crossFadeAlpha, 3);
		Assert.True(Find<Animator>("HealthImage").GetBool("healthtrigger"));
		Assert.Equal(2, Logged("[sound] hurt"));
		float before = pc.health;
		pc.falltreshold = 0.5f;
		Player.position = new Vector3(0, 1, 0);
		// With falltreshold 0.5 a drop from 1 unit costs nothing, while a drop from 10 units costs
		// 50 to 120.
		Wait(1);
		Assert.Equal(before, pc.health);
		Player.position = new Vector3(0, 10, 0);
		Wait(2);
		Assert.InRange(before - pc.health, 50, 120);
	}

	[Fact]
	public void DeathFinishesWithKillsScoreAndBestTimeAsTimeSlows()
	{
		Play();
		Wait(2.5f);
		Die(2);
		Assert.Equal(GameStatus.Finished, GamePlayUI.gameStatus);
		Assert.False(Obj("Player").activeSelf);
		Assert.True(Active("DeadPlayer(Clone)") && Active("Finish") && Active("Score2X"));
		Assert.Equal("2", Text("FinishKills"));
		// Score is whole seconds plus 300 per kill: about 2.5 s and 2 kills give 2 + 600 = 602.
		Assert.Equal("602", Text("Score"));
		Assert.InRange(PlayerPrefs.GetFloat("BestTime1"), 2.5f, 2.6f);
		Assert.InRange(Time.timeScale, 0.9f, 1);
		Wait(2);
		// Time then slows below half speed within 2 s.
		Assert.InRange(Time.timeScale, 0, 0.5f);
	}

	[Fact]
	public void ContinueBringsThePlayerBackClearsNearZombiesAndRefillsTheNextFinish()
	{
		PlayerPrefs.SetFloat("BestTime1", 4);
		Play(0, 2);
		Wait(3.4f);
		// One zombie is 5 units from the player and one is 30 away; continuing removes only the
		// near one.
		Monsters[0].transform.position = new Vector3(0, 0, 5);
		Monsters[1].transform.position = new Vector3(0, 0, -30);
		Die(1);
		Press(() => UI.ContinueGame(true));
		Assert.True(Obj("Player").activeSelf);
		Assert.Equal(1000, PC.health);
		Assert.Single(Monsters);
		Assert.DoesNotContain(Engine.AllObjects, o => o.name == "DeadPlayer(Clone)");
		Assert.True(Active("TapToStart"));
		Assert.Equal(0, Time.timeScale);
		// Continuing saves no best time, so BestTime1 stays 4.
		Assert.Equal(4, PlayerPrefs.GetFloat("BestTime1"));
		Press(() => UI.TapToStartgame());
		Wait(1);
		Advertisement.ready = false;
		Die(3);
		Assert.Equal("3", Text("FinishKills"));
		Assert.Equal((int)UI.mytime + 900 + "", Text("Score"));
		Assert.False(Active("Score2X"));
		// Without an ad there is no Score2X, and the second death, after about 4.5 s of play in
		// all, beats the saved 4.
		Assert.InRange(PlayerPrefs.GetFloat("BestTime1"), 4.4f, 4.6f);
		// With no ad ready, continuing leaves the player dead; declining brings back near-normal
		// time with the Finish screen up.
		Press(() => UI.ContinueGame(true));
		Assert.False(Obj("Player").activeSelf);
		Wait(1);
		Press(() => UI.ContinueGame(false));
		Assert.InRange(Time.timeScale, 0.9f, 1);
		Assert.True(Active("Finish"));
	}

	[Fact]
	public void TheDoubleScoreVideoCreditsTheRunTwice()
	{
		Play();
		Wait(2);
		Die(1);
		// 2 s and 1 kill give 2 + 300 = 302; the video credits that once now and GoToMainMenu
		// credits it again, 604 in all, without showing the video ad.
		Assert.Equal("302", Text("Score"));
		Press(() => UI.WatchVideo2XScore());
		Assert.Equal(302, DBManager.GetFunds("MyMoney"));
		Assert.Equal("604", Text("Score"));
		Assert.True(!Active("Score2X") && Active("Watch2x"));
		Press(() => UI.GoToMainMenu());
		Assert.Equal(604, DBManager.GetFunds("MyMoney"));
		Assert.Equal(0, Logged("[ad] video"));
	}

	[Fact]
	public void GoToMainMenuCreditsScoreAndKillsThatTheMenuShows()
	{
		PlayerPrefs.SetInt("AllEnemyKills", 5);
		Load("Menu");
		Press(() => Menu.StartGame());
		Press(() => UI.TapToStartgame());
		Wait(2);
		GamePlayUI.EnemysKill = 2;
		Press(() => UI.PausedGame());
		Press(() => UI.GoToMainMenu());
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Logged("[ad] video"));
		// Funds are 10000 plus 602 for 2 s and 2 kills; the saved AllEnemyKills of 5 plus 2 gives
		// 7.
		Assert.Equal("10602", Text("Money"));
		Assert.Equal("Kills: 7", Text("Kills"));
	}

	[Fact]
	public void RestartReloadsTheGameAndEraseSaveWipesTheSaves()
	{
		Play();
		Wait(1);
		Press(() => UI.RestartGame());
		Assert.Equal(1, Logged("[ad] interstitial"));
		// Restart credits the run: 1 s and no kills give 1.
		Assert.Equal(1, DBManager.GetFunds("MyMoney"));
		Assert.True(Active("TapToStart") && !Active("Game"));
		PlayerPrefs.SetFloat("BestTime1", 50);
		Press(() => UI.TapToStartgame());
		Wait(1);
		Press(() => UI.EraseSave());
		// EraseSave drops the saved best time and weapon, but funds keep their 1, and BestTime
		// then shows 0.0 s.
		Assert.False(PlayerPrefs.HasKey("BestTime1") || PlayerPrefs.HasKey("CurrentWeapon"));
		Assert.Equal(1, DBManager.GetFunds("MyMoney"));
		Assert.Equal("0.0 s", Text("BestTime"));
	}

	[Fact]
	public void SoundSettingsApplyInTheGame()
	{
		Load("Game");
		Press(() => UI.GameVolumeRefrash());
		// With no volume saved, it becomes 0.5 and is saved.
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("GameVolume"));
		PlayerPrefs.SetFloat("GameVolume", 0.3f);
		Press(() => UI.GameVolumeRefrash());
		Assert.Equal(0.3f, AudioListener.volume);
		PlayerPrefs.SetInt("GameSound", 1);
		PlayerPrefs.SetInt("MusicSound", 1);
		Press(() => UI.RefrashSound());
		// A saved 1 in GameSound pauses the listener and a saved 1 in MusicSound mutes GameMusic;
		// 0 undoes both.
		Assert.True(AudioListener.pause && Find<AudioSource>("GameMusic").mute);
		PlayerPrefs.SetInt("GameSound", 0);
		PlayerPrefs.SetInt("MusicSound", 0);
		Press(() => UI.RefrashSound());
		Assert.False(AudioListener.pause || Find<AudioSource>("GameMusic").mute);
	}

	[Fact]
	public void Mended_ASecondGameSpawnsItsZombiesAgain()
	{
		Play(0, 20);
		Wait(3.5f);
		Assert.Equal(20, Monsters.Length);
		// After a restart and a new tap, the second run reaches 20 zombies again.
		Press(() => UI.RestartGame());
		Press(() => UI.TapToStartgame());
		Wait(3.5f);
		Assert.Equal(20, Monsters.Length);
	}
}
