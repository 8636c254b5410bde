using System.Linq;
using MobileFPS;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The game: spawn points, the level's zombies, the player with the menu's ten weapons, the HUD and its panels, props.</summary>
		public static void Game()
		{
			Ground();
			var spawns = new[] { new Vector3(-8, 0, 8), new Vector3(8, 0, 8), new Vector3(8, 0, -8), new Vector3(-8, 0, -8) }
				.Select((p, i) => Obj("SpawnPoint" + (i + 1), null, p, "Waypoint").transform).ToArray();
			var level = Obj("LevelObjects");
			Add<LevelCreator>(level, new
			{
				wayPoints = spawns,
				zombies = Enumerable.Range(1, 5).Select(i => Zombie("Zombie" + i, 15)).Append(Spider(15)).ToArray(),
				rainPrefab = Obj("Rain", level.transform), rainMusic = Add<AudioSource>(Obj("RainSound", level.transform), new { clip = Clip("rain", 30), loop = true }).gameObject,
				resurrectPrefab = Effect("RisingParticles")
			});

			var canvas = Obj("Canvas").transform;
			var game = Panel("Game", canvas);
			var crosshair = Add<Crosshair>(Obj("Crosshair", game.transform));
			Add<AmmoInfo>(Obj("AmmoInfo", game.transform), new { ammoText = Text("Ammo", game.transform) });
			var finish = Panel("Finish", canvas);
			var tapToStart = Panel("TapToStart", canvas);
			var weaponsPanel = Panel("Weapons", canvas);
			var slotsRoots = Enumerable.Range(1, 4).Select(i => Panel("SlotsRoot" + i, weaponsPanel.transform)).ToArray();
			var groups = new[] { 0, 0, 1, 2, 1, 1, 1, 2, 2, 3 };
			var weaponButtons = Weapons.Select((w, i) =>
			{
				var slot = Image("Slot" + (i + 1), slotsRoots[groups[i]].transform);
				var button = Button("WeaponButton" + (i + 1), Obj("Holder", slot.transform).transform);
				Add<Image>(button.gameObject, new { sprite = Sprite(w.name + " icon") });
				return button;
			}).ToArray();
			var tabs = Enumerable.Range(1, 4).Select(i => { var tab = Button("Tab" + i, weaponsPanel.transform); Add<Image>(tab.gameObject); return tab; }).ToArray();

			var player = Obj("Player", null, Vector3.zero, "Player");
			var camera = Obj("Camera", player.transform, new Vector3(0, 1.75f, 0), "MainCamera");
			Add<Camera>(camera);
			Add<camerarotate>(camera);
			var weapons = Weapons.Select((w, i) => (Weapon)(
				w.capacity == 0 ? Knife(w.name, camera.transform, i, w.damage, false)
				: w.name.Contains("Shotgun") ? Gun<ShotgunWeapon>(w.name, camera.transform, i, crosshair, w.capacity, w.damage / 4f, i == 8 ? ShootingType.Auto : ShootingType.Semi, 0.8f, false)
				: Gun<HitscanWeapon>(w.name, camera.transform, i, crosshair, w.capacity, w.damage, i == 2 || i == 4 || i == 6 ? ShootingType.Auto : ShootingType.Semi, 0.15f, false))).ToArray();
			Add<CharacterController>(player);
			Add<PlayerEvents>(player);
			var head = Obj("Head", player.transform, new Vector3(0, 1.7f, 0)).transform;
			var chest = Obj("Chest", player.transform, new Vector3(0, 1.3f, 0)).transform;
			Add<Target>(player, new { _group = TargetGroup.Players, _detectionPoints = new[] { head, chest }, _attackPoint = chest });
			Add<playerrotate>(player);
			Add<weaponselector>(player, new { weapons });
			var deadPlayer = Obj("DeadPlayer", Prefabs);
			Add<Camera>(Obj("DeadCamera", deadPlayer.transform, new Vector3(0, 0.3f, 0), "MainCamera"));
			var healthImage = Image("HealthImage", game.transform);
			Animator(healthImage.gameObject);
			Add<playercontroller>(player, new
			{
				mycamera = camera.transform, recoilCamera = camera.transform, playermesh = Animator(Obj("PlayerMesh", player.transform)).transform,
				healthSlider = Add<Slider>(Obj("Health", game.transform)), healthImage, VestSlider = Add<Slider>(Obj("Vest", game.transform)),
				VestImage = Image("VestImage", game.transform), painflashtexture = Add<RawImage>(Obj("PainFlash", game.transform)),
				hurtsounds = Clips("hurt 1", "hurt 2", "hurt 3"), diesound = Clip("player dies"), myAudioSource = Add<AudioSource>(player),
				Deadplayer = deadPlayer.transform, mask = -1, falldamage = 50f
			});

			var (hudText, hudPoint) = HudText();
			Add<GamePlayUI>(Obj("GameUI"), new
			{
				hudPoint, m_HudText = hudText, watchVideoAmmo = Button("WatchVideoAmmo", game.transform).gameObject,
				gamePanels = new
				{
					Game = game, Pause = Panel("Pause", canvas), Wvideo = Panel("Wvideo", canvas), Finish = finish, TapToStart = tapToStart,
					Loading = Panel("Loading", canvas), Weapons = weaponsPanel
				},
				finishPanel = new { enemysKill = Text("FinishKills", finish.transform), score = Text("Score", finish.transform) },
				weaponPanel = new
				{
					selectedWeapon = Image("SelectedWeapon", weaponsPanel.transform), selectedWeapon2 = Image("SelectedWeapon2", game.transform),
					boughtWeaponColor = Color.white, selectedWeaponColor = Color.green, deselectedPanelColor = Color.black, selectedPanelColor = Color.yellow,
					Panel1 = tabs[0], Panel2 = tabs[1], Panel3 = tabs[2], Panel4 = tabs[3],
					SlotsRoot1 = slotsRoots[0], SlotsRoot2 = slotsRoots[1], SlotsRoot3 = slotsRoots[2], SlotsRoot4 = slotsRoots[3],
					WeaponButtonUI = weaponButtons
				},
				player = player.transform,
				music = Add<AudioSource>(Obj("GameMusic"), new { clip = Clip("game music", 60), loop = true }),
				click = Add<AudioSource>(Obj("Click"), new { clip = Clip("click") }),
				enemysKillText = Text("Kills", game.transform), currentTime = Text("Time", game.transform), bestTime = Text("BestTime", tapToStart.transform),
				Score2X = Button("Score2X", finish.transform), watch2xPanel = Panel("Watch2x", finish.transform, false),
				addAmmoPanel = Panel("AddAmmo", canvas, false), addGrenadePanel = Panel("AddGrenade", canvas, false)
			});

			Object.Instantiate(HealthArea(), new Vector3(0, 0, -6), Quaternion.identity).name = "HealthArea1";
			Props(new Vector3(-12, 0, -14));
		}
	}
}
