/*
 * Drives the Menu scene through MainMenuUI and checks what it shows and stores. The tests cover
 * first-launch defaults, settings restored from PlayerPrefs, panel switching, weapon browsing and
 * buying, perks, rewarded ads, erasing the save, and achievement and leaderboard reporting. Most
 * tests preset or read PlayerPrefs, DBManager funds, the Advertisement flag or the Social state
 * around Load("Menu").
 */
using SIS;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	static MainMenuUI Menu => Find<MainMenuUI>();

	[Fact]
	public void FirstLaunchGivesTenThousandAndTheDefaultWeapons()
	{
		Load("Menu");
		Assert.Equal("10000", Text("Money"));
		Assert.Equal(10000, DBManager.GetFunds("MyMoney"));
		Assert.Equal("Kills: 0", Text("Kills"));
		// A fresh save owns weapons 0, 5 and 9, but not weapon 1. The knife is the weapon shown
		// first.
		Assert.All(new[] { 0, 5, 9 }, i => Assert.Equal(1, PlayerPrefs.GetInt("BoughtWeapon" + i)));
		Assert.Equal(0, PlayerPrefs.GetInt("BoughtWeapon1"));
		Assert.True(Active("Knife"));
		Assert.True(Find<Toggle>("GameSound").isOn && Find<Toggle>("Music").isOn && Find<Toggle>("Vibration").isOn && Find<Toggle>("VeryLow").isOn);
	}

	[Fact]
	public void OpeningRestoresSavedSettingsFundsKillsAndWeapon()
	{
		PlayerPrefs.SetInt("GameSound", 1); PlayerPrefs.SetInt("MusicSound", 1); PlayerPrefs.SetFloat("GameVolume", 0.3f);
		PlayerPrefs.SetInt("QualitySettings", 3); PlayerPrefs.SetInt("VibrationActive", 1); PlayerPrefs.SetInt("ControlMode", 0);
		PlayerPrefs.SetInt("MyMoney", 2500); PlayerPrefs.SetInt("AllEnemyKills", 42); PlayerPrefs.SetInt("CurrentWeapon", 5);
		Load("Menu");
		// A stored GameSound of 1 means muted: the toggle is off and the audio listener is paused.
		// MusicSound 1 mutes the menu music in the same way.
		Assert.False(Find<Toggle>("GameSound").isOn);
		Assert.True(AudioListener.pause);
		Assert.True(Find<AudioSource>("MenuMusic").mute);
		Assert.Equal(0.3f, Find<Slider>("Volume").value);
		// A stored QualitySettings of 3 selects the Medium toggle, but applies Unity quality level
		// 2.
		Assert.True(Find<Toggle>("Medium").isOn);
		Assert.False(Find<Toggle>("VeryLow").isOn);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.False(Find<Toggle>("Vibration").isOn);
		Assert.Equal("2500", Text("Money"));
		Assert.Equal("Kills: 42", Text("Kills"));
		// The stored CurrentWeapon of 5 shows the rifle model instead of the knife.
		Assert.True(Active("Rifle"));
		Assert.False(Active("Knife"));
	}

	[Fact]
	public void PanelsFollowCurrentPanelAndEscapeQuitsOnlyFromStart()
	{
		Load("Menu");
		string[] panels = { "Start", "Weapons", "Shop", "Perks", "Setting", "Loading" };
		for (int i = 0; i < panels.Length; i++)
		{
			Press(() => Menu.CurrentPanel(i));
			// Exactly one panel is active for each index. The top bar is shown only for the first
			// four panels, Start through Perks.
			foreach (var p in panels) Assert.Equal(p == panels[i], Active(p));
			Assert.Equal(i < 4, Active("TopPanel"));
		}
		// Escape is ignored on the Loading panel, which is left open by the loop. It quits only
		// from the Start panel.
		Input.PressKey(KeyCode.Escape);
		Wait(0.1f);
		Assert.False(Application.quitRequested);
		Press(() => Menu.CurrentPanel(0));
		Input.PressKey(KeyCode.Escape);
		Wait(0.1f);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void BrowsingWrapsAndShowsEachWeapon()
	{
		Load("Menu");
		Press(() => Menu.CurrentPanel(1));
		Assert.Equal("Knife", Text("WeaponName"));
		Assert.Equal("Infinity Ammo", Text("Capacity"));
		Press(() => Menu.NextWeapon());
		// Next wraps from the knife, index 9, to the pistol, index 0. Browsing to a weapon the
		// player owns stores it as CurrentWeapon.
		Assert.Equal("Pistol", Text("WeaponName"));
		Assert.Equal("Damage: 20", Text("Damage"));
		Assert.Equal("Capacity: 12", Text("Capacity"));
		Assert.Equal("Unlocked", Text("WeaponPrice"));
		Assert.False(Active("Locked") || Active("Buy"));
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentWeapon"));
		Press(() => Menu.NextWeapon());
		Assert.Equal("Revolver", Text("WeaponName"));
		Assert.Equal("Cost: 1500", Text("WeaponPrice"));
		Assert.True(Active("Locked") && Active("Buy") && Active("Revolver"));
		// Browsing to the locked revolver shows its price and the Buy button, but leaves
		// CurrentWeapon on the owned pistol.
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentWeapon"));
		Press(() => Menu.BackWeapon());
		Press(() => Menu.BackWeapon());
		Assert.Equal("Knife", Text("WeaponName"));
		// Going back twice returns to the knife and stores index 9.
		Assert.Equal(9, PlayerPrefs.GetInt("CurrentWeapon"));
	}

	[Fact]
	public void BuyingPaysWhenFundsAllowAndShowsNotEnoughMoneyOtherwise()
	{
		Load("Menu");
		Press(() => Menu.CurrentPanel(1));
		Press(() => Menu.NextWeapon());
		Press(() => Menu.NextWeapon());
		Press(() => Menu.BuyWeapon());
		Assert.Equal("Unlocked", Text("WeaponPrice"));
		// Buying the revolver for 1500 leaves 10000 - 1500 = 8500 and marks BoughtWeapon1.
		Assert.Equal(8500, DBManager.GetFunds("MyMoney"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtWeapon1"));
		Assert.False(Active("NotEnoughMoney"));
		// Six more steps from index 1 reach weapon 7, which costs more than the 8500 left, so the
		// purchase is refused.
		for (int i = 0; i < 6; i++) Press(() => Menu.NextWeapon());
		Press(() => Menu.BuyWeapon());
		Assert.True(Active("NotEnoughMoney"));
		Assert.Equal("8500", Text("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("BoughtWeapon7"));
	}

	[Fact]
	public void PerksShowActiveAndCostFiveHundredEach()
	{
		Load("Menu");
		Press(() => Menu.CurrentPanel(3));
		Assert.Equal("0", Text("PerksCost"));
		Find<Toggle>("Vest").isOn = true;
		Find<Toggle>("AmmoBoost").isOn = true;
		Wait(0.02f);
		Assert.Equal("ACTIVE", Text("VestEquip"));
		Assert.Equal("EQUIP", Text("LessZombieEquip"));
		// Each checked perk adds 500, so two perks cost 1000. Checked perks show ACTIVE, unchecked
		// ones show EQUIP, and the static flags follow the toggles.
		Assert.Equal("1000", Text("PerksCost"));
		Assert.True(MainMenuUI.vestActive && MainMenuUI.ammoBoostActive && !MainMenuUI.slowZombieActive);
	}

	[Fact]
	public void WatchingAVideoAddsAThousandOnlyWhenAnAdIsReady()
	{
		Load("Menu");
		Press(() => Menu.WatchVideo());
		Assert.Equal("11000", Text("Money"));
		Assert.Equal(1, Logged("[ad] rewardedVideo"));
		Advertisement.ready = false;
		Press(() => Menu.WatchVideo());
		// With no ad ready, watching a video adds nothing, so funds stay at 11000.
		Assert.Equal(11000, DBManager.GetFunds("MyMoney"));
	}

	[Fact]
	public void SettingsAreStoredAndRestoredOnTheNextLaunch()
	{
		Load("Menu");
		Press(() => Menu.SetQuality(4));
		Find<Slider>("Volume").value = 0;
		Press(() => Menu.GameVolumeRefrash());
		Find<Toggle>("Music").isOn = false;
		Press(() => Menu.RefrashSound());
		Find<Toggle>("Vibration").isOn = false;
		Press(() => Menu.VibrationActive());
		Press(() => Menu.ControlMode(0));
		Load("Menu");
		// SetQuality(4) comes back as the High toggle. Volume, music, vibration and control mode
		// all survive reloading the scene.
		Assert.True(Find<Toggle>("High").isOn);
		Assert.Equal(0, Find<Slider>("Volume").value);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(Find<Toggle>("Music").isOn);
		// Turning the music off leaves the game-sound toggle on.
		Assert.True(Find<Toggle>("GameSound").isOn);
		Assert.False(Find<Toggle>("Vibration").isOn);
		Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
	}

	[Fact]
	public void SelectLevelStoresTheLevelTheGameReads()
	{
		Load("Menu");
		Press(() => Menu.SelectLevel(3));
		Assert.Equal(3, PlayerPrefs.GetInt("ChoosedLevel"));
	}

	[Fact]
	public void EraseSaveRestartsWithTheDefaults()
	{
		Load("Menu");
		Press(() => Menu.CurrentPanel(1));
		Press(() => Menu.NextWeapon());
		Press(() => Menu.NextWeapon());
		Press(() => Menu.BuyWeapon());
		Press(() => Menu.SetQuality(4));
		Press(() => Menu.EraseSave());
		Assert.Equal("10000", Text("Money"));
		// Erasing the save restores the 10000 starting funds, clears bought weapons and resets
		// quality to VeryLow.
		Assert.Equal(0, PlayerPrefs.GetInt("BoughtWeapon1"));
		Assert.True(Find<Toggle>("VeryLow").isOn);
	}

	[Fact]
	public void AchievementsAndLeaderboardFollowLifetimeKills()
	{
		PlayerPrefs.SetInt("AllEnemyKills", 30);
		Load("Menu");
		Press(() => Menu.CheckAchievement());
		Press(() => Menu.CheckLeaderBoard());
		// 30 lifetime kills unlock both the 15-kill and the 30-kill achievements and post 30 to
		// the leaderboard. The buttons then show both lists.
		Assert.Equal(new[] { "ACHIEVEMENT_15_KILLS_ID", "ACHIEVEMENT_30_KILLS_ID" }, Social.achievements.Keys);
		Assert.Equal(30, Social.scores["LEADERBOARD_SCORE_ID"]);
		Press(() => Menu.ClickAchievementButton());
		Press(() => Menu.ClickLeaderBoardButton());
		Assert.Contains(log, l => l.Contains("achievements: ACHIEVEMENT_15_KILLS_ID 100%, ACHIEVEMENT_30_KILLS_ID 100%"));
		Assert.Contains(log, l => l.Contains("leaderboard: LEADERBOARD_SCORE_ID 30"));
	}

	[Fact]
	public void NothingIsReportedWithoutKillsOrSignIn()
	{
		Load("Menu");
		Press(() => Menu.CheckLeaderBoard());
		// With 0 kills no score is posted. With 100 kills but signed out, no achievement is
		// posted. The sign-in flag is restored before the collections are checked.
		Social.localUser.authenticated = false;
		PlayerPrefs.SetInt("AllEnemyKills", 100);
		Press(() => Menu.CheckAchievement());
		Social.localUser.authenticated = true;
		Assert.Empty(Social.achievements);
		Assert.Empty(Social.scores);
	}

	[Fact]
	public void ExitButtonQuits()
	{
		Load("Menu");
		Press(() => Menu.ClickExitButton());
		Assert.True(Application.quitRequested);
	}
}
