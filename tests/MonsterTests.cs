/*
 * Drives the Kit scene frame by frame to check how the zombie and spider AIs notice, pick, chase,
 * attack and drop targets, patrol, take damage and die. Each test loads the scene, moves objects
 * with Place, tunes private fields with Set or reads them with Get, then advances time with Wait
 * or Until and asserts on AI state, log lines and damage events. Most tests first park the other
 * monster far away so only one reacts. PlayerHits only subscribes, so it must be called before the
 * frames whose damage it should record.
 */
using System;
using System.Collections.Generic;
using MobileFPS;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Host.Build;

public class MonsterTests : SceneTest
{
	static Zombie Zombie => Find<Zombie>("Zombie");
	static Target Player => Find<Target>("Player");
	/// <summary>
	/// Reflects on the runtime type, so subclass instances work; the cast throws if the field's
	/// type is not T.
	/// </summary>
	static T Get<T>(object o, string field) => (T)Field(o.GetType(), field).GetValue(o);
	static EnemyState State(GeneralAI ai) => Get<EnemyState>(ai, "currentState");
	static void Place(string name, float x, float y, float z) => Obj(name).transform.position = new Vector3(x, y, z);

	static void Until(Func<bool> done, float seconds)
	{
		// Assumes 60 frames per second, so 3 seconds allows at most 180 frames; it stops early
		// once done holds and then fails the test if it still doesn't.
		for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Frame();
		Assert.True(done());
	}

	static List<float> PlayerHits()
	{
		var hits = new List<float>();
		// Keeps only DirectDamage deltas, so regeneration does not count as a hit; the handler
		// stays attached, so later waits keep adding to the same list.
		Find<PlayerEvents>("Player").OnHealthChanged += (delta, health, type) => { if (type == HealthChangeType.DirectDamage) hits.Add(delta); };
		return hits;
	}

	[Fact]
	public void SightNeedsTheTriggerAndAnUnblockedRayAndFillsTheMeterOverDetectionTime()
	{
		Load("Kit");
		Place("Spider", 60, 0, 60);
		Place("Player", 0, 0, -3);
		Wait(1);
		// The zombie has not yet been moved near the player, so nothing is a possible target.
		Assert.Null(Zombie.possibleTarget);
		Place("Zombie", 0, 0, 2);
		Place("Player", 0, 0, -6);
		Wait(1);
		Assert.Equal(Player, Zombie.possibleTarget);
		// Inside the trigger but with the ray blocked from (0,0,-6), the player is a possible
		// target without being in sight.
		Assert.False(Get<bool>(Zombie, "targetInSight"));
		Assert.Null(Zombie.currentTarget);
		// A 2 m sidestep clears the ray; the meter range after 0.3 s and the capture by 0.8 s
		// together bound the detection time.
		Place("Player", 2, 0, -6);
		Wait(0.3f);
		Assert.InRange(Get<float>(Zombie, "detectionMeter"), 0.3f, 0.7f);
		Assert.Null(Zombie.currentTarget);
		Wait(0.5f);
		Assert.Equal(Player, Zombie.currentTarget);
	}

	[Fact]
	public void AFoundTargetIsScreamedAtChasedAndAttacked()
	{
		Load("Kit");
		Place("Spider", 60, 0, 60);
		// screamOdds 1 makes the scream certain, and walkSpeed 4 keeps the chase within the Until
		// limits.
		Set(Zombie, "screamOdds", 1);
		Set(Zombie, "walkSpeed", 4f);
		var hits = PlayerHits();
		Wait(1);
		Assert.Equal(EnemyState.Scream, State(Zombie));
		Assert.Equal(1, Logged("[sound] zombie scream from Zombie"));
		// Still at z 8 while screaming, so the scream holds the zombie in place.
		Assert.Equal(8, Obj("Zombie").transform.position.z);
		Until(() => State(Zombie) == EnemyState.Chasing, 3);
		// Chasing starts no earlier than 2.6 s of game time, which bounds how long the scream
		// lasts.
		Assert.True(Time.time > 2.6f);
		Until(() => State(Zombie) == EnemyState.Attack, 4);
		Assert.True(Vector3.Distance(Obj("Zombie").transform.position, Player.attackPoint) < 2.3f);
		Assert.Equal(1, Logged("[sound] zombie attack"));
		Wait(1.5f);
		Assert.NotEmpty(hits);
		// A second attack sound 1.5 s later shows that attacks repeat while the player is in
		// reach.
		Assert.Equal(2, Logged("[sound] zombie attack"));
		// 500 damage kills the player. The zombie must then drop the target within a second, land
		// no hits for three seconds and walk back past z 10 to idle.
		Find<PlayerHealth>("Player").ReceiveDamage(500);
		Wait(1);
		Assert.Null(Zombie.currentTarget);
		int count = hits.Count;
		Wait(3);
		Assert.Equal(count, hits.Count);
		Until(() => State(Zombie) == EnemyState.Idle && Obj("Zombie").transform.position.z > 10, 10);
	}

