/*
 * Enable also blocks Play while off, but a stop request always stops the source.
 */
using UnityEngine;

public class SoundEnvironment : Sound {

	bool enable = true;

	public override void Enable(bool on)
	{
		base.Enable(on);
		enable = on;
	}

	public void Play(bool play, float volume)
	{
		if(!play) {
			audio.Stop();
			return;
		}
		if(!enable) return;

		audio.volume = volume;
		audio.Play();
	}
}
