/*
 * Base for all the scene tests. The constructor resets the engine, captures its output in log,
 * points PlayerPrefs at a fresh temporary file and restores the game statics the tests touch;
 * Dispose deletes that file. Because those statics are shared, the assembly attribute runs tests
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MobileFPS;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test from an empty engine, its own PlayerPrefs file and the game's statics at their defaults.</summary>
public abstract class SceneTest : IDisposable
{
	protected readonly List<string> log = new List<string>();
	/// <summary>
	/// A new GUID per instance keeps each test's saved preferences apart.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected SceneTest()
	{
		Engine.Reset();
		Engine.output = log.Add;
		PlayerPrefs.path = prefs;
		Host.Program.RegisterScenes();
		// A fixed seed makes random picks such as loot and pitch repeat on every run.
		UnityEngine.Random.InitState(7);
		Advertisement.ready = true;
		AudioListener.volume = 1; AudioListener.pause = false;
		Application.isMobilePlatform = false;
		Social.achievements.Clear(); Social.scores.Clear();
		MainMenuUI.menuStatus = MenuStatus.Start;
		MainMenuUI.vestActive = MainMenuUI.lessZombieActive = MainMenuUI.slowZombieActive = MainMenuUI.ammoBoostActive = false;
		GamePlayUI.EnemysKill = 0; GamePlayUI.isEmptyClip = false;
		LevelCreator.zombieCount = 0;
		playercontroller.isHealthArea = playercontroller.isVestArea = false;
		PlayerControl.Health = 100; PlayerControl.HorizontalValue = 0;
		WeaponsControl.Shooting = false;
	}

	public void Dispose() => File.Delete(prefs);

	protected static void Load(string scene)
	{
		Engine.LoadScene(scene);
		// Runs one frame so the scene has updated once before the test inspects it.
		Engine.Frame();
	}

	/// <summary>A button press: the call, then the frame that shows it.</summary>
	protected static void Press(Action press)
	{
		press();
		Engine.Frame();
	}

	protected static void Wait(float seconds) => Engine.Run(seconds);
	protected static GameObject Obj(string name) => Host.Shell.FindObject(name);
	protected static T Find<T>(string name) => Obj(name).GetComponent<T>();
	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	protected static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;
	protected static bool Active(string name) => Obj(name).activeInHierarchy;
	/// <summary>
	/// Matches substrings anywhere in a line, so a short part such as "zombie scream" also counts
	/// the full sound lines.
	/// </summary>
	protected int Logged(string part) => log.Count(l => l.Contains(part));
}