	[Fact]
	public void Fault_NoMoanCutsTheScreamOrComesFromTheDead()
	{
		Load("Kit");
		Place("Spider", 60, 0, 60);
		Set(Zombie, "screamOdds", 1);
		Set(Zombie, "screamDuration", 10f);
		// The 10 s scream is still running at 8 s when the zombie is killed, and no moan may
		// appear over the next 10 s.
		Wait(8);
		Assert.Equal(EnemyState.Scream, State(Zombie));
		Find<MonsterHealth>("Zombie").ReceiveDamage(1000);
		Wait(10);
		Assert.Equal(0, Logged("[sound] zombie moan"));
	}

	[Fact]
	public void ATargetOutOfSightForLoseTargetTimeIsGivenUp()
	{
		Load("Kit");
		Place("Spider", 60, 0, 60);
		Set(Zombie, "screamWhenFoundTarget", false);
		Wait(1);
		Assert.Equal(EnemyState.Chasing, State(Zombie));
		// With screaming off, the zombie goes straight to Chasing and no scream sound is logged.
		Assert.Equal(0, Logged("zombie scream"));
		Place("Player", 0, 0, -100);
		Wait(3);
		var z = Obj("Zombie").transform.position;
		// The player reappears for half a second 3 m aside and 5 m ahead of the zombie, then
		// leaves. The target is kept 4.6 s after this last sighting and gone one second later, so
		// losing the target is timed from the latest sighting.
		Place("Player", z.x + 3, 0, z.z - 5);
		Wait(0.5f);
		Place("Player", 0, 0, -100);
		Wait(4.6f);
		Assert.Equal(Player, Zombie.currentTarget);
		Wait(1);
		Assert.Null(Zombie.currentTarget);
		Assert.Contains(State(Zombie), new[] { EnemyState.Idle, EnemyState.Patrol });
	}

	[Fact]
	public void AnIdleZombiePatrolsToTheNearestWaypointMoaningAndIdlesThere()
	{
		Load("Kit");
		Place("Player", 0, 0, -40);
		// With closeWaypointCount at 1, the test expects the destination to be exactly Waypoint2.
		Set(Zombie, "closeWaypointCount", 1);
		Set(Zombie, "walkSpeed", 4f);
		Wait(1);
		Assert.Equal(EnemyState.Idle, State(Zombie));
		Until(() => State(Zombie) == EnemyState.Patrol, 5);
		Assert.True(Time.time > 2);
		Assert.Equal(Obj("Waypoint2").transform.position, Obj("Zombie").GetComponent<NavMeshAgent>().destination);
		Until(() => State(Zombie) == EnemyState.Idle, 3);
		// Precision 1 compares after rounding to one decimal, so z must be 16 to within about
		// 0.05.
		Assert.Equal(16, Obj("Zombie").transform.position.z, 1);
		// Tops game time up to 7.5 s, or waits zero if already past, before requiring a moan.
		Wait(Math.Max(0, 7.5f - Time.time));
		Assert.NotEqual(0, Logged("[sound] zombie moan"));
	}

	[Fact]
	public void AZombieWhoseAllyHasATargetTakesItAtOnce()
	{
		Load("Kit");
		Place("Spider", 60, 0, 60);
		// The ally stands 3 m aside at z 8, turned 180 degrees. Its 5 s detection time is far
		// longer than the 1.2 s wait, so its capture of the player must come from the first
		// zombie's target.
		var ally = UnityEngine.Object.Instantiate(Host.Scenes.Zombie("Ally"), new Vector3(3, 0, 8), Quaternion.Euler(0, 180, 0)).GetComponent<Zombie>();
		Set(ally, "detectionTime", 5f);
		Set(ally, "screamWhenFoundTarget", false);
		Wait(1.2f);
		Assert.Equal(Player, Zombie.currentTarget);
		Assert.Equal(Player, ally.currentTarget);
		Assert.Equal(EnemyState.Chasing, State(ally));
	}

