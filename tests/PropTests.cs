/*
 * Checks the behaviour of the props in the Kit and Game scenes: explosive barrels, the loot crate,
 * the health area, the rotator, the gizmo drawer and the random sound player. Each test acts
 * through Press or a direct call, lets frames run, then asserts on object counts, positions,
 * health or log lines. Count matches exact names, so spawned objects are counted by their (Clone)
 * suffix.
 */
using System.Linq;
using MobileFPS;
using UnityEngine;
using Xunit;

public class PropTests : SceneTest
{
	static int Count(string name) => Engine.AllObjects.Count(o => o.name == name);

	[Fact]
	public void BarrelExplodesIntoPartsPushesHurtsByDistanceChainsAndGoes()
	{
		Load("Kit");
		Obj("Zombie").transform.position = new Vector3(-14, 0, -8);
		Obj("Spider").transform.position = new Vector3(-12, 0, 0.5f);
		GameObject b1 = Obj("Barrel1"), b2 = Obj("Barrel2");
		// One 100-point hit on Barrel1 also sets off Barrel2, so both are gone and two parts and
		// two explosions remain.
		Press(() => b1.GetComponent<ExplosiveBarrel>().ReceiveDamage(100));
		Assert.True(b1 == null && b2 == null);
		Assert.Equal(2, Count("BarrelParts(Clone)"));
		Assert.Equal(2, Count("Explosion(Clone)"));
		float near = Find<MonsterHealth>("Zombie").health, far = Find<MonsterHealth>("Spider").health;
		// The Zombie, named near, must lose more health than the Spider, and both must lose some.
		Assert.True(near < far && far < 100, $"near {near}, far {far}");
		var parts = Engine.AllObjects.Single(o => o.name == "BarrelParts(Clone)" && o.transform.position.x == -12).transform;
		Wait(0.3f);
		// Within 0.3 s, Part0 of the barrel at x -12 moves past -13.2 and Part2 moves past -10.8,
		// so the parts spread outward.
		Assert.True(parts.Find("Part0").position.x < -13.2f && parts.Find("Part2").position.x > -10.8f);
	}

	[Fact]
	public void NothingBeyondTheRadiusIsHealedThoughItsColliderReachesIn()
	{
		Load("Kit");
		var b2 = Find<ExplosiveBarrel>("Barrel2");
		b2.transform.position = new Vector3(-1.7f, 0, -8);
		Press(() => b2.ReceiveDamage(50));
		Press(() => Find<ExplosiveBarrel>("Barrel1").ReceiveDamage(100));
		// Barrel2, pre-damaged to 50 and moved to x -1.7, must keep exactly 50 after Barrel1
		// explodes.
		Assert.Equal(50, b2.health);
	}

	[Fact]
	public void CrateDropsOneLootAndPushesItsPartsApart()
	{
		Load("Kit");
		var crate = Find<LootCrate>("Crate1");
		var broken = Obj("BrokenCrate");
		// Both hits land before any frame runs, yet only one loot item may spawn, at (-8, -0.48,
		// -8).
		Press(() => { crate.ReceiveDamage(100); crate.ReceiveDamage(100); });
		Assert.True(crate == null);
		var loot = Engine.AllObjects.Where(o => o.name == "AmmoBox(Clone)" || o.name == "Medkit(Clone)").ToArray();
		Assert.Single(loot);
		Assert.Equal(new Vector3(-8, -0.48f, -8), loot[0].transform.position);
		Assert.True(broken != null && broken.activeSelf && broken.transform.parent == null);
		var planks = broken.GetComponentsInChildren<Rigidbody>().Select(r => (start: r.position.x, r)).ToArray();
		Wait(0.2f);
		Assert.Equal(4, planks.Length);
		// Each of the four planks must move at least 0.1 away from x -8 on its own side within 0.2
		// s.
		Assert.All(planks, p => Assert.True(p.start < -8 ? p.r.position.x < p.start - 0.1f : p.r.position.x > p.start + 0.1f));
	}

	[Fact]
	public void HealthAreaHealsThePlayerTwiceRegenASecondUntilLeft()
	{
		Load("Game");
		Press(() => Find<GamePlayUI>().TapToStartgame());
		var player = Find<playercontroller>("Player");
		player.Damage(500);
		player.transform.position = new Vector3(0, 0, -6);
		Wait(0.1f);
		Assert.True(playercontroller.isHealthArea);
		float inside = player.health;
		Wait(0.5f);
		// Half a second inside the area must add one regen step, to within 1%.
		Assert.InRange(player.health - inside, 0.99f * player.regen, 1.01f * player.regen);
		player.transform.position = Vector3.zero;
		Wait(0.1f);
		Assert.False(playercontroller.isHealthArea);
		float outside = player.health;
		Wait(0.5f);
		// After leaving, the flag clears and health stops changing.
		Assert.Equal(outside, player.health);
	}

	[Fact]
	public void RotatorTurnsAboutWorldZAtItsSpeed()
	{
		Load("Kit");
		var rotator = Obj("Rotator1").transform;
		rotator.rotation = Quaternion.Euler(0, 90, 0);
		Wait(1);
		// Composing the 90-degree Z turn on the left applies it about world Z, on top of the
		// starting 90-degree yaw.
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, 90) * Quaternion.Euler(0, 90, 0), rotator.rotation) < 0.1f);
	}

	[Fact]
	public void GizmoLogsItsRayAndCubeEachFrameWhileDrawn()
	{
		Load("Kit");
		Obj("Gizmo1").transform.rotation = Quaternion.Euler(0, 180, 0);
		Engine.drawGizmos = true;
		Wait(2 / 60f);
		Engine.drawGizmos = false;
		Wait(0.1f);
		// Negative zeros are normalised so the strings do not depend on the sign of zero.
		var lines = log.Where(l => l.StartsWith("[gizmo]")).Select(l => l.Replace("-0.00", "0.00")).ToArray();
		const string red = " RGBA(1.000, 0.000, 0.000, 1.000)";
		string ray = "[gizmo] ray from (-5.00, 1.00, -8.00) along (0.00, 0.00, -0.50)" + red, cube = "[gizmo] cube at (-5.00, 1.00, -8.00) size (0.50, 0.50, 0.50)" + red;
		// Two frames with drawing on give exactly two ray-and-cube pairs, and nothing is drawn
		// once it is off. The yaw of 180 degrees turns the ray to -z.
		Assert.Equal(new[] { ray, cube, ray, cube }, lines);
	}

	[Fact]
	public void EachStartPlaysAnotherClipThanTheLastAtAPitchNearOne()
	{
		Load("Kit");
		var sound = Find<playrandomsound>("RandomSound1");
		for (int i = 0; i < 6; i++)
		{
			// Each copy comes from the previous instance, so the last clip is the one that
			// instance moved to Sounds[0].
			var last = sound.Sounds[0];
			// Cleared so Logged counts only this start's sound line.
			log.Clear();
			sound = Object.Instantiate(sound);
			Engine.Frame();
			var audio = sound.GetComponent<AudioSource>();
			Assert.NotEqual(last, audio.clip);
			Assert.Equal(audio.clip, sound.Sounds[0]);
			Assert.InRange(audio.pitch, 0.9f, 1f);
			Assert.Equal(1, Logged("[sound] " + audio.clip.name + " from " + sound.name));
		}
	}
}
