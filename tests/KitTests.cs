/*
 * Drives the Kit scene through its player, weapon and HUD scripts and checks the results. Each
 * test loads the scene with Kit(), sets the same input fields and calls that the game's own input
 * would, and waits for the scene to play. It then reads velocities, positions, health, ammo,
 * animator states, UI text and the log. The property helpers at the top look up objects by name on
 * every access, so they follow each freshly loaded scene.
 */
using System.Linq;
using MobileFPS;
using UnityEngine;
using Xunit;

public class KitTests : SceneTest
{
	static PlayerMovement Move => Find<PlayerMovement>("Player");
	static PlayerHealth Health => Find<PlayerHealth>("Player");
	static Transform Player => Obj("Player").transform;
	static Vector3 Velocity => Find<CharacterController>("Player").velocity;
	static HitscanWeapon Rifle => Find<HitscanWeapon>("Rifle");
	static ShotgunWeapon Shotgun => Find<ShotgunWeapon>("Shotgun");
	static float ZombieHealth => Find<IDamageable>("Zombie").health;
	static float Yaw => Player.eulerAngles.y;

	/// <summary>The Kit scene with the spider, and the zombie unless it is a target, moved far away; the player is on the ground.</summary>
	static void Kit(bool zombie = false)
	{
		Load("Kit");
		// The spider is parked 50 m away so that no enemy reaches the player during a test. The
		// zombie is parked there too unless the test shoots or stabs it.
		Obj("Spider").transform.position = new Vector3(50, 0, 50);
		if (!zombie) Obj("Zombie").transform.position = new Vector3(50, 0, 50);
		Wait(0.1f);
	}

	/// <summary>
	/// Sets a one-frame-style trigger flag for 0.05 s and then clears it, so the movement code sees
	/// one press rather than a held button.
	/// </summary>
	static void Tap(ref bool input) { input = true; Wait(0.05f); input = false; }
	/// <summary>
	/// Calls TryAttack with the held flag once per 1/60 s. For example, Hold(Rifle, 2) makes 120
	/// calls over two seconds, far more than the 12 rounds in a clip.
	/// </summary>
	static void Hold(Weapon weapon, float seconds) { for (int i = 0; i < seconds * 60; i++) { weapon.TryAttack(true); Wait(1 / 60f); } }
	static void Equip(Weapon weapon) => Press(() => Find<PlayerEvents>("Player").TriggerOnWeaponEquipped(weapon));
	/// <summary>
	/// Unity names instantiated copies with a "(Clone)" suffix, so this counts the spawned tracers,
	/// impacts or cuts of a given prefab.
	/// </summary>
	static int Clones(string name) => Engine.AllObjects.Count(o => o.name == name + "(Clone)");
	static bool CameraState(string clip) => Find<Animator>("Camera").GetCurrentAnimatorStateInfo(0).IsName(clip);
	/// <summary>
	/// Teleports the player to the given height above the origin and returns the health left after
	/// the fall has had the given time to finish.
	/// </summary>
	static float Drop(float height, float seconds) { Player.position = new Vector3(0, height, 0); Wait(seconds); return Health.health; }
	/// <summary>
	/// Counts footstep log lines at one volume. Jump and land lines start with "[sound] jump" or
	/// "[sound] land", so they are never counted here.
	/// </summary>
	int Steps(string volume) => log.Count(l => l.StartsWith("[sound] step") && l.EndsWith("volume " + volume));

	[Fact]
	public void WalkingAcceleratesToTheForwardStrafeAndBackSpeeds()
	{
		Kit();
		Move.movementInput = Vector3.forward;
		Wait(0.2f);
		// After 0.2 s the speed is still rising toward the 3.5 m/s walk speed, which shows the
		// speed ramps up rather than jumping to full.
		Assert.InRange(Velocity.z, 0.3f, 2f);
		Wait(1);
		Assert.Equal(3.5f, Velocity.z, 2);
		Move.movementInput = Vector3.right;
		Wait(1.5f);
		Assert.Equal(3f, Velocity.x, 2);
		Move.movementInput = Vector3.back;
		Wait(1.5f);
		Assert.Equal(-3f, Velocity.z, 2);
		Move.movementInput = Vector3.zero;
		Wait(1);
		Assert.Equal(0, Velocity.magnitude, 2);
	}

