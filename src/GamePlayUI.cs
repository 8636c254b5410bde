/*
 * Runs the in-level UI of a Unity game: the static gameStatus decides which panels show and
 * whether time runs, and ActiveCurrentPanel applies it whenever a button handler changes it.
 * Update counts time and kills while Playing, re-applies the video state each frame, and on
 * finishing fills the result panel once and eases time to a stop. Rewarded Unity Ads videos grant
 * ammo, grenades, a continue or a doubled score, and the ammo and grenade handlers grant their
 * reward after an interstitial when no video is ready. Money, kill totals, best times, the current
 * weapon and bought weapons are kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SIS;



/// <summary>
/// Read by ActiveCurrentPanel and Update; Continue, Settings, Achives and Credits have no case in
/// ActiveCurrentPanel, so setting them leaves panels and time as they were, and Update only clears
/// input for them.
/// </summary>
public enum GameStatus
{
	TapToStart,
	Playing,
	Paused,
	WVideo,
	Weapons,
	Finished,
	Continue,
	Settings,
	Achives,
	Credits
};

public class GamePlayUI : MonoBehaviour
{
	[HideInInspector]
	public bool GameOver = false;
	public Transform hudPoint;
	public bl_HUDText m_HudText;


	public GameObject watchVideoAmmo;

	/// <summary>
	/// Top-level screens that ActiveCurrentPanel switches on and off for each status.
	/// </summary>
	[System.Serializable]
	public class Panels
	{
		public GameObject Game;
		public GameObject Pause;
		public GameObject Wvideo;
		public GameObject Finish;
		public GameObject TapToStart;
		public GameObject Loading;
		public GameObject Weapons;
	}

	[System.Serializable]
	public class FinishPanel
	{
		public Text enemysKill;
		public Text score;
	}

	/// <summary>
	/// WeaponButtonUI is indexed by the same 0-based number stored under "CurrentWeapon" and
	/// "BoughtWeapon" + index; the Image tinted for bought and selected slots sits on each button's
	/// grandparent.
	/// </summary>
	[System.Serializable]
	public class WeaponPanel
	{
		public Image selectedWeapon;
		public Image selectedWeapon2;
		public Color boughtWeaponColor = new Color (0, 0, 0);
		public Color selectedWeaponColor = new Color (0, 0, 0);
		public Color deselectedPanelColor = new Color (0, 0, 0);
		public Color selectedPanelColor = new Color (0, 0, 0);
		public Button Panel1;
		public Button Panel2;
		public Button Panel3;
		public Button Panel4;
		public GameObject SlotsRoot1;
		public GameObject SlotsRoot2;
		public GameObject SlotsRoot3;
		public GameObject SlotsRoot4;
		public Button[] WeaponButtonUI;
	}



	/// <summary>
	/// Static, so other scripts read and write these directly; Awake zeroes EnemysKill for each
	/// loaded level, and Update shows watchVideoAmmo exactly while isEmptyClip is true.
	/// </summary>
	public static int EnemysKill;
	public static GameStatus gameStatus;
	public static bool isEmptyClip = false;

	/// <summary>
	/// Set only after a finished double-score video; it skips the ad that GoToMainMenu and
	/// RestartGame would otherwise show.
	/// </summary>
	private bool isSawVideo = false;


	public Panels gamePanels;
	public FinishPanel finishPanel;
	public WeaponPanel weaponPanel;
	public Transform player;
	public AudioSource music;
	public AudioSource click;
	public Text enemysKillText;
	public Text currentTime;
	public Text bestTime;
	public Button Score2X;
	public GameObject watch2xPanel;
	public GameObject addAmmoPanel;
	public GameObject addGrenadePanel;
	[HideInInspector]
	public bool ContinueGameActive;

	private int currentlevel = 1;
	private LevelCreator levelCreator;


	private AudioSource[] allAudioSources;
	[HideInInspector]
	public float mytime = 0.0f;
	private AsyncOperation sceneLoadingOperation = null;
	private int score = 0;
	/// <summary>
	/// Guards the Finished case of Update so the result panel is filled once per finish.
	/// </summary>
	private bool gameFinished = false;

	//resolution rect
	private Rect ResolutionRect;


	//weapon panel



	private int currentWeapon;


	/// <summary>
	/// panelNumber picks which of the four slot groups is shown and highlighted. Values other than 1 to 4
	/// still open the weapon screen, but leave the slot groups and colours as they were.
	/// </summary>
	public void SelectWeaponPanel (int panelNumber){


		// Without canswitch the call does nothing at all, not even opening the screen.
		if (player.GetComponent<weaponselector> ().canswitch) {
			
			gameStatus = GameStatus.Weapons;
			ActiveCurrentPanel ();
			currentWeapon = PlayerPrefs.GetInt ("CurrentWeapon");
			// The stored weapon is a 0-based index while SelectCurrentWeapon takes a 1-based
			// number, hence the +1.
			SelectCurrentWeapon (currentWeapon + 1);
			// Both preview images take the sprite of the current weapon's button.
			ChangeWeaponImage (weaponPanel.WeaponButtonUI [currentWeapon].gameObject.GetComponent<Image> ());


			switch (panelNumber) {
			case 1:
				weaponPanel.SlotsRoot1.SetActive (true);	
				weaponPanel.SlotsRoot2.SetActive (false);
				weaponPanel.SlotsRoot3.SetActive (false);
				weaponPanel.SlotsRoot4.SetActive (false);


				weaponPanel.Panel1.gameObject.GetComponent<Image> ().color = weaponPanel.selectedPanelColor;
				weaponPanel.Panel2.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel3.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel4.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;

				break;
			case 2:
				weaponPanel.SlotsRoot1.SetActive (false);	
				weaponPanel.SlotsRoot2.SetActive (true);
				weaponPanel.SlotsRoot3.SetActive (false);
				weaponPanel.SlotsRoot4.SetActive (false);


				weaponPanel.Panel1.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel2.gameObject.GetComponent<Image> ().color = weaponPanel.selectedPanelColor;
				weaponPanel.Panel3.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel4.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;

				break;
			case 3:
				weaponPanel.SlotsRoot1.SetActive (false);	
				weaponPanel.SlotsRoot2.SetActive (false);
				weaponPanel.SlotsRoot3.SetActive (true);
				weaponPanel.SlotsRoot4.SetActive (false);


				weaponPanel.Panel1.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel2.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel3.gameObject.GetComponent<Image> ().color = weaponPanel.selectedPanelColor;
				weaponPanel.Panel4.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;

				break;
			case 4:
				weaponPanel.SlotsRoot1.SetActive (false);	
				weaponPanel.SlotsRoot2.SetActive (false);
				weaponPanel.SlotsRoot3.SetActive (false);
				weaponPanel.SlotsRoot4.SetActive (true);


				weaponPanel.Panel1.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel2.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel3.gameObject.GetComponent<Image> ().color = weaponPanel.deselectedPanelColor;
				weaponPanel.Panel4.gameObject.GetComponent<Image> ().color = weaponPanel.selectedPanelColor;

				break;


			default:
				break;
			}
		}

	}

	/// <summary>
	/// number is 1-based: 1 selects index 0. A number outside 1 to WeaponButtonUI.Length throws on
	/// the array access before anything is saved.
	/// </summary>
	public void SelectCurrentWeapon (int number)
	{


		currentWeapon = number - 1;

		for (int i = 0; i < weaponPanel.WeaponButtonUI.Length; i++) {
			// Bought slots are tinted first and the selected slot afterwards, so the selected
			// colour wins on a slot that is also bought.
			if (PlayerPrefs.GetInt ("BoughtWeapon" + i.ToString (), 0) == 1) {
				weaponPanel.WeaponButtonUI [i].gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<Image> ().color = weaponPanel.boughtWeaponColor;
			}
		}

		weaponPanel.WeaponButtonUI [currentWeapon].gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<Image> ().color = weaponPanel.selectedWeaponColor;

		PlayerPrefs.SetInt ("CurrentWeapon", currentWeapon);
	}

	public void ChangeWeaponImage (Image weaponImage)
	{
		weaponPanel.selectedWeapon.sprite = weaponImage.sprite;
		weaponPanel.selectedWeapon2.sprite = weaponImage.sprite;
	}
	//stop sound function

	private void StopAllAudio (bool active)
	{

		// Searches the whole scene on each call; every source except music and click is muted or
		// unmuted.
		allAudioSources = (AudioSource[])FindObjectsOfType (typeof(AudioSource));
		foreach (AudioSource audioS in allAudioSources) {
			if (audioS != music && audioS != click) {
				audioS.mute = active;
			}
		}
	}


	public void WatchVideo2XScore ()
	{
		// With no video ready nothing happens; the Finished panel only shows this button when a
		// video was ready.
		if (Advertisement.IsReady ()) {
			var options = new ShowOptions { resultCallback = result => {


				// Skipped or failed views grant nothing.
				if (result == ShowResult.Finished) {
					

					isSawVideo = true;
					Score2X.gameObject.SetActive (false);
					watch2xPanel.SetActive (true);


					// The score on the finish panel is credited once more here, and GoToMainMenu
					// or RestartGame credit it again, so the run earns twice its score. The panel
					// shows the doubled amount.
					DBManager.IncreaseFunds ("MyMoney", score);
					score *= 2;
					finishPanel.score.text = score.ToString ();
				}

			}
			};
			Advertisement.Show ("rewardedVideo", options);
		}

	}

	public void WatchVideoAmmo ()
	{
		// Set before the ad so Update keeps re-applying the WVideo panel state, with time stopped
		// and audio silent, until ResumeAmmoPick returns to Playing.
		gameStatus = GameStatus.WVideo;

		if (Advertisement.IsReady ()) {

			var options = new ShowOptions { resultCallback = result => {


				if (result == ShowResult.Finished) {
					addAmmoPanel.SetActive (true);
					player.gameObject.GetComponent<weaponselector> ().PickAmmo ();
				}

			}
			};
			Advertisement.Show ("rewardedVideo", options);

		} else {
			Ads.GetInstance ().ShowInterstitialFirst ();
			addAmmoPanel.SetActive (true);
			player.gameObject.GetComponent<weaponselector> ().PickAmmo ();
		}

	}

	public void ResumeAmmoPick ()
	{

		// Clearing this makes Update hide the ammo-video button on the next frame.
		isEmptyClip = false;
		addAmmoPanel.SetActive (false);


		// m_HudText must be assigned for the game to resume, since this return skips ResumeGame.
		if (m_HudText == null) {
			Debug.LogError ("Please assign the HudText in inspector.");
			return;
		}
		m_HudText.NewText ("+CLIP", hudPoint, Color.green, 80, bl_Guidance.Up);


		ResumeGame ();
	}

	/// <summary>
	/// Equips the stored weapon before play starts; Playing then runs time and applies the sound
	/// settings.
	/// </summary>
	public void TapToStartgame ()
	{
		currentWeapon = PlayerPrefs.GetInt ("CurrentWeapon");
		player.GetComponent<weaponselector> ().SelectWeaponButton (currentWeapon);
		gameStatus = GameStatus.Playing;
		ActiveCurrentPanel ();
	}

	public void GoToMainMenu ()
	{
		gameStatus = GameStatus.Paused;
		// Time.timeScale is global and survives scene loads, so it is reset to 1 before leaving a
		// stopped or slowing level.
		Time.timeScale = 1f;

		if (!isSawVideo) {
			Ads.GetInstance ().ShowVideoFirst ();
		}
		// Same formula as the finish panel, recomputed from the current time and kills.
		score = (int)mytime + EnemysKill * 300;
		DBManager.IncreaseFunds ("MyMoney", score);

		// Running kill total across all runs.
		int enemykills = PlayerPrefs.GetInt ("AllEnemyKills", 0);
		PlayerPrefs.SetInt ("AllEnemyKills", enemykills + EnemysKill);

		gamePanels.Loading.SetActive (true);

		Application.LoadLevel ("Menu");
	}

	public void PausedGame ()
	{
		gameStatus = GameStatus.Paused;
		ActiveCurrentPanel ();
	}

	public void ResumeGame ()
	{
		gameStatus = GameStatus.Playing;
		ActiveCurrentPanel ();
		// Zeroing movement and shooting keeps input that was held before a pause from carrying on
		// after it.
		PlayerHorizontalControl (0);
		PlayerShooting (false);
	}

	public void RestartGame ()
	{
		// The reloaded scene's Awake sets TapToStart again; this assignment covers the frames
		// before the load completes.
		gameStatus = GameStatus.TapToStart;

		Time.timeScale = 1f;

		if (!isSawVideo) {
			Ads.GetInstance ().ShowInterstitialFirst ();
		}
		score = (int)mytime + EnemysKill * 300;
		DBManager.IncreaseFunds ("MyMoney", score);

		gamePanels.Loading.SetActive (true);

		Application.LoadLevel (Application.loadedLevel);
	}

	public void EraseSave ()
	{
		// Removes every PlayerPrefs key, including best times, bought weapons and the stored
		// weapon, before the level is reloaded.
		PlayerPrefs.DeleteAll ();
		RestartGame ();
	}

	void Awake ()
	{
		
		// The level starts frozen and silent; the Playing case restores volume through
		// GetSoundSetting.
		Time.timeScale = 0f;
		AudioListener.volume = 0f;

		// Picks which "BestTime" key this level reads and writes.
		currentlevel = PlayerPrefs.GetInt ("ChoosedLevel", 1);
		// Needs an object named LevelObjects carrying a LevelCreator, or GetComponent is called on
		// null.
		levelCreator = GameObject.Find ("LevelObjects").GetComponent<LevelCreator> ();
		EnemysKill = 0;
		GameOver = false;
		// A level with no saved best time reads 0 and shows "0.0 s".
		bestTime.text = PlayerPrefs.GetFloat ("BestTime" + currentlevel).ToString ("F1") + " s";
		gameStatus = GameStatus.TapToStart;
		ActiveCurrentPanel ();

		// Only bought weapons can be picked; every other button is disabled.
		for (int i = 0; i < weaponPanel.WeaponButtonUI.Length; i++) {
			int boughtWeapon = PlayerPrefs.GetInt ("BoughtWeapon" + i.ToString (), 0);
			if (boughtWeapon == 1) {
				weaponPanel.WeaponButtonUI [i].interactable = true;
			} else {
				weaponPanel.WeaponButtonUI [i].interactable = false;
			}
		}
	}

	/// <summary>
	/// Destroys every object whose collider within radius is tagged "flesh"; ContinueGame uses a
	/// radius of 10 around the player.
	/// </summary>
	void DestroyZombies (Vector3 center, float radius)
	{
		Collider[] hitColliders = Physics.OverlapSphere (center, radius);
		int i = 0;
		while (i < hitColliders.Length) {
			if (hitColliders [i].CompareTag ("flesh")) {
				Destroy (hitColliders [i].gameObject);
			}
			i++;
		}

	}

	public void BuyGrenadeVideo ()
	{

	
		if (Advertisement.IsReady ()) {

			var options = new ShowOptions { resultCallback = result => {


				if (result == ShowResult.Finished) {
					// Five grenades per video, or per interstitial when no video is ready.
					player.GetComponent<weaponselector> ().grenade += 5;
					addGrenadePanel.SetActive (true);
				}

			}
			};
			Advertisement.Show ("rewardedVideo", options);

		} else {
			Ads.GetInstance ().ShowInterstitialFirst ();
			player.GetComponent<weaponselector> ().grenade += 5;
			addGrenadePanel.SetActive (true);
		}
	}

	public void ResumeGrenade ()
	{
		// Returns to the weapon screen rather than to play.
		addGrenadePanel.SetActive (false);
		gameStatus = GameStatus.Weapons;
		ActiveCurrentPanel ();
	}

	public void ContinueGame (bool value)
	{
		// Declining shows the finish panel with time running; Update then eases time down to zero.
		if (!value) {
			Time.timeScale = 1f;
			gameStatus = GameStatus.Finished;
			ActiveCurrentPanel ();
		} else {
			// When no video is ready, accepting does nothing.
			if (Advertisement.IsReady ()) {

				var options = new ShowOptions { resultCallback = result => {
					if (result == ShowResult.Finished) {
						Time.timeScale = 1f;
						// The player restarts at full health from the tap-to-start screen, with
						// nearby "flesh" objects cleared first.
						PlayerControl.Health = 100f;
						gameStatus = GameStatus.TapToStart;
						ActiveCurrentPanel ();
						DestroyZombies (player.position, 10f);
						ContinueGameActive = true;
						// The player kept on death comes back, and the next finish fills the panel again.
						player.gameObject.SetActive (true);
						gameFinished = false;
					}

				}
				};
				Advertisement.Show ("rewardedVideo", options);

			}

		}
	}




	public void PlayerShooting (bool shoot)
	{
		WeaponsControl.Shooting = shoot;
	}

	public void PlayerHorizontalControl (float value)
	{
		PlayerControl.HorizontalValue = value;
	}

	public void GameVolumeRefrash ()
	{
		// The saved volume, defaulting to 0.5, is written back so the key exists for
		// GetSoundSetting.
		AudioListener.volume = PlayerPrefs.GetFloat ("GameVolume", 0.5f);
		PlayerPrefs.SetFloat ("GameVolume", AudioListener.volume);
	}


	public void RefrashSound ()
	{
		GetSoundSetting ();
	}

	/// <summary>
	/// 0 means on, anything else off. A missing GameVolume key reads as 0, so volume stays silent
	/// until GameVolumeRefrash has stored one.
	/// </summary>
	private void GetSoundSetting ()
	{
		//equals 0 because is ON
		//equals 1 because is OFF


		//game sound
		if (PlayerPrefs.GetInt ("GameSound") == 0) {
			AudioListener.pause = false;
		} else {
			AudioListener.pause = true;
		}

		//music sound
		if (PlayerPrefs.GetInt ("MusicSound") == 0) {
			music.mute = false;
		} else {
			music.mute = true;
		}

		//volume sound
		AudioListener.volume = PlayerPrefs.GetFloat ("GameVolume");
	}

	public void WeaponSwitch ()
	{

		if (player.gameObject.GetComponent<weaponselector> ().canswitch) {
			gameStatus = GameStatus.Weapons;
			ActiveCurrentPanel ();
		}


	}

	/// <summary>
	/// Each case sets time and panel visibility; Paused, WVideo and Weapons zero the listener
	/// volume, which only the Playing case restores through GetSoundSetting.
	/// </summary>
	public void ActiveCurrentPanel ()
	{
		switch (gameStatus) {

		case GameStatus.TapToStart:
			Time.timeScale = 0;


			gamePanels.Game.SetActive (false);
			gamePanels.Pause.SetActive (false);
			gamePanels.Wvideo.SetActive (false);
			gamePanels.Finish.SetActive (false);
			gamePanels.TapToStart.SetActive (true);
			gamePanels.Loading.SetActive (false);
			gamePanels.Weapons.SetActive (false);


			break;

		case GameStatus.Playing:
			Time.timeScale = 1;
				
			GetSoundSetting ();


			gamePanels.Game.SetActive (true);
			gamePanels.Pause.SetActive (false);
			gamePanels.Wvideo.SetActive (false);
			gamePanels.Finish.SetActive (false);
			gamePanels.Weapons.SetActive (false);
			gamePanels.TapToStart.SetActive (false);

			click.mute = false;

			break;

		case GameStatus.Paused:
			// Paused leaves the TapToStart and Loading panels untouched.
			AudioListener.volume = 0f;
			Time.timeScale = 0;

			gamePanels.Game.SetActive (false);
			gamePanels.Pause.SetActive (true);
			gamePanels.Wvideo.SetActive (false);
			gamePanels.Finish.SetActive (false);
			gamePanels.Weapons.SetActive (false);


			break;

		case GameStatus.WVideo:
			
			AudioListener.volume = 0f;
			Time.timeScale = 0;

			gamePanels.Game.SetActive (false);
			gamePanels.Pause.SetActive (false);
			gamePanels.Finish.SetActive (false);
			gamePanels.Weapons.SetActive (false);

			break;

		case GameStatus.Weapons:
			
			AudioListener.volume = 0f;

			Time.timeScale = 0;

			gamePanels.Game.SetActive (false);
			gamePanels.Pause.SetActive (false);
			gamePanels.Wvideo.SetActive (false);
			gamePanels.Finish.SetActive (false);
			gamePanels.Weapons.SetActive (true);

			break;

		case GameStatus.Finished:
			// The double-score button is offered only when a video is ready at this moment.
			if (Advertisement.IsReady ()) {
				Score2X.gameObject.SetActive (true);
			} else {
				Score2X.gameObject.SetActive (false);
			}

			// Time is not set here; Update slows it down instead.
			GameOver = true;
			// The best time is the longest run: it is saved only when this run outlasts the stored
			// one.
			if (PlayerPrefs.GetFloat ("BestTime" + currentlevel) < mytime) {
				
				PlayerPrefs.SetFloat ("BestTime" + currentlevel, mytime);
				bestTime.text = mytime.ToString ("F1") + " sec";
			}

			gamePanels.Game.SetActive (false);
			gamePanels.Pause.SetActive (false);
			gamePanels.Wvideo.SetActive (false);
			gamePanels.Finish.SetActive (true);
			gamePanels.Weapons.SetActive (false);

			break;


		}
	}

	void Update ()
	{


		// Polled every frame because isEmptyClip is static and set by other scripts.
		if (isEmptyClip) {
			watchVideoAmmo.SetActive (true);
		} else {
			watchVideoAmmo.SetActive (false);
		}

		switch (gameStatus) {

		case GameStatus.Playing:

			enemysKillText.text = EnemysKill.ToString ();
			mytime += Time.deltaTime;
			currentTime.text = mytime.ToString ("F1") + " sec";

			break;

		// Re-applied every frame, which keeps time at zero and volume silent while the ad plays.
		case GameStatus.WVideo:
			ActiveCurrentPanel ();

			break;

		case GameStatus.Finished:
			// The finish panel is filled once per finish, with the run's score; a continue resets
			// gameFinished so the next finish fills it again.
			if (gameFinished == false) {
				ActiveCurrentPanel ();
				score = (int)mytime + EnemysKill * 300;
				finishPanel.enemysKill.text = EnemysKill.ToString ();
				finishPanel.score.text = score.ToString ();
				gameFinished = true;
			}
			// Unscaled time is needed because scaled time shrinks as timeScale falls; from 1, time
			// reaches zero after 2 real seconds.
			Time.timeScale = Mathf.MoveTowards (Time.timeScale, 0, Time.unscaledDeltaTime / 2f);

			break;
		// In every non-playing state, shooting and movement are cleared each frame.
		default:
			PlayerShooting (false);
			PlayerHorizontalControl (0);
			break;
		}


	}

}
