using MobileFPS;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The kit's example: its player rig and weapons in a small arena with a zombie, a spider and the props.</summary>
		public static void Kit()
		{
			Ground();
			Waypoints(new Vector3(-8, 0, 12), new Vector3(0, 0, 16), new Vector3(8, 0, 12));
			Obj("Beam", null, new Vector3(0, 1.6f, -4)).AddComponent<SphereCollider>().radius = 0.4f;

			var canvas = Obj("Canvas").transform;
			var crosshair = Add<Crosshair>(Obj("Crosshair", canvas));
			Add<AmmoInfo>(Obj("AmmoInfo", canvas), new { ammoText = Text("Ammo", canvas) });
			Add<BloodScreen>(Obj("BloodScreen", canvas), new { bloodImage = Image("Blood", canvas, false) });
			Add<MessageStack>(Obj("Messages", canvas), new { messageText = Text("Message", canvas) });
			HudText();

			var player = Obj("Player", null, Vector3.zero, "Player");
			var controller = Add<CharacterController>(player, new { radius = 0.4f });
			var movement = Add<PlayerMovement>(player);
			Fill(movement, new { other = new { groundLayers = -1 } });
			Add<PlayerEvents>(player);
			var health = Add<PlayerHealth>(player, new { movementIO = movement, deathClip = Clip("player death"), hardLandClip = Clip("hard landing"), painClips = Clips("pain 1", "pain 2") });
			var head = Obj("Head", player.transform, new Vector3(0, 1.7f, 0)).transform;
			var chest = Obj("Chest", player.transform, new Vector3(0, 1.3f, 0)).transform;
			Add<Target>(player, new { _group = TargetGroup.Players, _detectionPoints = new[] { head, chest }, _attackPoint = chest });
			Add<DetectionPoints>(player, new { controller, upperPoints = new[] { head }, middlePoints = new[] { chest } });
			Add<FootstepsPlayer>(player, new
			{
				playMethod = FootstepsPlayMethod.RandomExcludeLast, footstepClips = Clips("step 1", "step 2", "step 3", "step 4"),
				jumpClip = Clip("jump"), landClip = Clip("land"), movementIO = movement,
				leftFootAudio = Add<AudioSource>(Obj("LeftFoot", player.transform)), rightFootAudio = Add<AudioSource>(Obj("RightFoot", player.transform))
			});
			var cameraRoot = Obj("CameraRoot", player.transform, new Vector3(0, 1.6f, 0));
			Add<LookAround>(player, new { playerRoot = player, cameraRoot, controller });
			var camera = Obj("Camera", cameraRoot.transform, tag: "MainCamera");
			Add<Camera>(camera);
			Add<CameraDynamics>(camera, new { controller, playerHealth = health, cameraAnimator = Animator(camera, Anim("Idle"), Anim("Attack", 0.3f), Anim("LandHard", 0.5f), Anim("Die"), Anim("StandUp")) });

			Gun<HitscanWeapon>("Rifle", camera.transform, 1, crosshair, 12, 20, ShootingType.Auto, 0.15f);
			Gun<ShotgunWeapon>("Shotgun", camera.transform, 2, crosshair, 6, 10, ShootingType.Semi, 1f);
			Knife("Knife", camera.transform, 3, 30);

			Object.Instantiate(Zombie("Zombie"), new Vector3(0, 0, 8), Quaternion.Euler(0, 180, 0)).name = "Zombie";
			Object.Instantiate(Spider(), new Vector3(8, 0, 6), Quaternion.Euler(0, 180, 0)).name = "Spider";
			Props(new Vector3(-12, 0, -8));
		}
	}
}
