/*
 * Base of the sound components: Enable mutes the AudioSource, if present.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

	public virtual void Enable(bool on)
	{
		if(audio) audio.mute = !on;
	}
}