	[Fact]
	public void SprintIsFasterUntilDrainedThenRecoversAfterTheDelay()
	{
		Kit();
		float Remained() => (float)Host.Build.Field(typeof(PlayerMovement), "remainedSprint").GetValue(Move);
		Move.movementInput = Vector3.forward;
		Move.trySprint = true;
		Wait(1);
		// Sprinting multiplies the 3.5 m/s walk speed by 1.7, which gives 5.95 m/s.
		Assert.Equal(5.95f, Velocity.z, 2);
		Assert.True(Move.isSprinting);
		Wait(11.5f);
		// About 12.5 s of sprinting empties the sprint reserve. Then both the request and the
		// sprint state are cleared, and speed falls back to walking.
		Assert.Equal(0, Remained());
		Assert.False(Move.trySprint || Move.isSprinting);
		Assert.Equal(3.5f, Velocity.z, 2);
		Wait(1);
		Assert.Equal(0, Remained());
		Move.movementInput = Vector3.zero;
		Wait(1);
		// Recovery only starts after standing still. One second after stopping, between 0.5 and 3
		// has come back, and the next second adds 3 more.
		float recovered = Remained();
		Wait(1);
		Assert.InRange(recovered, 0.5f, 3f);
		Assert.Equal(3f, Remained() - recovered, 1);
	}

	[Fact]
	public void CrouchLowersTheCapsuleAndStandingOrJumpingUnderTheBeamIsRefused()
	{
		Kit();
		var controller = Find<CharacterController>("Player");
		Tap(ref Move.tryCrouch);
		Wait(0.5f);
		Assert.True(Move.isCrouched);
		Assert.Equal(1f, controller.height);
		Move.movementInput = Vector3.forward;
		Move.trySprint = true;
		Wait(1);
		// A crouched player moves at 2.1 m/s, which is 0.6 of the walk speed, and the sprint
		// request is cancelled rather than kept waiting.
		Assert.Equal(2.1f, Velocity.z, 2);
		Assert.False(Move.trySprint);
		Move.movementInput = Vector3.zero;
		// The beam overhangs z = -4 but not z = -2. Under it, both a second crouch tap (standing
		// up) and a jump are refused, so the height stays 1 and y stays 0.
		Player.position = new Vector3(0, 0, -4);
		Tap(ref Move.tryCrouch);
		Tap(ref Move.tryJump);
		Wait(0.5f);
		Assert.True(Move.isCrouched);
		Assert.Equal(1f, controller.height);
		Assert.Equal(0, Player.position.y, 2);
		Player.position = new Vector3(0, 0, -2);
		Tap(ref Move.tryCrouch);
		Wait(0.5f);
		Assert.False(Move.isCrouched);
		Assert.Equal(2f, controller.height);
	}

	[Fact]
	public void JumpRisesAboutAMetreUnderGravityWithAirControlAndLandsOnce()
	{
		Kit();
		int lands = 0;
		Move.onLand += () => lands++;
		Tap(ref Move.tryJump);
		Move.movementInput = Vector3.right;
		// air starts at 0.05 to include the time Tap already spent holding the jump button. The
		// loop stops on landing or after 2 s.
		float top = 0, air = 0.05f;
		for (; air < 2 && !Move.isGrounded; air += 1 / 60f)
		{
			Wait(1 / 60f);
			top = Mathf.Max(top, Player.position.y);
		}
		Assert.InRange(top, 0.9f, 1.15f);
		Assert.InRange(air, 0.55f, 0.75f);
		// Sideways input while airborne still moves the player 0.15 to 0.45 m, which shows air
		// control.
		Assert.InRange(Player.position.x, 0.15f, 0.45f);
		Assert.Equal(1, lands);
		// A jump of about a metre must land without fall damage and fire onLand exactly once.
		Assert.Equal(100, Health.health);
		// The ground is moved out from under the player. In 0.1 s gravity should carry the player
		// only 5 to 10 cm down.
		Obj("Ground").transform.position = new Vector3(0, -5, 0);
		Wait(0.1f);
		Assert.InRange(Player.position.y, -0.1f, -0.05f);
	}

