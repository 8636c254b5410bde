using System.Linq;
using MobileFPS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	/// <summary>The builders the Game and Kit scenes share: monsters, props, weapons and their effects.</summary>
	public static partial class Scenes
	{
		public const int MonsterLayer = 9, IgnoreRaycast = 2;
		/// <summary>What weapons hit: every layer but Ignore Raycast, where the hands' triggers are.</summary>
		const int WeaponMask = ~(1 << IgnoreRaycast);

		/// <summary>An effect prefab, made (and set up) once per scene and shared by whatever spawns it.</summary>
		static GameObject Effect(string name, System.Action<GameObject> setup = null)
		{
			var found = Prefabs.Find(name);
			if (found) return found.gameObject;
			var go = Obj(name, Prefabs);
			setup?.Invoke(go);
			return go;
		}

		static void Ground() => Add<TerrainCollider>(Obj("Ground"));

		static void Waypoints(params Vector3[] points)
		{
			for (int i = 0; i < points.Length; i++) Obj("Waypoint" + (i + 1), null, points[i], "Waypoint");
		}

		/// <summary>Objects that MonsterHealth finds by name: the floating text and the point it shows at.</summary>
		static (bl_HUDText, GameObject) HudText() => (Add<bl_HUDText>(Obj("HUDText")), Obj("HudTextPoint", null, new Vector3(0, 2, 0)));

		/// <summary>What zombies and spiders share: agent, animator, audio, body, detection trigger, events, health and target.</summary>
		static GameObject Monster(string name, float bodyRadius, float height, float sightRadius, SurfaceType skin, params AnimationClip[] clips)
		{
			var go = Obj(name, Prefabs, tag: "flesh");
			go.layer = MonsterLayer;
			Add<NavMeshAgent>(go);
			var animator = Animator(go, clips);
			var audio = Add<AudioSource>(go);
			Add<CapsuleCollider>(go, new { radius = bodyRadius, height, center = new Vector3(0, height / 2, 0) });
			// the sight trigger sits on a child, so only the body is "flesh"; its messages reach the AI through the kinematic rigidbody
			Add<Rigidbody>(go, new { isKinematic = true, useGravity = false });
			Sphere(Obj("Senses", go.transform), sightRadius, true).gameObject.layer = IgnoreRaycast;
			Add<MonsterEvents>(go);
			Add<MonsterHealth>(go, new { _surfaceType = skin, monsterAnimator = animator, monsterAudio = audio, deathClips = Clips(name + " death"), getHitClips = Clips(name + " hit 1", name + " hit 2") });
			Add<Target>(go, new
			{
				_group = TargetGroup.Monsters,
				_attackPoint = Obj("AttackPoint", go.transform, new Vector3(0, height * 0.6f, 0)).transform,
				_detectionPoints = new[] { Obj("Head", go.transform, new Vector3(0, height * 0.9f, 0)).transform }
			});
			return go;
		}

		/// <summary>A zombie whose hands swing forward through the attack clip and hurt only in its damage window.</summary>
		public static GameObject Zombie(string name, float sightRadius = 10)
		{
			var attack = Anim("Attack", 1.2f);
			var go = Monster(name, 0.4f, 1.8f, sightRadius, SurfaceType.HumanSkin, Anim("Idle", 2), attack, Anim("Scream", 2), Anim("GetHit", 0.5f), Anim("Die", 2));
			var hands = new[] { ("LeftHand", -0.3f), ("RightHand", 0.3f) }.Select(h =>
			{
				var hand = Obj(h.Item1, go.transform, new Vector3(h.Item2, 1.3f, 0.1f));
				hand.layer = IgnoreRaycast;
				attack.SetCurve(h.Item1, typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(0.6f, 1f), new Keyframe(1.2f, 0.1f)));
				// the swing also comes down, so it reaches a crouched player
				attack.SetCurve(h.Item1, typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 1.3f), new Keyframe(0.6f, 0.8f), new Keyframe(1.2f, 1.3f)));
				return Add<Damager>(hand, new
				{
					damageTrigger = Sphere(hand, 0.25f, true), targetAnimator = go, thisTarget = go,
					clipsThatDoDamage = new[] { new ClipDamageRange { targetClip = attack, damageRange = new ClipDamageRange.TimeWindow { min = 0.05f, max = 0.6f } } }
				});
			}).ToArray();
			Add<Zombie>(go, new
			{
				handsDamagers = hands, attackClips = Clips("zombie attack 1", "zombie attack 2"), screamClip = Clip("zombie scream"),
				moanClips = Clips("zombie moan 1", "zombie moan 2")
			});
			return go;
		}

		/// <summary>A spider that spits a poison jet from its head at up to 4 m.</summary>
		public static GameObject Spider(float sightRadius = 10)
		{
			var go = Monster("Spider", 0.5f, 1f, sightRadius, SurfaceType.SpiderSkin, Anim("Idle", 2), Anim("Walk", 1), Anim("Attack", 2), Anim("GetHit", 0.5f), Anim("Die", 2));
			var head = Obj("Jet", go.transform, new Vector3(0, 0.6f, 0.6f));
			Add<ParticleSystem>(head);
			var jet = Add<PoisonJet>(head, new { jetAudio = Add<AudioSource>(head, new { clip = Clip("poison jet"), loop = true }), jetParticles = head, thisTarget = go });
			Add<Spider>(go, new { poisonJet = jet, attackClips = Clips("spider attack 1", "spider attack 2"), eyeHeight = 0.4f });
			go.GetComponent<NavMeshAgent>().speed = 1.5f;
			return go;
		}

		public static GameObject Barrel()
		{
			var go = Obj("Barrel", Prefabs);
			Sphere(go, 0.5f, center: new Vector3(0, 0.5f, 0));
			var parts = Effect("BarrelParts");
			for (int i = 0; i < 3; i++) { var part = Obj("Part" + i, parts.transform, new Vector3(i - 1, 0.5f, 0)); Add<Rigidbody>(part); Sphere(part, 0.15f); }
			var explosion = Effect("Explosion");
			Add<AudioSource>(explosion);
			Add<ExplosiveBarrel>(go, new { mask = -1, destroyedParts = parts, explosion });
			return go;
		}

		public static GameObject Crate()
		{
			var go = Obj("Crate", Prefabs);
			Sphere(go, 0.5f, center: new Vector3(0, 0.5f, 0));
			var broken = Obj("BrokenCrate", go.transform, active: false);
			foreach (var x in new[] { -0.3f, 0.3f })
				foreach (var y in new[] { 0.25f, 0.75f })
				{
					var part = Obj("Plank", broken.transform, new Vector3(x, y, 0));
					Add<Rigidbody>(part); Sphere(part, 0.1f);
				}
			Add<LootCrate>(go, new { lootList = new[] { Effect("AmmoBox"), Effect("Medkit") }, destroyedCrate = broken });
			return go;
		}

		public static GameObject HealthArea()
		{
			var go = Obj("HealthArea", Prefabs);
			Sphere(go, 2f, true);
			Add<HealthArea>(go);
			return go;
		}

		public static GameObject Rotator()
		{
			var go = Obj("Rotator", Prefabs);
			Add<DAX_Rotator>(go, new { AngularSpeed = 90f });
			return go;
		}

		public static GameObject Gizmo()
		{
			var go = Obj("Gizmo", Prefabs);
			Add<GizmoObject>(go, new { GColor = Color.red, GSize = 0.5f });
			return go;
		}

		public static GameObject RandomSound()
		{
			var go = Obj("RandomSound", Prefabs);
			Add<AudioSource>(go);
			Add<playrandomsound>(go, new { Sounds = Clips("crow 1", "crow 2", "crow 3") });
			return go;
		}

		/// <summary>The shared props placed in a scene, in a row along x from the given point.</summary>
		static void Props(Vector3 at)
		{
			var barrel = Barrel();
			Object.Instantiate(barrel, at, Quaternion.identity).name = "Barrel1";
			Object.Instantiate(barrel, at + new Vector3(1, 0, 0), Quaternion.identity).name = "Barrel2";
			Object.Instantiate(Crate(), at + new Vector3(4, 0, 0), Quaternion.identity).name = "Crate1";
			Object.Instantiate(Rotator(), at + new Vector3(6, 2, 0), Quaternion.identity).name = "Rotator1";
			Object.Instantiate(Gizmo(), at + new Vector3(7, 1, 0), Quaternion.identity).name = "Gizmo1";
			Object.Instantiate(RandomSound(), at + new Vector3(8, 0, 0), Quaternion.identity).name = "RandomSound1";
		}

		/// <summary>Effects every weapon shares: impacts, holes, tracer, shell.</summary>
		static object Effects() => new
		{
			genericImpactFX = Effect("BulletImpact"), genericBulletHole = Effect("BulletHole"), humanImpactFX = Effect("BloodImpact"),
			spiderImpactFX = Effect("GreenBloodImpact"), tracerPrefab = Effect("Tracer").transform,
			shellPrefab = Effect("Shell", shell => Add<Rigidbody>(shell)).GetComponent<Rigidbody>()
		};

		static GameObject WeaponObject(string name, Transform parent, bool active, params AnimationClip[] clips)
		{
			var go = Obj(name, parent, new Vector3(0.3f, -0.3f, 0.5f), active: active);
			Animator(go, clips);
			Add<AudioSource>(go);
			return go;
		}

		/// <summary>A gun: hitscan (or shotgun) with muzzle flash and light, tracer, shells, reload clips.</summary>
		public static T Gun<T>(string name, Transform parent, int id, Crosshair crosshair, int clip, float damage, ShootingType type, float timeBetweenShots, bool active = true) where T : HitscanWeapon
		{
			var go = WeaponObject(name, parent, active, Anim("Show"), Anim("Attack", 0.3f), Anim("Reload", 2));
			var muzzle = Obj("MuzzleFlash", go.transform, new Vector3(0, 0, 0.5f));
			var gun = Add<T>(go, new
			{
				weaponID = id, weaponName = name, targetCrosshair = crosshair, mask = WeaponMask,
				muzzleFlash = Add<MeshRenderer>(muzzle, new { enabled = false }), muzzleFlashLight = Add<Light>(muzzle, new { enabled = false }),
				hasTracer = true, tracerSpawnPoint = muzzle.transform, shellSpawnPoint = Obj("ShellPoint", go.transform).transform,
				shooting = new ShootingSettings { shootingType = type, projectileDamage = damage, timeBetweenShots = timeBetweenShots },
				shootClip = Clip(name + " shot"), emptyClip = Clip("empty click"), _clipSize = clip, _stockSize = clip * 5, reloadDuration = 2f,
				reloadSounds = new[] { new ReloadSound { delay = 0.5f, clip = Clip("clip out") }, new ReloadSound { delay = 1f, clip = Clip("clip in") } }
			});
			Fill(gun, Effects());
			if (gun is ShotgunWeapon) Fill(gun, new { hasPump = true, pumpClip = Clip("pump"), shellInsertClip = Clip("shell insert"), _stockSize = clip * 4 });
			return gun;
		}

		public static MeleeWeapon Knife(string name, Transform parent, int id, float damage, bool active = true)
		{
			var go = WeaponObject(name, parent, active, Anim("Show"), Anim("Attack", 0.6f));
			var knife = Add<MeleeWeapon>(go, new
			{
				weaponID = id, weaponName = name, mask = WeaponMask, damageRange = new Vector2(damage * 0.8f, damage * 1.2f), maxAttackDistance = 1f,
				attackClips = Clips("knife swing 1", "knife swing 2"), impactClip = Clip("knife impact")
			});
			Fill(knife, new { genericImpactFX = Effect("KnifeImpact"), genericCut = Effect("Cut"), humanImpactFX = Effect("BloodImpact"), spiderImpactFX = Effect("GreenBloodImpact") });
			return knife;
		}
	}
}