	[Fact]
	public void AZombieShotBeforeItHasATargetWalksToWhereTheShooterStood()
	{
		Load("Kit");
		// A 1000 s detection time stops sight from ever acquiring the player, so only the shots
		// can move the zombie.
		Set(Zombie, "detectionTime", 1000f);
		var rifle = Find<HitscanWeapon>("Rifle");
		Place("Player", 0, 0, -3);
		Wait(0.5f);
		rifle.TryAttack(false);
		Wait(0.5f);
		// The first shot, fired from z -3, leaves the zombie Idle.
		Assert.Equal(EnemyState.Idle, State(Zombie));
		Place("Player", 0, 0, 0);
		Wait(0.5f);
		rifle.TryAttack(false);
		Wait(0.5f);
		// Recorded after the second shot from the origin, before the player walks 30 m away; the
		// zombie must head for this point without taking a target.
		var stood = Player.attackPoint;
		Place("Player", 30, 0, 0);
		Wait(1);
		Assert.Null(Zombie.currentTarget);
		Assert.Equal(EnemyState.Patrol, State(Zombie));
		Assert.Equal(stood, Obj("Zombie").GetComponent<NavMeshAgent>().destination);
		Assert.True(Obj("Zombie").transform.position.z < 7.8f);
	}

	[Fact]
	public void AnIdleSpiderPatrolsToTheNearestWaypointAndIdlesThere()
	{
		Load("Kit");
		Place("Player", 0, 0, -40);
		var spider = Find<Spider>("Spider");
		Set(spider, "closeWaypointCount", 1);
		// The spider must patrol to Waypoint3 within 6 s, then idle again at z 12.
		Until(() => State(spider) == EnemyState.Patrol, 6);
		Assert.Equal(Obj("Waypoint3").transform.position, Obj("Spider").GetComponent<NavMeshAgent>().destination);
		Until(() => State(spider) == EnemyState.Idle, 5);
		Assert.Equal(12, Obj("Spider").transform.position.z, 1);
	}

	static List<float> SpiderAttacking()
	{
		// Shared setup: parks the Zombie far off, puts the Spider at z 7, subscribes to hits and
		// returns once the spider enters Attack, failing after 5 s.
		Load("Kit");
		Place("Zombie", 60, 0, -60);
		Place("Spider", 0, 0, 7);
		var hits = PlayerHits();
		Until(() => State(Find<Spider>("Spider")) == EnemyState.Attack, 5);
		return hits;
	}

	[Fact]
	public void TheSpiderAttacksFromFourMetresWithAJetThatHurtsFivePerHit()
	{
		var hits = SpiderAttacking();
		// The spider attacks from between 2.5 and 4 m of the player's attack point.
		Assert.InRange(Vector3.Distance(Obj("Spider").transform.position, Player.attackPoint), 2.5f, 4f);
		Wait(2);
		Assert.True(Find<ParticleSystem>("Jet").isPlaying);
		Assert.Equal(1, Logged("[sound] poison jet from Jet"));
		// Two seconds of jet must give 4 to 8 hits, each exactly -5.
		Assert.InRange(hits.Count, 4, 8);
		Assert.All(hits, h => Assert.Equal(-5, h));
		Find<PlayerHealth>("Player").ReceiveDamage(500);
		Wait(1);
		Assert.Null(Find<Spider>("Spider").currentTarget);
		Assert.False(Find<ParticleSystem>("Jet").isPlaying);
		// After the player dies, the jet stops, the target is dropped, and the spider walks back
		// past z 10 to idle within 20 s.
		Until(() => State(Find<Spider>("Spider")) == EnemyState.Idle && Obj("Spider").transform.position.z > 10, 20);
	}

	[Fact]
	public void Fault_ADeadSpidersJetStops()
	{
		var hits = SpiderAttacking();
		Wait(1.5f);
		Assert.True(Find<ParticleSystem>("Jet").isPlaying);
		Find<MonsterHealth>("Spider").ReceiveDamage(1000);
		// The count is taken right after the kill, before any frame runs, so any later jet hit
		// would show up.
		int count = hits.Count;
		Wait(2);
		Assert.False(Find<ParticleSystem>("Jet").isPlaying);
		Assert.Equal(count, hits.Count);
	}

	[Fact]
	public void Fault_ASpiderWhoseTargetIsGoneStopsItsJetAndWaits()
	{
		SpiderAttacking();
		Wait(1);
		Assert.True(Find<ParticleSystem>("Jet").isPlaying);
		// Destroying the Target component leaves the player object in place, so the spider keeps a
		// reference to something that no longer exists.
		UnityEngine.Object.Destroy(Player);
		Wait(1);
		Assert.False(Find<ParticleSystem>("Jet").isPlaying);
		Assert.NotEqual(EnemyState.Attack, State(Find<Spider>("Spider")));
	}