	[Fact]
	public void WalkingIntoAPlankOfABrokenCratePushesIt()
	{
		Kit();
		Find<LootCrate>("Crate1").ReceiveDamage(100);
		Wait(2);
		// Picks the plank of the broken crate with the largest x. It lies at z = -8, so starting
		// the player at z = -9.5 and walking forward runs into it.
		var plank = Engine.AllObjects.Where(o => o.name == "Plank" && o.transform.root.name == "BrokenCrate").OrderBy(o => o.transform.position.x).Last().transform;
		Assert.Equal(-8, plank.position.z, 2);
		Player.position = new Vector3(plank.position.x, 0, -9.5f);
		Move.movementInput = Vector3.forward;
		Wait(1);
		Assert.True(plank.position.z > -7.9f && plank.GetComponent<Rigidbody>().velocity.z > 0);
	}

	[Fact]
	public void MouseTurnsThePlayersYawAndTheCameraRootsPitchClampedAt75()
	{
		Kit();
		var cameraRoot = Obj("CameraRoot").transform;
		Input.SetAxis("Mouse X", 1);
		Wait(1);
		Input.SetAxis("Mouse X", 0);
		Wait(1);
		// One second of Mouse X at 1 gives 100 degrees of yaw. The later second at 0 checks that
		// turning stops when the axis returns to 0.
		Assert.Equal(100, Yaw, 1);
		Input.SetAxis("Mouse Y", 1);
		Wait(2);
		Input.SetAxis("Mouse Y", 0);
		Wait(1);
		// Pitch is clamped at -75 degrees, which Unity reports as 360 - 75 = 285. Pitch goes only
		// to the camera root, and yaw only to the player.
		Assert.Equal(285, cameraRoot.localEulerAngles.x, 1);
		Assert.Equal(0, Player.eulerAngles.x);
		Assert.Equal(0, cameraRoot.localEulerAngles.y);
	}

	[Fact]
	public void OnAPhoneARightHalfTouchTurnsTheViewUntilLifted()
	{
		Application.isMobilePlatform = true;
		Kit();
		Input.SetAxis("Mouse X", 1);
		Input.AddTouch(new Vector2(200, 300), new Vector2(10, 0));
		Wait(0.5f);
		// On mobile the Mouse X axis is ignored, and a touch on the left half of the screen at x =
		// 200 does not turn the view.
		Assert.Equal(0, Yaw, 2);
		Input.AddTouch(new Vector2(1000, 300), new Vector2(10, 0));
		Wait(1);
		// A right-half touch with a 10-pixel horizontal delta turns the yaw by 5 degrees.
		Assert.Equal(5, Yaw, 1);
	}

	[Fact]
	public void CameraFollowsTheCrouchAndPlaysAttackAndHardLanding()
	{
		Kit();
		Tap(ref Move.tryCrouch);
		Wait(1);
		// Crouching halves the capsule from 2 to 1, so the camera drops by 1 m.
		Assert.Equal(-1, Obj("Camera").transform.localPosition.y, 2);
		Health.ReceiveDamage(10);
		// A 10-point hit does not play the hard-landing camera clip, but an 11-point hit does. The
		// threshold lies between these two values.
		Assert.False(CameraState("LandHard"));
		Health.ReceiveDamage(11);
		Assert.True(CameraState("LandHard"));
		Rifle.TryAttack(false);
		Wait(0.15f);
		Assert.True(CameraState("Attack"));
		// Firing the rifle plays the camera Attack state with AttackID 1.
		Assert.Equal(1, Find<Animator>("Camera").GetFloat("AttackID"));
	}

	[Fact]
	public void DamageRestoreRegenerationAndDeathMessage()
	{
		Kit();
		Health.ReceiveDamage(30);
		Assert.Equal(70, Health.health, 1);
		Assert.Equal(1, Logged("[sound] pain"));
		Wait(2);
		// Regeneration adds about 1 point per second: 70 becomes 72 after 2 s, and 70 becomes 71
		// after 1 s later in the test.
		Assert.Equal(72, Health.health, 1);
		Health.RestoreHealth(50);
		Assert.Equal(100, Health.health);
		Health.ReceiveDamage(5);
		// The 5-point hit plays no pain sound, so the count stays at the one from the 30-point
		// hit.
		Assert.Equal(1, Logged("[sound] pain"));
		Assert.Equal("", Text("Message"));
		// A negative amount here also leaves health at 0 and shows the death message.
		Health.ReceiveDamage(-150);
		Assert.Equal(0, Health.health);
		Assert.Equal("Rest in peace!", Text("Message"));
		Assert.Equal(1, Logged("[sound] player death"));
		// Respawning refills health, hides the blood overlay and plays the camera StandUp clip.
		// After that the player can regenerate and die again, which adds a second death sound.
		Press(() => Find<PlayerEvents>("Player").TriggerOnRespawn());
		Assert.Equal(100, Health.health);
		Assert.False(Active("Blood"));
		Assert.True(CameraState("StandUp"));
		Health.ReceiveDamage(30);
		Wait(1);
		Assert.Equal(71, Health.health, 1);
		Health.ReceiveDamage(100);
		Assert.Equal(2, Logged("[sound] player death"));
	}

