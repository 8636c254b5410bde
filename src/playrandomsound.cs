/*
 * On start, plays one random clip from Sounds at a pitch from 0.9 to 1.0, then moves it into slot
 * 0, where the next pick skips it.
 */
using UnityEngine;

public class playrandomsound : MonoBehaviour
{
	private AudioSource myaudio;
	public AudioClip[] Sounds;

	void Start()
	{
		myaudio = GetComponent<AudioSource>();
		int clipIndex = Sounds.Length > 1 ? Random.Range(1, Sounds.Length) : 0;
		myaudio.clip = Sounds[clipIndex];
		myaudio.pitch = 0.9f + 0.1f * Random.value;
		myaudio.PlayOneShot(myaudio.clip);
		Sounds[clipIndex] = Sounds[0];
		Sounds[0] = myaudio.clip;
	}
}
