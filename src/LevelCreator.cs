/*
 * Spawns zombies at Waypoint-tagged objects and switches rain on or off by the saved quality.
 * Start resets the static count and caches the spawn points. Each spawn coroutine shows a
 * resurrect particle for up to ten seconds, waits three, then instantiates a random zombie prefab
 * at the same point.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class LevelCreator : MonoBehaviour {

	public Transform[] levels;
	public Transform[] wayPoints;
	GameObject[] spawnPositions;
	public GameObject[] zombies;
	GameObject[] spawnZombies;
	public static int zombieCount = 0;
	int currentLevel = 1;
	public GameObject rainPrefab;
	public GameObject rainMusic;
	public GameObject resurrectPrefab;
	[HideInInspector]
	public float gameTime;

	public int zombieNumber = 20;
	float time;

	public IEnumerator CreateZombie() {
		// Counting before the wait lets Update see the new total at once, so the frames during the
		// three-second wait start no extra spawns.
		zombieCount++;
		int spawnNumber = zombieCount;
		int spawnIndex = UnityEngine.Random.Range(0, spawnPositions.Length);
		GameObject InstParticle = Instantiate(resurrectPrefab, 
								spawnPositions[spawnIndex].transform.position, 
								Quaternion.Euler(90, 0,0));
		Destroy(InstParticle, 10f);
		yield return new WaitForSeconds(3);
		int rndZombie = UnityEngine.Random.Range(0, zombies.Length);
		GameObject InstZombie = Instantiate(zombies[rndZombie], 
								spawnPositions[spawnIndex].transform.position, 
								Quaternion.Euler(0, 0,0));
		// Spawns past the tenth scale with their number: the 12th gets RestoreHealth(24) and +12
		// on both damage bounds, except prefab index 5, whose damage stays.
		if (spawnNumber > 10){
			InstZombie.GetComponent<MobileFPS.MonsterHealth>().RestoreHealth(spawnNumber*2);
			if (rndZombie != 5){
				InstZombie.GetComponent<MobileFPS.Zombie>().minDamage += spawnNumber;
				InstZombie.GetComponent<MobileFPS.Zombie>().maxDamage += spawnNumber;
			}
		}
	}

	/// <summary>
	/// Spawns at a given point without counting toward zombieCount and without scaling.
	/// </summary>
	public IEnumerator CreateZombie(Transform mPosition){
		GameObject InstParticle = Instantiate(resurrectPrefab, 
								mPosition.position, 
								Quaternion.Euler(90, 0,0));
		Destroy(InstParticle, 10f);
		yield return new WaitForSeconds(3);
		int rndZombie = UnityEngine.Random.Range(0, zombies.Length);
		Instantiate(zombies[rndZombie], 
								mPosition.position, 
								Quaternion.Euler(0, 0,0));
	}

	public void createResurrectParticle(){
		StartCoroutine(CreateZombie());
	}

	public void InstatiateLevel(){
		// Rain plays only for saved quality 3 or 4, which the menu labels medium and high.
		if(PlayerPrefs.GetInt("QualitySettings", 0) > 2){
			rainPrefab.SetActive(true);
			rainMusic.SetActive(true);
		} else{
			rainPrefab.SetActive(false);
			rainMusic.SetActive(false);
		}
	}
	// Use this for initialization
	void Start () {
		zombieCount = 0;
		currentLevel = PlayerPrefs.GetInt("ChoosedLevel", 1);
		InstatiateLevel();
		if (MainMenuUI.lessZombieActive){
			zombieNumber -= 2;
		}
		spawnPositions = GameObject.FindGameObjectsWithTag ("Waypoint");
	}
	
	// Update is called once per frame
	void Update () {
		// Starts at most one spawn per frame until zombieCount reaches the cap. Start resets the
		// static count, so each game begins from none.
		if (zombieCount < zombieNumber){
			StartCoroutine(CreateZombie());
		}
		time += Time.deltaTime;
		// gameTime falls from 2 by one per second of play down to a floor of 0.5: 1.5 after half a
		// second, and 0.5 from 1.5 s on.
		gameTime = Mathf.Clamp(2-time, 0.5f, 2f);
	}
}