	[Fact]
	public void FallDamageGrowsWithTheLandingSpeedAndAFatalFallSaysSo()
	{
		Kit();
		// A 5 m drop costs about 21 to 25 health and plays the hard-landing sound once. A 100 m
		// drop kills the player and shows the fall message.
		Assert.InRange(Drop(5, 1), 75, 79);
		Assert.Equal(1, Logged("[sound] hard landing"));
		Assert.Equal(0, Drop(100, 4));
		Assert.Equal("I believe I can fly... I ... ouch..", Text("Message"));
	}

	[Fact]
	public void Fault_FallDamageAboveMaxDamageSpeedIsCappedAtMaxFallDamage()
	{
		Kit();
		// maxFallDamage is set to 40 through reflection. After a 200 m fall, the player should
		// keep 60 to 61.5 health.
		Host.Build.Set(Health, "maxFallDamage", 40f);
		Assert.InRange(Drop(200, 5), 60, 61.5f);
	}

	[Fact]
	public void Fault_ADeadPlayerNeitherRegeneratesNorDiesAgain()
	{
		Kit();
		Health.ReceiveDamage(100);
		// Two seconds after death the health must still be 0, and a further hit must not play the
		// death sound again.
		Wait(2);
		Assert.Equal(0, Health.health);
		Health.ReceiveDamage(10);
		Assert.Equal(1, Logged("[sound] player death"));
	}

	[Fact]
	public void BloodFlashesOnHitsAboveTenFadesAndStaysOnDeath()
	{
		Kit();
		var blood = Find<UnityEngine.UI.Image>("Blood");
		Health.ReceiveDamage(20);
		Assert.True(Active("Blood"));
		// A 20-point hit shows the blood image at an alpha of 0.25 to 0.3. It is gone again within
		// 1.5 s.
		Assert.InRange(blood.color.a, 0.25f, 0.3f);
		Wait(1.5f);
		Assert.False(Active("Blood"));
		Health.ReceiveDamage(10);
		// A hit of exactly 10 does not show the blood image, so only hits above ten do.
		Assert.False(Active("Blood"));
		Health.ReceiveDamage(100);
		Wait(2);
		Assert.True(Active("Blood"));
		// After death the overlay stays visible at a fixed alpha of 0.7.
		Assert.Equal(0.7f, blood.color.a);
	}

	[Fact]
	public void AmmoShowsClipAndStockOfTheEquippedWeaponOnlyAndClearsOnDeath()
	{
		Kit();
		Equip(Rifle);
		Assert.Equal("12 / 0", Text("Ammo"));
		Rifle.TryAttack(false);
		Shotgun.TryAttack(false);
		Wait(0.2f);
		// The HUD shows clip / stock for the equipped rifle only, so the shotgun shot leaves the
		// text at "11 / 0".
		Assert.Equal("11 / 0", Text("Ammo"));
		Health.ReceiveDamage(100);
		Assert.Equal("", Text("Ammo"));
	}