	[Fact]
	public void Fault_AJetStoppedDuringItsStartDelayNeverStarts()
	{
		var hits = SpiderAttacking();
		// The spider is killed on the frame it enters Attack, before the jet's start delay ends.
		// The jet must never log a play and must land no hit.
		Find<MonsterHealth>("Spider").ReceiveDamage(1000);
		Wait(2);
		Assert.Equal(0, Logged("[particles] Jet play"));
		Assert.Empty(hits);
	}

	[Fact]
	public void DamageHitReactionAndRegeneration()
	{
		Load("Kit");
		Place("Player", 0, 0, -40);
		Wait(0.5f);
		var health = Find<MonsterHealth>("Zombie");
		var animator = Find<Animator>("Zombie");
		health.ReceiveDamage(10);
		// A 10-point hit lowers health but shows no GetHit; the 20-point hit that follows does,
		// along with one hit sound.
		Assert.Equal(90, health.health);
		Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("GetHit"));
		health.ReceiveDamage(20);
		Assert.Equal(70, health.health);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("GetHit"));
		Assert.Equal(1, Logged("[sound] Zombie hit"));
		Wait(2);
		// Two seconds raise 70 to about 72, which is roughly one point per second of regeneration.
		Assert.InRange(health.health, 71.9f, 72.1f);
		// With no hit clips, a 20-point hit still lowers 72 to about 52.
		Set(health, "getHitClips", new AudioClip[0]);
		health.ReceiveDamage(20);
		Assert.InRange(health.health, 51.9f, 52.1f);
	}

	[Fact]
	public void Fault_DeathCountsOnceHoweverOftenTheCorpseIsShot()
	{
		Load("Kit");
		Set(Zombie, "detectionTime", 1000f);
		var rifle = Find<HitscanWeapon>("Rifle");
		for (int i = 0; i < 10; i++)
		{
			// Ten shots 0.2 s apart, most landing on a corpse. Health stops at 0, and the HUD +1,
			// death sound and kill counter each fire only once. zombieCount falls from 0 to -1.
			rifle.TryAttack(false);
			Wait(0.2f);
		}
		Wait(2);
		Assert.Equal(0, Find<MonsterHealth>("Zombie").health);
		Assert.True(Find<Animator>("Zombie").GetCurrentAnimatorStateInfo(0).IsName("Die"));
		Assert.Equal(1, Logged("[hud] +1 at HudTextPoint"));
		Assert.Equal(1, Logged("[sound] Zombie death"));
		Assert.Equal(1, GamePlayUI.EnemysKill);
		Assert.Equal(-1, LevelCreator.zombieCount);
	}

	[Fact]
	public void HandsHurtOnlyInsideTheAttackWindowAndNeverTheirOwnGroup()
	{
		Load("Kit");
		// With both AIs disabled, attacks come only from the animator triggers below.
		Zombie.enabled = false;
		Find<Spider>("Spider").enabled = false;
		Place("Player", 0, 0, -20);
		var animator = Find<Animator>("Zombie");
		var hits = PlayerHits();
		animator.SetTrigger("Attack");
		Wait(0.85f);
		// The player arrives only 0.85 s into the swing, past the damage window, so no hit is
		// recorded.
		Place("Player", 0, 0, 7.1f);
		Wait(0.1f);
		Assert.Empty(hits);
		Place("Player", 0, 0, -20);
		Wait(0.1f);
		Place("Player", 0, 0, 7.1f);
		animator.SetTrigger("Attack");
		Wait(0.6f);
		Assert.NotEmpty(hits);
		// An attack that starts with the player already in reach must hit for between 15 and 35.
		Assert.All(hits, h => Assert.InRange(-h, 15, 35));
		Place("Player", 0, 0, -20);
		Place("Spider", 0, 0.6f, 7.1f);
		animator.SetTrigger("Attack");
		Wait(0.6f);
		// The spider placed in reach keeps its full 100 health, so it is never hit.
		Assert.Equal(100, Find<MonsterHealth>("Spider").health);
		Place("Spider", 60, 0, 60);
		var move = Find<PlayerMovement>("Player");
		move.tryCrouch = true;
		Wait(0.05f);
		move.tryCrouch = false;
		Wait(0.5f);
		// A short tryCrouch pulse must leave the controller crouched at height 1, and the crouched
		// player is still hit.
		Assert.Equal(1, Find<CharacterController>("Player").height);
		Place("Player", 0, 0, 7.1f);
		hits.Clear();
		animator.SetTrigger("Attack");
		Wait(0.6f);
		Assert.NotEmpty(hits);
	}
}
