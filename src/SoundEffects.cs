using UnityEngine;

public class SoundEffects : MonoBehaviour {
	//--- Global variables used throughout the script ---//
	//Source for the sounds
	public AudioSource source;
	//Clip for the base ambient scene
	public AudioClip background;
	
	void Start () {
		//Make sure that the sound for the background will always be the base sound
		source.clip = background;
		//Setting the Volume
		source.volume = 0.3f;
		//Make sure that the background sound is playing
		source.Play();
		//Make the sound for the background loop
		source.loop = true;
	}
}