	[Fact]
	public void FootstepsFollowTheGaitAndJumpAndLandPlayTheirClips()
	{
		Kit();
		Wait(0.5f);
		Assert.Equal(0, Logged("[sound] step"));
		Move.movementInput = Vector3.forward;
		Wait(3);
		// Walking for 3 s gives 4 to 6 steps at volume 0.35, and both feet must take turns.
		// Sprinting uses 0.7 and crouching uses 0.2.
		Assert.InRange(Steps("0.35"), 4, 6);
		Assert.True(Logged("from LeftFoot volume 0.35") > 1 && Logged("from RightFoot volume 0.35") > 1);
		Move.trySprint = true;
		Wait(2);
		Assert.InRange(Steps("0.7"), 5, 8);
		Tap(ref Move.tryCrouch);
		Wait(2);
		Assert.InRange(Steps("0.2"), 4, 7);
		Move.movementInput = Vector3.zero;
		Tap(ref Move.tryJump);
		Wait(1);
		// The jump and landing clips are logged once each, from the left foot at volume 0.7.
		Assert.Equal(1, Logged("[sound] jump from LeftFoot volume 0.7"));
		Assert.Equal(1, Logged("[sound] land from LeftFoot volume 0.7"));
	}

	[Fact]
	public void DetectionPointsMoveDownWithTheCrouchAndBackUp()
	{
		Kit();
		Transform head = Player.Find("Head"), chest = Player.Find("Chest");
		Tap(ref Move.tryCrouch);
		Wait(0.5f);
		// While crouched, the head and chest points sit 1 m lower (0.7 and 0.3), matching the
		// capsule height dropping from 2 to 1.
		Assert.Equal(0.7f, head.position.y, 2);
		Assert.Equal(0.3f, chest.position.y, 2);
		Tap(ref Move.tryCrouch);
		Wait(0.5f);
		Assert.Equal(1.7f, head.position.y, 2);
		Assert.Equal(1.3f, chest.position.y, 2);
	}

	[Fact]
	public void RifleHurtsFiresWhileHeldAndAddAmmoFillsTheStockToItsSize()
	{
		Kit(zombie: true);
		Assert.Equal((12, 0), (Rifle.currentAmmoInClip, Rifle.currentAmmoInStock));
		Assert.True(Rifle.TryAttack(false));
		Wait(0.2f);
		// One rifle hit takes the zombie from 100 to 80 health. It spawns one tracer and one blood
		// impact and logs one shot.
		Assert.Equal(80, ZombieHealth, 0);
		Assert.Equal((1, 1, 1), (Clones("Tracer"), Clones("BloodImpact"), Logged("[sound] Rifle shot")));
		Hold(Rifle, 2);
		Assert.Equal(0, Rifle.currentAmmoInClip);
		Assert.Equal(12, Logged("[sound] Rifle shot"));
		// Holding the trigger empties all 12 rounds, and the zombie's health ends at 0.
		Assert.Equal(0, ZombieHealth);
		int added = 0;
		Rifle.AddAmmo(100, ref added);
		// The stock holds at most 60 rounds, so adding 100 reports only 60 added.
		Assert.Equal((60, 60), (added, Rifle.currentAmmoInStock));
	}

	[Fact]
	public void Rules_ReloadMovesOnlyWhatTheStockHasAndBlocksFiring()
	{
		Kit();
		int added = 0;
		Rifle.AddAmmo(4, ref added);
		Rifle.TryReload();
		Wait(2.5f);
		// Reloading with a full clip does nothing, so no "clip out" sound is logged.
		Assert.Equal(0, Logged("clip out"));
		for (int i = 0; i < 7; i++) { Rifle.TryAttack(false); Wait(0.2f); }
		// Seven shots take the 12-round clip down to 5, with 4 rounds in stock.
		Assert.Equal(5, Rifle.currentAmmoInClip);
		Rifle.TryReload();
		Wait(1);
		// One second into the reload, firing is refused and nothing has moved yet. At 2.1 s all 4
		// stock rounds are in the clip (5 + 4 = 9), and each reload sound has played once.
		Assert.False(Rifle.TryAttack(false));
		Assert.Equal((5, 4), (Rifle.currentAmmoInClip, Rifle.currentAmmoInStock));
		Wait(1.1f);
		Assert.Equal((9, 0), (Rifle.currentAmmoInClip, Rifle.currentAmmoInStock));
		Assert.Equal((1, 1), (Logged("[sound] clip out"), Logged("[sound] clip in")));
	}

