/*
 * Drives the main menu: panel switching, the weapon carousel and its purchase, paid or ad-granted
 * perks, sound, vibration, control and quality settings, and Social achievement and leaderboard
 * reports. Settings, bought weapons and the selected weapon persist in PlayerPrefs, while money
 * goes through DBManager. Awake restores saved settings and marks the free weapons as owned before
 * Start reads purchase flags and shows the selected weapon. Update redraws every label each frame
 * from toggle state, recomputes the perk cost, copies perk choices into static flags that gameplay
 * code such as LevelCreator reads, and shows only the panel matching menuStatus.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SIS;
using UnityEngine.Advertisements;

/// <summary>
/// CurrentPanel maps its indices 0 to 5 onto these values and never picks Level.
/// </summary>
public enum MenuStatus{Start, Weapons, Shop, Perks, Level, Setting, Loading}
public class MainMenuUI : MonoBehaviour {
	/// <summary>
	/// Static, so the value outlives scene loads and is shared by every MainMenuUI instance.
	/// </summary>
	public static MenuStatus menuStatus;

	/// <summary>
	/// Panel roots. Update shows one content panel per menuStatus, with TopPanel also on for Start,
	/// Weapons, Shop and Perks. NotEnoughMoney is only ever switched on here.
	/// </summary>
	[System.Serializable]
	public class Panels{
		public GameObject Start;
		public GameObject TopPanel;
		public GameObject Shop;
		public GameObject Weapons;
		public GameObject Perks;
		public GameObject NotEnoughMoney;
		public GameObject Setting;
		public GameObject Loading;
	}
	public Panels menuPanels;

	/// <summary>
	/// One carousel entry. Its array index is the number used in the BoughtWeapon and CurrentWeapon
	/// pref keys. Bought is set from prefs in Start and by BuyWeapon, and a CapacityNumber of 0 is
	/// shown as infinite ammo.
	/// </summary>
	[System.Serializable]
	public class WeaponsSetting{
		[HideInInspector]
		public bool Bought;
		public string Name = "Weapon";
		public Transform weapon;
		public int price = 1000;
		public int DamageNumber = 50;
		public int CapacityNumber = 50;
	}
	public WeaponsSetting[] weaponsSetting;

	[System.Serializable]
	public class Sounds{
		public Toggle game;
		public Toggle music;
		public Slider volume;
	}
	public Sounds sounds;

	[System.Serializable]
	public class GameControl{
		public Toggle VibrationToggle;
	}
	public GameControl gameControl;

	/// <summary>
	/// Toggles for quality values 1 to 4, from very low to high.
	/// </summary>
	[System.Serializable]
	public class QualityButtons{
		public ToggleGroup toggleGroup;
		public Toggle veryLow;
		public Toggle low;
		public Toggle medium;
		public Toggle high;
	}
	public QualityButtons qualityButtons;

	[System.Serializable]
	public class Perks{
		public Toggle vest;
		public Text vestEquip;
		public Toggle lessZombie;
		public Text lessZombieEquip;
		public Toggle slowZombie;
		public Text slowZombieEquip;
		public Toggle ammoBoost;
		public Text ammoBoostEquip;
	}
	public Perks playerPerks;

	public Image weaponLocked;
	public Button buyButton;
	public Text myMoneyText;
	public Text weaponNameText;
	public Text weaponPriceText;
	public Text SumPerkText;
	public Text AllKillsText;
	public Text DamageText;
	public Text CapacityText;

	public AudioSource music;

	[HideInInspector]
	public int DefWeaponNumber;
	/// <summary>
	/// Set once an ad grants the perks. It makes StartGame skip the perk charge and makes Update
	/// show Free.
	/// </summary>
	private bool isVideoPerk = false;
	/// <summary>
	/// Update copies the perk toggles into these each frame. Being static, they remain readable
	/// after the Game scene replaces the menu.
	/// </summary>
	public static bool vestActive = false;
	public static bool lessZombieActive = false;
	public static bool slowZombieActive = false;
	public static bool ammoBoostActive = false;
	/// <summary>
	/// 500 per active perk, so 0 to 2000. Update stops recomputing it once isVideoPerk is set.
	/// </summary>
	int PerksCost;
	/// <summary>
	/// Starting funds. Start writes this to DBManager when the stored balance is 0, and otherwise
	/// replaces it with the stored balance.
	/// </summary>
	public int myMoney = 10000;
	private int seletedLevel = 1;
	/// <summary>
	/// Per-perk costs, each either 500 or 0, set by Update and summed into PerksCost.
	/// </summary>
	int cost1;
	int cost2;
	int cost3;
	int cost4;
	Rect ResolutionRect;
	WeaponsSetting DefWeapon;

	public void ClickAchievementButton(){
		Social.ShowAchievementsUI();
	}
	public void ClickLeaderBoardButton(){
		Social.ShowLeaderboardUI();
	}
	/// <summary>
	/// Reports every threshold the lifetime kill count has reached. With 120 kills, each call
	/// completes the 15, 30, 50 and 100 achievements. Nothing is sent unless the local user is
	/// authenticated.
	/// </summary>
	public void CheckAchievement(){
		if (Social.localUser.authenticated){
			int kills = PlayerPrefs.GetInt("AllEnemyKills", 0);
			if (kills >= 15){
				Social.ReportProgress("ACHIEVEMENT_15_KILLS_ID", 100, success => {});
			}
			if (kills >= 30){
				Social.ReportProgress("ACHIEVEMENT_30_KILLS_ID", 100, success => {});
			}
			if (kills >= 50){
				Social.ReportProgress("ACHIEVEMENT_50_KILLS_ID", 100, success => {});
			}
			if (kills >= 100){
				Social.ReportProgress("ACHIEVEMENT_100_KILLS_ID", 100, success => {});
			}
			if (kills >= 1000){
				Social.ReportProgress("ACHIEVEMENT_1000_KILLS_ID", 100, success => {});
			}
		}
	}
	/// <summary>
	/// Submits the lifetime kill total, skipping a total of zero.
	/// </summary>
	public void CheckLeaderBoard(){
		if (Social.localUser.authenticated){
			int kills = PlayerPrefs.GetInt("AllEnemyKills", 0);
			if(kills > 0){
				Social.ReportScore(kills, "LEADERBOARD_SCORE_ID", success => {});
			}
		}
	}
	/// <summary>
	/// Before switching, this resyncs the shown weapon when the saved CurrentWeapon differs from
	/// DefWeaponNumber. Its default here is 5, while Awake uses 9.
	/// </summary>
	public void CurrentPanel(int current){
		if (DefWeaponNumber != PlayerPrefs.GetInt("CurrentWeapon", 5)){
			DefWeaponNumber = PlayerPrefs.GetInt("CurrentWeapon", 5);
			foreach(var tmpWeaponSetting in weaponsSetting){
				// WeaponsSetting is a class, so == compares references and matches only the entry
				// at DefWeaponNumber.
				if(tmpWeaponSetting == weaponsSetting[DefWeaponNumber]){
					tmpWeaponSetting.weapon.gameObject.SetActive(true);
					DefWeapon = tmpWeaponSetting;
				}
				else{
					tmpWeaponSetting.weapon.gameObject.SetActive(false);
				}
			}
		}

		// An index outside 0 to 5 leaves menuStatus unchanged. Update shows the matching panel on
		// its next frame.
		switch(current){
			case 0:
				menuStatus = MenuStatus.Start;
				break;
			case 1:
				menuStatus = MenuStatus.Weapons;
				break;
			case 2:
				menuStatus = MenuStatus.Shop;
				break;
			case 3:
				menuStatus = MenuStatus.Perks;
				break;
			case 4:
				menuStatus = MenuStatus.Setting;
				break;
			case 5:
				menuStatus = MenuStatus.Loading;
				break;
		}
	}
	/// <summary>
	/// Charges only for an unbought entry the funds cover. Any other case, an already bought weapon
	/// included, opens NotEnoughMoney. The flag is saved to prefs and the new balance to DBManager.
	/// </summary>
	public void BuyWeapon(){
		if (myMoney >= weaponsSetting[DefWeaponNumber].price && !weaponsSetting[DefWeaponNumber].Bought){
			PlayerPrefs.SetInt("BoughtWeapon"+DefWeaponNumber.ToString(), 1);
			myMoney -= weaponsSetting[DefWeaponNumber].price;
			if (myMoney <= 0){
				myMoney = 0;
			}
			DBManager.SetFunds("MyMoney", myMoney);
			weaponsSetting[DefWeaponNumber].Bought = true;
		}
		else{
			menuPanels.NotEnoughMoney.SetActive(true);
		}
	}
	/// <summary>
	/// LevelCreator reads ChoosedLevel in its Start.
	/// </summary>
	public void SelectLevel(int level){
		seletedLevel = level;
		PlayerPrefs.SetInt("ChoosedLevel", level);
	}

	/// <summary>
	/// Mathf.Repeat wraps the index: with 10 weapons, stepping past 9 gives 0, and BackWeapon from
	/// 0 gives 9. The loop then shows only the selected model.
	/// </summary>
	public void NextWeapon(){
		DefWeaponNumber++;
		DefWeaponNumber = (int)Mathf.Repeat(DefWeaponNumber, weaponsSetting.Length);
		DamageText.text = "Damage: " + weaponsSetting[DefWeaponNumber].DamageNumber;
		if(weaponsSetting[DefWeaponNumber].CapacityNumber == 0){
			CapacityText.text = "Infinity Ammo";
		}
		else{
			CapacityText.text = "Capacity: " + weaponsSetting[DefWeaponNumber].CapacityNumber;
		}
		foreach(var tmpWeaponSetting in weaponsSetting){
			if(tmpWeaponSetting == weaponsSetting[DefWeaponNumber]){
				tmpWeaponSetting.weapon.gameObject.SetActive(true);
				DefWeapon = tmpWeaponSetting;
			}
			else{
				tmpWeaponSetting.weapon.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Steps backward like NextWeapon. Update saves the index as CurrentWeapon only when that
	/// weapon is bought.
	/// </summary>
	public void BackWeapon(){
		DefWeaponNumber--;
		DefWeaponNumber = (int)Mathf.Repeat(DefWeaponNumber, weaponsSetting.Length);
		DamageText.text = "Damage: " + weaponsSetting[DefWeaponNumber].DamageNumber;
		if(weaponsSetting[DefWeaponNumber].CapacityNumber == 0){
			CapacityText.text = "Infinity Ammo";
		}
		else{
			CapacityText.text = "Capacity: " + weaponsSetting[DefWeaponNumber].CapacityNumber;
		}
		foreach(var tmpWeaponSetting in weaponsSetting){
			if(tmpWeaponSetting == weaponsSetting[DefWeaponNumber]){
				tmpWeaponSetting.weapon.gameObject.SetActive(true);
				DefWeapon = tmpWeaponSetting;
			}
			else{
				tmpWeaponSetting.weapon.gameObject.SetActive(false);
			}
		}
	}
	public void ClickExitButton(){
		Application.Quit();
	}
	/// <summary>
	/// Any mode other than 0 is stored as 1.
	/// </summary>
	public void ControlMode(int mode){
		if(mode == 0){
			PlayerPrefs.SetInt("ControlMode", 0);
		} else
			PlayerPrefs.SetInt("ControlMode", 1);
	}
	public void RestartGame(){
		Application.LoadLevel(Application.loadedLevel);
	}
	/// <summary>
	/// Deletes every PlayerPrefs key, then reloads the scene so Awake writes the defaults again.
	/// </summary>
	public void EraseSave(){
		PlayerPrefs.DeleteAll();
		RestartGame();
	}

	/// <summary>
	/// Stored inverted: on saves 0 and off saves 1. A missing key reads 0, so vibration defaults to
	/// on in Awake.
	/// </summary>
	public void VibrationActive(){
		if(gameControl.VibrationToggle.isOn){
			PlayerPrefs.SetInt("VibrationActive", 0);
		} else
			PlayerPrefs.SetInt("VibrationActive", 1);
	}
	
	public void GameVolumeRefrash(){
		AudioListener.volume = sounds.volume.value;
		PlayerPrefs.SetFloat("GameVolume", AudioListener.volume);
	}
	/// <summary>
	/// Uses the same 0-means-on encoding for game sound and music, then reapplies both through
	/// GetSoundSetting.
	/// </summary>
	public void RefrashSound(){
		if(sounds.game.isOn){
			PlayerPrefs.SetInt("GameSound", 0);
		} else
			PlayerPrefs.SetInt("GameSound", 1);
		
		if(sounds.music.isOn){
			PlayerPrefs.SetInt("MusicSound", 0);
		} else
			PlayerPrefs.SetInt("MusicSound", 1);
	
		GetSoundSetting();
	}
	
	/// <summary>
	/// Missing keys read 0, so sound and music start on. Game sound off pauses the whole
	/// AudioListener, while music off mutes only the music source.
	/// </summary>
	private void GetSoundSetting(){
		if(PlayerPrefs.GetInt("GameSound") == 0){
			AudioListener.pause = false;
			sounds.game.isOn = true;
		} else{
			AudioListener.pause = true;
			sounds.game.isOn = false;
		}
		if(PlayerPrefs.GetInt("MusicSound") == 0){
			music.mute = false;
			sounds.music.isOn = true;
		} else{
			music.mute = true;
			sounds.music.isOn = false;
		}
		// A missing GameVolume would read 0 here, which is why Awake stores 1 before its first
		// call.
		AudioListener.volume = PlayerPrefs.GetFloat("GameVolume");
		sounds.volume.value = AudioListener.volume;
	}
	
	/// <summary>
	/// Quality 1 to 4 turns on one toggle and applies Unity quality index quality minus 1 with
	/// expensive changes. For example, 3 turns on medium and sets index 2. Any other value leaves
	/// all toggles off.
	/// </summary>
	private void GetQualitySetting(int quality){
		qualityButtons.toggleGroup.SetAllTogglesOff();
		switch(quality){
			case 1:
				qualityButtons.veryLow.isOn = true;
				break;
			case 2:
				qualityButtons.low.isOn = true;
				break;
			case 3:
				qualityButtons.medium.isOn = true;
				break;
			case 4:
				qualityButtons.high.isOn = true;
				break;
		}
		QualitySettings.SetQualityLevel(quality - 1, true);
	}

	/// <summary>
	/// The saved value also decides rain in LevelCreator, which enables it above 2.
	/// </summary>
	public void SetQuality(int quality){
		PlayerPrefs.SetInt("QualitySettings", quality);
		GetQualitySetting(quality);
	}
	
	void Awake ()
	{
		// Reset to 1 so the menu runs at normal speed even if a previous scene changed the time
		// scale.
		Time.timeScale = 1;
		CurrentPanel(0);
		// Restoring the toggles from the static flags keeps perk choices when the menu is reloaded
		// in the same session.
		playerPerks.vest.isOn = vestActive;
		playerPerks.lessZombie.isOn = lessZombieActive;
		playerPerks.slowZombie.isOn = slowZombieActive;
		playerPerks.ammoBoost.isOn = ammoBoostActive;

		int kills = PlayerPrefs.GetInt("AllEnemyKills", 0);
		AllKillsText.text = "Kills: " + kills.ToString();
		if(PlayerPrefs.GetInt("VibrationActive") == 0){
			gameControl.VibrationToggle.isOn = true;
		} else
			gameControl.VibrationToggle.isOn = false;
	
		// Writes ControlMode back, turning a missing key into 1.
		ControlMode(PlayerPrefs.GetInt("ControlMode", 1));
		// An unset volume starts at full volume; a saved volume, 0 included, is kept.
		if(!PlayerPrefs.HasKey("GameVolume")){
			PlayerPrefs.SetFloat("GameVolume", 1f);
			AudioListener.volume = PlayerPrefs.GetFloat("GameVolume");
		}
	
		GetSoundSetting();
		
		// 0 means never set, so the first launch stores and applies very low (1).
		if(PlayerPrefs.GetInt("QualitySettings", 0) == 0){
			PlayerPrefs.SetInt("QualitySettings", 1);
			GetQualitySetting(1);
		} else
			GetQualitySetting(PlayerPrefs.GetInt("QualitySettings"));
		
		// Indices 0, 5 and 9 are marked owned on every Awake. Because index 0 is owned, Start's
		// funds sync runs whenever the array is not empty.
		PlayerPrefs.SetInt("BoughtWeapon0", 1);
		PlayerPrefs.SetInt("BoughtWeapon5", 1);
		PlayerPrefs.SetInt("BoughtWeapon9", 1);
		
		// Defaults to 9, so the array needs at least 10 entries, or more than the saved index.
		DefWeaponNumber = PlayerPrefs.GetInt("CurrentWeapon", 9);
		DefWeapon = weaponsSetting[DefWeaponNumber];
	}
	/// <summary>
	/// For each bought entry it syncs funds: a stored balance of 0 is overwritten with myMoney, and
	/// otherwise myMoney takes the stored balance. The same loop shows only the selected weapon
	/// model.
	/// </summary>
	void Start ()
	{
		int i = 0;
		foreach(var tmpWeaponSetting in weaponsSetting){
			if(PlayerPrefs.GetInt("BoughtWeapon" + i.ToString()) == 1){
				tmpWeaponSetting.Bought = true;
				if(DBManager.GetFunds("MyMoney") == 0){
					DBManager.SetFunds("MyMoney", myMoney);
				}
				else{
					myMoney = DBManager.GetFunds("MyMoney");
				}
			}
			if(tmpWeaponSetting == weaponsSetting[DefWeaponNumber]){
				tmpWeaponSetting.weapon.gameObject.SetActive(true);
				DefWeapon = tmpWeaponSetting;
			}
			else{
				tmpWeaponSetting.weapon.gameObject.SetActive(false);
			}
			i++;
		}
	}
	/// <summary>
	/// Adds 1000 only when the rewarded ad finishes. A skipped or failed show, or an ad that is not
	/// ready, changes nothing.
	/// </summary>
	public void WatchVideo()
	{
		if (Advertisement.IsReady())
		{
			var options = new ShowOptions { resultCallback = result => {
				if(result == ShowResult.Finished) {
					DBManager.IncreaseFunds("MyMoney", 1000);
					myMoney = DBManager.GetFunds("MyMoney");
				}
			}};
			Advertisement.Show("rewardedVideo", options);
		} 
	}

	/// <summary>
	/// With a rewarded ad ready, all four perks turn on only if it finishes. When none is ready, an
	/// interstitial is requested through Ads and the perks turn on at once. Either way, isVideoPerk
	/// makes the next StartGame free.
	/// </summary>
	public void EquipAllPerk(){
		if (Advertisement.IsReady())
			{
				var options = new ShowOptions { resultCallback = result => {
					if(result == ShowResult.Finished) {
						isVideoPerk = true;
						playerPerks.vest.isOn = true;
						playerPerks.lessZombie.isOn = true;
						playerPerks.ammoBoost.isOn = true;
						playerPerks.slowZombie.isOn = true;
					}
				}};
				Advertisement.Show("rewardedVideo", options);
			} else
			{
				Ads.GetInstance().ShowInterstitialFirst();
                isVideoPerk = true;
				playerPerks.vest.isOn = true;
				playerPerks.lessZombie.isOn = true;
				playerPerks.ammoBoost.isOn = true;
				playerPerks.slowZombie.isOn = true;
			}
	}
	public void RefreshMoney(){
	
		myMoney = DBManager.GetFunds("MyMoney");
	}

	/// <summary>
	/// The paid branch charges PerksCost from the last Update, which is 0 with no perks selected.
	/// The ad-granted branch skips the charge. Both silence the listener, show Loading and load the
	/// Game scene. The silenced volume is not written to GameVolume, so the next menu Awake
	/// restores the saved level.
	/// </summary>
	public void StartGame(){
		if(myMoney >= PerksCost && !isVideoPerk){
				AudioListener.volume = 0;
				Ads.GetInstance().ShowInterstitialFirst();
			myMoney -= PerksCost;
			if (myMoney <= 0){
				myMoney = 0;
			}
			DBManager.SetFunds("MyMoney", myMoney);
			CurrentPanel(5);
			AudioListener.volume = 0f;
			Application.LoadLevel("Game");
		}
		else if(isVideoPerk){
			AudioListener.volume = 0;
			DBManager.SetFunds("MyMoney", myMoney);
			CurrentPanel(5);
			AudioListener.volume = 0f;
			Application.LoadLevel("Game");
		}
		else{
			menuPanels.NotEnoughMoney.SetActive(true);
		}
		
	}

	void Update ()
	{
		// Escape quits only from the Start panel.
		if(menuStatus == MenuStatus.Start){
			if (Input.GetKey(KeyCode.Escape)) {
				Application.Quit();
			}
		}
		// Each active perk adds 500 and sets its static flag. For example, vest plus ammo boost
		// gives a PerksCost of 1000.
		if (playerPerks.vest.isOn){
			playerPerks.vestEquip.text = "ACTIVE";
			cost1 = 500;
			vestActive = true;
		}
		else{
			playerPerks.vestEquip.text = "EQUIP";
			cost1 = 0;
			vestActive = false;
		}
		if (playerPerks.lessZombie.isOn){
			playerPerks.lessZombieEquip.text = "ACTIVE";
			cost2 = 500;
			lessZombieActive = true;
		}
		else{
			playerPerks.lessZombieEquip.text = "EQUIP";
			cost2 = 0;
			lessZombieActive = false;
		}
		if (playerPerks.slowZombie.isOn){
			playerPerks.slowZombieEquip.text = "ACTIVE";
			cost3 = 500;
			slowZombieActive = true;
		}
		else{
			playerPerks.slowZombieEquip.text = "EQUIP";
			cost3 = 0;
			slowZombieActive = false;
		}
		if (playerPerks.ammoBoost.isOn){
			playerPerks.ammoBoostEquip.text = "ACTIVE";
			cost4 = 500;
			ammoBoostActive = true;
		}
		else{
			playerPerks.ammoBoostEquip.text = "EQUIP";
			cost4 = 0;
			ammoBoostActive = false;
		}
		if(isVideoPerk){
			SumPerkText.text = "Free";
		} else{
			PerksCost = cost1 + cost2 + cost3 + cost4;
			SumPerkText.text = PerksCost.ToString();
		}
		
		myMoneyText.text = myMoney.ToString();
		// Only a bought weapon is saved as CurrentWeapon. Browsing to a locked one keeps the last
		// owned choice for the game and for CurrentPanel's resync.
		if (weaponsSetting[DefWeaponNumber].Bought){
			weaponNameText.text = weaponsSetting[DefWeaponNumber].Name;
			weaponPriceText.text = "Unlocked";
			weaponLocked.gameObject.SetActive(false);
			PlayerPrefs.SetInt("CurrentWeapon", DefWeaponNumber);
			weaponPriceText.color = Color.green;
			weaponNameText.enabled = true;
			weaponPriceText.enabled = true;
			buyButton.gameObject.SetActive(false);
		}
		else{
			weaponLocked.gameObject.SetActive(true);
			weaponNameText.text = weaponsSetting[DefWeaponNumber].Name;
			weaponPriceText.text = "Cost: " + weaponsSetting[DefWeaponNumber].price;
			weaponPriceText.color = Color.red;
			buyButton.gameObject.SetActive(true);
		}
		// Setting hides TopPanel just as Loading does. MenuStatus.Level has no case, so the panels
		// keep their last state.
		switch(menuStatus){
			case MenuStatus.Start:
				menuPanels.Start.SetActive(true);
				menuPanels.TopPanel.SetActive(true);
				menuPanels.Shop.SetActive(false);
				menuPanels.Weapons.SetActive(false);
				menuPanels.Perks.SetActive(false);
				menuPanels.Setting.SetActive(false);
				menuPanels.Loading.SetActive(false);
				break;
			case MenuStatus.Weapons:
				menuPanels.Start.SetActive(false);
				menuPanels.TopPanel.SetActive(true);
				menuPanels.Shop.SetActive(false);
				menuPanels.Weapons.SetActive(true);
				menuPanels.Perks.SetActive(false);
				menuPanels.Setting.SetActive(false);
				menuPanels.Loading.SetActive(false);
				// The Weapons panel rewrites its stats every frame, so they track the carousel
				// selection.
				DamageText.text = "Damage: " + weaponsSetting[DefWeaponNumber].DamageNumber;
				if(weaponsSetting[DefWeaponNumber].CapacityNumber == 0){
					CapacityText.text = "Infinity Ammo";
				}
				else{
					CapacityText.text = "Capacity: " + weaponsSetting[DefWeaponNumber].CapacityNumber;
				}
				break;
			case MenuStatus.Shop:
				menuPanels.Start.SetActive(false);
				menuPanels.TopPanel.SetActive(true);
				menuPanels.Shop.SetActive(true);
				menuPanels.Weapons.SetActive(false);
				menuPanels.Perks.SetActive(false);
				menuPanels.Setting.SetActive(false);
				menuPanels.Loading.SetActive(false);
				break;
			case MenuStatus.Perks:
				menuPanels.Start.SetActive(false);
				menuPanels.TopPanel.SetActive(true);
				menuPanels.Shop.SetActive(false);
				menuPanels.Weapons.SetActive(false);
				menuPanels.Perks.SetActive(true);
				menuPanels.Setting.SetActive(false);
				menuPanels.Loading.SetActive(false);
				break;
			case MenuStatus.Loading:
				menuPanels.Start.SetActive(false);
				menuPanels.TopPanel.SetActive(false);
				menuPanels.Shop.SetActive(false);
				menuPanels.Weapons.SetActive(false);
				menuPanels.Perks.SetActive(false);
				menuPanels.Setting.SetActive(false);
				menuPanels.Loading.SetActive(true);
				break;
			case MenuStatus.Setting:
				menuPanels.Start.SetActive(false);
				menuPanels.TopPanel.SetActive(false);
				menuPanels.Shop.SetActive(false);
				menuPanels.Weapons.SetActive(false);
				menuPanels.Perks.SetActive(false);
				menuPanels.Setting.SetActive(true);
				menuPanels.Loading.SetActive(false);
				break;
		}
	}
}