	[Fact]
	public void Rules_AnEmptyClipClicksAndReloadsItselfOnceThereIsStock()
	{
		Kit();
		Hold(Rifle, 2);
		Assert.Equal(0, Rifle.currentAmmoInClip);
		// Firing with an empty clip plays the empty click, and with no stock the clip stays empty.
		Assert.True(Logged("[sound] empty click") > 0);
		Wait(2.5f);
		Assert.Equal(0, Rifle.currentAmmoInClip);
		int added = 0;
		Rifle.AddAmmo(30, ref added);
		// As soon as stock exists the weapon reloads itself and refuses to fire meanwhile. It
		// fills the clip to 12 and leaves 30 - 12 = 18 in stock.
		Assert.False(Rifle.TryAttack(false));
		Wait(2.1f);
		Assert.Equal((12, 18), (Rifle.currentAmmoInClip, Rifle.currentAmmoInStock));
	}

	[Fact]
	public void ShotgunFiresSixPelletsAndPumps()
	{
		Kit(zombie: true);
		Assert.True(Shotgun.TryAttack(false));
		Wait(0.2f);
		Assert.Equal(6, Clones("Tracer"));
		// Six pellets take the zombie from 100 to 40 health and use one shell from the six in the
		// clip.
		Assert.Equal(40, ZombieHealth, 0);
		Assert.Equal(5, Shotgun.currentAmmoInClip);
		Wait(0.7f);
		Assert.Equal(1, Logged("[sound] pump from Shotgun"));
	}

	[Fact]
	public void Rules_SemiAutomaticRefusesAHeldTrigger()
	{
		Kit();
		Assert.True(Shotgun.TryAttack(false));
		// A second shot right away is refused. After the wait, a held trigger is refused too, and
		// only a fresh press fires.
		Assert.False(Shotgun.TryAttack(false));
		Wait(1.1f);
		Assert.False(Shotgun.TryAttack(true));
		Assert.True(Shotgun.TryAttack(false));
		Assert.Equal(4, Shotgun.currentAmmoInClip);
	}

	[Fact]
	public void Rules_ShotgunReloadsOneShellEvery0_8sAfterThePump()
	{
		Kit();
		int added = 0;
		Shotgun.AddAmmo(2, ref added);
		Equip(Shotgun);
		// Three shots, each 1.1 s apart, leave 3 in the clip and 2 in stock.
		for (int i = 0; i < 3; i++) { Shotgun.TryAttack(false); Wait(1.1f); }
		Shotgun.TryReload();
		Assert.Equal("3 / 2", Text("Ammo"));
		Wait(0.6f);
		Shotgun.TryReload();
		// The second TryReload call does not restart the reload. One shell is in at 0.6 s, and the
		// next one follows between 1.1 s and 1.5 s.
		Assert.Equal("4 / 1", Text("Ammo"));
		Wait(0.5f);
		Assert.Equal("4 / 1", Text("Ammo"));
		Wait(0.4f);
		Assert.Equal("5 / 0", Text("Ammo"));
		Wait(1.5f);
		Assert.Equal(2, Logged("[sound] shell insert"));
		Assert.True(Shotgun.TryAttack(false));
	}

	[Fact]
	public void KnifeHurtsOnlyWithinAMetreOfItsBlade()
	{
		Kit(zombie: true);
		var knife = Find<MeleeWeapon>("Knife");
		var zombie = Obj("Zombie").transform;
		// At z = 2.2 the zombie is out of the knife's reach, but at 1.8 it is hit for about 23.5
		// to 36 damage.
		zombie.position = new Vector3(0.3f, 0, 2.2f);
		Assert.True(knife.TryAttack(false));
		Wait(1.1f);
		Assert.Equal(100, ZombieHealth);
		zombie.position = new Vector3(0.3f, 0, 1.8f);
		Assert.True(knife.TryAttack(false));
		Wait(0.5f);
		Assert.InRange(ZombieHealth, 64, 76.5f);
		Assert.Equal(1, Logged("[sound] knife impact"));
		zombie.position = new Vector3(50, 0, 50);
		var beam = Obj("Beam").transform;
		// With the zombie gone, the stab hits the beam instead and leaves one Cut decal.
		beam.position = new Vector3(0.6f, 1.3f, 1.2f);
		Wait(0.6f);
		Assert.True(knife.TryAttack(false));
		Wait(0.5f);
		var cut = Engine.AllObjects.Single(o => o.name == "Cut(Clone)").transform;
		// The decal's forward axis must point away from the beam's centre, within 1 degree.
		Assert.InRange(Vector3.Angle(cut.forward, cut.position - beam.position), 0, 1);
	}
}
